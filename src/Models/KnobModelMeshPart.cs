using System;
using System.Collections.Generic;

using Nuclex.Balance.Utility;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Nuclex.Balance.Models {
  /// <summary>Object model for a cylindrical knob</summary>
  public class KnobModelMeshPart : CustomModelMeshPart {
    #region class ModelMeshPart

    /// <summary>Initializes a new knob mesh part</summary>
    /// <param name="radius">Radius of the knob</param>
    /// <param name="length">Height of the knob</param>
    public KnobModelMeshPart( 
      float radius, float length
    ) {
      buildKnob(radius, length);

      // All counts come from the generated lists. One contiguous range starts at vertex 0 and
      // index 0.
      this.faceCount = indices.Count / 3;
      this.faceStartIndex = 0;
      this.streamOffset = 0;
      this.vertexCount = vertices.Count;
      this.vertexStartIndex = 0;
    }

    /// <summary>Creates the hardware resources for the model mesh part</summary>
    /// <param name="graphicsDevice">Device on which to create the resources</param>
    public void CreateDeviceResources(GraphicsDevice graphicsDevice) {
      // Only a vertex declaration is created here. The vertices and indices stay in the lists
      // exposed below, for the caller to upload.
      this.vertexDeclaration = new VertexDeclaration(
        graphicsDevice, VertexPositionNormalTexture.VertexElements
      );
    }

    /// <summary>Destroys the hardware resources of the model part</summary>
    public void DestroyDeviceResources() {
      this.VertexDeclaration.Dispose();
    }

    /// <summary>Retrieves the vertices that have been generated for the mesh part</summary>
    public List<VertexPositionNormalTexture> GeneratedVertices {
      get { return this.vertices; }
    }

    /// <summary>Retrieves the indices that have been generated for the mesh part</summary>
    public List<short> GeneratedIndices {
      get { return this.indices; }
    }

    #endregion // class ModelMeshPart

    #region Knob generation

    /// <summary>Generates the vertices and indices for the knob</summary>
    /// <param name="radius">Radius of the knob body</param>
    /// <param name="length">Height of the knob body</param>
    private void buildKnob(float radius, float length) {
      this.vertices = new List<VertexPositionNormalTexture>();
      this.indices = new List<short>();

      Vector3 textureScale = CoordinateConverter.KnobTextureScale;
      // Each segment keeps four vertices at the same angle: the top cap rim, the shell top, the
      // shell bottom and the bottom cap rim. The rims are duplicated so caps and shell get
      // separate normals and texture mapping, and the edge stays hard.
      short[,] ringIndices = new short[Balance.Default.KnobSegments, 4];

      // Add a center vertex that all top side triangles of the knob converge into
      short centerVertex = addVertex(
        new Vector3(0.0f, 0.0f, 0.0f), Vector3.UnitY, Vector2.Zero
      );

      for(int index = 0; index < Balance.Default.KnobSegments; ++index) {
        // Example: with 16 segments each step is 22.5 degrees. The last step stops short of 360,
        // and the wrap-around is handled by nextIndex.
        float angle = ((float)index / Balance.Default.KnobSegments) * MathHelper.TwoPi;

        // Negating the sine makes the angle run counter-clockwise when seen from +Y.
        Vector3 ringVector = new Vector3(
          (float)Math.Cos(angle), 0.0f, -(float)Math.Sin(angle)
        );
        Vector3 ringCoordinate = ringVector * radius;

        // Top vertex (on the rim between the upper knob face and the outer shell)
        ringIndices[index, 0] = addVertex(
          ringCoordinate, Vector3.UnitY, new Vector2(
            ringCoordinate.X * textureScale.X, ringCoordinate.Z * textureScale.Y
          )
        );

        // Outer shell vertex at the top
        ringIndices[index, 1] = addVertex(
          ringCoordinate, ringVector, new Vector2(0.0f * textureScale.X, angle * textureScale.Y)
        );

        // Outer shell vertex at the bottom
        ringCoordinate.Y = -length;
        // The same X and Z at Y = -length: the knob hangs downward from its top face at Y = 0.
        ringIndices[index, 2] = addVertex(
          ringCoordinate, ringVector, new Vector2(-length * textureScale.X, angle * textureScale.Y)
        );

        // Bottom vertex (on the rim between the lower knob face and the outer shell)
        ringIndices[index, 3] = addVertex(
          ringCoordinate, -Vector3.UnitY, new Vector2(
            ringCoordinate.X * textureScale.X, ringCoordinate.Z * textureScale.Y
          )
        );
      }

      // Add a center vertex that all bottom side triangles of the knob converge into
      short bottomVertex = addVertex(
        new Vector3(0.0f, -length, 0.0f), -Vector3.UnitY, Vector2.Zero
      );

      // Connect the outer ring vertex closest to the center with the center vertex
      for(int index = 0; index < Balance.Default.KnobSegments; ++index) {
        // The last segment wraps back to the first so the ring is closed.
        int nextIndex = (index == Balance.Default.KnobSegments - 1) ? 0 : index + 1;
        addTriangle(centerVertex, ringIndices[nextIndex, 0], ringIndices[index, 0]);
      }

      // Connect the outer ring vertices with each other
      for(int index = 0; index < Balance.Default.KnobSegments; ++index) {
        int nextIndex = (index == Balance.Default.KnobSegments - 1) ? 0 : index + 1;
        addQuad(
          ringIndices[index, 1], ringIndices[nextIndex, 1],
          ringIndices[nextIndex, 2], ringIndices[index, 2]
        );
      }

      // Connect the outer ring vertex closest to the bottom with the center vertex
      for(int index = 0; index < Balance.Default.KnobSegments; ++index) {
        int nextIndex = (index == Balance.Default.KnobSegments - 1) ? 0 : index + 1;
        // The vertex order is mirrored from the top cap, so the bottom faces outward in the
        // opposite direction.
        addTriangle(ringIndices[nextIndex, 3], bottomVertex, ringIndices[index, 3]);
      }
    }

    /// <summary>Adds a vertex to the knob mesh</summary>
    /// <param name="position">Position of the vertex</param>
    /// <param name="normal">Surface normal of the vertex</param>
    /// <param name="textureCoordinates">Texture coordinates of the vertex</param>
    /// <returns>The index of the newly added vertex</returns>
    private short addVertex(
      Vector3 position, Vector3 normal, Vector2 textureCoordinates
    ) {
      // Indices are 16-bit. Past 32767 vertices the cast wraps around, which limits KnobSegments
      // to roughly 8000.
      short index = (short)(this.vertices.Count);

      this.vertices.Add(
        new VertexPositionNormalTexture(position, normal, textureCoordinates)
      );
      
      return index;
    }

    /// <summary>Adds a triangle to the knob consisting of existing vertices</summary>
    /// <param name="index1">Index of the first vertex</param>
    /// <param name="index2">Index of the second vertex</param>
    /// <param name="index3">Index of the third vertex</param>
    private void addTriangle(short index1, short index2, short index3) {
      // The last two indices are stored swapped, which reverses the given winding. The triangle
      // order at the call sites relies on this.
      this.indices.Add(index1);
      this.indices.Add(index3);
      this.indices.Add(index2);
    }

    /// <summary>Adds a new quad consisting of four vertices to the knob</summary>
    /// <param name="index1">Index of the first vertex</param>
    /// <param name="index2">Index of the second vertex</param>
    /// <param name="index3">Index of the third vertex</param>
    /// <param name="index4">Index of the fourth vertex</param>
    private void addQuad(short index1, short index2, short index3, short index4) {
      // The quad is split along its index1-index3 diagonal, with the same reversed winding that
      // addTriangle uses.
      this.indices.Add(index1);
      this.indices.Add(index4);
      this.indices.Add(index3);

      this.indices.Add(index1);
      this.indices.Add(index3);
      this.indices.Add(index2);
    }

    #endregion // Knob generation

    /// <summary>All vertices that form the 3D geometry of the knob</summary>
    private List<VertexPositionNormalTexture> vertices;
    /// <summary>Indices declaring the vertex order inside the vertices list</summary>
    private List<short> indices;
  }

} // namespace Nuclex.Balance.Models
