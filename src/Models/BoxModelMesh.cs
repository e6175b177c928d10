using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Nuclex.Balance.Utility;

namespace Nuclex.Balance.Models {

  /// <summary>Graphics mesh for the four walls and the floor of the ball box</summary>
  public class BoxModelMesh : CustomModelMesh {

    /// <summary>Initializes a new box model mesh</summary>
    /// <param name="dimensions">Dimensions of the box to create a mesh for</param>
    public BoxModelMesh(Vector3 dimensions) :
      base() {

      // The part must be added before the silhouette generator below reads its generated vertices
      // and indices.
      this.boxMeshPart = new BoxModelMeshPart(dimensions);
      meshParts.Add(this.boxMeshPart);

      // Build a silhouette generator for the box model
      this.silhouetteGenerator = new SilhouetteGenerator(triangles);
    }

    /// <summary>Creates device resources after the graphics device is ready</summary>
    protected override void OnCreateDeviceResources() {
      // The vertex buffer holds the part's generated vertices in their list order, which the
      // indices refer to.
      vertexBuffer = new VertexBuffer(graphicsDevice, typeof(VertexPositionNormalTexture),
        this.boxMeshPart.GeneratedVertices.Count, ResourceUsage.WriteOnly,
        ResourceManagementMode.Automatic
      );
      vertexBuffer.SetData<VertexPositionNormalTexture>(this.boxMeshPart.GeneratedVertices.ToArray());
      
      // Indices are 16 bit, so the box may use at most 32767 addressable vertices.
      indexBuffer = new IndexBuffer(graphicsDevice, typeof(short),
        this.boxMeshPart.GeneratedIndices.Count, ResourceUsage.WriteOnly,
        ResourceManagementMode.Automatic
      );
      indexBuffer.SetData<short>(this.boxMeshPart.GeneratedIndices.ToArray());

      // The part's own resources are made after the shared buffers are filled.
      this.boxMeshPart.CreateDeviceResources(graphicsDevice);
    }

    /// <summary>Destroys all device resources before the graphics device is shut down</summary>
    protected override void OnDestroyDeviceResources() {
      this.boxMeshPart.DestroyDeviceResources();
      base.OnDestroyDeviceResources();
    }

    /// <summary>Made available for the model to build its silhouette generator</summary>
    internal SilhouetteGenerator SilhouetteGenerator {
      get { return this.silhouetteGenerator; }
    }

    /// <summary>Generates all triangles constituting the box's mesh</summary>
    private IEnumerable<TriangleVertices> triangles {
      get {
        // Indices are read three at a time as separate triangles; a trailing incomplete group is
        // skipped.
        for(int i = 0; i < this.boxMeshPart.GeneratedIndices.Count - 2; i += 3) {
          yield return new TriangleVertices(
            this.boxMeshPart.GeneratedVertices[this.boxMeshPart.GeneratedIndices[i + 0]].Position,
            this.boxMeshPart.GeneratedVertices[this.boxMeshPart.GeneratedIndices[i + 1]].Position,
            this.boxMeshPart.GeneratedVertices[this.boxMeshPart.GeneratedIndices[i + 2]].Position
          );
        }
      }
    }

    /// <summary>The box mesh part consisting of the floor and walls</summary>
    private BoxModelMeshPart boxMeshPart;
    /// <summary>Figures out the box silhouette for shadow algorithms</summary>
    private SilhouetteGenerator silhouetteGenerator;

  }

} // namespace Nuclex.Balance.Models
