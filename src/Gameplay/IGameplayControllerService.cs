using System;

using Microsoft.Xna.Framework;

using Nuclex.Balance.Utility;

namespace Nuclex.Balance.Gameplay {
  /// <summary>Current condition of the game's mechanics</summary>
  public enum GameCondition {

    /// <summary>No level loaded</summary>
    Idle,

    /// <summary>Playing a level</summary>
    Playing,

    /// <summary>Current level has been lost</summary>
    Fallen,

    /// <summary>Current level has been won</summary>
    Won

  }

  /// <summary>Service interface for the gameplay controller component</summary>
  public interface IGameplayControllerService {
    /// <summary>
    /// This is raised only when the condition actually changes.
    /// </summary>
    event EventHandler<GameConditionChangedEventArgs> GameConditionChanged;

    /// <summary>Enters the specified level</summary>
    /// <param name="level">Level that will be entered</param>
    void EnterLevel(Maze level);

    /// <summary>Leaves the current level</summary>
    void LeaveLevel();

    /// <summary>Resets all levels to start in the current level</summary>
    void Reset();

    /// <summary>Tilts the playfield by the specified amount</summary>
    /// <param name="amount">Tilt amount (with -1..1 range for x and y)</param>
    void Tilt(Vector2 amount);
  }

} // namespace Nuclex.Balance.Gameplay
