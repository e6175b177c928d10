using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using XNAExtras;

namespace Nuclex.Balance.Text {
  /// <summary>
  /// Queued text is not drawn immediately. It is drawn the next time display items are sorted and
  /// drawn.
  /// </summary>
  interface ITextRenderingService {

    /// <summary>Loads the specified font</summary>
    /// <param name="fontName">Logical name under which the font will be referenced</param>
    /// <param name="fontXmlPath">Path to the xml file containing the font data</param>
    /// <returns>The loaded font</returns>
    BitmapFont LoadFont(string fontName, string fontXmlPath);

    /// <summary>Returns the specified font, if it exists</summary>
    /// <param name="fontName">Logical name of the font to return</param>
    /// <returns>The font instance retrieved</returns>
    BitmapFont GetFont(string fontName);

    /// <summary>
    ///   Adds the specified text to the pending text queue to be rendered
    ///   the next time display items are sorted and drawn.
    /// </summary>
    /// <param name="fontName">Name of the font in which to print the text</param>
    /// <param name="position">Position of the text to print</param>
    /// <param name="color">Color in which the text will be tinted</param>
    /// <param name="text">Text that will be printed</param>  
    void QueueText(string fontName, Vector2 position, Color color, string text); 

  } // interface ITextRenderingService

} // namespace Nuclex.Balance.Text
