using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Nuclex.Balance.Models {

  /// <summary>Part of a model consisting of just a sphere</summary>
  public class BallModelMeshPart : CustomModelMeshPart {

    /// <summary>Initializes a new ball model</summary>
    /// <param name="radius">Radius of the ball</param>
    public BallModelMeshPart(float radius) {
      this.buildBall(radius);

      // Set the properties that are constant since construction time
      this.faceCount = this.indices.Count / 3;
      this.faceStartIndex = 0;
      this.streamOffset = 0;
      // The part fills the whole buffer, hence zero offsets and start indices.
      this.vertexCount = this.vertices.Count;
      this.vertexStartIndex = 0;
    }

    /// <summary>Called when the device resources are to be created</summary>
    /// <param name="graphicsDevice">
    ///   Graphics device on which the resources will be created
    /// </param>
    public void CreateDeviceResources(GraphicsDevice graphicsDevice) {
      this.vertexDeclaration = new VertexDeclaration(
        graphicsDevice, VertexPositionNormalTexture.VertexElements
      );
    }

    /// <summary>Called when the device resources should be released</summary>
    public void DestroyDeviceResources() {
      // Throws if called before CreateDeviceResources, since the declaration is still null then.
      this.VertexDeclaration.Dispose();
    }

    /// <summary>Gets the generated vertices</summary>
    public List<VertexPositionNormalTexture> GeneratedVertices {
      get { return this.vertices; }
    }

    /// <summary>Gets the generated vertex indices</summary>
    public List<short> GeneratedIndices {
      get { return this.indices; }
    }

    /// <summary>Generates the vertices and indices which make up the ball</summary>
    /// <param name="radius">Radius of the ball</param>
    private void buildBall(float radius) {
      this.vertices = new List<VertexPositionNormalTexture>();
      this.indices = new List<short>();

      // To create the ball, we'll start on the XY plane and increase the Z a bit.
      // Now we can create a circle of a certain radius in that plane, spaced by the
      // amount of ball segments the ball should look chubby. With this plane circle,
      // we can create matching circles in higher Z positions using the ball's center
      // point, its current Z position (distance to center) and the height it should
      // be at. 

      short[,] ballHullVertices = new short[Balance.Default.BallRings, Balance.Default.BallSegments];

      // The ball's north pole vertex is always the same in the ball
      short northPoleVertex = this.addVertex(
        new Vector3(0.0f, radius, 0.0f),
        new Vector3(0.0f, 1.0f, 0.0f),
        Vector2.UnitY
      );

      // Create multiple rings between the north and south pole of the ball. Each ring
      // holds vertices at equal distances around the ball's center.
      for(int ring = 0; ring < Balance.Default.BallRings; ++ring) {

        // Scale ring from -1 at the south pole planet to +1 at the north pole
        float y = ((float)(ring + 1) / (Balance.Default.BallRings + 1)) * 2.0f - 1.0f;

        // Uses Phytagoras: remaining length = base length^2 + height^2
        // Remaining length (coordinates on ring's plane)
        float newRadius = (float)Math.Sqrt(1.0f - y * y);
        // Y is negated below, so ring 0 lies nearest the north pole, which is what the top cap
        // loop expects.
        for(int index = 0; index < Balance.Default.BallSegments; ++index) {
          // Coordinates, x and z remain unscaled. Cosin creates vectors along X,
          // sine along Y and subsequently we also build the Z coordinates from sine
          // Translation is assured by the prior scaling of the Y coordinate

          float circleAngle = (
            ((float)index / Balance.Default.BallSegments) * MathHelper.TwoPi
          );

          // Create the normalized vertex coordinates along the ring
          Vector3 normalizedPosition = new Vector3(
            (float)Math.Cos(circleAngle) * newRadius,
            -y,
            -(float)Math.Sin(circleAngle) * newRadius
          );

          // Create the actual vertex coordinates along the ring
          Vector3 actualPosition = normalizedPosition * radius;

          // Ring vertices are recorded by ring and segment so the cap and band loops can stitch
          // neighbours by index.
          ballHullVertices[ring, index] = this.addVertex(
            actualPosition,
            normalizedPosition,
            new Vector2(
              circleAngle / MathHelper.TwoPi,
              -y / 2.0f +  0.5f
            )
          );
        }
      }

      // We need the south pole vertex to create the first ring there
      short southPoleVertex = this.addVertex(
        new Vector3(0.0f, -radius, 0.0f),
        new Vector3(0.0f, -1.0f, 0.0f),
        Vector2.Zero
      );

      // Create the top
      for(int i = 0; i < Balance.Default.BallSegments; ++i) {
        // The last segment wraps to segment 0 to close each ring; no seam vertex is duplicated.
        int nextI = (i == Balance.Default.BallSegments - 1) ? 0 : i + 1;
        short thisVertex = ballHullVertices[0, i];
        short nextVertex = ballHullVertices[0, nextI];
        this.addTriangle(northPoleVertex, nextVertex, thisVertex);
      }

      // Stops one ring early because each band joins ring j to ring j+1.
      for(int j = 0; j < Balance.Default.BallRings - 1; ++j) {
        for(int i = 0; i < Balance.Default.BallSegments; ++i) {
          int nextI = (i == Balance.Default.BallSegments - 1) ? 0 : i + 1;
          // Cross points in ballHullVertices[j,i] ballHullVertices[j,nextI]
          //                    ballHullVertices[j+1,i] ballHullVertices[j+1,nextI]
          short thisTopVertex = ballHullVertices[j, i];
          short nextTopVertex = ballHullVertices[j, nextI];
          short thisBtmVertex = ballHullVertices[j + 1, i];
          short nextBtmVertex = ballHullVertices[j + 1, nextI];
          this.addQuad(thisTopVertex, nextTopVertex, nextBtmVertex, thisBtmVertex);
        }
      }

      // Create the bottom
      for(int i = 0; i < Balance.Default.BallSegments; ++i) {
        int nextI = (i == Balance.Default.BallSegments - 1) ? 0 : i + 1;
        short thisVertex = ballHullVertices[Balance.Default.BallRings - 1, i];
        short nextVertex = ballHullVertices[Balance.Default.BallRings - 1, nextI];
        this.addTriangle(thisVertex, nextVertex, southPoleVertex);
      }
    }

    /// <summary>Adds a vertex to the model</summary>
    /// <param name="position">Position of the new vertex</param>
    /// <param name="normal">Normal the new vertex will be initialized with</param>
    /// <param name="textureCoordinates">
    ///   Texture coordinates the new vertex will be initialized with
    /// </param>
    /// <returns>The index of the new vertex</returns>
    private short addVertex(
      Vector3 position, Vector3 normal, Vector2 textureCoordinates
    ) {
      // Indices are shorts, so more than 32767 vertices would wrap to negative values.
      short newVertexIndex = (short)this.vertices.Count;

      this.vertices.Add(
        new VertexPositionNormalTexture(position, normal, textureCoordinates)
      );

      return newVertexIndex;
    }

    /// <summary>Adds a triangle to the end of the mesh</summary>
    /// <param name="index1">First index of the triangle</param>
    /// <param name="index2">Second index of the triangle</param>
    /// <param name="index3">Third index of the triangle</param>
    private void addTriangle(short index1, short index2, short index3) {
      this.indices.Add(index1);
      // Writes the second and third indices swapped, so all callers pass corners in the opposite
      // winding to the one stored.
      this.indices.Add(index3);
      this.indices.Add(index2);
    }

    /// <summary>Adds a quad to the end of the mesh</summary>
    /// <param name="index1">First index of the quad</param>
    /// <param name="index2">Second index of the quad</param>
    /// <param name="index3">Third index of the quad</param>
    /// <param name="index4">Fourth index of the quad</param>
    private void addQuad(
      short index1, short index2, short index3, short index4
    ) {
      // Splits the quad into triangles 1-4-3 and 1-3-2, sharing the diagonal between corners 1 and
      // 3.
      this.indices.Add(index1);
      this.indices.Add(index4);
      this.indices.Add(index3);
      this.indices.Add(index1);
      this.indices.Add(index3);
      this.indices.Add(index2);
    }

    /// <summary>The individual vertices the mesh's triangles will be made of</summary>
    private List<VertexPositionNormalTexture> vertices;

    /// <summary>Groups of three vertices that act as triangles</summary>
    private List<short> indices;

  }

} // namespace Nuclex.Balance.Models
