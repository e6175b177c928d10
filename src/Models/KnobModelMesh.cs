using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Nuclex.Balance.Utility;

namespace Nuclex.Balance.Models {

  /// <summary>Model containing a knob</summary>
  public class KnobModelMesh : CustomModelMesh {

    /// <summary>Initializes a new knob model</summary>
    /// <param name="radius">Radius of the knob's round surface</param>
    /// <param name="length">Length of the visible part of the knob</param>
    public KnobModelMesh(float radius, float length) {
        // The knob is the only part, so it owns the whole vertex and index buffer starting at
        // offset zero.
        this.knobMeshPart = new KnobModelMeshPart(radius, length);
        this.meshParts.Add(this.knobMeshPart);

        // The generator receives a lazy sequence; triangles are read from the part's lists
        // whenever it enumerates them.
        this.silhouetteGenerator = new SilhouetteGenerator(this.triangles);
    }

    /// <summary>Called when the device resources are to be created</summary>
    /// <remarks>
    ///   Use this to store any device references this object needs to keep.
    /// </remarks>
    protected override void OnCreateDeviceResources() {
      // The vertex buffer size is taken from the part's list, so the part must be fully built
      // before device resources are created.
      this.vertexBuffer = new VertexBuffer(
        this.graphicsDevice, typeof(VertexPositionNormalTexture),
        this.knobMeshPart.GeneratedVertices.Count,
        ResourceUsage.WriteOnly, ResourceManagementMode.Automatic
      );
      this.vertexBuffer.SetData<VertexPositionNormalTexture>(
        this.knobMeshPart.GeneratedVertices.ToArray()
      );

      // Indices are 16-bit, limiting the part to 32767 addressable vertices.
      this.indexBuffer = new IndexBuffer(
        this.graphicsDevice, typeof(short),
        this.knobMeshPart.GeneratedIndices.Count,
        ResourceUsage.WriteOnly, ResourceManagementMode.Automatic
      );
      this.indexBuffer.SetData<short>(
        this.knobMeshPart.GeneratedIndices.ToArray()
      );

      // Gives the part its vertex declaration, which Draw needs when setting the stream stride.
      this.knobMeshPart.CreateDeviceResources(this.graphicsDevice);
    }

    /// <summary>Called when the device resources should be released</summary>
    protected override void OnDestroyDeviceResources() {
      // The part is released first, then the base class disposes the shared buffers and forgets
      // the device.
      this.knobMeshPart.DestroyDeviceResources();
      base.OnDestroyDeviceResources();
    }

    /// <summary>
    ///   associated Silhouette edge detector instance
    /// </summary>
    internal SilhouetteGenerator SilhouetteGenerator {
      get { return this.silhouetteGenerator; }
    }

    /// <summary>Triangles of the mesh for Silhouette edge detection</summary>
    private IEnumerable<TriangleVertices> triangles {
      get {
        // The bound Count - 2 stops at the last complete group of three, so a trailing incomplete
        // group is skipped.
        for(int index = 0; index < this.knobMeshPart.GeneratedIndices.Count - 2; index += 3) {
          yield return new TriangleVertices(
            this.knobMeshPart.GeneratedVertices[this.knobMeshPart.GeneratedIndices[index + 0]].Position,
            this.knobMeshPart.GeneratedVertices[this.knobMeshPart.GeneratedIndices[index + 1]].Position,
            this.knobMeshPart.GeneratedVertices[this.knobMeshPart.GeneratedIndices[index + 2]].Position
          );
        } // for index
      }
    }

    /// <summary>Portion of the model containing the knob</summary>
    private KnobModelMeshPart knobMeshPart;

    /// <summary>
    ///   Associated SilhouetteGenerator instance
    /// </summary>
    private SilhouetteGenerator silhouetteGenerator;

  }

} // namespace Nuclex.Balance.Models
