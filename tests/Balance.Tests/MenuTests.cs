using System.Diagnostics;
using System.Windows.Forms;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Nuclex.Balance.Gui;
using Nuclex.Balance.Scene;
using Nuclex.Balance.States;

using Xunit;

namespace Nuclex.Balance.Tests {

  /// <summary>Start, menu navigation, help and quit</summary>
  public class MenuTests {

    /// <summary>The window opens on the main menu with its swaying maze, shadows and buttons</summary>
    [Fact]
    public void StartOpensMainMenu() {
      using(GameDriver driver = new GameDriver()) {
        Assert.Equal("Ballance", driver.Game.Window.Text);
        Assert.Equal(800, driver.Game.Window.ClientBounds.Width);
        Assert.Equal(600, driver.Game.Window.ClientBounds.Height);
        Assert.IsType<MainMenuGameState>(driver.State);
        Assert.Equal(4, driver.Buttons.Count);

        ISceneGraphService sceneGraph = driver.Service<ISceneGraphService>();
        GameSceneNode scene = Assert.IsType<GameSceneNode>(Assert.Single(sceneGraph.Root.Childs));
        foreach(SceneNode occluder in new SceneNode[] { scene.Box, scene.Maze, scene.Ball }) {
          Assert.NotEmpty(occluder.Occluder.GenerateShadowVolume(sceneGraph.SunDirection, 20.0f));
        }

        Matrix view = sceneGraph.View;
        driver.Tick(30);
        Assert.NotEqual(view, sceneGraph.View);

        // Resizing the window resets the device, and the game draws on.
        driver.Game.Window.ClientSize = new System.Drawing.Size(640, 480);
        driver.Tick(2);
        Assert.Equal(640, driver.Game.Window.ClientBounds.Width);
      }
    }

    /// <summary>Up and Down move the selection, clamped, Enter and the mouse press buttons</summary>
    [Fact]
    public void KeysAndMouseSelectAndPressButtons() {
      using(GameDriver driver = new GameDriver()) {
        driver.Press(Keys.Up);
        driver.Press(Keys.Down);
        driver.Press(Keys.Down);
        driver.Press(Keys.Enter);
        Assert.IsType<HelpGameState>(driver.State);

        driver.Press(Keys.Enter);
        Assert.IsType<MainMenuGameState>(driver.State);
        for(int index = 0; index < 5; ++index) {
          driver.Press(Keys.Down);
        }
        driver.Press(Keys.Up);
        driver.Press(Keys.Enter);
        Assert.IsType<HelpGameState>(driver.State);

        driver.Click(driver.Buttons[0]);
        Assert.IsType<MainMenuGameState>(driver.State);
        MenuButton customLevel = driver.Buttons[1];
        driver.MoveMouse(customLevel.Position.X, customLevel.Position.Y);
        driver.Tick(1);
        driver.Press(Keys.Enter);
        Assert.IsType<LevelSelectorGameState>(driver.State);
      }
    }

    /// <summary>Help shows its text with a Back button that leads to a new main menu</summary>
    [Fact]
    public void HelpReturnsToNewMainMenu() {
      using(GameDriver driver = new GameDriver()) {
        GameState mainMenu = driver.State;
        driver.Click(driver.Buttons[2]);
        Assert.IsType<HelpGameState>(driver.State);
        MenuButton back = Assert.Single(driver.Buttons);
        driver.Tick(10);

        driver.Click(back);
        Assert.IsType<MainMenuGameState>(driver.State);
        Assert.NotSame(mainMenu, driver.State);
        Assert.Equal(4, driver.Buttons.Count);
      }
    }

    /// <summary>The Quit button ends Run, and so does closing the window</summary>
    [Fact]
    public void QuitAndClosingEndRun() {
      using(GameDriver driver = new GameDriver()) {
        MenuButton quit = driver.Buttons[3];
        driver.MoveMouse(quit.Position.X, quit.Position.Y);
        driver.HoldMouse(true);
        Assert.True(runEnds(driver.Game));
      }
      using(GameDriver driver = new GameDriver()) {
        driver.Game.Window.Close();
        Assert.True(runEnds(driver.Game));
      }
    }

    /// <summary>Runs the game; true if Run returns within ten seconds</summary>
    private static bool runEnds(BalanceGame game) {
      Stopwatch clock = Stopwatch.StartNew();
      // A stuck loop is ended by closing the window, so a failing test does not hang.
      using(Timer watchdog = new Timer()) {
        watchdog.Interval = 10000;
        watchdog.Tick += delegate { game.Window.Close(); };
        watchdog.Start();
        game.Run();
      }
      return clock.ElapsedMilliseconds < 10000;
    }

  }

} // namespace Nuclex.Balance.Tests
