// Stand-in for the XNA Framework 1.0: MathHelper, Point, Rectangle and PlayerIndex, limited to
// the members the game uses.

using System;

namespace Microsoft.Xna.Framework {

  /// <summary>Common math constants and conversions</summary>
  public static class MathHelper {

    /// <summary>Pi times two, a full turn in radians</summary>
    public const float TwoPi = (float)(Math.PI * 2.0);

    /// <summary>Pi divided by four, an eighth of a turn in radians</summary>
    public const float PiOver4 = (float)(Math.PI / 4.0);

    /// <summary>Converts an angle from degrees to radians</summary>
    /// <param name="degrees">Angle in degrees</param>
    /// <returns>The angle in radians</returns>
    public static float ToRadians(float degrees) {
      return (float)(degrees * Math.PI / 180.0);
    }

  }

  /// <summary>Point with integer coordinates</summary>
  public struct Point {

    /// <summary>Initializes a new point</summary>
    /// <param name="x">X coordinate of the point</param>
    /// <param name="y">Y coordinate of the point</param>
    public Point(int x, int y) {
      this.X = x;
      this.Y = y;
    }

    /// <summary>X coordinate of the point</summary>
    public int X;
    /// <summary>Y coordinate of the point</summary>
    public int Y;

  }

  /// <summary>Rectangle with integer coordinates</summary>
  public struct Rectangle {

    /// <summary>Initializes a new rectangle</summary>
    /// <param name="x">X coordinate of the left side</param>
    /// <param name="y">Y coordinate of the top side</param>
    /// <param name="width">Width of the rectangle</param>
    /// <param name="height">Height of the rectangle</param>
    public Rectangle(int x, int y, int width, int height) {
      this.X = x;
      this.Y = y;
      this.Width = width;
      this.Height = height;
    }

    /// <summary>X coordinate of the left side</summary>
    public int X;
    /// <summary>Y coordinate of the top side</summary>
    public int Y;
    /// <summary>Width of the rectangle</summary>
    public int Width;
    /// <summary>Height of the rectangle</summary>
    public int Height;

  }

  /// <summary>Identifies a player (and the game pad he uses)</summary>
  public enum PlayerIndex {
    /// <summary>The first player</summary>
    One
  }

} // namespace Microsoft.Xna.Framework
