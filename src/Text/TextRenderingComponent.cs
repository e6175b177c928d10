using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;
using XNAExtras;

namespace Nuclex.Balance.Text {

  /// <summary>Renders text to the screen using bitmap fonts</summary>
  public class TextRenderingComponent : DrawableGameComponent, ITextRenderingService {

    /// <summary>Initializes a new text rendering component</summary>
    /// <param name="game">Game to which the component will be added</param>
    public TextRenderingComponent(Game game) : base(game) {
      // A high draw order makes this text draw after components with lower values, which includes
      // the default of zero.
      this.DrawOrder = 10000;
      // The service container accepts only one provider per type, so a second instance of this
      // component in the same game throws here.
      game.Services.AddService(typeof(ITextRenderingService), this);

      this.fonts = new Dictionary<string, BitmapFont>();
      this.queuedTexts = new List<QueuedText>();
    }

    /// <summary>Called after the game component has been added</summary>
    public override void Initialize() {
      base.Initialize();

      IGraphicsDeviceService graphicsDeviceService = (
        (IGraphicsDeviceService)Game.Services.GetService(
          typeof(IGraphicsDeviceService)
        )
      );
      // These handlers dispose the fonts before the device resets or shuts down and rebuild them
      // against the device once it is created or reset.
      graphicsDeviceService.DeviceCreated += graphicsDeviceCreated;
      graphicsDeviceService.DeviceDisposing += graphicsDeviceDisposing;
      graphicsDeviceService.DeviceResetting += graphicsDeviceResetting;
      graphicsDeviceService.DeviceReset += graphicsDeviceReset;

      GraphicsDevice device = graphicsDeviceService.GraphicsDevice;
      // A device that already exists will not raise DeviceCreated again, so fonts loaded before
      // this point are rebuilt here instead.
      if(device != null) {
        createFonts();
      }
    }

    /// <summary>Renders the component</summary>
    /// <param name="gameTime">Provides a snapshot of timing values</param>
    public override void Draw(GameTime gameTime) {
      base.Draw(gameTime);

      BitmapFont font;
      foreach(QueuedText queuedText in this.queuedTexts) {
        // Names are checked when queued, so a missing font here is skipped rather than thrown.
        if(this.fonts.TryGetValue(queuedText.FontName, out font)) {
          font.DrawString(
            queuedText.Position,
            queuedText.Color,
            queuedText.Text
          );
        }
      }

      // The queue holds one frame only, so callers must queue their text again every frame to keep
      // it on screen.
      this.queuedTexts.Clear();
    }

    /// <summary>Loads a font and makes it available for rendering under a name</summary>
    /// <param name="fontName">Name under which the font will be accessible</param>
    /// <param name="fontXmlPath">Path to the XML definition file of the font</param>
    /// <returns>The newly loaded font</returns>
    public BitmapFont LoadFont(string fontName, string fontXmlPath) {
      BitmapFont font = new BitmapFont(fontXmlPath);
      // Adding a name that is already loaded throws, and the font just constructed is then not
      // stored.
      this.fonts.Add(fontName, font);

      // A font loaded once the device exists gets no DeviceCreated, so it is bound right away.
      IGraphicsDeviceService graphicsDeviceService = (
        (IGraphicsDeviceService)Game.Services.GetService(
          typeof(IGraphicsDeviceService)
        )
      );
      if(graphicsDeviceService.GraphicsDevice != null) {
        font.Reset(graphicsDeviceService.GraphicsDevice);
      }
      return font;
    }

    /// <summary>Obtains a previously loaded font for direct access</summary>
    /// <param name="fontName">Name under which the font was loaded</param>
    public BitmapFont GetFont(string fontName) {
      // An unknown name throws KeyNotFoundException rather than returning null.
      return this.fonts[fontName];
    }

    /// <summary>Queues text to be rendered using the specified font</summary>
    /// <param name="fontName">Name of the font as assigned during loading</param>
    /// <param name="position">Position at which the text will be rendered</param>
    /// <param name="color">Color in which the text will be rendered</param>
    /// <param name="text">Text that will be rendered this frame</param>
    public void QueueText(string fontName, Vector2 position, Color color, string text) {
      // Rejecting unknown names here reports the error to the caller instead of dropping the text
      // silently in Draw.
      if(!this.fonts.ContainsKey(fontName))
        throw new System.ArgumentException("Unknown font: '" + fontName + "'");

      this.queuedTexts.Add(new QueuedText(fontName, position, color, text));
    }

    /// <summary>Called once the graphics device has been created</summary>
    private void graphicsDeviceCreated(object sender, System.EventArgs e) {
      createFonts();
    }

    /// <summary>Called before the graphics device is about to be reset</summary>
    private void graphicsDeviceResetting(object sender, System.EventArgs e) {
      // Fonts are disposed before the reset and rebuilt in graphicsDeviceReset afterwards.
      destroyFonts();
    }

    /// <summary>Called after the graphics device has been reset</summary>
    private void graphicsDeviceReset(object sender, System.EventArgs e) {
      createFonts();
    }

    /// <summary>Called before the graphics device is shut down</summary>
    private void graphicsDeviceDisposing(object sender, System.EventArgs e) {
      destroyFonts();
    }

    /// <summary>Recreates all loaded fonts</summary>
    private void createFonts() {
      IGraphicsDeviceService graphicsDeviceService = (
        (IGraphicsDeviceService)Game.Services.GetService(
          typeof(IGraphicsDeviceService)
        )
      );
      GraphicsDevice device = graphicsDeviceService.GraphicsDevice;

      foreach(KeyValuePair<string, BitmapFont> pair in this.fonts) {
        pair.Value.Reset(device);
      }
    }

    /// <summary>Destroys all loaded fonts</summary>
    private void destroyFonts() {
      foreach(KeyValuePair<string, BitmapFont> pair in this.fonts) {
        pair.Value.Dispose();
      }
    }

    /// <summary>Stores a text waiting to be rendered</summary>
    private class QueuedText {

      /// <summary>Initializes a new queued text</summary>
      /// <param name="fontName">Name of the font with which the text wll be rendered</param>
      /// <param name="position">Position at which the text will be rendered</param>
      /// <param name="color">Color in which the text will be rendered</param>
      /// <param name="text">Text that will be rendered</param>
      public QueuedText(
        string fontName, Vector2 position, Color color, string text
      ) {
        this.FontName = fontName;
        this.Position = position;
        this.Color = color;
        this.Text = text;
      }

      /// <summary>Name of the font that will be used to render the text</summary>
      public string FontName;
      /// <summary>Position at which the text will be rendered</summary>
      public Vector2 Position;
      /// <summary>Color in which the text will be rendered</summary>
      public Color Color;
      /// <summary>Text that will be rendered</summary>
      public string Text;

    }

    /// <summary>Fonts that have been loaded by the user</summary>
    private Dictionary<string, BitmapFont> fonts;
    /// <summary>Texts waiting to be rendered to the screen</summary>
    private List<QueuedText> queuedTexts;

  }

} // namespace Nuclex.Balance.Text
