using System;

using Microsoft.Xna.Framework.Graphics;

namespace Nuclex.Balance.Effects {

  /// <summary>Service whic manages pixel shaders</summary>
  public interface IEffectManagerService {

    /// <summary>Called when the effect are created or reset</summary>
    event EventHandler EffectsChanged;

    /// <summary>Retrieves the reference to a currently loaded effect</summary>
    /// <param name="name">Name of the effect that will be retrieved</param>
    /// <returns>The managed effect with the requested name</returns>
    Effect GetEffect(string name);

    /// <summary>Checks if a named effect currently exists</summary>
    /// <param name="name">Name of the effect whose existance will be checked</param>
    /// <returns>True if an effect with the specified name exists</returns>
    bool ContainsEffect(string name);

  } // interface IEffectManagerService

} // namespace Nuclex.Balance.Effects
