using Microsoft.Xna.Framework.Graphics;

using Nuclex.Balance.Utility;

namespace Nuclex.Balance.Models {
  /// <summary>Model of the game's main control knob</summary>
  public class KnobModel : CustomModel {

    /// <summary>Initializes a new knob model</summary>
    /// <param name="radius">Radius of the knob's sphere</param>
    /// <param name="length">Length of the knob's cone</param>
    public KnobModel(float radius, float length) {
      this.knobMesh = new KnobModelMesh(radius, length);
      this.meshes.Add(this.knobMesh);
    }

    /// <summary>Create all device resources</summary>
    /// <param name="graphicsDevice">Device the resources will be created in</param>
    public void CreateDeviceResources(GraphicsDevice graphicsDevice) {

      // Create the device resources
      this.knobMesh.CreateDeviceResources(graphicsDevice);

      // Remember the graphics device so the model can be drawn later
      this.graphicsDevice = graphicsDevice;
    }

    /// <summary>Destroys all device resources held</summary>
    public void DestroyDeviceResources() {
      this.knobMesh.DestroyDeviceResources();
    }

    /// <summary>Draws the knob model</summary>
    public void Draw() {
      // The state is only written when it differs, which avoids a redundant render state change;
      // floor drawing leaves culling off.
      if(graphicsDevice.RenderState.CullMode != CullMode.CullClockwiseFace) {
        graphicsDevice.RenderState.CullMode = CullMode.CullClockwiseFace;
      }
      // The cast assumes every entry in meshes is a KnobModelMesh; any other type added there
      // makes this loop throw.
      foreach(KnobModelMesh knobMesh in this.meshes) {
        knobMesh.Draw();
      }
    }

    /// <summary>Silhouette generator used to create shadow volumes from this model</summary>
    public override SilhouetteGenerator SilhouetteGenerator {
      get { return this.knobMesh.SilhouetteGenerator; }
    }

    /// <summary>Mesh containing the model's geometry</summary>
    private KnobModelMesh knobMesh;
    /// <summary>Active graphics device</summary>
    private GraphicsDevice graphicsDevice;

  }

} // namespace Nuclex.Balance.Models
