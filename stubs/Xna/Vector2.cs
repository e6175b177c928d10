// Stand-in for the XNA Framework 1.0: the two-component vector with the members the game uses.
// Equality operators and hashing are not provided because the game does not compare Vector2s.

using System;

namespace Microsoft.Xna.Framework {

  /// <summary>Vector with two float components</summary>
  public struct Vector2 {

    /// <summary>Initializes a new vector from its components</summary>
    /// <param name="x">X component of the vector</param>
    /// <param name="y">Y component of the vector</param>
    public Vector2(float x, float y) {
      this.X = x;
      this.Y = y;
    }

    /// <summary>Vector with both components set to zero</summary>
    public static Vector2 Zero {
      get { return new Vector2(0.0f, 0.0f); }
    }

    /// <summary>Unit vector pointing along the Y axis</summary>
    public static Vector2 UnitY {
      get { return new Vector2(0.0f, 1.0f); }
    }

    /// <summary>Calculates the length of the vector</summary>
    /// <returns>The vector's length</returns>
    public float Length() {
      return (float)Math.Sqrt(LengthSquared());
    }

    /// <summary>Calculates the squared length of the vector</summary>
    /// <returns>The vector's length, squared</returns>
    public float LengthSquared() {
      return this.X * this.X + this.Y * this.Y;
    }

    /// <summary>Calculates the distance between two points</summary>
    /// <param name="value1">First point</param>
    /// <param name="value2">Second point</param>
    /// <returns>The distance between both points</returns>
    public static float Distance(Vector2 value1, Vector2 value2) {
      return (value1 - value2).Length();
    }

    /// <summary>Scales a vector to a length of one</summary>
    /// <param name="value">Vector that will be normalized</param>
    /// <returns>A vector with the same direction and a length of one</returns>
    public static Vector2 Normalize(Vector2 value) {
      return value / value.Length();
    }

    /// <summary>Takes the larger of each component of two vectors</summary>
    /// <param name="value1">First vector</param>
    /// <param name="value2">Second vector</param>
    /// <returns>A vector holding the larger component of each axis</returns>
    public static Vector2 Max(Vector2 value1, Vector2 value2) {
      return new Vector2(Math.Max(value1.X, value2.X), Math.Max(value1.Y, value2.Y));
    }

    /// <summary>Takes the smaller of each component of two vectors</summary>
    /// <param name="value1">First vector</param>
    /// <param name="value2">Second vector</param>
    /// <returns>A vector holding the smaller component of each axis</returns>
    public static Vector2 Min(Vector2 value1, Vector2 value2) {
      return new Vector2(Math.Min(value1.X, value2.X), Math.Min(value1.Y, value2.Y));
    }

    /// <summary>Adds two vectors</summary>
    /// <param name="left">First vector</param>
    /// <param name="right">Second vector</param>
    /// <returns>The component-wise sum</returns>
    public static Vector2 operator +(Vector2 left, Vector2 right) {
      return new Vector2(left.X + right.X, left.Y + right.Y);
    }

    /// <summary>Subtracts one vector from another</summary>
    /// <param name="left">Vector to subtract from</param>
    /// <param name="right">Vector that will be subtracted</param>
    /// <returns>The component-wise difference</returns>
    public static Vector2 operator -(Vector2 left, Vector2 right) {
      return new Vector2(left.X - right.X, left.Y - right.Y);
    }

    /// <summary>Negates a vector</summary>
    /// <param name="value">Vector that will be negated</param>
    /// <returns>A vector pointing the other way</returns>
    public static Vector2 operator -(Vector2 value) {
      return new Vector2(-value.X, -value.Y);
    }

    /// <summary>Multiplies a vector by a factor</summary>
    /// <param name="value">Vector that will be scaled</param>
    /// <param name="factor">Factor the components will be multiplied with</param>
    /// <returns>The scaled vector</returns>
    public static Vector2 operator *(Vector2 value, float factor) {
      return new Vector2(value.X * factor, value.Y * factor);
    }

    /// <summary>Divides a vector by a divisor</summary>
    /// <param name="value">Vector that will be divided</param>
    /// <param name="divisor">Divisor the components will be divided by</param>
    /// <returns>The divided vector</returns>
    public static Vector2 operator /(Vector2 value, float divisor) {
      return new Vector2(value.X / divisor, value.Y / divisor);
    }

    /// <summary>X component of the vector</summary>
    public float X;
    /// <summary>Y component of the vector</summary>
    public float Y;

  }

} // namespace Microsoft.Xna.Framework
