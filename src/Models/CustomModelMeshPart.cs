using Microsoft.Xna.Framework.Graphics;

namespace Nuclex.Balance.Models {

  /// <summary>Partial mesh of a collection</summary>
  public abstract class CustomModelMeshPart {

    /// <summary>Number of triangular faces in the part</summary>
    public int FaceCount {
      get { return this.faceCount; }
    }

    /// <summary>
    ///   Index in the parent mesh's index buffer of the part's first face
    /// </summary>
    public int FaceStartIndex {
      get { return this.faceStartIndex; }
    }

    /// <summary>
    ///   Offset in the parent mesh's vertex buffer of the part's first vertex
    /// </summary>
    public int StreamOffset {
      get { return this.streamOffset; }
    }

    /// <summary>Number of vertices in the part</summary>
    public int VertexCount {
      get { return this.vertexCount; }
    }

    /// <summary>
    ///   Index in the parent mesh's vertex buffer of the part's first vertex
    /// </summary>
    public int VertexStartIndex {
      get { return this.vertexStartIndex; }
    }

    /// <summary>Declaration of the vertices contained in the model part</summary>
    public VertexDeclaration VertexDeclaration {
      get { return this.vertexDeclaration; }
    }

    /// <summary>Effect used to render the mesh part</summary>
    public Effect Effect {
      get { return this.effect; }
      set { this.effect = value; }
    }

    /// <summary>Initializes a new custom model mesh part</summary>
    protected CustomModelMeshPart() { }

    /// <summary>Number of triangular faces in the part</summary>
    protected int faceCount;
    /// <summary>
    ///   Index in the parent mesh's index buffer of the part's first face
    /// </summary>
    protected int faceStartIndex;
    /// <summary>
    ///   Offset in the parent mesh's vertex buffer of the part's first vertex
    /// </summary>
    protected int streamOffset;
    /// <summary>Number of vertices in the part</summary>
    protected int vertexCount;
    /// <summary>
    ///   Index in the parent mesh's vertex buffer of the part's first vertex
    /// </summary>
    protected int vertexStartIndex;
    /// <summary>Declaration of the vertices contained in the model part</summary>
    protected VertexDeclaration vertexDeclaration;
    /// <summary>Effect used to render the mesh part</summary>
    protected Effect effect;

  }

} // namespace Nuclex.Balance.Models
