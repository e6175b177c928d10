using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Nuclex.Balance.Effects;
using Nuclex.Balance.Models;
using Nuclex.Balance.Utility;

namespace Nuclex.Balance.Scene {
  /// <summary>Scene node managing the geometry of a ball</summary>
  public class BallModelSceneNode : VisualSceneNode, IOccluder {

    /// <summary>Initializes a new ball model scene node without a world transform</summary>
    /// <param name="radius">Radius of the ball to create</param>
    public BallModelSceneNode(float radius)
      : base() {
      this.ballModel = new BallModel(radius);
    }

    /// <summary>Draws the geometry represented by the object</summary>
    public override void Draw() {
      // The effect is only set once OnUpdateEffects finds the chrome effect, so the ball is not
      // drawn until then.
      if(this.ballModel.Meshes[0].MeshParts[0].Effect != null) {
        SceneGraph.PrepareEffect(this.ballModel.Meshes[0].MeshParts[0].Effect);
        this.ballModel.Draw();
      }
    }

    /// <summary>Occluder that casts shadows from this scene node</summary>
    public override IOccluder Occluder {
      get { return this; }
    }

    /// <summary>Creates all device dependent resources for the scene node</summary>
    /// <param name="graphicsDevice">Device the resources should be create for</param>
    protected override void OnCreateDeviceResources(GraphicsDevice graphicsDevice) {
      this.ballModel.CreateDeviceResources(graphicsDevice);
    }

    /// <summary>Destroys all device dependent resources of the scene node</summary>
    protected override void OnDestroyDeviceResources() {
      this.ballModel.DestroyDeviceResources();
    }

    /// <summary>Updates the effects associated with this scene node</summary>
    /// <remarks>
    ///   As a scene node does not necessarily affect the rendering of its sub nodes,
    ///   the scene's scene's overall rendering state is taken as a parameter in order
    ///   to set effect parameters that rely on the node's transforms or the graphics
    ///   device append state.
    /// </remarks>
    /// <param name="effectManager">Effect manager containing all game effects</param>
    protected override void OnUpdateEffects(IEffectManagerService effectManager) {

      // NOTE: The ball alwys gets rendered with the chrome effect. No need to
      //   pass the scene's global state to this effect.

      if(effectManager.ContainsEffect(EffectName)) {
        Effect effect = effectManager.GetEffect(EffectName);

        // Every mesh part gets the same chrome effect, which is what lets Draw check only the
        // first part.
        foreach(BallModelMesh mesh in this.ballModel.Meshes) {
          foreach(BallModelMeshPart meshPart in mesh.MeshParts) {
            meshPart.Effect = effect;
          }
        }
      }
    }

    /// <summary>Generates a shadow casting volume based on the object's geometry</summary>
    /// <param name="lightDirection">Direction the imaginary light is coming from</param>
    /// <param name="extrusion">Amount by which the silhouette will be extruded</param>
    /// <returns>The vertices of the generated shadow casting volume</returns>
    List<VertexPositionColor> IOccluder.GenerateShadowVolume(Vector3 lightDirection, float extrusion) {
      // The silhouette depends on the light direction, so it is rebuilt on every call rather than
      // cached.
      List<SilhouetteEdge> silhouetteEdges = this.ballModel.SilhouetteGenerator.GenerateSilhouette(lightDirection);

      // A new generator per call, so no generator state carries over between shadow volumes.
      ShadowVolumeGenerator generator = new ShadowVolumeGenerator();
      // The silhouette is pushed against the light direction. With lightDirection (0, 1, 0) and
      // extrusion 100, the offset is (0, -100, 0).
      generator.Generate(silhouetteEdges, -lightDirection * extrusion);

      return generator.GeneratedVertices;
    }

    /// <summary>Material representing a shining ball</summary>
    private const string EffectName = @"Resources/Effects/ChromeBall";

    /// <summary>Ball model this scene node represents</summary>
    private BallModel ballModel;
  }

}
