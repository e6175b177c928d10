using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Nuclex.Balance.Utility {
  /// <summary>Generates shadow volumes from extruded silhouettes</summary>
  public class ShadowVolumeGenerator {

    /// <summary>Initializes a new shadow volume generator</summary>
    public ShadowVolumeGenerator() {
      // One list built up over every Generate call; nothing here ever clears it.
      vertices = new List<VertexPositionColor>();
    }

    /// <summary>Generates a shadow volume from the specified silhouette edges</summary>
    /// <param name="edges">Edges that will be extruded</param>
    /// <param name="extrusion">Extrusion vector</param>
    public void Generate(List<SilhouetteEdge> edges, Vector3 extrusion) {
      // Each silhouette edge becomes one quad joining the edge to a copy moved by the extrusion
      // vector; an empty list adds nothing.
      foreach(SilhouetteEdge edge in edges) {
        // Start and End order decides which way the side face points, so reversed edges flip that
        // face.
        addQuad(
          edge.Start, edge.End, edge.End + extrusion, edge.Start + extrusion
        );
      }
    }

    /// <summary>The vertices generated for the shadow volume</summary>
    public List<VertexPositionColor> GeneratedVertices {
      // Returns the live list, so the caller sees vertices added by later Generate calls.
      get { return vertices; }
    }

    /// <summary>Adds a quad to the shadow volume</summary>
    /// <param name="vertex1">First vertex</param>
    /// <param name="vertex2">Second vertex</param>
    /// <param name="vertex3">Third vertex</param>
    /// <param name="vertex4">Fourth vertex</param>
    private void addQuad(
      Vector3 vertex1, Vector3 vertex2, Vector3 vertex3, Vector3 vertex4
    ) {
      // Not indexed: each quad adds six vertices, two triangles split along the 1-3 diagonal with
      // the same reversed winding as the box mesh.
      vertices.Add(new VertexPositionColor(vertex1, Color.Black));
      vertices.Add(new VertexPositionColor(vertex4, Color.Black));
      vertices.Add(new VertexPositionColor(vertex3, Color.Black));

      vertices.Add(new VertexPositionColor(vertex1, Color.Black));
      vertices.Add(new VertexPositionColor(vertex3, Color.Black));
      vertices.Add(new VertexPositionColor(vertex2, Color.Black));
    }

    /// <summary>Vertices that have been built by the generator</summary>
    private List<VertexPositionColor> vertices;

  }

} // namespace Nuclex.Balance.Utility
