// Stand-in for the XNA Framework 1.0: textures (which know only their size) and the sprite
// batch, which takes the game's calls and draws nothing.

using System;

namespace Microsoft.Xna.Framework.Graphics {

  /// <summary>Base class of textures</summary>
  public class Texture : IDisposable {

    /// <summary>Initializes a new texture</summary>
    internal Texture() { }

    /// <summary>Disposes the texture (the stand-in holds no graphics memory)</summary>
    public void Dispose() { }

  }

  /// <summary>Two-dimensional texture</summary>
  public class Texture2D : Texture {

    /// <summary>Initializes a new texture of the given size</summary>
    /// <param name="width">Width of the texture in pixels</param>
    /// <param name="height">Height of the texture in pixels</param>
    internal Texture2D(int width, int height) {
      this.width = width;
      this.height = height;
    }

    /// <summary>Width of the texture in pixels</summary>
    public int Width {
      get { return this.width; }
    }

    /// <summary>Height of the texture in pixels</summary>
    public int Height {
      get { return this.height; }
    }

    /// <summary>Width of the texture in pixels</summary>
    private int width;
    /// <summary>Height of the texture in pixels</summary>
    private int height;

  }

  /// <summary>Draws batches of sprites</summary>
  public class SpriteBatch : IDisposable {

    /// <summary>Initializes a new sprite batch</summary>
    /// <param name="graphicsDevice">Device the sprites are drawn with</param>
    public SpriteBatch(GraphicsDevice graphicsDevice) { }

    /// <summary>Begins a batch of sprites</summary>
    public void Begin() { }

    /// <summary>Adds a sprite to the batch (the stand-in draws nothing)</summary>
    /// <param name="texture">Texture of the sprite</param>
    /// <param name="destinationRectangle">Area of the screen the sprite covers</param>
    /// <param name="sourceRectangle">Area of the texture shown, null for all of it</param>
    /// <param name="color">Colour the sprite is tinted with</param>
    public void Draw(
      Texture2D texture, Rectangle destinationRectangle, Rectangle? sourceRectangle, Color color
    ) { }

    /// <summary>Ends the batch of sprites</summary>
    public void End() { }

    /// <summary>Disposes the sprite batch (the stand-in holds no graphics memory)</summary>
    public void Dispose() { }

  }

} // namespace Microsoft.Xna.Framework.Graphics
