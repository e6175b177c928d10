// Stand-in for the XNA Framework 1.0: vertex and index buffers, vertex declarations and the two
// vertex formats the game uses. Buffers keep a copy of the data they are given and reject more
// elements than they hold; nothing is uploaded anywhere.

using System;

namespace Microsoft.Xna.Framework.Graphics {

  /// <summary>Buffer holding vertices</summary>
  public class VertexBuffer : IDisposable {

    /// <summary>Initializes a new vertex buffer</summary>
    /// <param name="graphicsDevice">Device the buffer belongs to</param>
    /// <param name="vertexType">Type of the vertices</param>
    /// <param name="elementCount">Number of vertices the buffer holds</param>
    /// <param name="usage">How the buffer is used</param>
    /// <param name="resourceManagementMode">Who restores the buffer</param>
    public VertexBuffer(
      GraphicsDevice graphicsDevice, Type vertexType, int elementCount,
      ResourceUsage usage, ResourceManagementMode resourceManagementMode
    ) {
      this.data = Array.CreateInstance(vertexType, elementCount);
    }

    /// <summary>Copies vertices into the buffer</summary>
    /// <typeparam name="T">Type of the vertices</typeparam>
    /// <param name="data">Vertices that will be copied to the start of the buffer</param>
    public void SetData<T>(T[] data) where T : struct {
      BufferData.Copy(data, 0, data.Length, this.data);
    }

    /// <summary>Copies a range of vertices into the buffer</summary>
    /// <typeparam name="T">Type of the vertices</typeparam>
    /// <param name="data">Array holding the vertices</param>
    /// <param name="startIndex">First element of the array that will be copied</param>
    /// <param name="elementCount">Number of elements that will be copied</param>
    /// <param name="options">How the previous contents are treated</param>
    public void SetData<T>(
      T[] data, int startIndex, int elementCount, SetDataOptions options
    ) where T : struct {
      BufferData.Copy(data, startIndex, elementCount, this.data);
    }

    /// <summary>Disposes the buffer (the stand-in holds no graphics memory)</summary>
    public void Dispose() { }

    /// <summary>Copy of the vertices</summary>
    private Array data;

  }

  /// <summary>Buffer holding vertex indices</summary>
  public class IndexBuffer : IDisposable {

    /// <summary>Initializes a new index buffer</summary>
    /// <param name="graphicsDevice">Device the buffer belongs to</param>
    /// <param name="indexType">Type of the indices</param>
    /// <param name="elementCount">Number of indices the buffer holds</param>
    /// <param name="usage">How the buffer is used</param>
    /// <param name="resourceManagementMode">Who restores the buffer</param>
    public IndexBuffer(
      GraphicsDevice graphicsDevice, Type indexType, int elementCount,
      ResourceUsage usage, ResourceManagementMode resourceManagementMode
    ) {
      this.data = Array.CreateInstance(indexType, elementCount);
    }

    /// <summary>Copies indices into the buffer</summary>
    /// <typeparam name="T">Type of the indices</typeparam>
    /// <param name="data">Indices that will be copied to the start of the buffer</param>
    public void SetData<T>(T[] data) where T : struct {
      BufferData.Copy(data, 0, data.Length, this.data);
    }

    /// <summary>Disposes the buffer (the stand-in holds no graphics memory)</summary>
    public void Dispose() { }

    /// <summary>Copy of the indices</summary>
    private Array data;

  }

  /// <summary>Copies data into the arrays of the buffers</summary>
  internal static class BufferData {

    /// <summary>Copies elements of an array to the start of a buffer's array</summary>
    /// <param name="source">Array holding the elements</param>
    /// <param name="startIndex">First element that will be copied</param>
    /// <param name="elementCount">Number of elements that will be copied</param>
    /// <param name="buffer">Array of the buffer</param>
    public static void Copy(Array source, int startIndex, int elementCount, Array buffer) {
      if(elementCount > buffer.Length) {
        throw new ArgumentOutOfRangeException(
          "elementCount", "The buffer holds only " + buffer.Length + " elements"
        );
      }
      Array.Copy(source, startIndex, buffer, 0, elementCount);
    }

  }

  /// <summary>Describes the layout of vertices</summary>
  public class VertexDeclaration : IDisposable {

    /// <summary>Initializes a new vertex declaration</summary>
    /// <param name="graphicsDevice">Device the declaration belongs to</param>
    /// <param name="elements">Elements making up a vertex</param>
    public VertexDeclaration(GraphicsDevice graphicsDevice, VertexElement[] elements) {
      this.elements = (VertexElement[])elements.Clone();
    }

    /// <summary>Calculates the size of a vertex in one stream</summary>
    /// <param name="stream">Number of the stream</param>
    /// <returns>The size of the stream's part of a vertex in bytes</returns>
    public int GetVertexStrideSize(int stream) {
      int size = 0;
      foreach(VertexElement element in this.elements) {
        if(element.Stream == stream) {
          size = Math.Max(size, element.Offset + element.Size);
        }
      }
      return size;
    }

    /// <summary>Disposes the declaration (the stand-in holds no graphics memory)</summary>
    public void Dispose() { }

    /// <summary>Elements making up a vertex</summary>
    private VertexElement[] elements;

  }

  /// <summary>One element (position, normal, ...) of a vertex</summary>
  public struct VertexElement {

    /// <summary>Initializes a new vertex element</summary>
    /// <param name="stream">Stream the element is read from</param>
    /// <param name="offset">Byte offset of the element within the vertex</param>
    /// <param name="size">Size of the element in bytes</param>
    internal VertexElement(int stream, int offset, int size) {
      this.Stream = stream;
      this.Offset = offset;
      this.Size = size;
    }

    /// <summary>Stream the element is read from</summary>
    internal readonly int Stream;
    /// <summary>Byte offset of the element within the vertex</summary>
    internal readonly int Offset;
    /// <summary>Size of the element in bytes</summary>
    internal readonly int Size;

  }

  /// <summary>Vertex with a position, a normal and a texture coordinate</summary>
  public struct VertexPositionNormalTexture {

    /// <summary>Initializes a new vertex</summary>
    /// <param name="position">Position of the vertex</param>
    /// <param name="normal">Normal vector of the vertex</param>
    /// <param name="textureCoordinate">Texture coordinate of the vertex</param>
    public VertexPositionNormalTexture(
      Vector3 position, Vector3 normal, Vector2 textureCoordinate
    ) {
      this.Position = position;
      this.Normal = normal;
      this.TextureCoordinate = textureCoordinate;
    }

    /// <summary>Size of a vertex in bytes</summary>
    public const int SizeInBytes = 32;

    /// <summary>Elements of the vertex: position, normal, texture coordinate</summary>
    public static readonly VertexElement[] VertexElements = new VertexElement[] {
      new VertexElement(0, 0, 12),
      new VertexElement(0, 12, 12),
      new VertexElement(0, 24, 8)
    };

    /// <summary>Position of the vertex</summary>
    public Vector3 Position;
    /// <summary>Normal vector of the vertex</summary>
    public Vector3 Normal;
    /// <summary>Texture coordinate of the vertex</summary>
    public Vector2 TextureCoordinate;

  }

  /// <summary>Vertex with a position and a colour</summary>
  public struct VertexPositionColor {

    /// <summary>Initializes a new vertex</summary>
    /// <param name="position">Position of the vertex</param>
    /// <param name="color">Colour of the vertex</param>
    public VertexPositionColor(Vector3 position, Color color) {
      this.Position = position;
      this.Color = color;
    }

    /// <summary>Size of a vertex in bytes</summary>
    public const int SizeInBytes = 16;

    /// <summary>Elements of the vertex: position, colour</summary>
    public static readonly VertexElement[] VertexElements = new VertexElement[] {
      new VertexElement(0, 0, 12),
      new VertexElement(0, 12, 4)
    };

    /// <summary>Position of the vertex</summary>
    public Vector3 Position;
    /// <summary>Colour of the vertex</summary>
    public Color Color;

  }

} // namespace Microsoft.Xna.Framework.Graphics
