using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Nuclex.Balance.States {

  /// <summary>Game state with its own update and drawing behavior</summary>
  public class GameState {

    /// <summary>Returns the game state manager that manages this game state</summary>
    public GameStateManagerComponent GameStateManager {
      // Null until the manager assigns it, so a state must not reach its services from its
      // constructor, only from OnEnter onward.
      get { return this.gameStateManager; }
      // Only the state manager sets this, because the services it leads to belong to the game that
      // manager runs.
      internal set { this.gameStateManager = value; }
    }

    /// <summary>Called when the game state has been entered</summary>
    public virtual void OnEnter() { }

    /// <summary>Called when the game state has been left</summary>
    public virtual void OnLeave() { }

    /// <summary>Called when the game state needs to draw itself</summary>
    /// <param name="gameTime">Provides the timing of the game</param>
    public virtual void Draw(GameTime gameTime) { }

    /// <summary>Called when the game state needs to update itself</summary>
    /// <param name="gameTime">Provides the timing of the game</param>
    public virtual void Update(GameTime gameTime) { }
    
    /// <summary>Game state manager that manages this game state</summary>
    private GameStateManagerComponent gameStateManager;

  }

} // namespace Nuclex.Balance.States
