// Stand-in for the XNA Framework 1.0: the graphics device service interface, the graphics device
// with its render state and capabilities, and the graphics enums the game uses. The device takes
// every call and draws nothing; only Clear paints the window with the clear colour.

using System;

namespace Microsoft.Xna.Framework.Graphics {

  /// <summary>Service giving access to the graphics device and its life cycle</summary>
  public interface IGraphicsDeviceService {

    /// <summary>Raised after the device has been created</summary>
    event EventHandler DeviceCreated;
    /// <summary>Raised before the device is disposed</summary>
    event EventHandler DeviceDisposing;
    /// <summary>Raised before the device is reset</summary>
    event EventHandler DeviceResetting;
    /// <summary>Raised after the device has been reset</summary>
    event EventHandler DeviceReset;

    /// <summary>The graphics device; null if none has been created yet</summary>
    GraphicsDevice GraphicsDevice { get; }

  }

  /// <summary>Graphics device rendering into the game window</summary>
  public class GraphicsDevice : IDisposable {

    /// <summary>Initializes a new device for a window</summary>
    /// <param name="window">Window the device renders into</param>
    internal GraphicsDevice(GameWindow window) {
      this.window = window;
      this.vertices = new VertexStreamCollection();
      this.renderState = new RenderState();
      this.capabilities = new GraphicsDeviceCapabilities();
    }

    /// <summary>Vertex streams the device reads vertices from</summary>
    public VertexStreamCollection Vertices {
      get { return this.vertices; }
    }

    /// <summary>Index buffer used by DrawIndexedPrimitives</summary>
    public IndexBuffer Indices { get; set; }

    /// <summary>Layout of the vertices that are drawn</summary>
    public VertexDeclaration VertexDeclaration { get; set; }

    /// <summary>Render state settings of the device</summary>
    public RenderState RenderState {
      get { return this.renderState; }
    }

    /// <summary>Features the device supports</summary>
    public GraphicsDeviceCapabilities GraphicsDeviceCapabilities {
      get { return this.capabilities; }
    }

    /// <summary>Clears the render target; the window is painted with the colour</summary>
    /// <param name="options">Buffers that will be cleared</param>
    /// <param name="color">Colour the render target is cleared to</param>
    /// <param name="depth">Value the depth buffer is cleared to</param>
    /// <param name="stencil">Value the stencil buffer is cleared to</param>
    public void Clear(ClearOptions options, Color color, float depth, int stencil) {
      bool clearsTarget = (options & ClearOptions.Target) != 0;
      if(!clearsTarget || (this.window == null) || this.window.IsDisposed) {
        return;
      }
      System.Drawing.Color backColor = color.ToDrawingColor();
      if(this.window.BackColor.ToArgb() != backColor.ToArgb()) {
        this.window.BackColor = backColor;
      }
    }

    /// <summary>Draws indexed primitives (the stand-in draws nothing)</summary>
    /// <param name="primitiveType">Kind of primitives</param>
    /// <param name="baseVertex">Offset added to each index</param>
    /// <param name="minVertexIndex">Lowest vertex index used</param>
    /// <param name="numVertices">Number of vertices used</param>
    /// <param name="startIndex">First index read from the index buffer</param>
    /// <param name="primitiveCount">Number of primitives</param>
    public void DrawIndexedPrimitives(
      PrimitiveType primitiveType, int baseVertex, int minVertexIndex, int numVertices,
      int startIndex, int primitiveCount
    ) { }

    /// <summary>Draws primitives from the vertex streams (the stand-in draws nothing)</summary>
    /// <param name="primitiveType">Kind of primitives</param>
    /// <param name="startVertex">First vertex read</param>
    /// <param name="primitiveCount">Number of primitives</param>
    public void DrawPrimitives(PrimitiveType primitiveType, int startVertex, int primitiveCount) { }

    /// <summary>Draws primitives from an array (the stand-in draws nothing)</summary>
    /// <typeparam name="T">Type of the vertices</typeparam>
    /// <param name="primitiveType">Kind of primitives</param>
    /// <param name="vertexData">Array holding the vertices</param>
    /// <param name="vertexOffset">First vertex read</param>
    /// <param name="primitiveCount">Number of primitives</param>
    public void DrawUserPrimitives<T>(
      PrimitiveType primitiveType, T[] vertexData, int vertexOffset, int primitiveCount
    ) where T : struct { }

    /// <summary>Disposes the device; it no longer paints the window</summary>
    public void Dispose() {
      this.window = null;
    }

    /// <summary>Window the device renders into; null once disposed</summary>
    private GameWindow window;
    /// <summary>Vertex streams of the device</summary>
    private VertexStreamCollection vertices;
    /// <summary>Render state of the device</summary>
    private RenderState renderState;
    /// <summary>Features of the device</summary>
    private GraphicsDeviceCapabilities capabilities;

  }

  /// <summary>The vertex streams of a graphics device</summary>
  public class VertexStreamCollection {

    /// <summary>Initializes the device's vertex streams</summary>
    internal VertexStreamCollection() {
      this.streams = new VertexStream[StreamCount];
      for(int index = 0; index < StreamCount; ++index) {
        this.streams[index] = new VertexStream();
      }
    }

    /// <summary>Returns a vertex stream</summary>
    /// <param name="index">Number of the stream</param>
    /// <returns>The vertex stream</returns>
    public VertexStream this[int index] {
      get { return this.streams[index]; }
    }

    /// <summary>Number of vertex streams a device has</summary>
    private const int StreamCount = 16;

    /// <summary>The vertex streams</summary>
    private VertexStream[] streams;

  }

  /// <summary>Vertex stream of a graphics device</summary>
  public class VertexStream {

    /// <summary>Initializes a new vertex stream</summary>
    internal VertexStream() { }

    /// <summary>Selects the vertex buffer the stream reads (the stand-in reads nothing)</summary>
    /// <param name="vertexBuffer">Vertex buffer holding the vertices</param>
    /// <param name="offsetInBytes">Byte offset of the first vertex</param>
    /// <param name="vertexStride">Size of a vertex in bytes</param>
    public void SetSource(VertexBuffer vertexBuffer, int offsetInBytes, int vertexStride) { }

  }

  /// <summary>Render state settings of a graphics device</summary>
  public class RenderState {

    /// <summary>Initializes the render state with default settings</summary>
    internal RenderState() { }

    /// <summary>Which triangles are culled</summary>
    public CullMode CullMode { get; set; }

    /// <summary>Whether the stencil test is enabled</summary>
    public bool StencilEnable { get; set; }

  }

  /// <summary>Features supported by a graphics device</summary>
  public class GraphicsDeviceCapabilities {

    /// <summary>Initializes the capabilities of the stand-in device</summary>
    internal GraphicsDeviceCapabilities() { }

    /// <summary>Stencil buffer features</summary>
    public StencilCaps StencilCapabilities {
      get { return new StencilCaps(); }
    }

    /// <summary>Stencil buffer features supported by a graphics device</summary>
    public struct StencilCaps {

      /// <summary>Whether two-sided stencil is supported; always true</summary>
      public bool SupportsTwoSided {
        get { return true; }
      }

    }

  }

  /// <summary>Buffers cleared by GraphicsDevice.Clear</summary>
  [Flags]
  public enum ClearOptions {
    /// <summary>The render target (the colour buffer)</summary>
    Target = 1,
    /// <summary>The depth buffer</summary>
    DepthBuffer = 2,
    /// <summary>The stencil buffer</summary>
    Stencil = 4
  }

  /// <summary>Formats of depth and stencil buffers</summary>
  public enum DepthFormat {
    /// <summary>24 bits depth, 8 bits stencil</summary>
    Depth24Stencil8
  }

  /// <summary>Shader versions</summary>
  public enum ShaderProfile {
    /// <summary>Pixel shader 2.0</summary>
    PS_2_0,
    /// <summary>Vertex shader 1.1</summary>
    VS_1_1
  }

  /// <summary>Kinds of primitives</summary>
  public enum PrimitiveType {
    /// <summary>Separate triangles of three vertices each</summary>
    TriangleList
  }

  /// <summary>Which triangles are culled</summary>
  public enum CullMode {
    /// <summary>No triangles are culled</summary>
    None,
    /// <summary>Triangles whose vertices appear clockwise are culled</summary>
    CullClockwiseFace
  }

  /// <summary>How a resource is used</summary>
  [Flags]
  public enum ResourceUsage {
    /// <summary>No special usage</summary>
    None = 0,
    /// <summary>The resource is only written to</summary>
    WriteOnly = 1,
    /// <summary>The resource is changed often</summary>
    Dynamic = 2
  }

  /// <summary>Who restores a resource when the device is lost</summary>
  public enum ResourceManagementMode {
    /// <summary>The resource is restored automatically</summary>
    Automatic,
    /// <summary>The application restores the resource</summary>
    Manual
  }

  /// <summary>How SetData treats the previous contents of a buffer</summary>
  public enum SetDataOptions {
    /// <summary>The previous contents are discarded</summary>
    Discard
  }

  /// <summary>Types of effect parameters</summary>
  public enum EffectParameterType {
    /// <summary>A texture</summary>
    Texture
  }

} // namespace Microsoft.Xna.Framework.Graphics
