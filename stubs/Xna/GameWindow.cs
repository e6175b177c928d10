// Stand-in for the XNA Framework 1.0: the game window, a Windows Forms form with an 800x600
// client area. It also records the keyboard and mouse input it receives through its own events,
// which Keyboard.GetState() and Mouse.GetState() report; the OS is never polled.

using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Microsoft.Xna.Framework {

  /// <summary>Window the game is displayed in</summary>
  public class GameWindow : Form {

    /// <summary>Initializes a new, fixed-size window with an 800x600 client area</summary>
    internal GameWindow() {
      this.heldKeys = new HashSet<int>();
      this.mouseVisible = false;
      this.FormBorderStyle = FormBorderStyle.FixedSingle;
      this.MaximizeBox = false;
      this.ClientSize = new System.Drawing.Size(800, 600);
      current = this;
    }

    /// <summary>Sets the text in the window's title bar</summary>
    public string Title {
      set { this.Text = value; }
    }

    /// <summary>Sets whether the user can resize the window</summary>
    public bool AllowUserResizing {
      set {
        // The client area keeps its size when the border changes.
        System.Drawing.Size clientSize = this.ClientSize;
        this.FormBorderStyle = value ? FormBorderStyle.Sizable : FormBorderStyle.FixedSingle;
        this.MaximizeBox = value;
        this.ClientSize = clientSize;
      }
    }

    /// <summary>Screen position and size of the window's client area</summary>
    public Rectangle ClientBounds {
      get {
        System.Drawing.Point origin = this.IsHandleCreated ?
          PointToScreen(System.Drawing.Point.Empty) : System.Drawing.Point.Empty;
        return new Rectangle(origin.X, origin.Y, this.ClientSize.Width, this.ClientSize.Height);
      }
    }

    /// <summary>The game window created last; the one Keyboard and Mouse report on</summary>
    internal static GameWindow Current {
      get { return current; }
    }

    /// <summary>Whether the window has been closed</summary>
    internal bool IsClosed {
      get { return this.closed; }
    }

    /// <summary>Sets whether the mouse cursor is shown while it is over the window</summary>
    internal bool MouseVisible {
      set {
        this.mouseVisible = value;
        updateCursor();
      }
    }

    /// <summary>Returns the virtual key codes of the keys held down in the window</summary>
    /// <returns>An array of the held keys' codes</returns>
    internal int[] GetHeldKeys() {
      int[] keys = new int[this.heldKeys.Count];
      this.heldKeys.CopyTo(keys);
      return keys;
    }

    /// <summary>Returns the mouse position and left button state seen by the window</summary>
    /// <returns>The current mouse state</returns>
    internal Input.MouseState GetMouseState() {
      return new Input.MouseState(
        this.mouseX, this.mouseY,
        this.leftButtonDown ? Input.ButtonState.Pressed : Input.ButtonState.Released
      );
    }

    /// <summary>Lets the arrow keys and Enter reach KeyDown instead of dialog navigation</summary>
    /// <param name="keyData">Key that is being checked, with modifiers</param>
    /// <returns>True if the window handles the key itself</returns>
    protected override bool IsInputKey(Keys keyData) {
      switch(keyData & Keys.KeyCode) {
        case Keys.Up:
        case Keys.Down:
        case Keys.Left:
        case Keys.Right:
        case Keys.Enter: {
          return true;
        }
        default: {
          return base.IsInputKey(keyData);
        }
      }
    }

    /// <summary>Records a key as held down</summary>
    /// <param name="e">Describes the key</param>
    protected override void OnKeyDown(KeyEventArgs e) {
      this.heldKeys.Add((int)e.KeyCode);
      base.OnKeyDown(e);
    }

    /// <summary>Records a key as released</summary>
    /// <param name="e">Describes the key</param>
    protected override void OnKeyUp(KeyEventArgs e) {
      this.heldKeys.Remove((int)e.KeyCode);
      base.OnKeyUp(e);
    }

    /// <summary>Records the mouse position</summary>
    /// <param name="e">Describes the mouse</param>
    protected override void OnMouseMove(MouseEventArgs e) {
      this.mouseX = e.X;
      this.mouseY = e.Y;
      base.OnMouseMove(e);
    }

    /// <summary>Records the mouse position and a pressed left button</summary>
    /// <param name="e">Describes the mouse</param>
    protected override void OnMouseDown(MouseEventArgs e) {
      this.mouseX = e.X;
      this.mouseY = e.Y;
      if(e.Button == MouseButtons.Left) {
        this.leftButtonDown = true;
      }
      base.OnMouseDown(e);
    }

    /// <summary>Records the mouse position and a released left button</summary>
    /// <param name="e">Describes the mouse</param>
    protected override void OnMouseUp(MouseEventArgs e) {
      this.mouseX = e.X;
      this.mouseY = e.Y;
      if(e.Button == MouseButtons.Left) {
        this.leftButtonDown = false;
      }
      base.OnMouseUp(e);
    }

    /// <summary>Hides the cursor over the window if the game wants it hidden</summary>
    /// <param name="e">Not used</param>
    protected override void OnMouseEnter(EventArgs e) {
      this.mouseInside = true;
      updateCursor();
      base.OnMouseEnter(e);
    }

    /// <summary>Shows the cursor again when it leaves the window</summary>
    /// <param name="e">Not used</param>
    protected override void OnMouseLeave(EventArgs e) {
      this.mouseInside = false;
      updateCursor();
      base.OnMouseLeave(e);
    }

    /// <summary>Forgets the held keys and button, whose release the window will not see</summary>
    /// <param name="e">Not used</param>
    protected override void OnDeactivate(EventArgs e) {
      this.heldKeys.Clear();
      this.leftButtonDown = false;
      base.OnDeactivate(e);
    }

    /// <summary>Records that the window was closed</summary>
    /// <param name="e">Describes why the window was closed</param>
    protected override void OnFormClosed(FormClosedEventArgs e) {
      this.closed = true;
      this.mouseInside = false;
      updateCursor();
      base.OnFormClosed(e);
    }

    /// <summary>Releases the window and stops Keyboard and Mouse from reporting on it</summary>
    /// <param name="disposing">Whether Dispose() was called</param>
    protected override void Dispose(bool disposing) {
      if(current == this) {
        current = null;
      }
      base.Dispose(disposing);
    }

    /// <summary>Hides or shows the cursor as the game wants it over the window</summary>
    private void updateCursor() {
      bool hide = this.mouseInside && !this.mouseVisible;
      if(hide != this.cursorHidden) {
        if(hide) {
          Cursor.Hide();
        } else {
          Cursor.Show();
        }
        this.cursorHidden = hide;
      }
    }

    /// <summary>The game window created last</summary>
    private static GameWindow current;

    /// <summary>Virtual key codes of the keys held down</summary>
    private HashSet<int> heldKeys;
    /// <summary>X coordinate of the mouse in the client area</summary>
    private int mouseX;
    /// <summary>Y coordinate of the mouse in the client area</summary>
    private int mouseY;
    /// <summary>Whether the left mouse button is held down</summary>
    private bool leftButtonDown;
    /// <summary>Whether the mouse is over the window</summary>
    private bool mouseInside;
    /// <summary>Whether the game wants the cursor shown over the window</summary>
    private bool mouseVisible;
    /// <summary>Whether the cursor has been hidden by this window</summary>
    private bool cursorHidden;
    /// <summary>Whether the window has been closed</summary>
    private bool closed;

  }

} // namespace Microsoft.Xna.Framework
