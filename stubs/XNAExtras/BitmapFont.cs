// Stand-in for the BitmapFont class of the XNAExtras library, written from the game's call
// sites only. It reads a font file whose root element is <font> (for example
// <font name="timer" />) and binds to a graphics device; it holds no glyphs or textures, so
// DrawString draws nothing, as the device stand-in draws nothing. A missing file or malformed
// XML throws from File/XmlDocument, and a root element other than <font> throws an XmlException.

using System;
using System.Xml;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace XNAExtras {

  /// <summary>Font drawing text with glyphs from a bitmap</summary>
  public class BitmapFont {

    /// <summary>Initializes a new bitmap font from its XML description</summary>
    /// <param name="fontXmlPath">Path of the font's XML file</param>
    public BitmapFont(string fontXmlPath) {
      XmlDocument document = new XmlDocument();
      document.Load(fontXmlPath);

      if(document.DocumentElement.Name != "font") {
        throw new XmlException(
          string.Format("'{0}' is not a font file, its root element is not <font>", fontXmlPath)
        );
      }
    }

    /// <summary>Binds the font to a graphics device</summary>
    /// <param name="device">Graphics device the font will draw on</param>
    public void Reset(GraphicsDevice device) {
      this.device = device;
    }

    /// <summary>Releases the font's binding to its graphics device</summary>
    public void Dispose() {
      this.device = null;
    }

    /// <summary>Draws a string on the graphics device the font is bound to</summary>
    /// <param name="position">Position of the text's upper left corner, in pixels</param>
    /// <param name="color">Color the text will be drawn in</param>
    /// <param name="text">Text that will be drawn</param>
    public void DrawString(Vector2 position, Color color, string text) {
      if(this.device == null) {
        throw new InvalidOperationException("The font is not bound to a graphics device");
      }
    }

    /// <summary>Graphics device the font draws on</summary>
    private GraphicsDevice device;

  }

} // namespace XNAExtras
