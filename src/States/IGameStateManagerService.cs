using Nuclex.Balance.Gui;

namespace Nuclex.Balance.States {
  /// <summary>Service which allows switching the gameplay state</summary>
  public interface IGameStateManagerService {

    /// <summary>The currently running gameplay state</summary>
    GameState CurrentState { get; set; }

  }

} // namespace Nuclex.Balance.States
