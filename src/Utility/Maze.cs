using System;

namespace Nuclex.Balance.Utility {
  /// <summary>Contains the geometry of a 2D maze</summary>
  public class Maze {

    /// <summary>Initializes a new maze</summary>
    /// <param name="title">Title of the maze (for display)</param>
    /// <param name="goalTime">Time in which the maze is expected to be solvable</param>
    /// <param name="width">Width of the maze</param>
    /// <param name="height">Height of the maze</param>
    public Maze(string title, TimeSpan goalTime, int width, int height) {
      this.title = title;
      this.goalTime = goalTime;
      this.width = width;
      this.height = height;
      // Tiles are indexed [x, y] with x up to width-1; out of range access throws from the array.
      this.tiles = new TileType[width, height];
    }

    /// <summary>Gets the maze's tile at the specified position</summary>
    /// <param name="x">Horizontal position within the maze</param>
    /// <param name="y">Vertical position within the maze</param>
    /// <returns>The tile at the specifie position</returns>
    public TileType this[int x, int y] {
      // No bounds check beyond the array's own, which throws IndexOutOfRangeException.
      get { return this.tiles[x, y]; }
      set { this.tiles[x, y] = value; }
    }

    /// <summary>Width of the maze in tiles</summary>
    public int Width {
      get { return this.width; }
    }

    /// <summary>Height of the maze in tiles</summary>
    public int Height {
      get { return this.height; }
    }

    /// <summary>X coordinate of the start tile</summary>
    public int StartX {
      // The start position defaults to 0,0 until a parser sets it.
      get { return this.startX; }
      set { this.startX = value; }
    }

    /// <summary>Y coordinate of the start tile</summary>
    public int StartY {
      get { return this.startY; }
      set { this.startY = value; }
    }

    /// <summary>Time in which the maze is expected to be solvable</summary>
    public TimeSpan GoalTime {
      get { return this.goalTime; }
    }

    /// <summary>Title of the maze</summary>
    private string title;
    /// <summary>Time the maze is expected to be solvable in</summary>
    private TimeSpan goalTime;
    /// <summary>Width of the maze in tiles</summary>
    private int width;
    /// <summary>Height of the maze in tiles</summary>
    private int height;
    /// <summary>The tiles the maze consists of</summary>
    private TileType[,] tiles;
    /// <summary>X position of the maze's start position</summary>
    private int startX;
    /// <summary>Y position of the maze's start position</summary>
    private int startY;

  }

} // namespace Nuclex.Balance.Utility
