using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

using Nuclex.Balance.Gameplay;
using Nuclex.Balance.Models;
using Nuclex.Balance.Effects;
using Nuclex.Balance.Utility;

namespace Nuclex.Balance.Scene {

  /// <summary>Draws the an occludable, collidable maze</summary>
  public class MazeModelSceneNode : VisualSceneNode, IOccluder {

    /// <summary>Location of the effect file used for the maze components</summary>
    private const string WoodEffectName = @"Resources/Effects/CherryWood";
    /// <summary>Location of the effect file used for the goals</summary>
    private const string GoalEffectName = @"Resources/Effects/Goal";

    /// <summary>Initializes a new maze scene node</summary>
    /// <param name="level">Level the maze scene node will display</param>
    public MazeModelSceneNode(Maze level) {
      this.mazeModel = new MazeModel(level);
    }

    /// <summary>Draws the maze</summary>
    public override void Draw() {

      // Only attempt to draw the maze when our effects are in place
      if(mazeModel.Meshes[0].MeshParts[0].Effect != null) {
        // All three parts must have effects; otherwise the maze is not drawn at all.
        if(mazeModel.Meshes[0].MeshParts[1].Effect != null) {
          if(mazeModel.Meshes[0].MeshParts[2].Effect != null) {
            // All three effects get the scene's shared parameters before the model draws.
            SceneGraph.PrepareEffect(this.mazeModel.Meshes[0].MeshParts[0].Effect);
            SceneGraph.PrepareEffect(this.mazeModel.Meshes[0].MeshParts[1].Effect);
            SceneGraph.PrepareEffect(this.mazeModel.Meshes[0].MeshParts[2].Effect);
            this.mazeModel.Draw();
          }
        }
      }
    }

    /// <summary>Occlusion volume to use when rendering the fake shadow</summary>
    public override IOccluder Occluder {
      // The maze itself supplies the shadow volume through the explicit IOccluder method below.
      get { return this; }
    }

    /// <summary>Called when the graphics device is recreated</summary>
    /// <param name="graphicsDevice">Graphics device that has been recreated</param>
    protected override void OnCreateDeviceResources(GraphicsDevice graphicsDevice) {
      this.mazeModel.CreateDeviceResources(graphicsDevice);
    }

    /// <summary>Called when the graphics device is about to be shut down</summary>
    protected override void OnDestroyDeviceResources() {
      this.mazeModel.DestroyDeviceResources();
    }

    /// <summary>Called when the scene node is added to a scene graph</summary>
    protected override void OnUpdateEffects(IEffectManagerService effectManager) {
      if(effectManager.ContainsEffect(MazeModelSceneNode.WoodEffectName)) {
        Effect woodEffect = effectManager.GetEffect(MazeModelSceneNode.WoodEffectName);
        // Floor and walls share the wood effect; the goal rings get their own.
        this.mazeModel.MazeMesh.Floor.Effect = woodEffect;
        this.mazeModel.MazeMesh.Walls.Effect = woodEffect;
      }

      // Each effect is assigned only when it exists, so a missing one leaves Draw skipping the
      // maze.
      if(effectManager.ContainsEffect(MazeModelSceneNode.GoalEffectName)) {
        Effect goalEffect = effectManager.GetEffect(MazeModelSceneNode.GoalEffectName);
        this.mazeModel.MazeMesh.Goals.Effect = goalEffect;
      }
    }

    /// <summary>Generates a 3D planar shadow map for the occluding object</summary>
    /// <param name="lightDirection">Direction of the main and only light source</param>
    /// <param name="extrusion">Distance to which the volume will be extruded</param>
    /// <returns>An extrued volume for the occluding object</returns>
    List<VertexPositionColor> IOccluder.GenerateShadowVolume(Vector3 lightDirection, float extrusion) {
      // The silhouette is taken against the light direction itself.
      List<SilhouetteEdge> silhouetteEdges = this.mazeModel.SilhouetteGenerator.GenerateSilhouette(lightDirection);

      ShadowVolumeGenerator svg = new ShadowVolumeGenerator();
      // The volume is extruded away from the light by the given distance.
      svg.Generate(silhouetteEdges, -lightDirection * extrusion);

      return svg.GeneratedVertices;
    }

    /// <summary>The model this node displays</summary>
    private MazeModel mazeModel;

  }

} // namespace Nuclex.Balance.Scene
