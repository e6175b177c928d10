using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using Nuclex.Balance.Gameplay;
using Nuclex.Balance.Gui;
using Nuclex.Balance.States;
using Nuclex.Balance.Utility;

using Xunit;

// Every test opens a game window, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Nuclex.Balance.Tests {

  /// <summary>Runs the real game and gives it input the way its window gives it</summary>
  public sealed class GameDriver : IDisposable {

    /// <summary>Starts a new game and runs its first step</summary>
    public GameDriver() {
      // The game reads Resources/ and Levels/ relative to the working directory.
      Environment.CurrentDirectory = AppDomain.CurrentDomain.BaseDirectory;
      // The display's own pointer is parked in the corner, away from every button.
      Cursor.Position = new System.Drawing.Point(0, 0);
      this.Game = new BalanceGame();
      this.Game.Tick();
      this.Gameplay.GameConditionChanged += delegate(object sender, GameConditionChangedEventArgs e) {
        this.Condition = e.NewCondition;
      };
    }

    /// <summary>Condition the gameplay last switched into</summary>
    public GameCondition Condition;

    /// <summary>The game being driven</summary>
    public readonly BalanceGame Game;

    /// <summary>The game's current state</summary>
    public GameState State {
      get { return Service<IGameStateManagerService>().CurrentState; }
    }

    /// <summary>The menu buttons currently shown</summary>
    public List<MenuButton> Buttons {
      get { return Service<IGuiService>().MenuButtons; }
    }

    /// <summary>The game's gameplay controller</summary>
    public GameplayControllerComponent Gameplay {
      get { return (GameplayControllerComponent)Service<IGameplayControllerService>(); }
    }

    /// <summary>Looks up one of the game's services</summary>
    public T Service<T>() {
      return (T)this.Game.Services.GetService(typeof(T));
    }

    /// <summary>Runs a number of game steps of 1/60 s each</summary>
    public void Tick(int count) {
      for(int index = 0; index < count; ++index) {
        this.Game.Tick();
      }
    }

    /// <summary>Runs steps until a condition holds; fails after the given number of steps</summary>
    public void TickUntil(Func<bool> condition, int steps) {
      for(int step = 0; !condition(); ++step) {
        Assert.True(step < steps, "The game did not get there in time");
        this.Game.Tick();
      }
    }

    /// <summary>Moves the mouse over a button and clicks it with the left button</summary>
    public void Click(MenuButton button) {
      MoveMouse(button.Position.X, button.Position.Y);
      HoldMouse(true);
      Tick(1);
      HoldMouse(false);
      Tick(1);
    }

    /// <summary>Moves the mouse to a point in the window's client area</summary>
    public void MoveMouse(int x, int y) {
      this.mouseX = x;
      this.mouseY = y;
      raise("OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, x, y, 0));
    }

    /// <summary>Holds the left mouse button down or releases it</summary>
    public void HoldMouse(bool down) {
      raise(
        down ? "OnMouseDown" : "OnMouseUp",
        new MouseEventArgs(MouseButtons.Left, 1, this.mouseX, this.mouseY, 0)
      );
    }

    /// <summary>Presses a key for one step and releases it for one step</summary>
    public void Press(Keys key) {
      Hold(key, true);
      Tick(1);
      Hold(key, false);
      Tick(1);
    }

    /// <summary>Holds a key down or releases it</summary>
    public void Hold(Keys key, bool down) {
      raise(down ? "OnKeyDown" : "OnKeyUp", new KeyEventArgs(key));
    }

    /// <summary>Starts a level the way the selector and the challenge do</summary>
    /// <param name="level">Text of the level file</param>
    /// <returns>The state playing the level, after its countdown</returns>
    public PlayLevelGameState Play(string level) {
      PlayLevelGameState play = new PlayLevelGameState(
        TextMazeParser.Parse(new StringReader(level)), new MainMenuGameState()
      );
      Service<IGameStateManagerService>().CurrentState = play;
      Tick(241);
      return play;
    }

    /// <summary>Reads a private field the game keeps no accessor for</summary>
    public static object Field(object owner, string name) {
      return owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner);
    }

    /// <summary>Shuts the game down</summary>
    public void Dispose() {
      this.Game.Dispose();
    }

    /// <summary>Raises one of the window's own input events</summary>
    private void raise(string method, EventArgs arguments) {
      typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(
        this.Game.Window, new object[] { arguments }
      );
    }

    /// <summary>Last position the mouse was moved to</summary>
    private int mouseX, mouseY;

  }

} // namespace Nuclex.Balance.Tests
