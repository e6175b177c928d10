using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;

namespace Nuclex.Balance.Utility {
  /// <summary>Generates the model's silhouette</summary>
  public class SilhouetteGenerator {

    /// <summary>Constructs a new silhouette generator for a model</summary>
    /// <param name="triangles">Triangles the model consists of</param>
    public SilhouetteGenerator(IEnumerable<TriangleVertices> triangles) {
      Dictionary<EdgeKey, Edge> edgesByVertices = new Dictionary<EdgeKey, Edge>();
      foreach(TriangleVertices triangle in triangles) {
        // The normal comes from A-B-C order, so all triangles must share one winding for the
        // visibility tests to agree.
        Vector3 ab = triangle.B - triangle.A;
        Vector3 ac = triangle.C - triangle.A;

        // The normal is not normalized; only its sign against the view direction is used.
        Face face = new Face(Vector3.Cross(ab, ac));

        // The first triangle to contribute an edge becomes its upper face; the neighbour, which
        // walks the edge the other way, matches the reversed key and becomes the lower face.
        EdgeKey abKey = new EdgeKey(triangle.A, triangle.B);
        Edge abEdge;
        if(!edgesByVertices.TryGetValue(abKey, out abEdge)) {
          abEdge = new Edge(triangle.A, triangle.B);
          abEdge.UpperFace = face;
          edgesByVertices.Add(abKey, abEdge);
        } else {
          abEdge.LowerFace = face;
        }

        EdgeKey bcKey = new EdgeKey(triangle.B, triangle.C);
        Edge bcEdge;
        if(!edgesByVertices.TryGetValue(bcKey, out bcEdge)) {
          bcEdge = new Edge(triangle.B, triangle.C);
          bcEdge.UpperFace = face;
          edgesByVertices.Add(bcKey, bcEdge);
        } else {
          bcEdge.LowerFace = face;
        }

        EdgeKey caKey = new EdgeKey(triangle.C, triangle.A);
        Edge caEdge;
        if(!edgesByVertices.TryGetValue(caKey, out caEdge)) {
          caEdge = new Edge(triangle.C, triangle.A);
          caEdge.UpperFace = face;
          edgesByVertices.Add(caKey, caEdge);
        } else {
          caEdge.LowerFace = face;
        }
      }

      // Every edge must have exactly found two faces; an edge seen only once means an open mesh or
      // mixed winding, and construction fails.
      this.edges = new List<Edge>();
      foreach(KeyValuePair<EdgeKey, Edge> item in edgesByVertices) {
        if(item.Value.LowerFace == null) {
          throw new Exception("Mesh is not closed, contains vertices in varying order or has T vertices");
        }
        this.edges.Add(item.Value);
      }
    }

    /// <summary>Generates the model's silhouette as seen from the light direction</summary>
    /// <param name="viewDirection">Direction from which the model is being viewed</param>
    /// <returns>The edges making up the model's silhouette</returns>
    public List<SilhouetteEdge> GenerateSilhouette(Vector3 viewDirection) {
      List<SilhouetteEdge> silhouetteEdges = new List<SilhouetteEdge>();
      foreach(Edge edge in this.edges) {
        float upperClassification = Vector3.Dot(edge.UpperFace.Normal, viewDirection);
        float lowerClassification = Vector3.Dot(edge.LowerFace.Normal, viewDirection);

        bool upperFaceVisible = (upperClassification > 0.0f);
        bool lowerFaceVisible = (lowerClassification > 0.0f);
        // An edge lies on the silhouette only when exactly one of its faces points toward the view
        // direction.
        if(lowerFaceVisible) {
          if(!upperFaceVisible) {
            // The vertices are swapped when the lower face is the visible one, so every edge runs
            // the same way around the visible side.
            silhouetteEdges.Add(new SilhouetteEdge(edge.RightVertex, edge.LeftVertex));
          }
        } else if(upperFaceVisible) {
          silhouetteEdges.Add(new SilhouetteEdge(edge.LeftVertex, edge.RightVertex));
        }
      }

      return silhouetteEdges;
    }

    /// <summary>Represents an edge between two vertices in a 3D model</summary>
    private class Edge {

      /// <summary>Initializes a new edge with the specified vertices</summary>
      /// <param name="leftVertex">Left vertex of the edge</param>
      /// <param name="rightVertex">Right vertex of the edge</param>
      public Edge(Vector3 leftVertex, Vector3 rightVertex) {
        this.LeftVertex = leftVertex;
        this.RightVertex = rightVertex;
      }

      /// <summary>Left vertex of the edge</summary>
      public Vector3 LeftVertex;
      /// <summary>Right vertex of the edge</summary>
      public Vector3 RightVertex;
      /// <summary>Upper face adjacent to the edge</summary>
      public Face UpperFace;
      /// <summary>Lower face adjacent to the edge</summary>
      public Face LowerFace;

    }

    /// <summary>A face in a 3D model mesh</summary>
    private class Face {

      /// <summary>Initializes a new face with the specified normal</summary>
      /// <param name="normal">Normal of the new face</param>
      public Face(Vector3 normal) {
        this.Normal = normal;
      }

      /// <summary>The face's normal</summary>
      public Vector3 Normal;

    }

    /// <summary>Optimized 2-dimensional index for edges based on their two vertices</summary>
    private class EdgeKey {

      /// <summary>Initializes a new edge key from the specified vertex pair</summary>
      /// <param name="left">Left vertex in the key</param>
      /// <param name="right">Right vertex in the key</param>
      public EdgeKey(Vector3 left, Vector3 right) {
        this.left = left;
        this.right = right;
      }

      /// <summary>Determines whether the two edge keys are identical</summary>
      /// <param name="first">First edge key to compare</param>
      /// <param name="second">Second edge key to compare</param>
      /// <returns>True if the edge keys are equal, otherwise false</returns>
      public static bool operator ==(EdgeKey first, EdgeKey second) {
        // Keys are equal only when one is the reverse of the other, so an edge only matches the
        // neighbouring triangle that runs it in the opposite direction.
        return (first.left == second.right) && (first.right == second.left);
      }

      /// <summary>Determines whether the two edge keys are different</summary>
      /// <param name="first">First edge key to compare</param>
      /// <param name="second">Second edge key to compare</param>
      /// <returns>True if the edge keys are different, otherwise false</returns>
      public static bool operator !=(EdgeKey first, EdgeKey second) {
        return !(first == second);
      }

      /// <summary>Checks whether the specified object is equal to this edge key</summary>
      /// <param name="obj">Object to check for equality</param>
      /// <returns>True if the object is equal to the edge key, otherwise false</returns>
      public override bool Equals(object obj) {
        EdgeKey key = obj as EdgeKey;
        if(object.ReferenceEquals(key, null)) {
          return false;
        }

        return this == key;
      }

      /// <summary>Returns a hash code for the edge key</summary>
      /// <returns>A hash code for the edge key</returns>
      public override int GetHashCode() {
        // The sum ignores order, so reversed keys hash alike as the equality above needs.
        return left.GetHashCode() + right.GetHashCode();
      }

      /// <summary>Left vertex of the edge key</summary>
      private Vector3 left;
      /// <summary>Right vertex of the edge key</summary>
      private Vector3 right;

    }    

    /// <summary>The edges making up the model</summary>
    private List<Edge> edges;
  }

} // namespace Nuclex.Balance.Utility
