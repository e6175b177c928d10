using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Nuclex.Balance.Models {

  /// <summary>Model used to build ball nodes in the scene graph</summary>
  public class BallModel : CustomModel {

    /// <summary>Initializes a new ball model</summary>
    /// <param name="radius">Radius of the ball</param>
    public BallModel(float radius) :
      base() {

      // The ball mesh is both drawn and the source of the model's silhouette.
      this.ballMesh = new BallModelMesh(radius);
      meshes.Add(this.ballMesh);
    }

    /// <summary>Creates the graphics device resources required for drawing</summary>
    /// <param name="graphicsDevice">Graphics device that will be used for drawing</param>
    public void CreateDeviceResources(GraphicsDevice graphicsDevice) {
      this.ballMesh.CreateDeviceResources(graphicsDevice);
      // The device is kept so Draw can set render state; Draw before this call would use a null
      // device.
      this.graphicsDevice = graphicsDevice;
    }

    /// <summary>Destroys all graphics device resources used by this model</summary>
    public void DestroyDeviceResources() {
      this.ballMesh.DestroyDeviceResources();
    }

    /// <summary>Draws the model using the graphics device it has been created with</summary>
    public void Draw() {
      // The state is only written when it differs, saving a redundant render-state change per
      // draw.
      if(this.graphicsDevice.RenderState.CullMode != CullMode.CullClockwiseFace) {
        this.graphicsDevice.RenderState.CullMode = CullMode.CullClockwiseFace;
      }

      // Every mesh is cast to BallModelMesh, so only ball meshes may be in this collection.
      foreach(BallModelMesh mesh in meshes) {
        mesh.Draw();
      }
    }

    /// <summary>Generates the model's silhouette</summary>
    public override Nuclex.Balance.Utility.SilhouetteGenerator SilhouetteGenerator {
      get { return this.ballMesh.SilhouetteGenerator; }
    }

    /// <summary>The ball's graphics mesh</summary>
    private BallModelMesh ballMesh;
    /// <summary>Graphics device the ball has been created with</summary>
    private GraphicsDevice graphicsDevice;

  }

} // namespace Nuclex.Balance.Models
