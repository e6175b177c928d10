/*
 * Builds one maze mesh from three generated parts (floor, walls and goals) and packs their
 * vertices and 16-bit indices into one shared vertex buffer and one index buffer. Floor data comes
 * first, then walls, then goals, and the constructor gives each later part the index position and
 * vertex-stream byte offset where its data begins. Indices are copied unchanged, so each part's
 * indices still count from its own first vertex, and the stream offset points them at the right
 * slice. The same per-part lists are walked as triangles to feed the collision silhouette
 * generator.
 */
using System;
using System.Collections.Generic;

using Nuclex.Balance.Utility;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Nuclex.Balance.Models {
  /// <summary>Maze model rendered when playing a level</summary>
  public class MazeModelMesh : CustomModelMesh {

    /// <summary>Initializes a new maze model mesh</summary>
    /// <param name="maze">The maze for which the model mesh will be created</param>
    public MazeModelMesh(Maze maze) {
      // The floor sits at the start of both buffers, so it is the only part that gets no offsets
      // here.
      this.floorMeshPart = new MazeFloorModelMeshPart(maze);
      this.wallsMeshPart = new MazeWallsModelMeshPart(maze);
      // The walls start after all floor indices and floor vertices. For example, with 6 floor
      // vertices the byte offset is 6 * 32 = 192, since each VertexPositionNormalTexture is 32
      // bytes.
      this.wallsMeshPart.InternalSetOffsets(
        this.floorMeshPart.GeneratedIndices.Count,
        this.floorMeshPart.GeneratedVertices.Count * VertexPositionNormalTexture.SizeInBytes
      );

      this.goalsMeshPart = new MazeGoalsModelMeshPart(maze);
      // The goals start after floor and walls combined. This must match the copy order in
      // OnCreateDeviceResources, or a part would draw another part's data.
      this.goalsMeshPart.InternalSetOffsets(
        this.floorMeshPart.GeneratedIndices.Count +
          this.wallsMeshPart.GeneratedIndices.Count,
        this.floorMeshPart.GeneratedVertices.Count * VertexPositionNormalTexture.SizeInBytes +
          this.wallsMeshPart.GeneratedVertices.Count * VertexPositionNormalTexture.SizeInBytes
      );

      // This registration order (walls, floor, goals) differs from the buffer layout. Each part is
      // located by its offsets, not by its position in this list.
      this.meshParts.Add(this.wallsMeshPart);
      this.meshParts.Add(this.floorMeshPart);
      this.meshParts.Add(this.goalsMeshPart);

      // The triangles property is a lazy iterator, so it reads the parts' current vertex and index
      // lists whenever it is enumerated.
      this.silhouetteGenerator = new SilhouetteGenerator(this.triangles);
    }

    /// <summary>Walls model-mesh part that is part of the maze</summary>
    public MazeWallsModelMeshPart Walls {
      get { return this.wallsMeshPart; }
    }

    /// <summary>Floor model-mesh part that is part of the maze</summary>
    public MazeFloorModelMeshPart Floor {
      get { return this.floorMeshPart; }
    }

    /// <summary>Goals model-mesh part that is part of the maze</summary>
    public MazeGoalsModelMeshPart Goals {
      get { return this.goalsMeshPart; }
    }

    /// <summary>Called to create device-bound resources</summary>
    protected override void OnCreateDeviceResources() {
      // The vertex buffer is sized from each part's VertexCount, while the array below is sized
      // from GeneratedVertices.Count. The two sums must agree for SetData to fill the buffer.
      this.vertexBuffer = new VertexBuffer(
        this.graphicsDevice,
        typeof(VertexPositionNormalTexture),
        (
          this.floorMeshPart.VertexCount +
          this.wallsMeshPart.VertexCount +
          this.goalsMeshPart.VertexCount
        ),
        ResourceUsage.WriteOnly,
        ResourceManagementMode.Automatic
      );

      {
        VertexPositionNormalTexture[] vertices = new VertexPositionNormalTexture[
          this.floorMeshPart.GeneratedVertices.Count +
          this.wallsMeshPart.GeneratedVertices.Count +
          this.goalsMeshPart.GeneratedVertices.Count
        ];
        // The floor, walls, goals copy order here is what the offsets set in the constructor
        // assume.
        this.floorMeshPart.GeneratedVertices.CopyTo(vertices);
        this.wallsMeshPart.GeneratedVertices.CopyTo(vertices, this.floorMeshPart.GeneratedVertices.Count);
        this.goalsMeshPart.GeneratedVertices.CopyTo(vertices, (
          this.floorMeshPart.GeneratedVertices.Count +
          this.wallsMeshPart.GeneratedVertices.Count
        ));
        this.vertexBuffer.SetData(vertices);
      }

      this.indexBuffer = new IndexBuffer(
        this.graphicsDevice,
        typeof(short),
        (
          this.floorMeshPart.GeneratedIndices.Count +
          this.wallsMeshPart.GeneratedIndices.Count +
          this.goalsMeshPart.GeneratedIndices.Count
        ),
        ResourceUsage.WriteOnly,
        ResourceManagementMode.Automatic
      );

      {
        // Index values are not rebased while copying. The wall indices still start at 0, and the
        // walls' stream offset makes them address the wall vertices.
        short[] indices = new short[
          this.floorMeshPart.GeneratedIndices.Count +
          this.wallsMeshPart.GeneratedIndices.Count +
          this.goalsMeshPart.GeneratedIndices.Count
        ];
        this.floorMeshPart.GeneratedIndices.CopyTo(indices);
        this.wallsMeshPart.GeneratedIndices.CopyTo(indices, this.floorMeshPart.GeneratedIndices.Count);
        this.goalsMeshPart.GeneratedIndices.CopyTo(indices, (
          this.floorMeshPart.GeneratedIndices.Count +
          this.wallsMeshPart.GeneratedIndices.Count
        ));
        this.indexBuffer.SetData(indices);
      }

      // Each part builds its own device resources after the shared buffers are filled.
      this.wallsMeshPart.CreateDeviceResources(this.graphicsDevice);
      this.floorMeshPart.CreateDeviceResources(this.graphicsDevice);
      this.goalsMeshPart.CreateDeviceResources(this.graphicsDevice);
    }

    /// <summary>Called to destroy device-bound resources</summary>
    protected override void OnDestroyDeviceResources() {
      // Part resources are released before the base class runs its own cleanup.
      this.wallsMeshPart.DestroyDeviceResources();
      this.floorMeshPart.DestroyDeviceResources();
      this.goalsMeshPart.DestroyDeviceResources();

      base.OnDestroyDeviceResources();
    }

    /// <summary>Collision detector used to determine ball collisions</summary>
    internal SilhouetteGenerator SilhouetteGenerator {
      get { return this.silhouetteGenerator; }
    }

    /// <summary>Enumerates all triangles in the maze for collision detection</summary>
    private IEnumerable<TriangleVertices> triangles {
      get {
        // The bound Count - 3 skips any trailing group of fewer than three indices, and an empty
        // list yields nothing because 0 <= -3 is false. Indices are looked up in the part's own
        // vertex list, so no offset is needed.
        for(int index = 0; index <= this.wallsMeshPart.GeneratedIndices.Count - 3; index += 3) {
          yield return new TriangleVertices(
            this.wallsMeshPart.GeneratedVertices[this.wallsMeshPart.GeneratedIndices[index + 0]].Position,
            this.wallsMeshPart.GeneratedVertices[this.wallsMeshPart.GeneratedIndices[index + 1]].Position,
            this.wallsMeshPart.GeneratedVertices[this.wallsMeshPart.GeneratedIndices[index + 2]].Position
          );
        }

        // Floor triangles follow the wall triangles. The order only affects the sequence the
        // silhouette generator receives.
        for(int index = 0; index <= this.floorMeshPart.GeneratedIndices.Count - 3; index += 3) {
          yield return new TriangleVertices(
            this.floorMeshPart.GeneratedVertices[this.floorMeshPart.GeneratedIndices[index + 0]].Position,
            this.floorMeshPart.GeneratedVertices[this.floorMeshPart.GeneratedIndices[index + 1]].Position,
            this.floorMeshPart.GeneratedVertices[this.floorMeshPart.GeneratedIndices[index + 2]].Position
          );
        }

        // Goal triangles come last, so goal geometry also takes part in collision.
        for(int index = 0; index <= this.goalsMeshPart.GeneratedIndices.Count - 3; index += 3) {
          yield return new TriangleVertices(
            this.goalsMeshPart.GeneratedVertices[this.goalsMeshPart.GeneratedIndices[index + 0]].Position,
            this.goalsMeshPart.GeneratedVertices[this.goalsMeshPart.GeneratedIndices[index + 1]].Position,
            this.goalsMeshPart.GeneratedVertices[this.goalsMeshPart.GeneratedIndices[index + 2]].Position
          );
        }
      }
    }

    /// <summary>Collision detector for balls moving along the maze floor</summary>
    private SilhouetteGenerator silhouetteGenerator;

    /// <summary>Wall model-mesh part used to render the level walls</summary>
    private MazeWallsModelMeshPart wallsMeshPart;
    /// <summary>Floor model-mesh part used to render the level floor</summary>
    private MazeFloorModelMeshPart floorMeshPart;
    /// <summary>Goals model-mesh part used to render the level objective/goals</summary>
    private MazeGoalsModelMeshPart goalsMeshPart;
  }

} // namespace Nuclex.Balance.Models
