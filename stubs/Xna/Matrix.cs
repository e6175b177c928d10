// Stand-in for the XNA Framework 1.0: a 4x4 matrix for row vectors (position * matrix), with the
// right-handed constructors, the inverse and the product the game uses. The elements are not
// public because the game never reads them.

using System;

namespace Microsoft.Xna.Framework {

  /// <summary>4x4 matrix transforming row vectors (world * view * projection)</summary>
  public struct Matrix {

    /// <summary>Initializes a matrix from its elements, row by row</summary>
    private Matrix(
      float m11, float m12, float m13, float m14,
      float m21, float m22, float m23, float m24,
      float m31, float m32, float m33, float m34,
      float m41, float m42, float m43, float m44
    ) {
      this.M11 = m11; this.M12 = m12; this.M13 = m13; this.M14 = m14;
      this.M21 = m21; this.M22 = m22; this.M23 = m23; this.M24 = m24;
      this.M31 = m31; this.M32 = m32; this.M33 = m33; this.M34 = m34;
      this.M41 = m41; this.M42 = m42; this.M43 = m43; this.M44 = m44;
    }

    /// <summary>The identity matrix, which leaves vectors unchanged</summary>
    public static Matrix Identity {
      get {
        return new Matrix(
          1.0f, 0.0f, 0.0f, 0.0f,
          0.0f, 1.0f, 0.0f, 0.0f,
          0.0f, 0.0f, 1.0f, 0.0f,
          0.0f, 0.0f, 0.0f, 1.0f
        );
      }
    }

    /// <summary>Translation part of the matrix (the first three elements of the 4th row)</summary>
    public Vector3 Translation {
      get { return new Vector3(this.M41, this.M42, this.M43); }
      set {
        this.M41 = value.X;
        this.M42 = value.Y;
        this.M43 = value.Z;
      }
    }

    /// <summary>Creates a right-handed view matrix</summary>
    /// <param name="cameraPosition">Position of the camera</param>
    /// <param name="cameraTarget">Point the camera is looking at</param>
    /// <param name="cameraUpVector">Direction that is up for the camera</param>
    /// <returns>The view matrix</returns>
    public static Matrix CreateLookAt(
      Vector3 cameraPosition, Vector3 cameraTarget, Vector3 cameraUpVector
    ) {
      Vector3 zAxis = Vector3.Normalize(cameraPosition - cameraTarget);
      Vector3 xAxis = Vector3.Normalize(Vector3.Cross(cameraUpVector, zAxis));
      Vector3 yAxis = Vector3.Cross(zAxis, xAxis);

      return new Matrix(
        xAxis.X, yAxis.X, zAxis.X, 0.0f,
        xAxis.Y, yAxis.Y, zAxis.Y, 0.0f,
        xAxis.Z, yAxis.Z, zAxis.Z, 0.0f,
        -Vector3.Dot(xAxis, cameraPosition),
        -Vector3.Dot(yAxis, cameraPosition),
        -Vector3.Dot(zAxis, cameraPosition),
        1.0f
      );
    }

    /// <summary>Creates a right-handed perspective projection matrix</summary>
    /// <param name="fieldOfView">Vertical field of view in radians</param>
    /// <param name="aspectRatio">Width of the view divided by its height</param>
    /// <param name="nearPlaneDistance">Distance of the near clipping plane</param>
    /// <param name="farPlaneDistance">Distance of the far clipping plane</param>
    /// <returns>The projection matrix</returns>
    public static Matrix CreatePerspectiveFieldOfView(
      float fieldOfView, float aspectRatio, float nearPlaneDistance, float farPlaneDistance
    ) {
      float yScale = 1.0f / (float)Math.Tan(fieldOfView / 2.0f);
      float xScale = yScale / aspectRatio;
      float depth = nearPlaneDistance - farPlaneDistance;

      return new Matrix(
        xScale, 0.0f, 0.0f, 0.0f,
        0.0f, yScale, 0.0f, 0.0f,
        0.0f, 0.0f, farPlaneDistance / depth, -1.0f,
        0.0f, 0.0f, nearPlaneDistance * farPlaneDistance / depth, 0.0f
      );
    }

    /// <summary>Creates a matrix rotating about the X axis (turns +Y toward +Z)</summary>
    /// <param name="radians">Angle of the rotation</param>
    /// <returns>The rotation matrix</returns>
    public static Matrix CreateRotationX(float radians) {
      float cos = (float)Math.Cos(radians);
      float sin = (float)Math.Sin(radians);
      return new Matrix(
        1.0f, 0.0f, 0.0f, 0.0f,
        0.0f, cos, sin, 0.0f,
        0.0f, -sin, cos, 0.0f,
        0.0f, 0.0f, 0.0f, 1.0f
      );
    }

    /// <summary>Creates a matrix rotating about the Y axis (turns +Z toward +X)</summary>
    /// <param name="radians">Angle of the rotation</param>
    /// <returns>The rotation matrix</returns>
    public static Matrix CreateRotationY(float radians) {
      float cos = (float)Math.Cos(radians);
      float sin = (float)Math.Sin(radians);
      return new Matrix(
        cos, 0.0f, -sin, 0.0f,
        0.0f, 1.0f, 0.0f, 0.0f,
        sin, 0.0f, cos, 0.0f,
        0.0f, 0.0f, 0.0f, 1.0f
      );
    }

    /// <summary>Creates a matrix rotating about the Z axis (turns +X toward +Y)</summary>
    /// <param name="radians">Angle of the rotation</param>
    /// <returns>The rotation matrix</returns>
    public static Matrix CreateRotationZ(float radians) {
      float cos = (float)Math.Cos(radians);
      float sin = (float)Math.Sin(radians);
      return new Matrix(
        cos, sin, 0.0f, 0.0f,
        -sin, cos, 0.0f, 0.0f,
        0.0f, 0.0f, 1.0f, 0.0f,
        0.0f, 0.0f, 0.0f, 1.0f
      );
    }

    /// <summary>Creates a matrix scaling uniformly on all axes</summary>
    /// <param name="scale">Factor to scale by</param>
    /// <returns>The scaling matrix</returns>
    public static Matrix CreateScale(float scale) {
      return new Matrix(
        scale, 0.0f, 0.0f, 0.0f,
        0.0f, scale, 0.0f, 0.0f,
        0.0f, 0.0f, scale, 0.0f,
        0.0f, 0.0f, 0.0f, 1.0f
      );
    }

    /// <summary>Calculates the inverse of a matrix</summary>
    /// <param name="matrix">Matrix that will be inverted</param>
    /// <returns>The inverse matrix (infinite or NaN elements if it has none)</returns>
    public static Matrix Invert(Matrix matrix) {
      Matrix m = matrix;

      // 2x2 determinants of the upper two rows and of the lower two rows
      float s0 = m.M11 * m.M22 - m.M21 * m.M12;
      float s1 = m.M11 * m.M23 - m.M21 * m.M13;
      float s2 = m.M11 * m.M24 - m.M21 * m.M14;
      float s3 = m.M12 * m.M23 - m.M22 * m.M13;
      float s4 = m.M12 * m.M24 - m.M22 * m.M14;
      float s5 = m.M13 * m.M24 - m.M23 * m.M14;

      float c5 = m.M33 * m.M44 - m.M43 * m.M34;
      float c4 = m.M32 * m.M44 - m.M42 * m.M34;
      float c3 = m.M32 * m.M43 - m.M42 * m.M33;
      float c2 = m.M31 * m.M44 - m.M41 * m.M34;
      float c1 = m.M31 * m.M43 - m.M41 * m.M33;
      float c0 = m.M31 * m.M42 - m.M41 * m.M32;

      float inverseDeterminant = 1.0f / (
        s0 * c5 - s1 * c4 + s2 * c3 + s3 * c2 - s4 * c1 + s5 * c0
      );

      return new Matrix(
        (m.M22 * c5 - m.M23 * c4 + m.M24 * c3) * inverseDeterminant,
        (-m.M12 * c5 + m.M13 * c4 - m.M14 * c3) * inverseDeterminant,
        (m.M42 * s5 - m.M43 * s4 + m.M44 * s3) * inverseDeterminant,
        (-m.M32 * s5 + m.M33 * s4 - m.M34 * s3) * inverseDeterminant,

        (-m.M21 * c5 + m.M23 * c2 - m.M24 * c1) * inverseDeterminant,
        (m.M11 * c5 - m.M13 * c2 + m.M14 * c1) * inverseDeterminant,
        (-m.M41 * s5 + m.M43 * s2 - m.M44 * s1) * inverseDeterminant,
        (m.M31 * s5 - m.M33 * s2 + m.M34 * s1) * inverseDeterminant,

        (m.M21 * c4 - m.M22 * c2 + m.M24 * c0) * inverseDeterminant,
        (-m.M11 * c4 + m.M12 * c2 - m.M14 * c0) * inverseDeterminant,
        (m.M41 * s4 - m.M42 * s2 + m.M44 * s0) * inverseDeterminant,
        (-m.M31 * s4 + m.M32 * s2 - m.M34 * s0) * inverseDeterminant,

        (-m.M21 * c3 + m.M22 * c1 - m.M23 * c0) * inverseDeterminant,
        (m.M11 * c3 - m.M12 * c1 + m.M13 * c0) * inverseDeterminant,
        (-m.M41 * s3 + m.M42 * s1 - m.M43 * s0) * inverseDeterminant,
        (m.M31 * s3 - m.M32 * s1 + m.M33 * s0) * inverseDeterminant
      );
    }

    /// <summary>Multiplies two matrices; the result applies the left one first</summary>
    /// <param name="left">Matrix applied first</param>
    /// <param name="right">Matrix applied second</param>
    /// <returns>The matrix product</returns>
    public static Matrix operator *(Matrix left, Matrix right) {
      Matrix a = left;
      Matrix b = right;
      return new Matrix(
        a.M11 * b.M11 + a.M12 * b.M21 + a.M13 * b.M31 + a.M14 * b.M41,
        a.M11 * b.M12 + a.M12 * b.M22 + a.M13 * b.M32 + a.M14 * b.M42,
        a.M11 * b.M13 + a.M12 * b.M23 + a.M13 * b.M33 + a.M14 * b.M43,
        a.M11 * b.M14 + a.M12 * b.M24 + a.M13 * b.M34 + a.M14 * b.M44,

        a.M21 * b.M11 + a.M22 * b.M21 + a.M23 * b.M31 + a.M24 * b.M41,
        a.M21 * b.M12 + a.M22 * b.M22 + a.M23 * b.M32 + a.M24 * b.M42,
        a.M21 * b.M13 + a.M22 * b.M23 + a.M23 * b.M33 + a.M24 * b.M43,
        a.M21 * b.M14 + a.M22 * b.M24 + a.M23 * b.M34 + a.M24 * b.M44,

        a.M31 * b.M11 + a.M32 * b.M21 + a.M33 * b.M31 + a.M34 * b.M41,
        a.M31 * b.M12 + a.M32 * b.M22 + a.M33 * b.M32 + a.M34 * b.M42,
        a.M31 * b.M13 + a.M32 * b.M23 + a.M33 * b.M33 + a.M34 * b.M43,
        a.M31 * b.M14 + a.M32 * b.M24 + a.M33 * b.M34 + a.M34 * b.M44,

        a.M41 * b.M11 + a.M42 * b.M21 + a.M43 * b.M31 + a.M44 * b.M41,
        a.M41 * b.M12 + a.M42 * b.M22 + a.M43 * b.M32 + a.M44 * b.M42,
        a.M41 * b.M13 + a.M42 * b.M23 + a.M43 * b.M33 + a.M44 * b.M43,
        a.M41 * b.M14 + a.M42 * b.M24 + a.M43 * b.M34 + a.M44 * b.M44
      );
    }

    // The elements, named by row and column. They are internal because the game only works with
    // whole matrices; Vector3.Transform reads them.
    internal float M11, M12, M13, M14;
    internal float M21, M22, M23, M24;
    internal float M31, M32, M33, M34;
    internal float M41, M42, M43, M44;

  }

} // namespace Microsoft.Xna.Framework
