using System;

using Nuclex.Balance.Utility;

using Microsoft.Xna.Framework.Graphics;

namespace Nuclex.Balance.Models {
  /// <summary>Model describing a complete maze with walls, knobs and tracks</summary>
  public class MazeModel : CustomModel {

    /// <summary>Initializes a new maze model from the declaration in source file</summary>
    /// <param name="maze">Maze source file from which the model will be built</param>
    public MazeModel(Maze maze) : base() {
        // The single maze mesh is also added to the inherited mesh list, which Draw iterates.
        this.mazeMesh = new MazeModelMesh(maze);
        this.meshes.Add(this.mazeMesh);
    }

    /// <summary>Retrieves the silhouette generator for this maze</summary>
    public override SilhouetteGenerator SilhouetteGenerator {
      get { return this.mazeMesh.SilhouetteGenerator; }
    }

    /// <summary>Retrieves the maze mesh</summary>
    public MazeModelMesh MazeMesh {
      get { return this.mazeMesh; }
    }

    /// <summary>Creates the maze model's Direct3D resources</summary>
    /// <param name="graphicsDevice">Device on which to create the mesh</param>
    public void CreateDeviceResources(GraphicsDevice graphicsDevice) {
      this.mazeMesh.CreateDeviceResources(graphicsDevice);

      // The device is stored so Draw can set render states on it. Draw must not run before this
      // method.
      this.graphicsDevice = graphicsDevice;
    }

    /// <summary>Destroys the maze model's Direct3D resources</summary>
    public void DestroyDeviceResources() {
      this.mazeMesh.DestroyDeviceResources();
    }

    /// <summary>Draws the effects for a maze model</summary>
    public void Draw() {
      // If the graphics device is set up for front-face rendering,
      // switch it to back-face rendering for the mazes we'll draw.
      // (The base model comes with the opposite chirality and is not
      // compatible).
      if(this.graphicsDevice.RenderState.CullMode != CullMode.CullClockwiseFace) {
        // The mesh's winding order requires clockwise faces to be culled. Other models may change
        // the cull mode between draws, so it is checked every time.
        this.graphicsDevice.RenderState.CullMode = CullMode.CullClockwiseFace;
      }

      foreach(MazeModelMesh mesh in this.meshes) {
        mesh.Draw();
      }
    }

    /// <summary>Single mesh comprising the maze model</summary>
    private MazeModelMesh mazeMesh;
    /// <summary>Graphics device on which the maze is active</summary>
    private GraphicsDevice graphicsDevice;

  }

} // namespace Nuclex.Balance.Models
