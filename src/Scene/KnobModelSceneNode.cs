using Microsoft.Xna.Framework.Graphics;

using Nuclex.Balance.Effects;
using Nuclex.Balance.Models;

namespace Nuclex.Balance.Scene {

  /// <summary>Displays roatational discs the ball can bounce off of</summary>
  public class KnobModelSceneNode : VisualSceneNode {

    /// <summary>Location of the effect file used for the knob</summary>
    private const string EffectName = @"Resources/Effects/ChromeKnob";

    /// <summary>Initializes a new knob model scene node</summary>
    /// <param name="radius">Radius of the knob</param>
    /// <param name="length">Length of the knob</param>
    public KnobModelSceneNode(float radius, float length) {
      // The model is built here, but nothing is drawn until OnUpdateEffects assigns an effect.
      this.knobModel = new KnobModel(radius, length);
    }

    /// <summary>Draws the scene node's geometry of overlay data</summary>
    public override void Draw() {
      // Only the first part's effect is checked, since OnUpdateEffects gives every part the same
      // effect.
      if(this.knobModel.Meshes[0].MeshParts[0].Effect != null) {
        SceneGraph.PrepareEffect(this.knobModel.Meshes[0].MeshParts[0].Effect);
        this.knobModel.Draw();
      }
    }

    /// <summary>Called when the graphics device is recreated</summary>
    /// <param name="graphicsDevice">Graphics device that has been recreated</param>
    protected override void OnCreateDeviceResources(GraphicsDevice graphicsDevice) {
      this.knobModel.CreateDeviceResources(graphicsDevice);
    }

    /// <summary>Called when the graphics device is about to be shut down</summary>
    protected override void OnDestroyDeviceResources() {
      this.knobModel.DestroyDeviceResources();
    }

    /// <summary>Called when the scene node is added to a scene graph</summary>
    protected override void OnUpdateEffects(IEffectManagerService effectManager) {
      // When the effect is missing the parts keep having no effect and Draw skips the knob.
      if(effectManager.ContainsEffect(KnobModelSceneNode.EffectName)) {
        Effect knobEffect = effectManager.GetEffect(KnobModelSceneNode.EffectName);
        foreach(KnobModelMesh mesh in this.knobModel.Meshes) {
          foreach(KnobModelMeshPart meshPart in mesh.MeshParts) {
            meshPart.Effect = knobEffect;
          }
        }
      }
    }

    /// <summary>The model this node displays</summary>
    private KnobModel knobModel;

  }

} // namespace Nuclex.Balance.Scene
