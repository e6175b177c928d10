// Stand-in for the XNA Framework 1.0: GameComponent and DrawableGameComponent. There is no
// Enabled/Visible switching and no UpdateOrder; components run in the order they were added.

using System;

using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework {

  /// <summary>Part of a game that is initialized and updated along with it</summary>
  public class GameComponent {

    /// <summary>Initializes a new component</summary>
    /// <param name="game">Game the component belongs to</param>
    public GameComponent(Game game) {
      this.game = game;
    }

    /// <summary>Game the component belongs to</summary>
    public Game Game {
      get { return this.game; }
    }

    /// <summary>Called once when the game starts, after the device was created</summary>
    public virtual void Initialize() { }

    /// <summary>Called once per game step</summary>
    /// <param name="gameTime">Time that has passed in the game</param>
    public virtual void Update(GameTime gameTime) { }

    /// <summary>Game the component belongs to</summary>
    private Game game;

  }

  /// <summary>Game component that is also drawn along with the game</summary>
  public class DrawableGameComponent : GameComponent {

    /// <summary>Initializes a new drawable component</summary>
    /// <param name="game">Game the component belongs to</param>
    public DrawableGameComponent(Game game) : base(game) { }

    /// <summary>Position in the drawing sequence; lower values are drawn first</summary>
    public int DrawOrder {
      get { return this.drawOrder; }
      set { this.drawOrder = value; }
    }

    /// <summary>Graphics device of the game's graphics device service</summary>
    public GraphicsDevice GraphicsDevice {
      get {
        IGraphicsDeviceService service = (IGraphicsDeviceService)this.Game.Services.GetService(
          typeof(IGraphicsDeviceService)
        );
        if(service == null) {
          throw new InvalidOperationException("The game has no graphics device service");
        }
        return service.GraphicsDevice;
      }
    }

    /// <summary>Called once per game step to draw the component</summary>
    /// <param name="gameTime">Time that has passed in the game</param>
    public virtual void Draw(GameTime gameTime) { }

    /// <summary>Position in the drawing sequence</summary>
    private int drawOrder;

  }

} // namespace Microsoft.Xna.Framework
