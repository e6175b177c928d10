using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Nuclex.Balance.Utility;

namespace Nuclex.Balance.Models {

  /// <summary>Floor of the game's maze</summary>
  public class MazeFloorModelMeshPart : CustomModelMeshPart {

    /// <summary>Initializes a new maze floor mesh part</summary>
    /// <param name="maze">Maze for which the floor will be generated</param>
    public MazeFloorModelMeshPart(Maze maze) {
      // buildFloor must run first, because the counts below are read from the lists it fills.
      buildFloor(maze);

      // Every face is three entries in a triangle list, so 120 indices give 40 faces.
      this.faceCount = this.floorIndices.Count / 3;
      this.faceStartIndex = 0;
      this.streamOffset = 0;
      this.vertexCount = this.floorVertices.Count;
      this.vertexStartIndex = 0;
    }

    /// <summary>Creates the device resources needed by this instance</summary>
    /// <param name="graphicsDevice">Graphics device the device resources will
    ///   be created with</param>
    public void CreateDeviceResources(GraphicsDevice graphicsDevice) {
      this.vertexDeclaration = new VertexDeclaration(
        graphicsDevice, VertexPositionNormalTexture.VertexElements
      );
    }

    /// <summary>Frees all device resources held by this instance</summary>
    public void DestroyDeviceResources() {
      // This is only valid after CreateDeviceResources, because the declaration is created there
      // and not in the constructor.
      this.VertexDeclaration.Dispose();
    }

    /// <summary>Lists of generated vertices</summary>
    public List<VertexPositionNormalTexture> GeneratedVertices {
      get { return this.floorVertices; }
    }

    /// <summary>Indices for the generated vertices</summary>
    public List<short> GeneratedIndices {
      get { return this.floorIndices; }
    }

    /// <summary>Builds the vertices and indices making up the floor</summary>
    /// <param name="maze">Maze for which to build the floor</param>
    private void buildFloor(Maze maze) {
      // Skirts are built before the plates, so skirt vertices take the lowest indices in the list.
      this.floorVertices = new List<VertexPositionNormalTexture>();
      this.floorIndices = new List<short>();

      // To make crafting the floor out of 3D primitives easier, set up a
      // coordinate converter that lets us specify the positions of the tiles
      // using maze coordinates.
      CoordinateConverter cc = new CoordinateConverter(maze);

      // Build the low-detail skirts around the maze
      buildSkirts(maze, cc);

      // Build the upper and lower plates with holes in them.
      buildFloorPlates(maze, cc);
    }

    /// <summary>
    ///   Builds the skirts set in the distance under the maze to make the
    ///   fog belt appear less empty
    /// </summary>
    /// <param name="maze">Maze in whose distance the skirts will be built</param>
    /// <param name="cc">Coordinate converter for the maze</param>
    private void buildSkirts(Maze maze, CoordinateConverter cc) {
      // Each skirt is a strip of quads whose neighbours share vertices. Every side gets its own
      // vertices because its normal differs. U runs on X+Y so the texture continues along either
      // axis.
      Vector3 textureScale = CoordinateConverter.MazeTextureScale;

      // Sides lying along the entrance and exit
      short[,] upperVertices = new short[maze.Width + 1, 2];
      for(int x = 0; x <= maze.Width; ++x) {
        Vector2 position = cc.WorldCoordinates(x, 0);

        // Build upper vertex
        upperVertices[x, 0] = addVertex(
          new Vector3(position.X, 0.0f, position.Y),
          new Vector3(0, 0, -1),
          new Vector2((position.X + position.Y) * textureScale.X, 0 * textureScale.Y)
        );

        // Build lower vertex
        upperVertices[x, 1] = addVertex(
          new Vector3(position.X, -Balance.Default.FloorThickness, position.Y),
          new Vector3(0, 0, -1),
          new Vector2((position.X + position.Y) * textureScale.X, -Balance.Default.FloorThickness * textureScale.Y)
        );
      }
      // This loop walks backwards and pairs x with x-1, so these quads wind to face -Z. The
      // opposite skirt walks forwards to face +Z.
      for(int x = maze.Width; x > 0; --x) {
        addQuad(
          upperVertices[x, 0], upperVertices[x - 1, 0],
          upperVertices[x - 1, 1], upperVertices[x, 1]
        );
      }

      // Skirt opposing the entrance and exit
      for(int x = 0; x <= maze.Width; ++x) {
        // This overwrites the entrance-side indices, which is fine because their quads are already
        // emitted.
        Vector2 position = cc.WorldCoordinates(x, maze.Height);

        // Build upper vertex
        upperVertices[x, 0] = addVertex(
          new Vector3(position.X, 0.0f, position.Y),
          new Vector3(0, 0, 1),
          new Vector2((position.X + position.Y) * textureScale.X, 0 * textureScale.Y)
        );

        // Build lower vertex
        upperVertices[x, 1] = addVertex(
          new Vector3(position.X, -Balance.Default.FloorThickness, position.Y),
          new Vector3(0, 0, 1),
          new Vector2((position.X + position.Y) * textureScale.X, -Balance.Default.FloorThickness * textureScale.Y)
        );
      }
      // Forward order with x and x+1 winds these quads toward +Z, mirroring the loop above.
      for(int x = 0; x < maze.Width; ++x) {
        addQuad(
          upperVertices[x, 0], upperVertices[x + 1, 0],
          upperVertices[x + 1, 1], upperVertices[x, 1]
        );
      }

      // Left and right skirt
      short[,] sideVertices = new short[maze.Height + 1, 2];
      // The same array is reused for both side skirts, and each side's quads are emitted before it
      // is overwritten.
      for(int y = 0; y <= maze.Height; ++y) {
        Vector2 position = cc.WorldCoordinates(0, y);
        
        // Build upper vertex
        sideVertices[y, 0] = addVertex(
          new Vector3(position.X, 0.0f, position.Y),
          new Vector3(-1, 0, 0),
          new Vector2((position.X + position.Y) * textureScale.X, 0 * textureScale.Y)
        );

        // Build lower vertex
        sideVertices[y, 1] = addVertex(
          new Vector3(position.X, -Balance.Default.FloorThickness, position.Y),
          new Vector3(-1, 0, 0),
          new Vector2((position.X + position.Y) * textureScale.X, -Balance.Default.FloorThickness * textureScale.Y)
        );
      }
      // The pairing of y-1 before y winds these quads toward -X.
      for(int y = maze.Height; y > 0; --y) {
        addQuad(
          sideVertices[y - 1, 0], sideVertices[y, 0],
          sideVertices[y, 1], sideVertices[y - 1, 1]
        );
      }

      for(int y = 0; y <= maze.Height; ++y) {
        Vector2 position = cc.WorldCoordinates(maze.Width, y);

        // Build upper vertex
        sideVertices[y, 0] = addVertex(
          new Vector3(position.X, 0.0f, position.Y),
          new Vector3(1, 0, 0),
          new Vector2((position.X + position.Y) * textureScale.X, 0 * textureScale.Y)
        );

        // Build lower vertex
        sideVertices[y, 1] = addVertex(
          new Vector3(position.X, -Balance.Default.FloorThickness, position.Y),
          new Vector3(1, 0, 0),
          new Vector2((position.X + position.Y) * textureScale.X, -Balance.Default.FloorThickness * textureScale.Y)
        );
      }
      // The pairing of y+1 before y winds these quads toward +X.
      for(int y = 0; y < maze.Height; ++y) {
        addQuad(
          sideVertices[y + 1, 0], sideVertices[y, 0],
          sideVertices[y, 1], sideVertices[y + 1, 1]
        );
      }
    }

    /// <summary>Builds the walkable maze floor with its holes and exit</summary>
    /// <param name="maze">Maze into which to build the floor</param>
    /// <param name="cc">Coordinate converter for the maze</param>
    private void buildFloorPlates(Maze maze, CoordinateConverter cc) {
      // There is one entry per tile corner, so the array is (Width+1) by (Height+1) and
      // neighbouring tiles reuse the same corner vertices. Hole vertices are stored at the tile's
      // own x,y.
      this.cornerIndices = new CornerVertexIndices[maze.Width + 1, maze.Height + 1];

      for(int x = 0; x < maze.Width; ++x) {
        // A tile with even x or even y is a wall or passage tile, and only tiles where both are
        // odd are cells.
        bool xEven = ((x & 1) == 0);
        for(int y = 0; y < maze.Height; ++y) {
          bool yEven = ((y & 1) == 0);

          // Wall or passage tile = upper plate unless it's a wall, lower plate always
          if(xEven || yEven) {
            // Wall tiles leave the upper plate open but still get the underside closed.
            if(maze[x, y] != TileType.Wall) {
              buildUpperFloorTile(cc, x, y);
            }
            buildLowerFloorTile(cc, x, y);
          } else { // Cell tile which may contain a hole
            // Any non-Floor cell becomes a hole, and only Exit gets the ring around it.
            if(maze[x, y] != TileType.Floor) { // Hole/entrance/exit
              buildHoleFloorTile(cc, x, y, maze[x, y] == TileType.Exit);
            } else { // Regular floor tile
              buildUpperFloorTile(cc, x, y);
              buildLowerFloorTile(cc, x, y);
            }
          }
        } // for y
      } // for x

      // The lookup is released here, so getFloorVertex and getHoleVertex must not be called after
      // this point.
      this.cornerIndices = null;
    }

    /// <summary>Builds the upper plate of a floor tile</summary>
    /// <param name="cc">Coordinate converter for the maze</param>
    /// <param name="x">Horizontal coordinate of the floor tile to build</param>
    /// <param name="y">Vertical coordinate of the floor tile to build</param>
    private void buildUpperFloorTile(CoordinateConverter cc, int x, int y) {
      // Corners go around the tile in one order. The lower plate lists them the other way round so
      // it faces downward.
      addQuad(
        getFloorVertex(cc, x, y, 0), getFloorVertex(cc, x + 1, y, 0),
        getFloorVertex(cc, x + 1, y + 1, 0), getFloorVertex(cc, x, y + 1, 0)
      );
    }

    /// <summary>Builds the lower plate of a floor tile</summary>
    /// <param name="cc">Coordinate converter for the maze</param>
    /// <param name="x">Horizontal coordinate of the floor tile to build</param>
    /// <param name="y">Vertical coordinate of the floor tile to build</param>
    private void buildLowerFloorTile(CoordinateConverter cc, int x, int y) {
      // This is the reversed corner order of the upper plate, so the face points down.
      addQuad(
        getFloorVertex(cc, x, y + 1, 1), getFloorVertex(cc, x + 1, y + 1, 1),
        getFloorVertex(cc, x + 1, y, 1), getFloorVertex(cc, x, y, 1)
      );
    }

    /// <summary>Builds a floor tile with a hole in it</summary>
    /// <param name="cc">Coordinate converter for the maze</param>
    /// <param name="x">Horizontal coordinate of the floor tile to build</param>
    /// <param name="y">Vertical coordinate of the floor tile to build</param>
    /// <param name="ring">Whether to build a ring around the hole</param>
    private void buildHoleFloorTile(CoordinateConverter cc, int x, int y, bool ring) {
      { // Build hole walls
        for(int i = 0; i < Balance.Default.HoleSegments; ++i) {
          // The last segment wraps to 0 to close the ring. With 16 segments, segment 15 joins
          // segment 0.
          int next = (i == Balance.Default.HoleSegments - 1) ? 0 : i + 1;

          addQuad(
            getHoleVertex(cc, x, y, 1, ring, next), getHoleVertex(cc, x, y, 1, ring, i),
            getHoleVertex(cc, x, y, 2, ring, i), getHoleVertex(cc, x, y, 2, ring, next)
          );
        }
      }

      { // Build outer walls
        // The ring is split into four quarters, and each quarter is fanned to one tile corner on
        // the top (side 0) and bottom (side 3) plates. Segments beyond 4*(HoleSegments/4) get no
        // fan triangles, so the count should be a multiple of four.
        for(int i = 0; i < (Balance.Default.HoleSegments / 4); ++i) {
          int index = i;
          addTriangle(
            getHoleVertex(cc, x, y, 0, ring, index), getHoleVertex(cc, x, y, 0, ring, index + 1),
            getFloorVertex(cc, x + 1, y, 0)
          );
          // Bottom-plate triangles swap the first two indices so they face down.
          addTriangle(
            getHoleVertex(cc, x, y, 3, ring, index + 1), getHoleVertex(cc, x, y, 3, ring, index),
            getFloorVertex(cc, x + 1, y, 1)
          );

          index += (Balance.Default.HoleSegments / 4);
          addTriangle(
            getHoleVertex(cc, x, y, 0, ring, index), getHoleVertex(cc, x, y, 0, ring, index + 1),
            getFloorVertex(cc, x, y, 0)
          );
          addTriangle(
            getHoleVertex(cc, x, y, 3, ring, index + 1), getHoleVertex(cc, x, y, 3, ring, index),
            getFloorVertex(cc, x, y, 1)
          );

          index += (Balance.Default.HoleSegments / 4);
          addTriangle(
            getHoleVertex(cc, x, y, 0, ring, index), getHoleVertex(cc, x, y, 0, ring, index + 1),
            getFloorVertex(cc, x, y + 1, 0)
          );
          addTriangle(
            getHoleVertex(cc, x, y, 3, ring, index + 1), getHoleVertex(cc, x, y, 3, ring, index),
            getFloorVertex(cc, x, y + 1, 1)
          );

          index += (Balance.Default.HoleSegments / 4);
          // The last segment of the final quarter wraps to 0.
          int next = (index == Balance.Default.HoleSegments - 1) ? 0 : index + 1;
          addTriangle(
            getHoleVertex(cc, x, y, 0, ring, index), getHoleVertex(cc, x, y, 0, ring, next),
            getFloorVertex(cc, x + 1, y + 1, 0)
          );
          addTriangle(
            getHoleVertex(cc, x, y, 3, ring, next), getHoleVertex(cc, x, y, 3, ring, index),
            getFloorVertex(cc, x + 1, y + 1, 1)
          );
        } // i

        // Start/end index walls
        addTriangle(
          getFloorVertex(cc, x + 1, y, 0), getFloorVertex(cc, x + 1, y + 1, 0),
          getHoleVertex(cc, x, y, 0, ring, 0)
        );
        addTriangle(
          getFloorVertex(cc, x + 1, y + 1, 1), getFloorVertex(cc, x + 1, y, 1),
          getHoleVertex(cc, x, y, 3, ring, 0)
        );

        // Outer walls to close off bottom and left side
        addTriangle(
          getFloorVertex(cc, x, y, 0), getFloorVertex(cc, x + 1, y, 0),
          getHoleVertex(cc, x, y, 0, ring, Balance.Default.HoleSegments / 4)
        );
        // The closing triangles join the corner pairs to the ring vertices at the quarter
        // boundaries, where two fans meet.
        addTriangle(
          getFloorVertex(cc, x + 1, y, 1), getFloorVertex(cc, x, y, 1),
          getHoleVertex(cc, x, y, 3, ring, Balance.Default.HoleSegments / 4)
        );

        addTriangle(
          getFloorVertex(cc, x, y, 0),
          getHoleVertex(cc, x, y, 0, ring, Balance.Default.HoleSegments * 2 / 4),
          getFloorVertex(cc, x, y + 1, 0)
        );
        addTriangle(
          getHoleVertex(cc, x, y, 3, ring, Balance.Default.HoleSegments * 2 / 4),
          getFloorVertex(cc, x, y, 1), getFloorVertex(cc, x, y + 1, 1)
        );

        addTriangle(
          getHoleVertex(cc, x, y, 0, ring, Balance.Default.HoleSegments * 3 / 4),
          getFloorVertex(cc, x + 1, y + 1, 0), getFloorVertex(cc, x, y + 1, 0)
        );
        addTriangle(
          getFloorVertex(cc, x + 1, y + 1, 1),
          getHoleVertex(cc, x, y, 3, ring, Balance.Default.HoleSegments * 3 / 4),
          getFloorVertex(cc, x, y + 1, 1)
        );
      }
    }

    /// <summary>
    ///   Returns the index of the requested floor vertex, adding it to the
    ///   list of vertices if it doesn't exist yet
    /// </summary>
    /// <param name="cc">Coordinate converter to use for position calculation</param>
    /// <param name="x">X coordinate of the requested vertex</param>
    /// <param name="y">Y coordinate of the requested vertex</param>
    /// <param name="side">Whether to select the upper or lower floor plate's vertex</param>
    /// <returns>The index of the requested vertex</returns>
    private short getFloorVertex(CoordinateConverter cc, int x, int y, int side) {
      // Each corner is created lazily on first request and then shared by every tile touching it.
      if(this.cornerIndices[x, y].FloorVertices == null) {
        Vector3 textureScale = CoordinateConverter.MazeTextureScale;

        Vector2 position = cc.WorldCoordinates(x, y);

        // Index 0 is the top plate vertex and index 1 the bottom one, and the side argument
        // selects between them.
        this.cornerIndices[x, y].FloorVertices = new short[2];

        // Top plate
        this.cornerIndices[x, y].FloorVertices[0] = (short)this.floorVertices.Count;
        this.floorVertices.Add(
          new VertexPositionNormalTexture(
            new Vector3(position.X, 0.0f, position.Y),
            new Vector3(0.0f, 1.0f, 0.0f),
            new Vector2(position.X * textureScale.X, position.Y * textureScale.Y)
          )
        );

        // Bottom plate
        this.cornerIndices[x, y].FloorVertices[1] = (short)this.floorVertices.Count;
        this.floorVertices.Add(
          new VertexPositionNormalTexture(
            new Vector3(position.X, -Balance.Default.FloorThickness, position.Y),
            new Vector3(0.0f, -1.0f, 0.0f),
            new Vector2(position.X * textureScale.X, position.Y * textureScale.Y)
          )
        );        
      }

      return this.cornerIndices[x, y].FloorVertices[side];
    }

    /// <summary>
    ///   Returns the index of the requested hole vertex, adding it to the
    ///   list of vertices if it doesn't exist yet
    /// </summary>
    /// <param name="cc">Coordinate converter to use for position calculation</param>
    /// <param name="x">X coordinate of the requested vertex</param>
    /// <param name="y">Y coordinate of the requested vertex</param>
    /// <param name="side">Which vertex to select</param>
    /// <param name="ring">Whether the hole will be surrounded by a ring or not</param>
    /// <param name="index">Which hole segment index to select</param>
    /// <returns>The index of the requested vertex</returns>
    private short getHoleVertex(
      CoordinateConverter cc, int x, int y, int side, bool ring, int index
    ) {
      if(this.cornerIndices[x, y].HoleVertices == null) {
        // Side 0 is the upper plate edge, 1 and 2 are the top and bottom of the hole wall, and 3
        // is the base plate. Walls need their own vertices because their normals point inwards.
        this.cornerIndices[x, y].HoleVertices = new short[4, Balance.Default.HoleSegments];

        Vector3 textureScale = CoordinateConverter.MazeTextureScale;

        float holeRadius = Balance.Default.HoleRadius;

        // Reference position at the center of the tile
        Vector2 position = cc.WorldCoordinates(x, y);
        // Moves from the tile's corner to its center, half a tile along each axis.
        position.X += Balance.Default.TileSize / 2.0f;
        position.Y += Balance.Default.TileSize / 2.0f;

        for(int i = 0; i < Balance.Default.HoleSegments; ++i) {
          // With 16 segments, i=4 gives an angle of pi/2 and outwards=(0,0,-1). Index 0 points
          // along +X and the indices run toward -Z.
          float angle = MathHelper.TwoPi * i / Balance.Default.HoleSegments;
          float angleUV = angle / MathHelper.TwoPi;

          // Get the normalized direction in which the current segment will go
          Vector3 outwards = new Vector3(
            (float)System.Math.Cos(angle), 0.0f, -(float)System.Math.Sin(angle)
          );
          Vector3 inwards = -outwards;

          // Position of the hole segment on the top plate
          Vector3 innerPosition = outwards * holeRadius;

          // Position on the lower plane and around the hole including the goal ring, if any
          Vector3 outerPosition = outwards * (
            holeRadius + (ring ? Balance.Default.GoalRingThickness : 0.0f)
          );

          // Positions on the ground plane
          Vector2 groundNear = new Vector2(position.X + innerPosition.X, position.Y + innerPosition.Z);
          // Without a ring, far equals near. With a ring, the upper plate stops GoalRingThickness
          // further out than the hole wall.
          Vector2 groundFar = new Vector2(position.X + outerPosition.X, position.Y + outerPosition.Z);

          // Upper plate
          this.cornerIndices[x, y].HoleVertices[0, i] = addVertex(
            new Vector3(groundFar.X, 0.0f, groundFar.Y),
            new Vector3(0.0f, 1.0f, 0.0f),
            new Vector2(groundFar.X * textureScale.X, groundFar.Y * textureScale.Y)
          );

          // Hole walls (top ring)
          this.cornerIndices[x, y].HoleVertices[1, i] = addVertex(
            new Vector3(groundNear.X, 0.0f, groundNear.Y),
            inwards,
            new Vector2(angleUV * textureScale.X, 0 * textureScale.Y)
          );

          // Hole walls (bottom ring)
          this.cornerIndices[x, y].HoleVertices[2, i] = addVertex(
            new Vector3(groundNear.X, -Balance.Default.FloorThickness, groundNear.Y),
            inwards,
            new Vector2(angleUV * textureScale.X, Balance.Default.FloorThickness * textureScale.Y)
          );

          // Wall base plate
          this.cornerIndices[x, y].HoleVertices[3, i] = addVertex(
            new Vector3(groundNear.X, -Balance.Default.FloorThickness, groundNear.Y),
            new Vector3(0.0f, -1.0f, 0.0f),
            new Vector2(groundNear.X * textureScale.X, groundNear.Y * textureScale.Y)
          );
        } // for i
      }

      return this.cornerIndices[x, y].HoleVertices[side, index];
    }

    /// <summary>Adds a floor vertex to the internal list of vertices</summary>
    /// <param name="position">Position of the vertex</param>
    /// <param name="normal">Normale of the vertex</param>
    /// <param name="textureCoordinates">Texture coordinates of the vertex</param>
    /// <returns>The index of the vertex that was added</returns>
    private short addVertex(
      Vector3 position, Vector3 normal, Vector2 textureCoordinates
    ) {
      // Indices are shorts, so the vertex count must stay below 32768 or the cast wraps.
      short index = (short)this.floorVertices.Count;

      this.floorVertices.Add(
        new VertexPositionNormalTexture(position, normal, textureCoordinates)
      );

      return index;
    }

    /// <summary>Adds a quadrilateral raster to the internal list of indices</summary>
    /// <param name="index1">Index of the first vertex</param>
    /// <param name="index2">Index of the second vertex</param>
    /// <param name="index3">Index of the third vertex</param>
    /// <param name="index4">Index of the fourth vertex</param>
    private void addQuad(short index1, short index2, short index3, short index4) {
      // This emits triangles 1-4-3 and 1-3-2, the reverse of the argument order, as addTriangle
      // does too.
      this.floorIndices.Add(index1);
      this.floorIndices.Add(index4);
      this.floorIndices.Add(index3);

      this.floorIndices.Add(index1);
      this.floorIndices.Add(index3);
      this.floorIndices.Add(index2);
    }

    /// <summary>Adds a triangular raster to the internal list of indices</summary>
    /// <param name="index1">Index of the first vertex</param>
    /// <param name="index2">Index of the second vertex</param>
    /// <param name="index3">Index of the third vertex</param>
    private void addTriangle(short index1, short index2, short index3) {
      // The last two indices are swapped, so the final winding is the reverse of the argument
      // order.
      this.floorIndices.Add(index1);
      this.floorIndices.Add(index3);
      this.floorIndices.Add(index2);
    }

    /// <summary>Temporarily stores indices during floor construction</summary>
    private struct CornerVertexIndices {

      /// <summary>Vertices for the upper and lower platform</summary>
      public short[] FloorVertices;

      /// <summary>Vertices for the hole flanks on both sides</summary>
      public short[,] HoleVertices;

    };

    /// <summary>Vertex indices of each tile corner during floor construction</summary>
    private CornerVertexIndices[,] cornerIndices;

    /// <summary>Vertices of the floor, dumped into the vertex buffer</summary>
    private List<VertexPositionNormalTexture> floorVertices;

    /// <summary>Indices of the floor, dumped into the index buffer</summary>
    private List<short> floorIndices;

  }  // class MazeFloorModelMeshPart

} // namespace Nuclex.Balance.Models
