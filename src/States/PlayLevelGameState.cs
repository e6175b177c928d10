using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using Nuclex.Balance.Gameplay;
using Nuclex.Balance.Gui;
using Nuclex.Balance.Scene;
using Nuclex.Balance.Text;
using Nuclex.Balance.Utility;

namespace Nuclex.Balance.States {
  /// <summary>Game state during which regular gameplay takes place</summary>
  public class PlayLevelGameState : GameState {

    /// <summary>
    /// The normal flow is Countdown, then Playing, then Falling, then EndMenu. Retry goes back to
    /// Countdown. Winning, falling and timing out all pass through Falling.
    /// </summary>
    public enum SubState {
      Countdown,
      Playing,
      Falling,
      EndMenu
    }

    /// <summary>Initializes a new play level game state</summary>
    /// <param name="level">The level the player will play in this state</param>
    /// <param name="returnGameState">The game state that gets back to the end level menu</param>
    public PlayLevelGameState(Maze level, GameState returnGameState) {
      this.level = level;
      this.returnGameState = returnGameState;
    }

    /// <summary>Called when the GameState gets the chance to initialize resources</summary>
    public override void OnEnter() {

      ISceneGraphService sceneGraphService = (ISceneGraphService)GameStateManager.Game.Services.GetService(typeof(ISceneGraphService));
      // Normalized, (0.75, 1, -0.75) has length about 1.458, giving roughly (0.514, 0.686,
      // -0.514).
      sceneGraphService.SunDirection = Vector3.Normalize(new Vector3(0.75f, 1.0f, -0.75f));

      IContentManagerService contentManager = (IContentManagerService)GameStateManager.Game.Services.GetService(typeof(IContentManagerService));
      // ContentManager caches assets by name, so entering this state again reuses the same
      // texture.
      this.guiElementsTexture = contentManager.ContentManager.Load<Texture2D>("Resources/Textures/EndLevel");

      // Listen for game state events
      IGameplayControllerService gameplayService = (IGameplayControllerService)GameStateManager.Game.Services.GetService(typeof(IGameplayControllerService));
      gameplayService.GameConditionChanged += new EventHandler<GameConditionChangedEventArgs>(gameConditionChanged);
      gameplayService.EnterLevel(this.level);

      // Restart resets the gameplay and starts the countdown, so entering the state and pressing
      // Retry begin a round the same way.
      Restart();
    }

    /// <summary>Called when the game state is about to be left</summary>
    public override void OnLeave() {

      IGuiService guiService = (IGuiService)GameStateManager.Game.Services.GetService(typeof(IGuiService));
      // This clears every menu button in the GUI service, not only the ones this state added.
      guiService.MenuButtons.Clear();

      IGameplayControllerService gameplayService = (IGameplayControllerService)GameStateManager.Game.Services.GetService(typeof(IGameplayControllerService));
      gameplayService.GameConditionChanged -= new EventHandler<GameConditionChangedEventArgs>(gameConditionChanged);
      gameplayService.LeaveLevel();
    }

    /// <summary>Starts a new game</summary>
    public void Restart() {

      IGameplayControllerService gameplayService = (IGameplayControllerService)GameStateManager.Game.Services.GetService(typeof(IGameplayControllerService));
      gameplayService.Reset();

      subState = SubState.Countdown;
      // The countdown lasts 4 seconds, but Draw shows digits only once the rounded-up value is 3
      // or less, so the first second is blank, followed by 3, 2 and 1.
      countdownTime = new TimeSpan(0, 0, 4);
      passedTime = TimeSpan.Zero;
    }

    /// <summary>
    ///   Updates parts of the game each game tick and handles the game logic
    /// </summary>
    /// <param name="gameTime">Snapshot of the game's timing values</param>
    public override void Update(GameTime gameTime) {
      switch(this.subState) {
        case SubState.Countdown: {
          // Input is not processed and passedTime does not advance during the countdown.
          this.countdownTime -= gameTime.ElapsedGameTime;
          if(countdownTime <= TimeSpan.Zero) {
            subState = SubState.Playing;
          }
          break;
        }
        case SubState.Playing: {
          this.passedTime += gameTime.ElapsedGameTime;
          // The timeout check runs before processInput, so input is still applied once in the
          // frame that switches to Falling.
          if(passedTime >= level.GoalTime) {
            onTimeoutGameOver();
          }
          processInput(gameTime);
          break;
        }
        case SubState.Falling: {
          // Falling reuses countdownTime as a one-second delay before the end menu. passedTime
          // stays frozen, so the finishing time is the time the condition changed.
          this.countdownTime -= gameTime.ElapsedGameTime;
          if(this.countdownTime <= TimeSpan.Zero) {
            subState = SubState.EndMenu;
            // Retry is offered only after a loss; a win gets only the end button.
            createMenuButtons(!won);
          }
          break;
        }
      }
    }

    /// <summary>Draws the game's content</summary>
    /// <param name="gameTime">Snapshot of the game's timing values</param>
    public override void Draw(GameTime gameTime) {
      ITextRenderingService textRenderer = (ITextRenderingService)GameStateManager.Game.Services.GetService(typeof(ITextRenderingService));

      Rectangle windowClientBounds = GameStateManager.Game.Window.ClientBounds;
      int clientCenterX = windowClientBounds.Width / 2;
      int clientCenterY = windowClientBounds.Height / 2;

      if(subState == SubState.Countdown) {
        // Rounding up makes 2.5 s show as 3 and 0.2 s show as 1; the value reaches 0 only on the
        // frame the state switches to Playing.
        int currentCountdown = (int)Math.Ceiling(countdownTime.TotalSeconds);

        if(currentCountdown <= 3) {
          // The position offsets are fixed pixel values and do not scale with the window.
          textRenderer.QueueText(
            "Countdown",
            new Vector2(clientCenterX - 150, clientCenterY - 32),
            new Color(255, 255, 255),
            "Get Ready!"
          );
          textRenderer.QueueText(
            "Countdown",
            new Vector2(clientCenterX - 16, clientCenterY + 32),
            new Color(255, 255, 255),
            currentCountdown.ToString()
          );
        }
      }

      // The timer stays visible while Falling but no longer changes there.
      if((subState == SubState.Playing) || (subState == SubState.Falling)) {
        textRenderer.QueueText(
          "Timer",
          new Vector2(clientCenterX, 10),
          new Color(255, 255, 0),
          "Time Remaining: " + TimeFormatter.ToString(level.GoalTime - passedTime)
        );
      }

      if(subState == SubState.EndMenu) {
        if(won) {
          textRenderer.QueueText(
            "Countdown",
            new Vector2(clientCenterX - 125, clientCenterY - 64),
            new Color(255, 255, 255),
            "You Won!"
          );
          textRenderer.QueueText(
            "Timer",
            new Vector2(clientCenterX, 10),
            new Color(0, 255, 0),
            "Finishing Time: " + TimeFormatter.ToString(passedTime)
          );
        } else {
          textRenderer.QueueText(
            "Countdown",
            new Vector2(clientCenterX - 115, clientCenterY - 128),
            new Color(255, 255, 255),
            "You Lost!"
          );
        }
      }
    }

    /// <summary>Returns the time the player has passed playing in this level</summary>
    public TimeSpan PassedTime {
      get { return this.passedTime; }
    }

    /// <summary>True if the player has won, false if he has lost</summary>
    public bool Won {
      get { return this.won; }
    }

    /// <summary>Processes game input and applies it to the game objects</summary>
    /// <param name="gameTime">Snapshot of the game's timing values</param>
    private void processInput(GameTime gameTime) {
      IGameplayControllerService gameplayService = (IGameplayControllerService)GameStateManager.Game.Services.GetService(typeof(IGameplayControllerService));
      // Key tilt is scaled by elapsed seconds, so holding a key for one second adds up to 1.0
      // regardless of frame rate (1/60 per frame at 60 fps). Opposite keys cancel each other out.
      float timePassed = (float)gameTime.ElapsedGameTime.TotalSeconds;

      KeyboardState keyboardState = Keyboard.GetState();
      if(keyboardState.IsKeyDown(Keys.Up)) {
        gameplayService.Tilt(new Vector2(0.0f, 1.0f) * timePassed);
      }
      if(keyboardState.IsKeyDown(Keys.Down)) {
        gameplayService.Tilt(new Vector2(0.0f, -1.0f) * timePassed);
      }
      if(keyboardState.IsKeyDown(Keys.Left)) {
        gameplayService.Tilt(new Vector2(1.0f, 0.0f) * timePassed);
      }
      if(keyboardState.IsKeyDown(Keys.Right)) {
        gameplayService.Tilt(new Vector2(-1.0f, 0.0f) * timePassed);
      }

      GamePadState gamePadState = GamePad.GetState(PlayerIndex.One);
      if(gamePadState.IsConnected) {
        // The stick value is passed without time scaling, unlike the keys.
        gameplayService.Tilt(gamePadState.ThumbSticks.Left);
      }
    }

    /// <summary>
    /// Each button uses a 128x64 region from a column of the texture: row 0 for retry, row 64 for
    /// the end button after a loss, and row 128 for it after a win.
    /// </summary>
    private void createMenuButtons(bool retryButton) {

      IGuiService guiService = (IGuiService)this.GameStateManager.Game.Services.GetService(typeof(IGuiService));

      Rectangle windowClientBounds = GameStateManager.Game.Window.ClientBounds;
      int clientCenterX = windowClientBounds.Width / 2;
      int clientCenterY = windowClientBounds.Height / 2;

      if(retryButton) {
        this.retryButton = new MenuButton(
          new Point(clientCenterX, clientCenterY + 32),
          new Rectangle(0, 0, 128, 64),
          this.guiElementsTexture
        );
        this.retryButton.Pressed += new EventHandler<EventArgs>(retryPressed);
        guiService.MenuButtons.Add(this.retryButton);

        // The offset of 96 + 8 places the end button 64 pixels (one button height) plus an 8-pixel
        // gap below the retry button at +32.
        this.endButton = new MenuButton(
          new Point(clientCenterX, clientCenterY + 96 + 8),
          new Rectangle(0, 64, 128, 64),
          this.guiElementsTexture
        );
      } else {
        this.endButton = new MenuButton(
          new Point(clientCenterX, clientCenterY + 96 + 8),
          new Rectangle(0, 128, 128, 64),
          this.guiElementsTexture
        );
      }

      this.endButton.Pressed += new EventHandler<EventArgs>(endPressed);
      guiService.MenuButtons.Add(this.endButton);

    }

    private void retryPressed(object sender, EventArgs e) {
      IGuiService guiService = (IGuiService)GameStateManager.Game.Services.GetService(typeof(IGuiService));
      // The buttons are cleared before Restart so the end menu is not still shown during the next
      // countdown.
      guiService.MenuButtons.Clear();
      Restart();
    }

    private void endPressed(object sender, EventArgs e) {
      // The stored state instance is reused as given, not recreated.
      GameStateManager.CurrentState = this.returnGameState;
    }

    private void gameConditionChanged(object sender, GameConditionChangedEventArgs e) {
      // Conditions other than Fallen and Won are ignored.
      switch(e.NewCondition) {
        case GameCondition.Fallen: {
          onFallenGameOver();
          break;
        }
        case GameCondition.Won: {
          onWon();
          break;
        }
      }
    }

    /// <summary>
    /// All three endings enter Falling with a one-second delay and differ only in the won flag.
    /// </summary>
    private void onTimeoutGameOver() {
      subState = SubState.Falling;
      countdownTime = new TimeSpan(0, 0, 1);
      won = false;
    }

    private void onFallenGameOver() {
      subState = SubState.Falling;
      countdownTime = new TimeSpan(0, 0, 1);
      won = false;
    }

    private void onWon() {
      subState = SubState.Falling;
      countdownTime = new TimeSpan(0, 0, 1);
      won = true;
    }

    /// <summary>The level the player will play in this state</summary>
    private Maze level;
    /// <summary>Sub state the play level state currently is in</summary>
    private SubState subState;
    /// <summary>Indicates whether the player won</summary>
    private bool won;
    /// <summary>Amount of time the player has passed in the level</summary>
    private TimeSpan passedTime;
    /// <summary>Amount of time still displayed for the countdown</summary>
    private TimeSpan countdownTime;
    /// <summary>The game state to return to after the player completes this state</summary>
    private GameState returnGameState;
    /// <summary>Texture containing all elements used in this game state</summary>
    private Texture2D guiElementsTexture;
    /// <summary>Button to try again if the player has not finished the game yet</summary>
    private MenuButton retryButton;
    /// <summary>Button to leave this game state</summary>
    private MenuButton endButton;

  }

} // namespace Nuclex.Balance.States
