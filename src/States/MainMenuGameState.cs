using System;
using System.IO;

using Nuclex.Balance.Gui;
using Nuclex.Balance.Scene;
using Nuclex.Balance.Utility;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Nuclex.Balance.States {

  /// <summary>Displays the title screen and waits for user input</summary>
  public class MainMenuGameState : GameState {

    /// <summary>Initializes a new title screen state</summary>
    public MainMenuGameState() {
      // The maze is parsed once per state instance; each OnEnter builds a fresh scene node from
      // this same level.
      this.level = TextMazeParser.Parse(new StringReader(BackgroundLevel));
    }

    /// <summary>Called when the game state has been entered</summary>
    public override void OnEnter() {
      // GameStateManager is only set once the state has been handed to the manager, so the scene
      // is built here and not in the constructor.
      ISceneGraphService sceneGraphService = (ISceneGraphService)GameStateManager.Game.
        Services.GetService(typeof(ISceneGraphService));

      this.gameScene = new GameSceneNode(this.level);
      // Adding the node to the root is what hands it the scene graph and lets it create its
      // graphics resources.
      sceneGraphService.Root.Childs.Add(this.gameScene);

      sceneGraphService.SunDirection = Vector3.Normalize(new Vector3(1.0f, 0.75f, 1.0f));
      // Start view only; Update replaces it on the first frame with the orbiting camera.
      sceneGraphService.View = Matrix.CreateLookAt(
        new Vector3(0.0f, 16.0f, 12.0f), new Vector3(0.0f, -4.0f, 0.0f), Vector3.UnitY
      );

      // Buttons go into the shared GUI service, so OnLeave must clear them or the next state would
      // show them too.
      createMenuButtons();
    }

    /// <summary>Called when the game state has been left</summary>
    public override void OnLeave() {
      IGuiService guiService = (IGuiService)GameStateManager.Game.
        Services.GetService(typeof(IGuiService));

      // Clears every menu button in the shared list, not only the four this state added.
      guiService.MenuButtons.Clear();
      this.challengeButton = null;
      this.customLevelButton = null;
      this.helpButton = null;
      this.quitButton = null;

      ISceneGraphService sceneGraphService = (ISceneGraphService)GameStateManager.Game.
        Services.GetService(typeof(ISceneGraphService));

      // Removing the node detaches it from the scene graph so it stops listening to device and
      // effect events.
      sceneGraphService.Root.Childs.Remove(this.gameScene);
      this.gameScene = null;
    }

    /// <summary>Called when the game state needs to update itself</summary>
    /// <param name="gameTime">Provides the timing of the game</param>
    public override void Update(GameTime gameTime) {
      ISceneGraphService sceneGraphService = (ISceneGraphService)GameStateManager.Game.
        Services.GetService(typeof(ISceneGraphService));

      // The background game scene is viewed from a camera that smoothly continues to
      // rotate around the maze
      this.rotation += (float)gameTime.ElapsedGameTime.TotalSeconds;
      // Wraps the angle into [0, 2π) so it cannot grow without bound and lose float precision over
      // a long idle time.
      while(this.rotation >= MathHelper.TwoPi) {
        this.rotation -= MathHelper.TwoPi;
      }

      // The eye moves on a small ellipse, 0.25 units sideways and 0.5 units up and down, giving a
      // gentle sway; at rotation 0 it sits at (0.25, 12, 6).
      float right = (float)Math.Cos(this.rotation) * 0.25f;
      float down = - (float)Math.Sin(this.rotation) * 0.5f;

      sceneGraphService.View = Matrix.CreateLookAt(
        new Vector3(0.0f + right, 12.0f + down, 6.0f), new Vector3(0.0f, -4.0f, 0.0f), Vector3.UnitY
      );
    }

    /// <summary>Called when the menu buttons of the main menu are to be created</summary>
    private void createMenuButtons() {
      IGuiService guiService = (IGuiService)GameStateManager.Game.
        Services.GetService(typeof(IGuiService));

      IContentManagerService contentManagerService = (IContentManagerService)GameStateManager.Game.
        Services.GetService(typeof(IContentManagerService));

      Texture2D guiElementsTexture = contentManagerService.ContentManager.
        Load<Texture2D>("Resources/Textures/Mainmenu");

      Rectangle clientBounds = GameStateManager.Game.Window.ClientBounds;
      int menuCenterX = clientBounds.Width / 2;
      // Derived from the width, not the height, so the menu keeps its place relative to the window
      // shape; an 800 wide window gives 600.
      int menuCenterY = (clientBounds.Width / 4) * 3;

      // Keeps the lowest button on screen: the quit button center lies 120 below menuCenterY and
      // its 64 high image reaches 152 below it, so 160 leaves a small margin.
      if(menuCenterY + 160 > clientBounds.Height) {
        menuCenterY = clientBounds.Height - 160;
      }

      // Buttons are 64 pixels high with an 80 pixel center spacing: challenge at -120, custom
      // level at -40, help at +40 and quit at +120.
      this.challengeButton = new MenuButton(
        new Point(menuCenterX, menuCenterY - (32 + 32 + 32) - 16 - 8),
        new Rectangle(0, 0, 256, 64), guiElementsTexture
      );
      this.challengeButton.Pressed += new EventHandler<EventArgs>(challengePressed);
      guiService.MenuButtons.Add(this.challengeButton);

      this.customLevelButton = new MenuButton(
        new Point(menuCenterX, menuCenterY - 32 - 8),
        new Rectangle(0, 64, 256, 64), guiElementsTexture
      );
      this.customLevelButton.Pressed += new EventHandler<EventArgs>(customLevelPressed);
      guiService.MenuButtons.Add(this.customLevelButton);

      this.helpButton = new MenuButton(
        new Point(menuCenterX, menuCenterY + 32 + 8),
        new Rectangle(0, 128, 256, 64), guiElementsTexture
      );
      this.helpButton.Pressed += new EventHandler<EventArgs>(helpPressed);
      guiService.MenuButtons.Add(this.helpButton);

      this.quitButton = new MenuButton(
        new Point(menuCenterX, menuCenterY + 32 + 32 + 32 + 16 + 8),
        new Rectangle(0, 192, 256, 64), guiElementsTexture
      );
      this.quitButton.Pressed += new EventHandler<EventArgs>(quitPressed);
      guiService.MenuButtons.Add(this.quitButton);
    }

    /// <summary>Called when the 'Challenge' button has been pressed</summary>
    private void challengePressed(object sender, EventArgs e) {
      // Switching states calls OnLeave on this state, which removes these buttons while their
      // handler is still running.
      GameStateManager.CurrentState = new ChallengeGameState();
    }

    /// <summary>Called when the 'Custom level' button has been pressed</summary>
    private void customLevelPressed(object sender, EventArgs e) {
      GameStateManager.CurrentState = new LevelSelectorGameState();
    }

    /// <summary>Called when the 'Help' button has been pressed</summary>
    private void helpPressed(object sender, EventArgs e) {
      GameStateManager.CurrentState = new HelpGameState();
    }

    /// <summary>Called when the 'Quit' button has been pressed</summary>
    private void quitPressed(object sender, EventArgs e) {
      GameStateManager.Game.Exit();
    }

    /// <summary>Maze used as the background level for the main menu</summary>
    private const string BackgroundLevel = 
      @"Title=Menu Background Level" + "\n" +
      @"Difficulty=0" + "\n" +
      @"GoalTime=23:59:59" + "\n" +
      @"###################################" + "\n" +
      @"#S                                #" + "\n" +
      @"# +-+ +-+ +   +   +-+ +-+ +-+ +-+ #" + "\n" +
      @"# | | | | |   |   | | | | |   |   #" + "\n" +
      @"# +-+ +-+ +   +   +-+ + + +   +-+ #" + "\n" +
      @"# | | | | |   |   | | | | |   |   #" + "\n" +
      @"# +-+ + + +-+ +-+ + + + + +-+ +-+ #" + "\n" +
      @"#                                F#" + "\n" +
      @"###################################" + "\n";

    private GameSceneNode gameScene; ///< Scene node of the game we're playing
    private Maze level; ///< Level that is played in this game state
    private MenuButton challengeButton; ///< Freestyle mode button
    private MenuButton customLevelButton; ///< Level selector button
    private MenuButton helpButton; ///< Help page button
    private MenuButton quitButton; ///< Quit button
    private float rotation; ///< Current camera rotation
    
  } // class MainMenuGameState

} // namespace Nuclex.Balance.States
