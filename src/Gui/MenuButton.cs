using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Nuclex.Balance.Gui {

  /// <summary>Representation of a menu button on the main menu screen</summary>
  public class MenuButton {

    /// <summary>Called when the button has been pressed</summary>
    public event EventHandler<EventArgs> Pressed;

    /// <summary>Center position of the button on the screen</summary>
    public Point Position;
    /// <summary>Texture coordinates of the button</summary>
    public Rectangle TextureCoordinates;
    /// <summary>Texture the button's texture coordinates reference</summary>
    public Texture2D Texture;

    /// <summary>Initializes a new main menu button</summary>
    /// <param name="position">Position of the button</param>
    /// <param name="textureCoordinates">Texture coordinates of the button</param>
    /// <param name="texture">Texture that contains the button's image</param>
    public MenuButton(
      Point position, Rectangle textureCoordinates, Texture2D texture
    ) {
      this.Position = position;
      this.TextureCoordinates = textureCoordinates;
      this.Texture = texture;
    }

    /// <summary>Raises the Pressed event</summary>
    public void OnPressed() {
      if(Pressed != null) {
        Pressed(this, EventArgs.Empty);
      }
    }

    /// <summary>Checks whether a point is enclosed by the clickable button surface</summary>
    /// <param name="point">Point to check for</param>
    /// <returns>True if the point is enclosed, otherwise false</returns>
    public bool Encloses(Point point) {
      // Integer halving rounds down, so a 41 pixel wide button at X = 100 accepts X from 81 to
      // 119.
      int halfWidth = this.TextureCoordinates.Width / 2;
      int halfHeight = this.TextureCoordinates.Height / 2;

      // Strict comparisons leave the edges out, which makes the clickable area one pixel smaller
      // than the half-extents on each side.
      return (
        (this.Position.X - halfWidth < point.X) &&
        (this.Position.X + halfWidth > point.X) &&
        (this.Position.Y - halfHeight < point.Y) &&
        (this.Position.Y + halfHeight > point.Y)
      );
    }

  }

} // namespace Nuclex.Balance.Gui
