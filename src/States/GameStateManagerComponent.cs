using Microsoft.Xna.Framework;

namespace Nuclex.Balance.States {
  /// <summary>Component that manages the state stack</summary>
  /// <remarks>
  /// <para>
  ///   A typical game will go through different states such as menu,
  ///   options, game confirmation dialog, in-game and game paused.
  /// </para>
  /// <para>
  ///   This component manages these various states and provides game states
  ///   with access to the other components and services of the game.
  /// </para>
  /// </remarks>
  public class GameStateManagerComponent : DrawableGameComponent, IGameStateManagerService {

    /// <summary>
    /// Initializes a new game state manager and injects it as a service into the game
    /// </summary>
    /// <param name="game">Game for which to manage the game states</param>
    public GameStateManagerComponent(Game game)
      : base(game) {
      // Registered on construction so components and states can look the manager up through the
      // game's services.
      game.Services.AddService(typeof(IGameStateManagerService), this);
    }

    /// <summary>The game state that is currently active</summary>
    public GameState CurrentState {
      get { return this.currentState; }
      set {
        // The outgoing state gets OnLeave while it can still reach the manager; only afterwards is
        // it detached.
        if(this.currentState != null) {
          this.currentState.OnLeave();
          this.currentState.GameStateManager = null;
        }

        this.currentState = value;

        if(this.currentState != null) {
          // The manager is attached before OnEnter so the entering state can already use it there.
          // Assigning the current state again runs OnLeave and OnEnter on it once more.
          this.currentState.GameStateManager = this;
          this.currentState.OnEnter();
        }
      }
    }

    /// <summary>Draws the current game state</summary>
    /// <param name="gameTime">Current timing information</param>
    public override void Draw(GameTime gameTime) {
      // With no current state, Draw and Update do nothing.
      if(this.currentState != null) {
        this.currentState.Draw(gameTime);
      }
    }

    /// <summary>Updates the current game state</summary>
    /// <param name="gameTime">Current timing information</param>
    public override void Update(GameTime gameTime) {
      if(this.currentState != null) {
        this.currentState.Update(gameTime);
      }
    }

    /// <summary>Game object this state manager is bound to</summary>
    public new Game Game {
      get { return base.Game; }
    }

    /// <summary>Game state that is currently active</summary>
    private GameState currentState;

  }

}
