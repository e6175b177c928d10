using System;
using System.Collections.Generic;

using Nuclex.Balance.Utility;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Nuclex.Balance.Models {
  /// <summary>Part of a model resembling a crate or a box</summary>
  public class BoxModelMeshPart : CustomModelMeshPart {

    /// <summary>Initializes a new box model part of the specified dimensions</summary>
    /// <param name="dimensions">Overall size of the model part</param>
    public BoxModelMeshPart(Vector3 dimensions) {
      // Geometry is built once here; the draw ranges below assume the whole list is one part
      // starting at vertex 0 and index 0.
      buildBox(dimensions);

      // Every face is a triangle, so the index count is always a multiple of three; a 2x1x2 crate
      // yields 20 quads, 40 faces.
      faceCount = indices.Count / 3;
      faceStartIndex = 0;
      streamOffset = 0;
      vertexCount = vertices.Count;
      vertexStartIndex = 0;
    }

    public void CreateDeviceResources(GraphicsDevice graphicsDevice) {
      vertexDeclaration = new VertexDeclaration(
        graphicsDevice, VertexPositionNormalTexture.VertexElements
      );
    }

    public void DestroyDeviceResources() {
      // Reads the property rather than the field just created, so this must run after
      // CreateDeviceResources.
      VertexDeclaration.Dispose();
    }

    /// <summary>The vertices generated for the model</summary>
    public List<VertexPositionNormalTexture> GeneratedVertices {
      // Returns the live list, so callers that modify it change the mesh but not the counts taken
      // in the constructor.
      get { return vertices; }
    }

    /// <summary>The indices generated for the model</summary>
    public List<short> GeneratedIndices {
      get { return indices; }
    }

    /// <summary>Regenerates the model part of the specified size</summary>
    /// <param name="dimensions">Dimensions the model part is to have</param>
    private void buildBox(Vector3 dimensions) {
      // Fresh lists on every build, so indices always start at zero for this part.
      vertices = new List<VertexPositionNormalTexture>();
      indices = new List<short>();

      // Outer walls first, then inner walls, then caps; the counts in the constructor do not
      // depend on this order, but vertex indices do.
      buildOuterWalls(dimensions);

      Vector3 insideDimensions = dimensions;
      // Both side walls are subtracted on X and Z, but only the floor on Y because the top is
      // open. Example: 2x1x2 with thickness 0.1 gives 1.8x0.9x1.8 inside.
      insideDimensions.X -= Balance.Default.BoxThickness * 2.0f;
      insideDimensions.Y -= Balance.Default.BoxThickness;
      insideDimensions.Z -= Balance.Default.BoxThickness * 2.0f;

      // The inner floor lands at -insideDimensions.Y, so it sits one thickness above the outer
      // bottom at -dimensions.Y.
      buildInnerWalls(insideDimensions);
      buildWallCaps(dimensions, insideDimensions);
    }

    /// <summary>Builds the wall caps that connect the inner and outer walls</summary>
    /// <param name="outerDimensions">
    ///   Size of the box including walls and rims at the top and bottom
    /// </param>
    /// <param name="innerDimensions">Size of the hollow box inside</param>
    private void buildWallCaps(Vector3 outerDimensions, Vector3 innerDimensions) {
      // Halved so that corners are plus or minus the extents around the centre; height is not
      // halved because the rim lies at Y = 0.
      Vector3 inner = innerDimensions / 2.0f;
      Vector3 outer = outerDimensions / 2.0f;
      // Texture coordinates come from world position times this scale, so the rim texture lines up
      // with the walls at their shared edges.
      Vector3 textureScale = CoordinateConverter.BoxTextureScale;

      // First index is the corner going round the box, second is 0 for outer and 1 for inner ring.
      short[,] verts = new short[4, 2];
      verts[0, 0] = addVertex(
        new Vector3(-outer.X, 0.0f, -outer.Z),
        new Vector3(0.0f, 1.0f, 0.0f),
        new Vector2(-outer.X * textureScale.X, -outer.Z * textureScale.Z)
      );
      verts[1, 0] = addVertex(
        new Vector3(outer.X, 0.0f, -outer.Z),
        new Vector3(0.0f, 1.0f, 0.0f),
        new Vector2(outer.X * textureScale.X, -outer.Z * textureScale.Z)
      );
      verts[2, 0] = addVertex(
        new Vector3(outer.X, 0.0f, outer.Z),
        new Vector3(0.0f, 1.0f, 0.0f),
        new Vector2(outer.X * textureScale.X, outer.Z * textureScale.Z)
      );
      verts[3, 0] = addVertex(
        new Vector3(-outer.X, 0.0f, outer.Z),
        new Vector3(0.0f, 1.0f, 0.0f),
        new Vector2(-outer.X * textureScale.X, outer.Z * textureScale.Z)
      );
      verts[0, 1] = addVertex(
        new Vector3(-inner.X, 0.0f, -inner.Z),
        new Vector3(0.0f, 1.0f, 0.0f),
        new Vector2(-inner.X * textureScale.X, -inner.Z * textureScale.Z)
      );
      verts[1, 1] = addVertex(
        new Vector3(inner.X, 0.0f, -inner.Z),
        new Vector3(0.0f, 1.0f, 0.0f),
        new Vector2(inner.X * textureScale.X, -inner.Z * textureScale.Z)
      );
      verts[2, 1] = addVertex(
        new Vector3(inner.X, 0.0f, inner.Z),
        new Vector3(0.0f, 1.0f, 0.0f),
        new Vector2(inner.X * textureScale.X, inner.Z * textureScale.Z)
      );
      verts[3, 1] = addVertex(
        new Vector3(-inner.X, 0.0f, inner.Z),
        new Vector3(0.0f, 1.0f, 0.0f),
        new Vector2(-inner.X * textureScale.X, inner.Z * textureScale.Z)
      );

      // Each quad is one side of the rim joining the inner ring to the outer ring; corners follow
      // the ring order so all four rim strips face upwards.
      addQuad(verts[3, 1], verts[2, 1], verts[2, 0], verts[3, 0]);
      addQuad(verts[2, 1], verts[1, 1], verts[1, 0], verts[2, 0]);
      addQuad(verts[1, 1], verts[0, 1], verts[0, 0], verts[1, 0]);
      addQuad(verts[0, 1], verts[3, 1], verts[3, 0], verts[0, 0]);
    }

    /// <summary>Builds the five sides of the inner, hollow part of the box</summary>
    /// <param name="dimensions">Dimensions of the hollow, inner section</param>
    private void buildInnerWalls(Vector3 dimensions) {
      // X and Z are centred on the origin, while Y runs from the rim at 0 down to -dimensions.Y.
      Vector3 extents = dimensions / 2.0f;
      // Inner wall normals point into the hollow, opposite to the matching outer walls, and the
      // corner order is mirrored so the faces point inward.
      Vector3 textureScale = CoordinateConverter.BoxTextureScale;

      // Front inner wall (towards positive Z)
      addQuad(
        addVertex(
          new Vector3(extents.X, 0.0f, extents.Z),
          new Vector3(0.0f, 0.0f, -1.0f),
          new Vector2(extents.X * textureScale.X, 0.0f * textureScale.Y)
        ),
        addVertex(
          new Vector3(-extents.X, 0.0f, extents.Z),
          new Vector3(0.0f, 0.0f, -1.0f),
          new Vector2(-extents.X * textureScale.X, 0.0f * textureScale.Y)
        ),
        addVertex(
          new Vector3(-extents.X, -dimensions.Y, extents.Z),
          new Vector3(0.0f, 0.0f, -1.0f),
          new Vector2(-extents.X * textureScale.X, dimensions.Y * textureScale.Y)
        ),
        addVertex(
          new Vector3(extents.X, -dimensions.Y, extents.Z),
          new Vector3(0.0f, 0.0f, -1.0f),
          new Vector2(extents.X * textureScale.X, dimensions.Y * textureScale.Y)
        )
      );

      // Right inner wall (towards positive X)
      addQuad(
        addVertex(
          new Vector3(extents.X, 0.0f, -extents.Z),
          new Vector3(-1.0f, 0.0f, 0.0f),
          new Vector2(extents.Z * textureScale.Z, 0.0f * textureScale.Y)
        ),
        addVertex(
          new Vector3(extents.X, 0.0f, extents.Z),
          new Vector3(-1.0f, 0.0f, 0.0f),
          new Vector2(-extents.Z * textureScale.Z, 0.0f * textureScale.Y)
        ),
        addVertex(
          new Vector3(extents.X, -dimensions.Y, extents.Z),
          new Vector3(-1.0f, 0.0f, 0.0f),
          new Vector2(-extents.Z * textureScale.Z, dimensions.Y * textureScale.Y)
        ),
        addVertex(
          new Vector3(extents.X, -dimensions.Y, -extents.Z),
          new Vector3(-1.0f, 0.0f, 0.0f),
          new Vector2(extents.Z * textureScale.Z, dimensions.Y * textureScale.Y)
        )
      );

      // Back inner wall (towards negative Z)
      addQuad(
        addVertex(
          new Vector3(-extents.X, 0.0f, -extents.Z),
          new Vector3(0.0f, 0.0f, 1.0f),
          new Vector2(extents.X * textureScale.X, 0.0f * textureScale.Y)
        ),
        addVertex(
          new Vector3(extents.X, 0.0f, -extents.Z),
          new Vector3(0.0f, 0.0f, 1.0f),
          new Vector2(-extents.X * textureScale.X, 0.0f * textureScale.Y)
        ),
        addVertex(
          new Vector3(extents.X, -dimensions.Y, -extents.Z),
          new Vector3(0.0f, 0.0f, 1.0f),
          new Vector2(-extents.X * textureScale.X, dimensions.Y * textureScale.Y)
        ),
        addVertex(
          new Vector3(-extents.X, -dimensions.Y, -extents.Z),
          new Vector3(0.0f, 0.0f, 1.0f),
          new Vector2(extents.X * textureScale.X, dimensions.Y * textureScale.Y)
        )
      );

      // Left inner wall (towards negative X)
      addQuad(
        addVertex(
          new Vector3(-extents.X, 0.0f, extents.Z),
          new Vector3(1.0f, 0.0f, 0.0f),
          new Vector2(extents.Z * textureScale.Z, 0.0f * textureScale.Y)
        ),
        addVertex(
          new Vector3(-extents.X, 0.0f, -extents.Z),
          new Vector3(1.0f, 0.0f, 0.0f),
          new Vector2(-extents.Z * textureScale.Z, 0.0f * textureScale.Y)
        ),
        addVertex(
          new Vector3(-extents.X, -dimensions.Y, -extents.Z),
          new Vector3(1.0f, 0.0f, 0.0f),
          new Vector2(-extents.Z * textureScale.Z, dimensions.Y * textureScale.Y)
        ),
        addVertex(
          new Vector3(-extents.X, -dimensions.Y, extents.Z),
          new Vector3(1.0f, 0.0f, 0.0f),
          new Vector2(extents.Z * textureScale.Z, dimensions.Y * textureScale.Y)
        )
      );

      // Bottom surface of the inner box
      addQuad(
        addVertex(
          new Vector3(extents.X, -dimensions.Y, extents.Z),
          new Vector3(0.0f, 1.0f, 0.0f),
          new Vector2(extents.X * textureScale.X, -extents.Z * textureScale.Z)
        ),
        addVertex(
          new Vector3(-extents.X, -dimensions.Y, extents.Z),
          new Vector3(0.0f, 1.0f, 0.0f),
          new Vector2(-extents.X * textureScale.X, -extents.Z * textureScale.Z)
        ),
        addVertex(
          new Vector3(-extents.X, -dimensions.Y, -extents.Z),
          new Vector3(0.0f, 1.0f, 0.0f),
          new Vector2(-extents.X * textureScale.X, extents.Z * textureScale.Z)
        ),
        addVertex(
          new Vector3(extents.X, -dimensions.Y, -extents.Z),
          new Vector3(0.0f, 1.0f, 0.0f),
          new Vector2(extents.X * textureScale.X, extents.Z * textureScale.Z)
        )
      );
    }

    /// <summary>Builds the five sides of the outer shell of the box</summary>
    /// <param name="dimensions">Dimensions of the box including walls and edges</param>
    private void buildOuterWalls(Vector3 dimensions) {
      // The outer shell's top lies at Y = 0 and its bottom at -dimensions.Y; the top is left open
      // and closed only by the rim caps.
      Vector3 extents = dimensions / 2.0f;
      // U runs along the wall and V down from the rim, so textures tile at the same density on
      // every face for a given scale.
      Vector3 textureScale = CoordinateConverter.BoxTextureScale;

      // Front outer wall (towards positive Z)
      addQuad(
        addVertex(
          new Vector3(-extents.X, 0.0f, extents.Z),
          new Vector3(0.0f, 0.0f, 1.0f),
          new Vector2(-extents.X * textureScale.X, 0.0f * textureScale.Y)
        ),
        addVertex(
          new Vector3(extents.X, 0.0f, extents.Z),
          new Vector3(0.0f, 0.0f, 1.0f),
          new Vector2(extents.X * textureScale.X, 0.0f * textureScale.Y)
        ),
        addVertex(
          new Vector3(extents.X, -dimensions.Y, extents.Z),
          new Vector3(0.0f, 0.0f, 1.0f),
          new Vector2(extents.X * textureScale.X, dimensions.Y * textureScale.Y)
        ),
        addVertex(
          new Vector3(-extents.X, -dimensions.Y, extents.Z),
          new Vector3(0.0f, 0.0f, 1.0f),
          new Vector2(-extents.X * textureScale.X, dimensions.Y * textureScale.Y)
        )
      );

      // Right outer wall (towards positive X)
      addQuad(
        addVertex(
          new Vector3(extents.X, 0.0f, extents.Z),
          new Vector3(1.0f, 0.0f, 0.0f),
          new Vector2(-extents.Z * textureScale.Z, 0.0f * textureScale.Y)
        ),
        addVertex(
          new Vector3(extents.X, 0.0f, -extents.Z),
          new Vector3(1.0f, 0.0f, 0.0f),
          new Vector2(extents.Z * textureScale.Z, 0.0f * textureScale.Y)
        ),
        addVertex(
          new Vector3(extents.X, -dimensions.Y, -extents.Z),
          new Vector3(1.0f, 0.0f, 0.0f),
          new Vector2(extents.Z * textureScale.Z, dimensions.Y * textureScale.Y)
        ),
        addVertex(
          new Vector3(extents.X, -dimensions.Y, extents.Z),
          new Vector3(1.0f, 0.0f, 0.0f),
          new Vector2(-extents.Z * textureScale.Z, dimensions.Y * textureScale.Y)
        )
      );

      // Back outer wall (towards negative Z)
      addQuad(
        addVertex(
          new Vector3(extents.X, 0.0f, -extents.Z),
          new Vector3(0.0f, 0.0f, -1.0f),
          new Vector2(-extents.X * textureScale.X, 0.0f * textureScale.Y)
        ),
        addVertex(
          new Vector3(-extents.X, 0.0f, -extents.Z),
          new Vector3(0.0f, 0.0f, -1.0f),
          new Vector2(extents.X * textureScale.X, 0.0f * textureScale.Y)
        ),
        addVertex(
          new Vector3(-extents.X, -dimensions.Y, -extents.Z),
          new Vector3(0.0f, 0.0f, -1.0f),
          new Vector2(extents.X * textureScale.X, dimensions.Y * textureScale.Y)
        ),
        addVertex(
          new Vector3(extents.X, -dimensions.Y, -extents.Z),
          new Vector3(0.0f, 0.0f, -1.0f),
          new Vector2(-extents.X * textureScale.X, dimensions.Y * textureScale.Y)
        )
      );

      // Left outer wall (towards negative X)
      addQuad(
        addVertex(
          new Vector3(-extents.X, 0.0f, -extents.Z),
          new Vector3(-1.0f, 0.0f, 0.0f),
          new Vector2(-extents.Z * textureScale.Z, 0.0f * textureScale.Y)
        ),
        addVertex(
          new Vector3(-extents.X, 0.0f, extents.Z),
          new Vector3(-1.0f, 0.0f, 0.0f),
          new Vector2(extents.Z * textureScale.Z, 0.0f * textureScale.Y)
        ),
        addVertex(
          new Vector3(-extents.X, -dimensions.Y, extents.Z),
          new Vector3(-1.0f, 0.0f, 0.0f),
          new Vector2(extents.Z * textureScale.Z, dimensions.Y * textureScale.Y)
        ),
        addVertex(
          new Vector3(-extents.X, -dimensions.Y, -extents.Z),
          new Vector3(-1.0f, 0.0f, 0.0f),
          new Vector2(-extents.Z * textureScale.Z, dimensions.Y * textureScale.Y)
        )
      );

      // Bottom surface of the outer box
      addQuad(
        addVertex(
          new Vector3(-extents.X, -dimensions.Y, extents.Z),
          new Vector3(0.0f, -1.0f, 0.0f),
          new Vector2(-extents.X * textureScale.X, -extents.Z * textureScale.Z)
        ),
        addVertex(
          new Vector3(extents.X, -dimensions.Y, extents.Z),
          new Vector3(0.0f, -1.0f, 0.0f),
          new Vector2(extents.X * textureScale.X, -extents.Z * textureScale.Z)
        ),
        addVertex(
          new Vector3(extents.X, -dimensions.Y, -extents.Z),
          new Vector3(0.0f, -1.0f, 0.0f),
          new Vector2(extents.X * textureScale.X, extents.Z * textureScale.Z)
        ),
        addVertex(
          new Vector3(-extents.X, -dimensions.Y, -extents.Z),
          new Vector3(0.0f, -1.0f, 0.0f),
          new Vector2(-extents.X * textureScale.X, extents.Z * textureScale.Z)
        )
      );
    }

    /// <summary>Adds a vertex to the vertex list</summary>
    /// <param name="position">Position of the vertex</param>
    /// <param name="normal">Normal of the vertex</param>
    /// <param name="textureCoordinates">Texture coordinates of the vertex</param>
    /// <returns>The index of the newly added vertex</returns>
    private short addVertex(
      Vector3 position, Vector3 normal, Vector2 textureCoordinates
    ) {
      // The index is the list position before adding; the cast to short means more than 32767
      // vertices would wrap to negative indices.
      short index = (short)vertices.Count;
      vertices.Add(
        new VertexPositionNormalTexture(position, normal, textureCoordinates)
      );
      return index;
    }

    /// <summary>Adds the three indices of a triangle to the index list</summary>
    /// <param name="index1">Index of the first vertex in the triangle</param>
    /// <param name="index2">Index of the second vertex in the triangle</param>
    /// <param name="index3">Index of the third vertex in the triangle</param>
    /// <remarks>
    ///   The indices are added in reverse order because we're coming from DirectX
    /// </remarks>
    private void addTriangle(
      short index1, short index2, short index3
    ) {
      // Swaps the second and third index, reversing the winding of the given order.
      indices.Add(index1);
      indices.Add(index3);
      indices.Add(index2);
    }

    /// <summary>Adds the six indices of a quad to the index list</summary>
    /// <param name="index1">Index of the first vertex in the quad</param>
    /// <param name="index2">Index of the second vertex in the quad</param>
    /// <param name="index3">Index of the third vertex in the quad</param>
    /// <param name="index4">Index of the fourth vertex in the quad</param>
    /// <remarks>
    ///   The indices are added in reverse order because we're coming from DirectX
    /// </remarks>
    private void addQuad(
      short index1, short index2, short index3, short index4
    ) {
      // Corners are given around the quad's edge; the quad splits along the 1-3 diagonal into
      // triangles 1-4-3 and 1-3-2, both in reversed winding.
      indices.Add(index1);
      indices.Add(index4);
      indices.Add(index3);

      indices.Add(index1);
      indices.Add(index3);
      indices.Add(index2);
    }

    /// <summary>List of vertices containing the generated mesh</summary>
    private List<VertexPositionNormalTexture> vertices;
    /// <summary>List of indices referencing the vertices</summary>
    private List<short> indices;

  }

} // namepace Nuclex.Balance.Models
