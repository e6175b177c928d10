using System;

namespace Nuclex.Balance.Utility {
  /// <summary>Type of one maze tile</summary>
  public enum TileType {

    /// <summary>Floor tile, allowing the ball to roll over it and onto other floor tiles</summary>
    Floor,

    /// <summary>Hole in the floor through which the ball will fall</summary>
    Hole,

    /// <summary>Exit (target hole), puring the ball into another level</summary>
    Exit,

    /// <summary>Walls separating tiles</summary>
    Wall

  } // enum TileType

} // namespace Nuclex.Balance.Utility
