// Stand-in for the XNA Framework 1.0: the three-component vector with the members the game uses,
// including value equality (where -0 equals 0) with a matching hash code. No other vector math.

using System;

namespace Microsoft.Xna.Framework {

  /// <summary>Vector with three float components</summary>
  public struct Vector3 {

    /// <summary>Initializes a new vector from its components</summary>
    /// <param name="x">X component of the vector</param>
    /// <param name="y">Y component of the vector</param>
    /// <param name="z">Z component of the vector</param>
    public Vector3(float x, float y, float z) {
      this.X = x;
      this.Y = y;
      this.Z = z;
    }

    /// <summary>Vector with all components set to zero</summary>
    public static Vector3 Zero {
      get { return new Vector3(0.0f, 0.0f, 0.0f); }
    }

    /// <summary>Unit vector pointing along the Y axis</summary>
    public static Vector3 UnitY {
      get { return new Vector3(0.0f, 1.0f, 0.0f); }
    }

    /// <summary>Scales a vector to a length of one</summary>
    /// <param name="value">Vector that will be normalized</param>
    /// <returns>A vector with the same direction and a length of one</returns>
    public static Vector3 Normalize(Vector3 value) {
      return value / (float)Math.Sqrt(Dot(value, value));
    }

    /// <summary>Calculates the cross product of two vectors</summary>
    /// <param name="vector1">First vector</param>
    /// <param name="vector2">Second vector</param>
    /// <returns>A vector perpendicular to both input vectors</returns>
    public static Vector3 Cross(Vector3 vector1, Vector3 vector2) {
      return new Vector3(
        vector1.Y * vector2.Z - vector1.Z * vector2.Y,
        vector1.Z * vector2.X - vector1.X * vector2.Z,
        vector1.X * vector2.Y - vector1.Y * vector2.X
      );
    }

    /// <summary>Calculates the dot product of two vectors</summary>
    /// <param name="vector1">First vector</param>
    /// <param name="vector2">Second vector</param>
    /// <returns>The sum of the products of the components</returns>
    public static float Dot(Vector3 vector1, Vector3 vector2) {
      return vector1.X * vector2.X + vector1.Y * vector2.Y + vector1.Z * vector2.Z;
    }

    /// <summary>Transforms a position (w = 1) by a matrix, as in position * matrix</summary>
    /// <param name="position">Position that will be transformed</param>
    /// <param name="matrix">Matrix the position will be transformed with</param>
    /// <returns>The transformed position</returns>
    public static Vector3 Transform(Vector3 position, Matrix matrix) {
      return new Vector3(
        position.X * matrix.M11 + position.Y * matrix.M21 + position.Z * matrix.M31 + matrix.M41,
        position.X * matrix.M12 + position.Y * matrix.M22 + position.Z * matrix.M32 + matrix.M42,
        position.X * matrix.M13 + position.Y * matrix.M23 + position.Z * matrix.M33 + matrix.M43
      );
    }

    /// <summary>Adds two vectors</summary>
    /// <param name="left">First vector</param>
    /// <param name="right">Second vector</param>
    /// <returns>The component-wise sum</returns>
    public static Vector3 operator +(Vector3 left, Vector3 right) {
      return new Vector3(left.X + right.X, left.Y + right.Y, left.Z + right.Z);
    }

    /// <summary>Subtracts one vector from another</summary>
    /// <param name="left">Vector to subtract from</param>
    /// <param name="right">Vector that will be subtracted</param>
    /// <returns>The component-wise difference</returns>
    public static Vector3 operator -(Vector3 left, Vector3 right) {
      return new Vector3(left.X - right.X, left.Y - right.Y, left.Z - right.Z);
    }

    /// <summary>Negates a vector</summary>
    /// <param name="value">Vector that will be negated</param>
    /// <returns>A vector pointing the other way</returns>
    public static Vector3 operator -(Vector3 value) {
      return new Vector3(-value.X, -value.Y, -value.Z);
    }

    /// <summary>Multiplies a vector by a factor</summary>
    /// <param name="value">Vector that will be scaled</param>
    /// <param name="factor">Factor the components will be multiplied with</param>
    /// <returns>The scaled vector</returns>
    public static Vector3 operator *(Vector3 value, float factor) {
      return new Vector3(value.X * factor, value.Y * factor, value.Z * factor);
    }

    /// <summary>Divides a vector by a divisor</summary>
    /// <param name="value">Vector that will be divided</param>
    /// <param name="divisor">Divisor the components will be divided by</param>
    /// <returns>The divided vector</returns>
    public static Vector3 operator /(Vector3 value, float divisor) {
      return new Vector3(value.X / divisor, value.Y / divisor, value.Z / divisor);
    }

    /// <summary>Tells whether two vectors have equal components</summary>
    /// <param name="left">First vector</param>
    /// <param name="right">Second vector</param>
    /// <returns>True if all components compare equal</returns>
    public static bool operator ==(Vector3 left, Vector3 right) {
      return (left.X == right.X) && (left.Y == right.Y) && (left.Z == right.Z);
    }

    /// <summary>Tells whether two vectors differ in any component</summary>
    /// <param name="left">First vector</param>
    /// <param name="right">Second vector</param>
    /// <returns>True if any component differs</returns>
    public static bool operator !=(Vector3 left, Vector3 right) {
      return !(left == right);
    }

    /// <summary>Tells whether an object is a vector equal to this one</summary>
    /// <param name="obj">Object to compare with</param>
    /// <returns>True if the object is an equal vector</returns>
    public override bool Equals(object obj) {
      return (obj is Vector3) && (this == (Vector3)obj);
    }

    /// <summary>Calculates a hash code from the vector's components</summary>
    /// <returns>The hash code, equal for all vectors that compare equal</returns>
    public override int GetHashCode() {
      // Adding 0 turns -0 into +0, which compares equal and must hash the same.
      int hash = (this.X + 0.0f).GetHashCode();
      hash = hash * 31 + (this.Y + 0.0f).GetHashCode();
      return hash * 31 + (this.Z + 0.0f).GetHashCode();
    }

    /// <summary>X component of the vector</summary>
    public float X;
    /// <summary>Y component of the vector</summary>
    public float Y;
    /// <summary>Z component of the vector</summary>
    public float Z;

  }

} // namespace Microsoft.Xna.Framework
