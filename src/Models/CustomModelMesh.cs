using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Nuclex.Balance.Models {

  /// <summary>Visual representation of game objects</summary>
  public abstract class CustomModelMesh {

    /// <summary>Initializes a new custom model</summary>
    public CustomModelMesh() {
      this.meshParts = new CustomModelMeshPartCollection();
    }

    /// <summary>Called when the device resources should be created</summary>
    /// <param name="graphicsDevice">Graphics device to create the resources for</param>
    public void CreateDeviceResources(GraphicsDevice graphicsDevice) {
      // The device must be stored before the hook runs, since overrides create their buffers on
      // this.graphicsDevice.
      this.graphicsDevice = graphicsDevice;
      this.OnCreateDeviceResources();
    }

    /// <summary>Called when the device resources should be released</summary>
    public void DestroyDeviceResources() {
      this.OnDestroyDeviceResources();
    }

    /// <summary>Draws the model on the specified graphics device</summary>
    public virtual void Draw() {
      // Every part draws from the same vertex and index buffer; parts differ only by offset, count
      // and effect.
      foreach(CustomModelMeshPart meshPart in this.meshParts) {
        // The stride comes from the part's declaration, so a part must have created its device
        // resources before the first Draw.
        this.graphicsDevice.Vertices[0].SetSource(
          this.vertexBuffer, meshPart.StreamOffset, meshPart.VertexDeclaration.GetVertexStrideSize(0)
        );
        this.graphicsDevice.Indices = this.indexBuffer;
        this.graphicsDevice.VertexDeclaration = meshPart.VertexDeclaration;

        // Begin and End must stay paired around the passes; each pass issues the same indexed
        // draw.
        meshPart.Effect.Begin();
        foreach(EffectPass pass in meshPart.Effect.CurrentTechnique.Passes) {
          pass.Begin();

          this.graphicsDevice.DrawIndexedPrimitives(
            PrimitiveType.TriangleList, 0, 0, meshPart.VertexCount,
            meshPart.FaceStartIndex, meshPart.FaceCount
          );

          pass.End();
        } // foreach pass
        meshPart.Effect.End();

      } // foreach meshPart
    }

    /// <summary>Called when the device resources should be created</summary>
    protected virtual void OnCreateDeviceResources() { }

    /// <summary>Called when the device resources should be released</summary>
    protected virtual void OnDestroyDeviceResources() {
      // Null checks make a second release, or a release before creation, do nothing.
      if(this.indexBuffer != null) {
        this.indexBuffer.Dispose();
        this.indexBuffer = null;
      }
      if(this.vertexBuffer != null) {
        this.vertexBuffer.Dispose();
        this.vertexBuffer = null;
      }
      this.graphicsDevice = null;
    }

    /// <summary>Individual parts the model consists of</summary>
    public CustomModelMeshPartCollection MeshParts {
      get { return this.meshParts; }
    }

    /// <summary>Collection containing the individual sub meshes</summary>
    protected CustomModelMeshPartCollection meshParts;
    /// <summary>Vertex buffer containing all mesh parts vertices</summary>
    protected VertexBuffer vertexBuffer;
    /// <summary>Index buffer containing all mesh parts indices</summary>
    protected IndexBuffer indexBuffer;
    /// <summary>Graphics device on which the device resources have been created</summary>
    protected GraphicsDevice graphicsDevice;

  }

} // namespace Nuclex.Balance.Models
