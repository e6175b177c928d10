using System.Collections.Generic;

using Nuclex.Balance.Effects;
using Nuclex.Balance.Models;
using Nuclex.Balance.Utility;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Nuclex.Balance.Scene {

  /// <summary>Scene node that displays a bounding box</summary>
  public class BoxModelSceneNode : VisualSceneNode, IOccluder {

    /// <summary>Initializes a new box scene node</summary>
    /// <param name="dimensions">Dimensions of the box being displayed</param>
    public BoxModelSceneNode(Vector3 dimensions) {
      this.boxModel = new BoxModel(dimensions);
    }

    /// <summary>Draws the scene node</summary>
    public override void Draw() {
      // Nothing is drawn until an effect has been assigned; a missing effect in the manager leaves
      // the box invisible instead of failing.
      if(this.boxModel.Meshes[0].MeshParts[0].Effect != null) {
        SceneGraph.PrepareEffect(this.boxModel.Meshes[0].MeshParts[0].Effect);
        this.boxModel.Draw();
      }
    }

    /// <summary>Occluder that casts shadows from this scene node</summary>
    public override IOccluder Occluder {
      // The box is its own occluder, so every box node casts shadows.
      get { return this; }
    }

    /// <summary>Called when the scene node needs to create its device resources</summary>
    /// <param name="graphicsDevice">Graphics device the resources belongs to</param>
    protected override void OnCreateDeviceResources(GraphicsDevice graphicsDevice) {
      this.boxModel.CreateDeviceResources(graphicsDevice);
    }

    /// <summary>Called when the scene node must destroy its device resources</summary>
    protected override void OnDestroyDeviceResources() {
      this.boxModel.DestroyDeviceResources();
    }

    /// <summary>Called when the effects of the scene have been (re-)loaded</summary>
    /// <param name="effectManager">Effect manager from which the effects can be retrieved</param>
    protected override void OnUpdateEffects(IEffectManagerService effectManager) {
      // If the effect is not loaded, earlier effects stay on the mesh parts, which may still be
      // null.
      if(effectManager.ContainsEffect(EffectName)) {
        Effect boxModelEffect = effectManager.GetEffect(EffectName);

        foreach(BoxModelMesh boxModelMesh in this.boxModel.Meshes) {
          foreach(BoxModelMeshPart boxModelMeshPart in boxModelMesh.MeshParts) {
            boxModelMeshPart.Effect = boxModelEffect;
          }
        }
      }
    }

    /// <summary>
    ///   Called to generate the vertices that are required to construct the
    ///   occluder's shadow volume
    /// </summary>
    /// <param name="lightDirection">Direction light is located at relative to the box</param>
    /// <param name="extrusion">Distance the volume is extruded away from the occluder</param>
    /// <returns>The vertices for the occluder's shadow volume</returns>
    List<VertexPositionColor> IOccluder.GenerateShadowVolume(Vector3 lightDirection, float extrusion) {
      // The silhouette as seen from the light gives the edges the shadow volume is extruded from.
      List<SilhouetteEdge> silhouette = this.boxModel.SilhouetteGenerator.GenerateSilhouette(lightDirection);
      ShadowVolumeGenerator generator = new ShadowVolumeGenerator();
      // Extrusion points away from the light: the negated direction scaled by the extrusion
      // distance.
      generator.Generate(silhouette, - lightDirection * extrusion);

      return generator.GeneratedVertices;
    }

    /// <summary>Name used when requesting the effect to be used to display the box</summary>
    private const string EffectName = "Resources/Effects/CherryWood";

    /// <summary>Model that will be displayed by the scene node</summary>
    private BoxModel boxModel;

  } // class BoxModelSceneNode

} // namespace Nuclex.Balance.Scene
