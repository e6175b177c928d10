// Stand-in for the XNA Framework 1.0: keyboard, mouse and game pad input. Keyboard and mouse
// report what the most recently created game window received through its own Windows Forms
// events; the OS is never polled. There is never a game pad connected.

using System;

namespace Microsoft.Xna.Framework.Input {

  /// <summary>States of a button</summary>
  public enum ButtonState {
    /// <summary>The button is not pressed</summary>
    Released,
    /// <summary>The button is pressed</summary>
    Pressed
  }

  /// <summary>Keys of the keyboard, with the Windows virtual key codes as values</summary>
  public enum Keys {
    /// <summary>The Enter key</summary>
    Enter = 13,
    /// <summary>The left arrow key</summary>
    Left = 37,
    /// <summary>The up arrow key</summary>
    Up = 38,
    /// <summary>The right arrow key</summary>
    Right = 39,
    /// <summary>The down arrow key</summary>
    Down = 40
  }

  /// <summary>Reports the keyboard</summary>
  public static class Keyboard {

    /// <summary>Returns the keys currently held down in the game window</summary>
    /// <returns>The state of the keyboard</returns>
    public static KeyboardState GetState() {
      GameWindow window = GameWindow.Current;
      return new KeyboardState((window == null) ? new int[0] : window.GetHeldKeys());
    }

  }

  /// <summary>Keys held down at one moment</summary>
  public struct KeyboardState {

    /// <summary>Initializes a new keyboard state</summary>
    /// <param name="heldKeys">Virtual key codes of the keys held down</param>
    internal KeyboardState(int[] heldKeys) {
      this.heldKeys = heldKeys;
    }

    /// <summary>Tells whether a key is held down</summary>
    /// <param name="key">Key that will be checked</param>
    /// <returns>True if the key is held down</returns>
    public bool IsKeyDown(Keys key) {
      return (this.heldKeys != null) && (Array.IndexOf(this.heldKeys, (int)key) >= 0);
    }

    /// <summary>Virtual key codes of the keys held down</summary>
    private readonly int[] heldKeys;

  }

  /// <summary>Reports the mouse</summary>
  public static class Mouse {

    /// <summary>Returns the mouse position and button as seen by the game window</summary>
    /// <returns>The state of the mouse</returns>
    public static MouseState GetState() {
      GameWindow window = GameWindow.Current;
      return (window == null) ? new MouseState() : window.GetMouseState();
    }

  }

  /// <summary>Mouse position and button at one moment</summary>
  public struct MouseState {

    /// <summary>Initializes a new mouse state</summary>
    /// <param name="x">X coordinate of the cursor in the client area</param>
    /// <param name="y">Y coordinate of the cursor in the client area</param>
    /// <param name="leftButton">State of the left mouse button</param>
    internal MouseState(int x, int y, ButtonState leftButton) {
      this.x = x;
      this.y = y;
      this.leftButton = leftButton;
    }

    /// <summary>X coordinate of the cursor in the client area</summary>
    public int X {
      get { return this.x; }
    }

    /// <summary>Y coordinate of the cursor in the client area</summary>
    public int Y {
      get { return this.y; }
    }

    /// <summary>State of the left mouse button</summary>
    public ButtonState LeftButton {
      get { return this.leftButton; }
    }

    /// <summary>X coordinate of the cursor</summary>
    private readonly int x;
    /// <summary>Y coordinate of the cursor</summary>
    private readonly int y;
    /// <summary>State of the left mouse button</summary>
    private readonly ButtonState leftButton;

  }

  /// <summary>Reports game pads; none is ever connected</summary>
  public static class GamePad {

    /// <summary>Returns the state of a player's game pad</summary>
    /// <param name="playerIndex">Player whose game pad is queried</param>
    /// <returns>The state of a disconnected game pad</returns>
    public static GamePadState GetState(PlayerIndex playerIndex) {
      return new GamePadState();
    }

  }

  /// <summary>State of a game pad; always that of a disconnected one</summary>
  public struct GamePadState {

    /// <summary>Whether the game pad is connected; always false</summary>
    public bool IsConnected {
      get { return false; }
    }

    /// <summary>Buttons of the game pad, all released</summary>
    public GamePadButtons Buttons {
      get { return new GamePadButtons(); }
    }

    /// <summary>Thumb sticks of the game pad, all centered</summary>
    public GamePadThumbSticks ThumbSticks {
      get { return new GamePadThumbSticks(); }
    }

  }

  /// <summary>Buttons of a game pad</summary>
  public struct GamePadButtons {

    /// <summary>The Back button; always released</summary>
    public ButtonState Back {
      get { return ButtonState.Released; }
    }

  }

  /// <summary>Thumb sticks of a game pad</summary>
  public struct GamePadThumbSticks {

    /// <summary>Position of the left thumb stick; always centered</summary>
    public Vector2 Left {
      get { return Vector2.Zero; }
    }

  }

} // namespace Microsoft.Xna.Framework.Input
