/*
 * Builds a sphere mesh around a single ball mesh part and gives it a silhouette generator that
 * reads the part's triangles. On device resource creation, it copies the part's generated vertices
 * and 16-bit indices into write-only device buffers, then lets the part create its own resources.
 * Destruction runs in the reverse order: the part first, then the base class.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Nuclex.Balance.Utility;

namespace Nuclex.Balance.Models {

  public class BallModelMesh : CustomModelMesh {

    public BallModelMesh(float radius) {
      this.ballMeshPart = new BallModelMeshPart(radius);
      this.meshParts.Add(this.ballMeshPart);

      // The generator gets the lazy triangle iterator, so each enumeration reads whatever the
      // part's vertex and index lists currently hold.
      this.silhouetteGenerator = new SilhouetteGenerator(this.triangles);
    }

    /// <summary>Validates and recreates all device resources</summary>
    protected override void OnCreateDeviceResources() {
      this.vertexBuffer = new VertexBuffer(
        this.graphicsDevice, typeof(VertexPositionNormalTexture),
        this.ballMeshPart.GeneratedVertices.Count,
        ResourceUsage.WriteOnly, ResourceManagementMode.Automatic
      );
      this.vertexBuffer.SetData<VertexPositionNormalTexture>(
        this.ballMeshPart.GeneratedVertices.ToArray()
      );
      // Indices are stored as shorts, so the sphere's vertex count must stay within the 16-bit
      // signed index range.
      this.indexBuffer = new IndexBuffer(
        this.graphicsDevice, typeof(short), this.ballMeshPart.GeneratedIndices.Count,
        ResourceUsage.WriteOnly, ResourceManagementMode.Automatic
      );
      this.indexBuffer.SetData<short>(
        this.ballMeshPart.GeneratedIndices.ToArray()
      );

      this.ballMeshPart.CreateDeviceResources(this.graphicsDevice);
    }

    /// <summary>Destroys all device resources used by this mesh</summary>
    protected override void OnDestroyDeviceResources() {
      this.ballMeshPart.DestroyDeviceResources();

      base.OnDestroyDeviceResources();
    }

    /// <summary>Iterates over all triangles in the ball mesh</summary>
    private IEnumerable<TriangleVertices> triangles {
      get {
        // The bound stops at the last complete triple; with 7 indices, triangles start at 0 and 3,
        // and the trailing index is ignored.
        for(int index = 0; index <= this.ballMeshPart.GeneratedIndices.Count - 3; index += 3 ) {
          yield return new TriangleVertices(
            this.ballMeshPart.GeneratedVertices[this.ballMeshPart.GeneratedIndices[index + 0]].Position,
            this.ballMeshPart.GeneratedVertices[this.ballMeshPart.GeneratedIndices[index + 1]].Position,
            this.ballMeshPart.GeneratedVertices[this.ballMeshPart.GeneratedIndices[index + 2]].Position
          );
        }
      }
    }

    /// <summary>Silhouette generator contained in this ball mesh</summary>
    internal SilhouetteGenerator SilhouetteGenerator {
      get { return this.silhouetteGenerator; }
    }

    /// <summary>Ball mesh part containing the sphere's geometry</summary>
    private BallModelMeshPart ballMeshPart;
    /// <summary>Silhouette generator</summary>
    private SilhouetteGenerator silhouetteGenerator;

  }

} // namespace Nuclex.Balance.Models
