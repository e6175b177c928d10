using Nuclex.Balance.Gui;
using Nuclex.Balance.Text;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Nuclex.Balance.States {

  /// <summary>Displays the help page</summary>
  public class HelpGameState : GameState {

    /// <summary>Called when the game state has been entered</summary>
    public override void OnEnter() {
      // The back button goes into the shared GUI list and OnLeave clears it again.
      createMenuButtons();
    }

    /// <summary>Called when the game state has been left</summary>
    public override void OnLeave() {
      IGuiService guiService = (IGuiService)GameStateManager.Game.
        Services.GetService(typeof(IGuiService));

      // Clears the whole shared list, matching how the main menu leaves it.
      guiService.MenuButtons.Clear();
      this.backButton = null;
    }

    /// <summary>Called when the game state needs to draw itself</summary>
    /// <param name="gameTime">Provides the timing of the game</param>
    public override void Draw(GameTime gameTime) {
      // The text is queued again every frame, so nothing here has to be removed on leaving.
      ITextRenderingService textRenderingService = (ITextRenderingService)GameStateManager.Game.
        Services.GetService(typeof(ITextRenderingService));

      Rectangle clientBounds = GameStateManager.Game.Window.ClientBounds;
      int centerX = clientBounds.Width / 2;

      // Lines sit 20 pixels apart from a left edge 200 pixels left of center; a blank 20 pixel
      // step separates paragraphs.
      textRenderingService.QueueText(
        "Help", new Vector2(centerX - 200, 20), Color.Wheat,
        "Your goal is to navigate a small metal ball through"
      );
      textRenderingService.QueueText(
        "Help", new Vector2(centerX - 200, 40), Color.Wheat,
        "a wooden maze into the finish hole (marked by"
      );
      textRenderingService.QueueText(
        "Help", new Vector2(centerX - 200, 60), Color.Wheat,
        "a checkered ring) avoiding any trap holes on the way."
      );

      textRenderingService.QueueText(
        "Help", new Vector2(centerX - 200, 100), Color.Wheat,
        "However, instead of drectly controlling the ball,"
      );
      textRenderingService.QueueText(
        "Help", new Vector2(centerX - 200, 120), Color.Wheat,
        "you can only tilt the maze board and let gravity do"
      );
      textRenderingService.QueueText(
        "Help", new Vector2(centerX - 200, 140), Color.Wheat,
        "its work. Be careful to stay clear of the trap holes"
      );
      textRenderingService.QueueText(
        "Help", new Vector2(centerX - 200, 160), Color.Wheat,
        "as the ball will quickly gain momentum."
      );

      textRenderingService.QueueText(
        "Help", new Vector2(centerX - 200, 200), Color.Wheat,
        "To control the game, use the cursor keys!"
      );
    }

    /// <summary>Called when the menu buttons of the help page are to be created</summary>
    private void createMenuButtons() {
      IGuiService guiService = (IGuiService)GameStateManager.Game.
        Services.GetService(typeof(IGuiService));

      IContentManagerService contentManagerService = (IContentManagerService)GameStateManager.Game.
        Services.GetService(typeof(IContentManagerService));

      this.guiElementsTexture = contentManagerService.ContentManager.
        Load<Texture2D>("Resources/Textures/EndLevel");

      Rectangle clientBounds = GameStateManager.Game.Window.ClientBounds;
      int menuCenterX = clientBounds.Width / 2;
      // Anchored 40 pixels above the bottom edge so it follows the window height.
      int menuCenterY = clientBounds.Height - 40;

      this.backButton = new MenuButton(
        new Point(menuCenterX, menuCenterY),
        new Rectangle(0, 128, 128, 64), this.guiElementsTexture
      );
      this.backButton.Pressed += new System.EventHandler<System.EventArgs>(backPressed);
      guiService.MenuButtons.Add(this.backButton);
    }

    /// <summary>Called when the 'Back' button has been pressed</summary>
    private void backPressed(object sender, System.EventArgs e) {
      // A fresh main menu is built, so the camera rotation restarts and the background maze is
      // parsed again.
      GameStateManager.CurrentState = new MainMenuGameState();
    }

    private Texture2D guiElementsTexture; ///< GUI elements texture
    private MenuButton backButton; ///< Menu button to return to the main menu

  } // class HelpGameState

} // namespace Nuclex.Balance.States
