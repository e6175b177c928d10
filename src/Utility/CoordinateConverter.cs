using System;

using Microsoft.Xna.Framework;

namespace Nuclex.Balance.Utility {

  /// <summary>Converts coordinates between world space and maze tile space</summary>
  public class CoordinateConverter {

    /// <summary>Initializes a new coordinate converter</summary>
    /// <param name="maze">The maze for which coordinates will be converted</param>
    public CoordinateConverter(Maze maze) {
      // The maze size is the upper-left position of the point just past the last grid index, which
      // is the far edge of the outer wall.
      this.worldDimensions = getTileUpperLeftPosition(maze.Width, maze.Height);
      // Half the size is subtracted from every position, so the maze is centered on the world
      // origin.
      this.center = this.worldDimensions / 2.0f;
    }

    /// <summary>Size of the maze in world coordinates</summary>
    public Vector2 WorldDimensions {
      get { return this.worldDimensions; }
    }

    /// <summary>Calculates the world coordinates of the specified maze point</summary>
    /// <param name="x">X position to calculate the world position from</param>
    /// <param name="y">Y position to calculate the world position from</param>
    /// <returns>The world coordinates of the specified maze point</returns>
    public Vector2 WorldCoordinates(int x, int y) {
      // Grid points range from 0 to Width / Height inclusive. Point (0, 0) maps to minus half the
      // world size.
      return getTileUpperLeftPosition(x, y) - this.center;
    }

    /// <summary>Calculates the maze coordinates that contain the specified position</summary>
    /// <param name="position">
    ///   Position the maze coordinates will be determined for
    /// </param>
    /// <returns>The maze coordinates containing the specified position</returns>
    public Point MazeCoordinates(Vector2 position) {
      // This reverses the centering first. Each pair of grid indices, one wall and one tile, spans
      // TileSize + WallThickness.
      position += this.center;

      float tileAndWallSize = Balance.Default.TileSize + Balance.Default.WallThickness;

      // The whole-pair count times 2 gives the even (wall) index. If the remainder within the pair
      // is at least WallThickness, the position lies in the tile, so the index moves to the next
      // odd value.
      int gridX = (int)(position.X / tileAndWallSize) * 2;
      int gridY = (int)(position.Y / tileAndWallSize) * 2;

      if(wrap(position.X, 0.0f, tileAndWallSize) >= Balance.Default.WallThickness) {
        ++gridX;
      }
      if(wrap(position.Y, 0.0f, tileAndWallSize) >= Balance.Default.WallThickness) {
        ++gridY;
      }

      return new Point(gridX, gridY);
    }
    /// <summary>Wraps the specified value to be between the upper and lower bounds</summary>
    /// <param name="value">Value that will be wrapped to the bounds</param>
    /// <param name="lower">Lower bound the value will be wrapped to</param>
    /// <param name="upper">Upper bound the value will be wrapped to</param>
    /// <returns>The wrapped value</returns>
    private static float wrap(float value, float lower, float upper) {
      if(upper <= lower) {
        throw new ArithmeticException("Rotary bounds are of negative or zero size");
      }

      float span = upper - lower;
      // Floor is used so negative values also wrap into [lower, upper). For example, -1 with a
      // span of 4 gives 3.
      float sub = (float)Math.Floor((value - lower) / span);
      return value - (sub * span);
    }

    /// <summary>
    ///   Calculates the upper left corner of a maze tile at the specified maze position
    /// </summary>
    /// <param name="x">X position of the maze tile whose position will be returned</param>
    /// <param name="y">Y position of the maze tile whose position will be returned</param>
    /// <returns>The upper left corner position of the tile at the specified position</returns>
    private static Vector2 getTileUpperLeftPosition(int x, int y) {
      // Below grid index x there are x - x/2 walls (rounded down) and x/2 tiles. For x = 5 that is
      // positions 0 to 4: three walls and two tiles, so the position is 2 * TileSize + 3 *
      // WallThickness.
      int xMazeTileIndex = (x & ~1) / 2;
      int xMazeTileOffset = x - xMazeTileIndex;

      int yMazeTileIndex = (y & ~1) / 2;
      int yMazeTileOffset = y - yMazeTileIndex;

      return new Vector2(
        Balance.Default.TileSize * xMazeTileIndex +
          Balance.Default.WallThickness * xMazeTileOffset,
        Balance.Default.TileSize * yMazeTileIndex +
          Balance.Default.WallThickness * yMazeTileOffset
      );
    }

    /// <summary>Scale by which to scale the coordinates used as a texture uv</summary>
    public static readonly Vector3 MazeTextureScale = new Vector3(1.0f / 8.0f, 1.0f / 8.0f, 1.0f / 8.0f);
    /// <summary>Scale by which to scale the coordinates used as a texture uv</summary>
    public static readonly Vector3 BoxTextureScale = new Vector3(1.0f / 8.0f, 1.0f / 8.0f, 1.0f / 8.0f);
    /// <summary>Scale by which to scale the coordinates used as a texture uv</summary>
    public static readonly Vector3 KnobTextureScale = new Vector3(1.0f / 8.0f, 1.0f / 8.0f, 1.0f / 8.0f);

    /// <summary>Centered size of the generated maze</summary>
    private Vector2 worldDimensions;
    /// <summary>Center of the generated maze in world coordinates</summary>
    private Vector2 center;
  }

} // namespace Nuclex.Balance.Utility
