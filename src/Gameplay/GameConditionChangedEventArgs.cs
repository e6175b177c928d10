using System;

namespace Nuclex.Balance.Gameplay {
  /// <summary>Event args for game condition change events</summary>
  public class GameConditionChangedEventArgs : EventArgs {

    /// <summary>Initializes a new game condition event args instance</summary>
    /// <param name="newCondition">The game's new game condition</param>
    public GameConditionChangedEventArgs(GameCondition newCondition) {
      // The condition is fixed at construction and exposed read-only.
      this.newCondition = newCondition;
    }
    
    /// <summary>The game's new game condition</summary>
    public GameCondition NewCondition {
      get { return this.newCondition; }
    }

    /// <summary>The game's new game condition</summary>
    private GameCondition newCondition;

  }

} // namespace Nuclex.Balance.Gameplay
