using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Nuclex.Balance.Models {

  /// <summary>Renders a simple box</summary>
  public class BoxModel : CustomModel {

    /// <summary>Initializes a new box model</summary>
    /// <param name="dimensions">Dimensions of the box</param>
    public BoxModel(Vector3 dimensions) {
      this.boxMesh = new BoxModelMesh(dimensions);
      // The mesh is kept in a field as well, so device resources and the silhouette go through it
      // directly.
      this.meshes.Add(this.boxMesh);
    }

    /// <summary>Constructs the device resources needed to render the model</summary>
    /// <param name="graphicsDevice">
    ///   Graphics device the device resources will belong to
    /// </param>
    public void CreateDeviceResources(GraphicsDevice graphicsDevice) {
      this.boxMesh.CreateDeviceResources(graphicsDevice);
      // Kept so Draw can set render states; Draw must not run before this, or the device field is
      // null.
      this.graphicsDevice = graphicsDevice;
    }

    /// <summary>Destroys the device resources needed to render the model</summary>
    public void DestroyDeviceResources() {
      this.boxMesh.DestroyDeviceResources();
    }

    /// <summary>
    ///   Draws the model to make it appear in the frame buffer
    /// </summary>
    public void Draw() {
      // The render state is only written when it differs from what Draw needs.
      if(this.graphicsDevice.RenderState.CullMode != CullMode.CullClockwiseFace) {
        // Clockwise faces are culled, so only counterclockwise, front facing triangles of the box
        // are drawn.
        this.graphicsDevice.RenderState.CullMode = CullMode.CullClockwiseFace;
      }

      foreach(BoxModelMesh mesh in meshes) {
        mesh.Draw();
      }
    }

    /// <summary>Generates the silhouette of the model from a specific angle</summary>
    public override Utility.SilhouetteGenerator SilhouetteGenerator {
      get { return this.boxMesh.SilhouetteGenerator; }
    }

    /// <summary>Mesh that contains the model's mesh data</summary>
    private BoxModelMesh boxMesh;
    /// <summary>Graphics device that has constructed the model</summary>
    private GraphicsDevice graphicsDevice;

  } // class BoxModel

} // namespace Nuclex.Balance.Models
