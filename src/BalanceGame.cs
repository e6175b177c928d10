using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using Nuclex.Balance.Effects;
using Nuclex.Balance.Gameplay;
using Nuclex.Balance.Gui;
using Nuclex.Balance.Scene;
using Nuclex.Balance.States;
using Nuclex.Balance.Text;

using System;

namespace Nuclex.Balance
{
  #region class BalanceGame

  /// <summary>Game object encapsulating all resources of the game</summary>
  public class BalanceGame : Microsoft.Xna.Framework.Game,
    Nuclex.Balance.IContentManagerService {

    /// <summary>Initializes a new instance of the game</summary>
    public BalanceGame() {
      // The content manager and the service entry are created first; game states later look up
      // IContentManagerService to load assets through this same manager.
      this.content = new ContentManager(Services);
      Services.AddService(typeof(IContentManagerService), this);
      // The GraphicsDeviceManager has to be created in the constructor so the game finds it when
      // it sets up the device at startup.
      this.graphics = new GraphicsDeviceManager(this);

      // Setup minimum required features
      this.graphics.PreferredDepthStencilFormat = DepthFormat.Depth24Stencil8;
      // These minimums apply when the device is created, so they must be set before Initialize
      // runs.
      this.graphics.MinimumPixelShaderProfile = ShaderProfile.PS_2_0;
      this.graphics.MinimumVertexShaderProfile = ShaderProfile.VS_1_1;

      // Make the window resizable
      Window.AllowUserResizing = true;
      Window.Title = "Ballance";

      // With equal priorities, components are updated and drawn in the order they are added, so
      // reordering these can change which output ends up on top.
      this.effectManager = new EffectManagerComponent(this);
      Components.Add(this.effectManager);

      this.sceneGraph = new SceneGraphComponent(this);
      Components.Add(this.sceneGraph);

      this.textRenderer = new TextRenderingComponent(this);
      // The font names "Timer", "Countdown" and "Help" are the keys game states pass to QueueText;
      // renaming one breaks those calls.
      this.textRenderer.LoadFont("Timer", "Resources/Fonts/timer.xml");
      this.textRenderer.LoadFont("Countdown", "Resources/Fonts/countdown.xml");
      this.textRenderer.LoadFont("Help", "Resources/Fonts/help.xml");
      Components.Add(this.textRenderer);

      this.gui = new GuiComponent(this);
      Components.Add(this.gui);

      this.gameStateManager = new GameStateManagerComponent(this);
      Components.Add(this.gameStateManager);

      this.gameplayController = new GameplayControllerComponent(this);
      Components.Add(this.gameplayController);
    }

    /// <summary>Gets the game's content manager for loading game resources</summary>
    public ContentManager ContentManager {
      get { return this.content; }
    }

    /// <summary>Performs game initialization when the game is started</summary>
    protected override void Initialize() {
      // base.Initialize initializes the components first, so the main menu's OnEnter can rely on
      // the registered services.
      base.Initialize();

      IsMouseVisible = true;
      this.gameStateManager.CurrentState = new States.MainMenuGameState();
    }

    /// <summary>Loads content that won't be invalidated on video mode change</summary>
    /// <param name="loadAllContent">Whether to load all graphics content</param>
    /// <remarks>
    ///   <p>
    ///     This method is automatically invoked any time the game's content should
    ///     be loaded. This way, we can code for reinitialization of the game on
    ///     large-scale changes, such as the video adapter switching to a different
    ///     mode while the game is running. 
    ///   </p>
    ///   <p>
    ///     Content that doesn't depend on a graphics mode will be loaded in the call
    ///     where <paramref name="loadAllContent" /> is <c>true</c>. Content that
    ///     depends on a specific mode will be loaded whenever this method is invoked.
    ///   </p>
    /// </remarks>
    protected override void LoadGraphicsContent(bool loadAllContent) {
      // Effects are registered only on the full load; a call with false adds nothing, so no effect
      // is registered twice.
      if(loadAllContent) {
        this.effectManager.AddEffect("Resources/Effects/CherryWood");
        this.effectManager.AddEffect("Resources/Effects/Goal");
        this.effectManager.AddEffect("Resources/Effects/Shadow");
        this.effectManager.AddEffect("Resources/Effects/StencilShadowVolume");
        
        this.effectManager.AddEffect("Resources/Effects/ChromeBall");
        this.effectManager.AddEffect("Resources/Effects/ChromeKnob");

        this.effectManager.AddEffect("Resources/Effects/FloorPlane");
      }
    }

    /// <summary>Unloads all content before the game shuts down</summary>
    /// <param name="unloadAllContent">
    ///   Whether to load all graphics content, or only the content created for the
    ///   current graphics mode
    /// </param>
    /// <remarks>
    ///   <p>
    ///     This method is automatically invoked any time the game's content should
    ///     be unloaded. This way, graphics device resources (textures, vertex buffers
    ///     etc.) can be created without knowing that they're about to get invalidated.
    ///   </p>
    ///   <p>
    ///     This usually happens when video mode changes or the game shuts down. This
    ///     method is mainly called prior to LoadGraphicsContent to clean up the more
    ///     temporary graphics resources
    ///   </p>
    /// </remarks>
    protected override void UnloadGraphicsContent(bool unloadAllContent) {
      // Unload releases everything loaded through this manager, including textures game states
      // fetched via IContentManagerService, so they must be loaded again afterwards.
      if(unloadAllContent == true) {
        // Unlike the XmlContentManager, the GraphicsContentManager does nothing
        // special except track the graphics resources that it's loaded. Since
        // we really don't need that feature, a regular content manager works
        // equally to load and dispose resources.
        this.content.Unload();
      }
    }

    /// <summary>Updates the world state and the game, called 60 times per second</summary>
    /// <param name="gameTime">The current game time</param>
    protected override void Update(GameTime gameTime) {
      // Exit the game if the player presses the back button on his controller
      if(GamePad.GetState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed)
        this.Exit();

      // Exit does not return early, so components still get this frame's update.
      base.Update(gameTime);
    }

    /// <summary>Draws the world, called everytime the graphics system needs to update</summary>
    /// <param name="gameTime">The current game time</param>
    protected override void Draw(GameTime gameTime) {
      // Depth is reset to the far plane (1.0) and stencil to 0 each frame so shadow volume counts
      // start from zero.
      this.graphics.GraphicsDevice.Clear(
        ClearOptions.DepthBuffer | ClearOptions.Stencil | ClearOptions.Target,
        Color.CornflowerBlue, 1.0f, 0
      );

      // Render all game components
      base.Draw(gameTime);
    }

    /// <summary>Text renderer used to draw font text</summary>
    private TextRenderingComponent textRenderer;
    /// <summary>Content manager used to load the game's resources</summary>
    private ContentManager content;
    /// <summary>Manages the game's state and provides rendering functionalities</summary>
    private GraphicsDeviceManager graphics;

    /// <summary>Manages all effects in the game</summary>
    private EffectManagerComponent effectManager;
    /// <summary>Manages the game's scene and scene objects</summary>
    private SceneGraphComponent sceneGraph;
    /// <summary>Processes all user interface actions and manages the GUI</summary>
    private GuiComponent gui;
    /// <summary>Manages game states (which replace each other in a stack)</summary>
    private GameStateManagerComponent gameStateManager;
    private GameplayControllerComponent gameplayController;
  }

  #endregion // class BalanceGame

}
