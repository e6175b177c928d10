using Microsoft.Xna.Framework;

namespace Nuclex.Balance.Utility {

  /// <summary>The three vertices of a triangle</summary>
  public struct TriangleVertices {

    /// <summary>Initializes a new triangle from its vertices</summary>
    /// <param name="a">First vertex of the triangle</param>
    /// <param name="b">Second vertex of the triangle</param>
    /// <param name="c">Third vertex of the triangle</param>
    public TriangleVertices(Vector3 a, Vector3 b, Vector3 c) {
      // The vertices are kept in the order given; the silhouette generator derives face normals
      // and edge direction from that order.
      this.A = a;
      this.B = b;
      this.C = c;
    }

    /// <summary>First vertex of the triangle</summary>
    public Vector3 A;
    /// <summary>Second vertex of the triangle</summary>
    public Vector3 B;
    /// <summary>Third vertex of the triangle</summary>
    public Vector3 C;

  }

} // namespace Nuclex.Balance.Utility
