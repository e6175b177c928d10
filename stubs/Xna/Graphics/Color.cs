// Stand-in for the XNA Framework 1.0: an opaque 32-bit colour with the constructor and the named
// colours the game uses. No colour arithmetic, no packed-value access.

namespace Microsoft.Xna.Framework.Graphics {

  /// <summary>Colour with 8 bits per channel</summary>
  public struct Color {

    /// <summary>Initializes a new, opaque colour</summary>
    /// <param name="r">Red intensity</param>
    /// <param name="g">Green intensity</param>
    /// <param name="b">Blue intensity</param>
    public Color(byte r, byte g, byte b) {
      this.packed = (uint)(r | (g << 8) | (b << 16) | (255 << 24));
    }

    /// <summary>Black (0, 0, 0)</summary>
    public static Color Black {
      get { return new Color(0, 0, 0); }
    }

    /// <summary>White (255, 255, 255)</summary>
    public static Color White {
      get { return new Color(255, 255, 255); }
    }

    /// <summary>Cornflower blue (100, 149, 237)</summary>
    public static Color CornflowerBlue {
      get { return new Color(100, 149, 237); }
    }

    /// <summary>Wheat (245, 222, 179)</summary>
    public static Color Wheat {
      get { return new Color(245, 222, 179); }
    }

    /// <summary>Converts the colour into an opaque Windows Forms colour</summary>
    /// <returns>The equivalent System.Drawing colour</returns>
    internal System.Drawing.Color ToDrawingColor() {
      return System.Drawing.Color.FromArgb(
        (int)(this.packed & 0xFF),
        (int)((this.packed >> 8) & 0xFF),
        (int)((this.packed >> 16) & 0xFF)
      );
    }

    /// <summary>Red, green, blue and alpha in the low to high bytes</summary>
    private uint packed;

  }

} // namespace Microsoft.Xna.Framework.Graphics
