using System;
using System.Collections.Generic;

using Nuclex.Balance.Utility;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Nuclex.Balance.Models {

  /// <summary>Maze model-mesh part drawn as the maze's walls</summary>
  public class MazeWallsModelMeshPart : CustomModelMeshPart {

    /// <summary>Initializes a new maze wall model-mesh part</summary>
    /// <param name="maze">Maze the wall model-mesh part will be created for</param>
    public MazeWallsModelMeshPart(Maze maze) {
      // The vertex and index lists are built first so the counts below are valid. Offsets stay
      // zero until InternalSetOffsets places this part inside the shared buffers.
      buildWalls(maze);

      // Each quad adds 6 indices, which make two triangles, so faces = indices / 3.
      this.faceCount = this.wallIndices.Count / 3;
      this.faceStartIndex = 0;
      this.streamOffset = 0;
      this.vertexCount = this.wallVertices.Count;
      this.vertexStartIndex = 0;
    }

    /// <summary>Sets the indices into the combined vertex/index buffer</summary>
    /// <param name="faceStartIndex">Start of the faces (triangles) of this part</param>
    /// <param name="streamOffset">Stream offset of the vertices of this part</param>
    internal void InternalSetOffsets(int faceStartIndex, int streamOffset) {
      // MazeModelMesh passes the number of indices that come before this part and the byte size of
      // the vertices that come before it. Both must match the order in which the buffers are
      // filled.
      this.faceStartIndex = faceStartIndex;
      this.streamOffset = streamOffset;
    }

    /// <summary>Creates device-bound resources</summary>
    /// <param name="graphicsDevice">Graphics device to create the resources on</param>
    public void CreateDeviceResources(GraphicsDevice graphicsDevice) {
      vertexDeclaration = new VertexDeclaration(
        graphicsDevice, VertexPositionNormalTexture.VertexElements
      );
    }

    /// <summary>Destroys device-bound resources</summary>
    public void DestroyDeviceResources() {
      VertexDeclaration.Dispose();
    }

    /// <summary>Vertices making up the wall in the standard maze rendering</summary>
    public List<VertexPositionNormalTexture> GeneratedVertices {
      get { return this.wallVertices; }
    }

    /// <summary>Indices making up the wall in the standard maze rendering</summary>
    public List<short> GeneratedIndices {
      get { return this.wallIndices; }
    }

    /// <summary>Parses the maze for wall tile and how to render them</summary>
    /// <param name="maze">Maze that will be parsed into wall parts</param>
    private void buildWalls(Maze maze) {
      // The size is one larger than the maze in each direction, because quads use the grid points
      // x + 1 and y + 1, up to Width and Height.
      this.cornerIndices = new CornerVertexIndices[maze.Width + 1, maze.Height + 1];
      this.wallVertices = new List<VertexPositionNormalTexture>();
      this.wallIndices = new List<short>();

      CoordinateConverter cc = new CoordinateConverter(maze);

      // Need to start from 0 to get the upper left edge corner etc
      for(int x = 0; x < maze.Width; ++x) {
        bool xIsEvenColumn = (x & 1) == 0;
        for(int y = 0; y < maze.Height; ++y) {
          bool yIsEvenRow = (y & 1) == 0;
          if(yIsEvenRow && xIsEvenColumn) {
            buildCornerWall(maze, cc, x, y);
          } else if(yIsEvenRow) {
            buildHorizontalWall(maze, cc, x, y);
          } else if(xIsEvenColumn) {
            buildVerticalWall(maze, cc, x, y);
          }
        }
      }

      // Could be that not all corners were referenced but we still save some memory
      this.cornerIndices = null;
    }

    /// <summary>Constructs a wall consisting of four standing wall faces</summary>
    /// <param name="maze">Maze the wall is part of</param>
    /// <param name="cc">Coordinate converter to use for the conversion</param>
    /// <param name="x">X coordinate of the wall corner in maze coordinates</param>
    /// <param name="y">Y coordinate of the wall corner in maze coordinates</param>
    private void buildCornerWall(Maze maze, CoordinateConverter cc, int x, int y) {
      // A post with no wall segment attached gets no geometry at all. Otherwise it gets a top,
      // plus side faces only on sides where no segment continues, since a face there would be
      // buried inside the wall.
      bool haveLeftWall = (x > 0 ? maze[x - 1, y] == TileType.Wall : false);
      bool haveTopWall = (y > 0 ? maze[x, y - 1] == TileType.Wall : false);
      bool haveRightWall = (x < maze.Width - 1 ? maze[x + 1, y] == TileType.Wall : false);
      bool haveBottomWall = (y < maze.Height - 1 ? maze[x, y + 1] == TileType.Wall : false);

      if(haveLeftWall || haveTopWall || haveBottomWall || haveRightWall) {
        addQuad(
          getTopVertex(cc, x, y),
          getTopVertex(cc, x + 1, y),
          getTopVertex(cc, x + 1, y + 1),
          getTopVertex(cc, x, y + 1)
        );

        // Left face: it runs from grid point (x, y) to (x, y + 1) and is spanned from the lower to
        // the upper level.
        if(!haveLeftWall) {
          addQuad(
            getCounterClockwiseVertex(cc, x, y, 1),
            getClockwiseVertex(cc, x, y + 1, 1),
            getClockwiseVertex(cc, x, y + 1, 0),
            getCounterClockwiseVertex(cc, x, y, 0)
          );
        }
        if(!haveTopWall) {
          addQuad(
            getCounterClockwiseVertex(cc, x + 1, y, 1),
            getClockwiseVertex(cc, x, y, 1),
            getClockwiseVertex(cc, x, y, 0),
            getCounterClockwiseVertex(cc, x + 1, y, 0)
          );
        }
        if(!haveRightWall) {
          addQuad(
            getCounterClockwiseVertex(cc, x + 1, y + 1, 1),
            getClockwiseVertex(cc, x + 1, y, 1),
            getClockwiseVertex(cc, x + 1, y, 0),
            getCounterClockwiseVertex(cc, x + 1, y + 1, 0)
          );
        }
        if(!haveBottomWall) {
          addQuad(
            getCounterClockwiseVertex(cc, x, y + 1, 1),
            getClockwiseVertex(cc, x + 1, y + 1, 1),
            getClockwiseVertex(cc, x + 1, y + 1, 0),
            getCounterClockwiseVertex(cc, x, y + 1, 0)
          );
        }
      }
    }

    /// <summary>Constructs a vertical wall consisting of a top and two standing faces</summary>
    /// <param name="maze">Maze the wall is part of</param>
    /// <param name="cc">Coordinate converter to use for the conversion</param>
    /// <param name="x">X coordinate of the wall in maze coordinates</param>
    /// <param name="y">Y coordinate of the wall in maze coordinates</param>
    private void buildVerticalWall(Maze maze, CoordinateConverter cc, int x, int y) {
      if(maze[x, y] != TileType.Wall) {
        return;
      }

      addQuad(
        getTopVertex(cc, x, y),
        getTopVertex(cc, x + 1, y),
        getTopVertex(cc, x + 1, y + 1),
        getTopVertex(cc, x, y + 1)
      );
      addQuad(
        getClockwiseVertex(cc, x, y, 1),
        getCounterClockwiseVertex(cc, x, y + 1, 1),
        getCounterClockwiseVertex(cc, x, y + 1, 0),
        getClockwiseVertex(cc, x, y, 0)
      );
      addQuad(
        getClockwiseVertex(cc, x + 1, y + 1, 1),
        getCounterClockwiseVertex(cc, x + 1, y, 1),
        getCounterClockwiseVertex(cc, x + 1, y, 0),
        getClockwiseVertex(cc, x + 1, y + 1, 0)
      );
    }

    /// <summary>Constructs a horizontal wall consisting of a top and two standing faces</summary>
    /// <param name="maze">Maze the wall is part of</param>
    /// <param name="cc">Coordinate converter to use for the conversion</param>
    /// <param name="x">X coordinate of the wall in maze coordinates</param>
    /// <param name="y">Y coordinate of the wall in maze coordinates</param>
    private void buildHorizontalWall(Maze maze, CoordinateConverter cc, int x, int y) {
      if(maze[x, y] != TileType.Wall) {
        return;
      }

      addQuad(
        getTopVertex(cc, x, y),
        getTopVertex(cc, x + 1, y),
        getTopVertex(cc, x + 1, y + 1),
        getTopVertex(cc, x, y + 1)
      );

      addQuad(
        getClockwiseVertex(cc, x, y + 1, 1),
        getCounterClockwiseVertex(cc, x + 1, y + 1, 1),
        getCounterClockwiseVertex(cc, x + 1, y + 1, 0),
        getClockwiseVertex(cc, x, y + 1, 0)
      );

      addQuad(
        getClockwiseVertex(cc, x + 1, y, 1),
        getCounterClockwiseVertex(cc, x, y, 1),
        getCounterClockwiseVertex(cc, x, y, 0),
        getClockwiseVertex(cc, x + 1, y, 0)
      );
    }

    /// <summary>Gets a vertex coordinate of a corner wall</summary>
    /// <param name="cc">Coordinate converter to use for the conversion</param>
    /// <param name="x">Maze X coordinate for which to retrieve the vertex</param>
    /// <param name="y">Maze Y coordinate for which to retrieve the vertex</param>
    /// <param name="level">Level at which the vertex is located (0 or 1)</param>
    /// <returns>The requested vertex</returns>
    private short getCounterClockwiseVertex(CoordinateConverter cc, int x, int y, int level) {
      // Each grid point has two separate vertex pairs, one counter-clockwise and one clockwise,
      // each with its own normal. This way two faces meeting at a point keep hard edges instead of
      // sharing one normal. The normal is picked from the parity of the grid point.
      if(this.cornerIndices[x, y].CounterClockwiseVertices == null) {
        Vector3 textureScale = CoordinateConverter.MazeTextureScale;

        Vector2 pos = cc.WorldCoordinates(x, y);
        Vector3 normal;

        bool xIsEvenColumn = ((x & 1) == 0);
        bool yIsEvenRow = ((y & 1) == 0);
        if(yIsEvenRow && xIsEvenColumn) {
          normal = new Vector3(-1.0f, 0.0f, 0.0f);
        } else if(yIsEvenRow) {
          normal = new Vector3(0.0f, 0.0f, -1.0f);
        } else if(xIsEvenColumn) {
          normal = new Vector3(0.0f, 0.0f, 1.0f);
        } else {
          normal = new Vector3(1.0f, 0.0f, 0.0f);
        }

        this.cornerIndices[x, y].CounterClockwiseVertices = new short[2];
        // Indices are 16-bit, so all wall vertices must stay below 32768 for the cast to stay
        // exact. Element 0 is the floor-level vertex, element 1 the top-level one.
        this.cornerIndices[x, y].CounterClockwiseVertices[0] = (short)this.wallVertices.Count;
        this.wallVertices.Add(
          new VertexPositionNormalTexture(
            new Vector3(
              pos.X,
              0.0f,
              pos.Y
            ),
            normal,
            new Vector2(
              (pos.X + pos.Y) * textureScale.X,
              (0) * textureScale.Y
            )
          )
        );
        this.cornerIndices[x, y].CounterClockwiseVertices[1] = (short)this.wallVertices.Count;
        this.wallVertices.Add(
          new VertexPositionNormalTexture(
            new Vector3(
              pos.X,
              Balance.Default.WallHeight,
              pos.Y
            ),
            normal,
            new Vector2(
              (pos.X + pos.Y) * textureScale.X,
              (Balance.Default.WallHeight) * textureScale.Y
            )
          )
        );
      }

      return this.cornerIndices[x, y].CounterClockwiseVertices[level];
    }

    /// <summary>Gets a vertex coordinate of a corner wall</summary>
    /// <param name="cc">Coordinate converter to use for the conversion</param>
    /// <param name="x">Maze X coordinate for which to retrieve the vertex</param>
    /// <param name="y">Maze Y coordinate for which to retrieve the vertex</param>
    /// <param name="level">Level at which the vertex is located (0 or 1)</param>
    /// <returns>The requested vertex</returns>
    private short getClockwiseVertex(CoordinateConverter cc, int x, int y, int level) {
      if(this.cornerIndices[x, y].ClockwiseVertices == null) {
        Vector3 textureScale = CoordinateConverter.MazeTextureScale;

        Vector2 pos = cc.WorldCoordinates(x, y);
        Vector3 normal;

        bool xIsEvenColumn = ((x & 1) == 0);
        bool yIsEvenRow = ((y & 1) == 0);
        if(yIsEvenRow && xIsEvenColumn) {
          normal = new Vector3(0.0f, 0.0f, -1.0f);
        } else if(yIsEvenRow) {
          normal = new Vector3(1.0f, 0.0f, 0.0f);
        } else if(xIsEvenColumn) {
          normal = new Vector3(-1.0f, 0.0f, 0.0f);
        } else {
          normal = new Vector3(0.0f, 0.0f, 1.0f);
        }

        this.cornerIndices[x, y].ClockwiseVertices = new short[2];
        this.cornerIndices[x, y].ClockwiseVertices[0] = (short)this.wallVertices.Count;
        this.wallVertices.Add(
          new VertexPositionNormalTexture(
            new Vector3(
              pos.X,
              0.0f,
              pos.Y
            ),
            normal,
            new Vector2(
              (pos.X + pos.Y) * textureScale.X,
              (0) * textureScale.Y
            )
          )
        );
        this.cornerIndices[x, y].ClockwiseVertices[1] = (short)this.wallVertices.Count;
        this.wallVertices.Add(
          new VertexPositionNormalTexture(
            new Vector3(
              pos.X,
              Balance.Default.WallHeight,
              pos.Y
            ),
            normal,
            new Vector2(
              (pos.X + pos.Y) * textureScale.X,
              (Balance.Default.WallHeight) * textureScale.Y
            )
          )
        );
      }

      return this.cornerIndices[x, y].ClockwiseVertices[level];
    }

    /// <summary>Gets a vertex coordinate of a corner wall</summary>
    /// <param name="cc">Coordinate converter to use for the conversion</param>
    /// <param name="x">Maze X coordinate for which to retrieve the vertex</param>
    /// <param name="y">Maze Y coordinate for which to retrieve the vertex</param>
    /// <returns>The requested vertex</returns>
    private short getTopVertex(CoordinateConverter cc, int x, int y) {
      if(!this.cornerIndices[x, y].TopCreated) {
        Vector3 textureScale = CoordinateConverter.MazeTextureScale;

        Vector2 pos = cc.WorldCoordinates(x, y);

        // The top vertex faces straight up and is shared by every top quad that touches this grid
        // point. Its UV is taken from the ground-plane position, with the axes swapped.
        this.cornerIndices[x, y].TopVertex = (short)this.wallVertices.Count;
        this.wallVertices.Add(
          new VertexPositionNormalTexture(
            new Vector3(
              pos.X,
              Balance.Default.WallHeight,
              pos.Y
            ),
            new Vector3(
              0.0f,
              1.0f,
              0.0f
            ),
            new Vector2(
              (pos.Y) * textureScale.Y,
              (pos.X) * textureScale.X
            )
          )
        );
        this.cornerIndices[x, y].TopCreated = true;
      }

      return this.cornerIndices[x, y].TopVertex;
    }

    /// <summary>Adds a quad to the index buffer</summary>
    private void addQuad(short index1, short index2, short index3, short index4) {
      // Quad 1-2-3-4 is split into triangles (1, 4, 3) and (1, 3, 2), which is the reverse of the
      // order given. Callers list corners to suit this winding.
      this.wallIndices.Add(index1);
      this.wallIndices.Add(index4);
      this.wallIndices.Add(index3);
      this.wallIndices.Add(index1);
      this.wallIndices.Add(index3);
      this.wallIndices.Add(index2);
    }

    /// <summary>Keeps track of which corner index has already been build</summary>
    private CornerVertexIndices[,] cornerIndices;
    /// <summary>List of vertices used to render the level walls</summary>
    private List<VertexPositionNormalTexture> wallVertices;
    /// <summary>List of indices used to render the level walls</summary>
    private List<short> wallIndices;

    /// <summary>Stores the indices of all vertices of a potentially shared corner</summary>
    private struct CornerVertexIndices {
      /// <summary>Whether the top index has already been created</summary>
      public bool TopCreated;
      /// <summary>Index of the vertex on the corner's top face</summary>
      public short TopVertex;
      /// <summary>Vertices on the corner's CCW-facing side, lower and upper side</summary>
      public short[] CounterClockwiseVertices;
      /// <summary>Vertices on the corner's CW-facing side, lower and upper side</summary>
      public short[] ClockwiseVertices;
    }

  }

} // namespace Nuclex.Balance.Models
