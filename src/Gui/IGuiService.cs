using System.Collections.Generic;

using Nuclex.Balance.Effects;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Nuclex.Balance.Gui {
  /// <summary>Service which provides access to the GUI layout</summary>
  public interface IGuiService {

    /// <summary>Returns the currently active menu buttons</summary>
    List<MenuButton> MenuButtons { get; }

  }

} // namespace Nuclex.Balance.Gui
