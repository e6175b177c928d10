using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Nuclex.Balance.Gui {
  public class GuiComponent : DrawableGameComponent, IGuiService {

    public GuiComponent(Game game)
      : base(game) {
      // A high draw order makes the menu draw after components with lower orders, putting it on
      // top of the scene.
      this.DrawOrder = 9999;
      this.menuButtons = new List<MenuButton>();

      game.Services.AddService(typeof(IGuiService), this);
    }

    public override void Initialize() {
      base.Initialize();

      IGraphicsDeviceService graphicsDeviceService = (IGraphicsDeviceService)Game.Services.GetService(typeof(IGraphicsDeviceService));
      // Resets and disposal tear down and rebuild the sprite batch, because it belongs to a
      // specific device.
      graphicsDeviceService.DeviceCreated += new EventHandler(graphicsDeviceCreated);
      graphicsDeviceService.DeviceDisposing += new EventHandler(graphicsDeviceDisposing);
      graphicsDeviceService.DeviceResetting += new EventHandler(graphicsDeviceResetting);
      graphicsDeviceService.DeviceReset += new EventHandler(graphicsDeviceReset);

      GraphicsDevice graphicsDevice = graphicsDeviceService.GraphicsDevice;
      // If the device already exists, DeviceCreated will not fire for it, so the sprite batch is
      // created here.
      if(graphicsDevice != null) {
        createSpriteBatch();
      }
    }

    public List<MenuButton> MenuButtons {
      get { return this.menuButtons; }
    }

    public override void Update(GameTime gameTime) {
      MouseState mouseState = Mouse.GetState();
      Point mousePosition = new Point(mouseState.X, mouseState.Y);

      MenuButton triggeredButton = null;
      int buttonIndex = 0;
      foreach(MenuButton button in this.menuButtons) {

        // Is the mouse over a menu button
        if(button.Encloses(mousePosition)) {
          // If buttons overlap, the last one containing the mouse becomes selected.
          this.selectedButton = buttonIndex;

          // Has the left mouse button just been pressed?
          if(!this.mouseDown && (mouseState.LeftButton == ButtonState.Pressed)) {
            this.mouseDown = true;
            triggeredButton = button;
          }
        }

        ++buttonIndex;
      }

      if(mouseState.LeftButton == ButtonState.Released) {
        this.mouseDown = false;
      }

      // Handle the keyboard
      KeyboardState keyboardState = Keyboard.GetState();

      // One latch covers all three keys. While any of them is held, no further key press acts
      // until all are released.
      bool somethingPressed = (
        keyboardState.IsKeyDown(Keys.Up) || keyboardState.IsKeyDown(Keys.Down) ||
        keyboardState.IsKeyDown(Keys.Enter)
      );
      if(somethingPressed) {
        if(!this.keyDown) {
          this.keyDown = true;

          if(keyboardState.IsKeyDown(Keys.Up)) { --this.selectedButton; }
          if(keyboardState.IsKeyDown(Keys.Down)) { ++this.selectedButton; }
          // This clamps to the list. With 3 buttons, Down from index 2 gives 3, which is limited
          // to 2. With no buttons, Min yields -1 and Max brings it back to 0.
          this.selectedButton = Math.Min(this.menuButtons.Count - 1, this.selectedButton);
          this.selectedButton = Math.Max(0, this.selectedButton);

          // The Count check keeps Enter from indexing an empty list.
          if(keyboardState.IsKeyDown(Keys.Enter) && (this.menuButtons.Count > 0)) {
            triggeredButton = this.menuButtons[this.selectedButton];
          }
        }
      } else {
        this.keyDown = false;
      }
      
      // Let the last button clicked trigger its click action
      if(triggeredButton != null) {
        triggeredButton.OnPressed();
      }
    }

    /// <summary>Draws the menu buttons onto the screen</summary>
    /// <param name="gameTime">Game time at which this shot is from</param>
    public override void Draw(GameTime gameTime) {
      this.menuSpriteBatch.Begin();

      // This insures any 3D drawing was terminated properly.
      this.GraphicsDevice.RenderState.StencilEnable = false;

      try {

        // Let each button draw its own texture
        int buttonIndex = 0;
        foreach(MenuButton button in this.menuButtons) {
          // The selected button grows by 20 percent around its centre. A 100x40 region becomes
          // 120x48, drawn at Position minus (60, 24).
          float scale = (buttonIndex == this.selectedButton) ? 1.2f : 1.0f;

          Rectangle position = new Rectangle(
            button.Position.X - (int)(button.TextureCoordinates.Width * scale / 2.0f),
            button.Position.Y - (int)(button.TextureCoordinates.Height * scale / 2.0f),
            (int)(button.TextureCoordinates.Width * scale),
            (int)(button.TextureCoordinates.Height * scale)
          );

          this.menuSpriteBatch.Draw(
            button.Texture, position, button.TextureCoordinates,
            Color.White
          );

          ++buttonIndex;
        }

      }
      finally {
        this.menuSpriteBatch.End();
      }
    }

    /// <summary>
    /// Instantiates the sprite batch used for rendering the menu
    /// </summary>
    /// <remarks>
    /// This method is called whenever the graphics device signals that it (re)created
    /// its device. This allows us to also create the menu during our initial boot process.
    /// </remarks>
    private void createSpriteBatch() {
      this.menuSpriteBatch = new SpriteBatch(this.GraphicsDevice);
    }

    /// <summary>
    /// Disposes the sprite batch used for rendering the menu
    /// </summary>
    /// <remarks>
    /// This method is called whenever the graphics device signals that it is being
    /// reset or disposed.
    /// </remarks>
    private void destroySpriteBatch() {
      if(this.menuSpriteBatch != null) {
        this.menuSpriteBatch.Dispose();
        this.menuSpriteBatch = null;
      }
    }

    /// <summary>Called when the graphics device has been created</summary>
    /// <param name="sender">Graphics device that has created its device</param>
    /// <param name="e">Contains additional information (unused)</param>
    private void graphicsDeviceCreated(object sender, EventArgs e) {
      createSpriteBatch();
    }

    /// <summary>Called when the graphics device is being reset</summary>
    /// <param name="sender">Graphics device that is being reset</param>
    /// <param name="e">Contains additional information (unused)</param>
    private void graphicsDeviceResetting(object sender, EventArgs e) {
      destroySpriteBatch();
    }

    /// <summary>Called when the graphics device has been reset</summary>
    /// <param name="sender">Graphics device that has been reset</param>
    /// <param name="e">Contains additional information (unused)</param>
    private void graphicsDeviceReset(object sender, EventArgs e) {
      createSpriteBatch();
    }

    /// <summary>Called when the graphics device is being disposed</summary>
    /// <param name="sender">Graphics device that is being disposed</param>
    /// <param name="e">Contains additional information (unused)</param>
    private void graphicsDeviceDisposing(object sender, EventArgs e) {
      destroySpriteBatch();
    }

    /// <summary>Sprite batch used for rendering the menu</summary>
    private SpriteBatch menuSpriteBatch;

    /// <summary>Buttons the user may select in this menu</summary>
    private List<MenuButton> menuButtons;

    /// <summary>Determines which of the menu buttons is currently selected</summary>
    private int selectedButton;
    /// <summary>Whether the mouse button is currently down</summary>
    private bool mouseDown;
    /// <summary>Whether the keyboard key is currently down</summary>
    private bool keyDown;

  }

}
