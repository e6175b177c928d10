using Microsoft.Xna.Framework;

namespace Nuclex.Balance.Utility {

  /// <summary>An edge on the silhouette of a model</summary>
  public struct SilhouetteEdge {

    /// <summary>Initializes a new silhouette edge</summary>
    /// <param name="start">Vertex at which the edge starts</param>
    /// <param name="end">Vertex at which the edge ends</param>
    public SilhouetteEdge(Vector3 start, Vector3 end) {
      // Start and end are ordered so the edge runs in a consistent direction relative to the
      // visible face, which the shadow volume depends on.
      this.Start = start;
      this.End = end;
    }

    /// <summary>Vertex at which the edge starts</summary>
    public Vector3 Start;
    /// <summary>Vertex at which the edge ends</summary>
    public Vector3 End;

  }

} // namespace Nuclex.Balance.Utility
