using Microsoft.Xna.Framework.Content;

namespace Nuclex.Balance {

  /// <summary>Provides access to the game's content manager</summary>
  public interface IContentManagerService {

    /// <summary>The content manager currently in use</summary>
    ContentManager ContentManager { get; }

  }

} // namespace Nuclex.Balance
