using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Nuclex.Balance.Scene {

  /// <summary>Object which can cast shadows or simple volumes</summary>
  public interface IOccluder {

    /// <summary>Generates a shadow volume - NOT projected onto the ground</summary>
    /// <param name="lightDirection">Direction in which the light source points</param>
    /// <param name="extrusion">Amount by which the volume will be extruded</param>
    /// <returns>The generated volume</returns>
    List<VertexPositionColor> GenerateShadowVolume(Vector3 lightDirection, float extrusion);

  } // interface IOccluder

} // namespace Nuclex.Balance.Scene
