using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Nuclex.Balance.Utility;

namespace Nuclex.Balance.Models {

  /// <summary>Graphics mesh of the goal rings in a maze</summary>
  public class MazeGoalsModelMeshPart : CustomModelMeshPart {

    /// <summary>Stores references to vertices that have been created/require creation</summary>
    private struct GoalRingVertexIndices {

      /// <summary>Vertices of the ring around the hole</summary>
      public short[,] HoleVertices;

    }

    /// <summary>Initializes a new maze model mesh part</summary>
    /// <param name="maze">Maze the mesh will be generated for</param>
    public MazeGoalsModelMeshPart(Maze maze) :
      base() {

      // The mesh is generated immediately, so the counts below describe the finished lists.
      buildGoals(maze);

      // Every three indices make one triangle.
      this.faceCount = this.goalIndices.Count / 3;
      this.faceStartIndex = 0;
      this.streamOffset = 0;

      this.vertexCount = this.goalVertices.Count;
      this.vertexStartIndex = 0;
    }

    /// <summary>Called by the mesh model when this part has been added</summary>
    /// <param name="faceStartIndex">Index of the face at which this part starts</param>
    /// <param name="streamOffset">Offset in the vertex stream</param>
    internal void InternalSetOffsets(int faceStartIndex, int streamOffset) {
      // Called once the part is placed in a shared buffer, moving its start from the zero set by
      // the constructor.
      this.faceStartIndex = faceStartIndex;
      this.streamOffset = streamOffset;
    }

    /// <summary>Creates the mesh part's device resources</summary>
    /// <param name="graphicsDevice">Graphics device the mesh will be drawn with</param>
    public void CreateDeviceResources(GraphicsDevice graphicsDevice) {
      this.vertexDeclaration = new VertexDeclaration(
        graphicsDevice,
        VertexPositionNormalTexture.VertexElements
      );
    }

    /// <summary>Destroyes the mesh part's device resources</summary>
    public void DestroyDeviceResources() {
      VertexDeclaration.Dispose();
    }

    public List<VertexPositionNormalTexture> GeneratedVertices {
      get { return this.goalVertices; }
    }

    public List<short> GeneratedIndices {
      get { return this.goalIndices; }
    }

    /// <summary>Builds the mesh based on the specified maze</summary>
    /// <param name="maze">Maze the mesh will be built for</param>
    void buildGoals(Maze maze) {
      this.goalVertices = new List<VertexPositionNormalTexture>();
      this.goalIndices = new List<short>();

      CoordinateConverter cc = new CoordinateConverter(maze);

      buildFloorPlates(maze, cc);
    }

    /// <summary>Builds goal rings for all exit tiles</summary>
    /// <param name="maze">Maze for which the goal rings are to be built</param>
    /// <param name="cc">Coordinate converter for the conversion of maze coordinates</param>
    void buildFloorPlates(Maze maze, CoordinateConverter cc) {
      // One extra row and column mirror corner-indexed tables, though only tile indices are used
      // here.
      this.cornerIndices = new GoalRingVertexIndices[maze.Width + 1, maze.Height + 1];

      for(int x = 0; x < maze.Width; ++x) {
        bool xIsOdd = (x & 1) != 0;

        for(int y = 0; y < maze.Height; ++y) {
          bool yIsOdd = (y & 1) != 0;

          // Goal rings are only built on tiles at odd coordinates
          if(xIsOdd && yIsOdd) {
            switch(maze[x, y]) {
              case TileType.Exit: { buildHoleFloorTile(cc, x, y); break; }
            }
          }
        }
      }

      // The cache is only needed during building and is released afterwards.
      this.cornerIndices = null;
    }

    /// <summary>Builds both the holes and the floor of the ring around a hole</summary>
    /// <param name="cc">Coordinate converter used to convert maze coordinates</param>
    /// <param name="x">X coordinate of the tile column in the maze</param>
    /// <param name="y">Y coordinate of the tile row in the maze</param>
    void buildHoleFloorTile(CoordinateConverter cc, int x, int y) {
      // The last segment uses index HoleSegments, the duplicated seam vertex, so the ring closes
      // with texture coordinate 1.
      for(int segment = 0; segment < Balance.Default.HoleSegments; ++segment) {
        int otherSegment = segment + 1;

        // Side 1 is the outer circle and side 0 the inner one, so each quad spans the ring's
        // width.
        addQuad(
          getHoleVertex(cc, x, y, 1, otherSegment),
          getHoleVertex(cc, x, y, 1, segment),
          getHoleVertex(cc, x, y, 0, segment),
          getHoleVertex(cc, x, y, 0, otherSegment)
        );
      }
      
    }

    /// <summary>Provides a hole vertex for the given tile</summary>
    /// <param name="cc">Coordinate converter used to convert maze coordinates</param>
    /// <param name="x">X coordinate of the tile the vertex is needed for</param>
    /// <param name="y">Y coordinate of the tile the vertex is needed for</param>
    /// <param name="side">Whether the vertex is on the upper or lower side of the ring</param>
    /// <param name="index">Index of the vertex to find</param>
    /// <returns>The index of the requested vertex</returns>
    private short getHoleVertex(CoordinateConverter cc, int x, int y, int side, int index) {
      // The ring of a tile is built once, on first request; later calls reuse its cached indices.
      if(this.cornerIndices[x, y].HoleVertices == null) {
        // Only rows 0 and 1 are filled; rows 2 and 3 stay unused.
        this.cornerIndices[x, y].HoleVertices = new short[4, Balance.Default.HoleSegments + 1];

        float radius = Balance.Default.HoleRadius;

        Vector2 holePosition = cc.WorldCoordinates(x, y);
        holePosition.X += Balance.Default.TileSize / 2.0f;
        holePosition.Y += Balance.Default.TileSize / 2.0f;

        for(int i = 0; i < Balance.Default.HoleSegments; ++i) {
          // Example: with 16 segments, i = 4 gives a quarter turn and texture coordinate 0.25.
          float angle = MathHelper.TwoPi * i / Balance.Default.HoleSegments;
          float texture = angle / MathHelper.TwoPi;

          // Z is negated because maze Y maps to world Z, keeping the ring's winding matching the
          // quads below.
          Vector3 normal = new Vector3(
            (float)Math.Cos(angle), 0.0f, -(float)Math.Sin(angle)
          );

          Vector3 inner = normal * radius;
          Vector3 outer = normal * (radius + Balance.Default.GoalRingThickness);

          Vector2 innerPos = new Vector2(holePosition.X + inner.X, holePosition.Y + inner.Z);
          Vector2 outerPos = new Vector2(holePosition.X + outer.X, holePosition.Y + outer.Z);

          // Ring vertices lie flat at height 0 with an upward normal; inner vertices take texture
          // V 0, outer ones V 1.
          this.cornerIndices[x, y].HoleVertices[0, i] = addVertex(
            new Vector3(innerPos.X, 0.0f, innerPos.Y),
            new Vector3(0.0f, 1.0f, 0.0f),
            new Vector2(texture, 0.0f)
          );
          this.cornerIndices[x, y].HoleVertices[1, i] = addVertex(
            new Vector3(outerPos.X, 0.0f, outerPos.Y),
            new Vector3(0.0f, 1.0f, 0.0f),
            new Vector2(texture, 1.0f)
          );
        }

        // Create a duplicate of the first to verticesto close of the loop for texture
        // precision (real texture coordinate 0.0f folding back to 1.0f)
        VertexPositionNormalTexture v1 = this.goalVertices[this.cornerIndices[x, y].HoleVertices[0, 0]];
        // The seam vertex repeats the first position but with U 1, so the last segment does not
        // interpolate back from 1 to 0.
        this.cornerIndices[x, y].HoleVertices[0, Balance.Default.HoleSegments] = addVertex(
          v1.Position, v1.Normal, new Vector2(1.0f, 0.0f)
        );
        VertexPositionNormalTexture v2 = this.goalVertices[this.cornerIndices[x, y].HoleVertices[1, 0]];
        this.cornerIndices[x, y].HoleVertices[1, Balance.Default.HoleSegments] = addVertex(
          v2.Position, v2.Normal, new Vector2(1.0f, 1.0f)
        );
      }

      return this.cornerIndices[x, y].HoleVertices[side, index];
    }

    /// <summary>Adds a vertex to the list and returns its index</summary>
    /// <param name="position">Position of the vertex</param>
    /// <param name="normal">Normal vector of the vertex</param>
    /// <param name="textureCoordinates">Texture coordinates of the vertex</param>
    /// <returns>The index of the newly added vertex</returns>
    private short addVertex(Vector3 position, Vector3 normal, Vector2 textureCoordinates) {
      // The cast to short caps a part at 32767 vertices; beyond that indices wrap to negative
      // values.
      short index = (short)goalVertices.Count;
      this.goalVertices.Add(new VertexPositionNormalTexture(position, normal, textureCoordinates));
      return index;
    }

    /// <summary>Adds a quadrliteral to the mesh by indexing 6 vertices</summary>
    /// <param name="index1">Index of the top/left vertex</param>
    /// <param name="index2">Index of the top/right vertex</param>
    /// <param name="index3">Index of the bottom/right vertex</param>
    /// <param name="index4">Index of the bottom/left vertex</param>
    private void addQuad(short index1, short index2, short index3, short index4) {
      this.goalIndices.Add(index1);
      // Each quad becomes triangles 1-4-3 and 1-3-2, keeping the same winding for both halves.
      this.goalIndices.Add(index4);
      this.goalIndices.Add(index3);

      this.goalIndices.Add(index1);
      this.goalIndices.Add(index3);
      this.goalIndices.Add(index2);
    }

    /// <summary>Adds a triangle to the mesh by indexing 3 vertices</summary>
    /// <param name="index1">Index of the first vertex of the triangle</param>
    /// <param name="index2">Index of the second vertex of the triangle</param>
    /// <param name="index3">Index of the third vertex of the triangle</param>
    private void addTriangle(short index1, short index2, short index3) {
      this.goalIndices.Add(index1);
      // The second and third indices are swapped to match the winding used by addQuad.
      this.goalIndices.Add(index3);
      this.goalIndices.Add(index2);
    }

    /// <summary>Indices of the goal ring vertices for each tile of the maze</summary>
    private GoalRingVertexIndices[,] cornerIndices;
    /// <summary>Vertices of the goals graphics mesh</summary>
    private List<VertexPositionNormalTexture> goalVertices;
    /// <summary>Indices into the goals vertex buffer</summary>
    private List<short> goalIndices;

  }

} // namespace Nuclex.Balance.Models
