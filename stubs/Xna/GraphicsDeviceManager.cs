// Stand-in for the XNA Framework 1.0: the graphics device manager. It creates the stand-in
// device for the game window and raises the device events; it does not pick adapters, modes or
// formats (the preferences are only stored).

using System;

using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework {

  /// <summary>Creates and manages the graphics device of a game</summary>
  public class GraphicsDeviceManager : IGraphicsDeviceService {

    /// <summary>Initializes a device manager and registers it as the game's device service</summary>
    /// <param name="game">Game the device will be created for</param>
    public GraphicsDeviceManager(Game game) {
      this.game = game;
      game.Services.AddService(typeof(IGraphicsDeviceService), this);
    }

    /// <summary>Raised after the device has been created</summary>
    public event EventHandler DeviceCreated;
    /// <summary>Raised before the device is disposed</summary>
    public event EventHandler DeviceDisposing;
    /// <summary>Raised before the device is reset</summary>
    public event EventHandler DeviceResetting;
    /// <summary>Raised after the device has been reset</summary>
    public event EventHandler DeviceReset;

    /// <summary>Depth and stencil buffer format wanted for the device (stored only)</summary>
    public DepthFormat PreferredDepthStencilFormat { get; set; }

    /// <summary>Pixel shader version the device must support (stored only)</summary>
    public ShaderProfile MinimumPixelShaderProfile { get; set; }

    /// <summary>Vertex shader version the device must support (stored only)</summary>
    public ShaderProfile MinimumVertexShaderProfile { get; set; }

    /// <summary>The graphics device; null before the game has started</summary>
    public GraphicsDevice GraphicsDevice {
      get { return this.device; }
    }

    /// <summary>Creates the device for the game window and raises DeviceCreated</summary>
    internal void CreateDevice() {
      this.device = new GraphicsDevice(this.game.Window);
      this.deviceSize = this.game.Window.ClientSize;
      this.game.Window.ClientSizeChanged += this.windowClientSizeChanged;
      raise(this.DeviceCreated);
    }

    /// <summary>Raises DeviceDisposing and disposes the device</summary>
    internal void DestroyDevice() {
      if(this.device == null) {
        return;
      }
      this.game.Window.ClientSizeChanged -= this.windowClientSizeChanged;
      raise(this.DeviceDisposing);
      this.device.Dispose();
      this.device = null;
    }

    /// <summary>Resets the device when the window's client area changes its size</summary>
    private void windowClientSizeChanged(object sender, EventArgs e) {
      System.Drawing.Size size = this.game.Window.ClientSize;
      if((size == this.deviceSize) || (size.Width == 0) || (size.Height == 0)) {
        return;
      }
      this.deviceSize = size;
      raise(this.DeviceResetting);
      raise(this.DeviceReset);
    }

    /// <summary>Raises one of the device events</summary>
    /// <param name="handler">Subscribers of the event</param>
    private void raise(EventHandler handler) {
      if(handler != null) {
        handler(this, EventArgs.Empty);
      }
    }

    /// <summary>Game the device is created for</summary>
    private Game game;
    /// <summary>The graphics device, if created</summary>
    private GraphicsDevice device;
    /// <summary>Client area size the device was created or last reset for</summary>
    private System.Drawing.Size deviceSize;

  }

} // namespace Microsoft.Xna.Framework
