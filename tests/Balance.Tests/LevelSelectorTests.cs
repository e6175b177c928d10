/*
 * Checks the level selector: paging through the levels, playing the chosen one and going back. It
 * also checks that every level file shipped in the Levels folder parses and can be won. Both tests
 * look at the scene graph's root children to see how many level previews are shown around the
 * selection. The second test loads each level directly through driver.Play, skipping the menus.
 */
using System.IO;

using Nuclex.Balance.Gameplay;
using Nuclex.Balance.Scene;
using Nuclex.Balance.States;
using Nuclex.Balance.Utility;

using Xunit;

namespace Nuclex.Balance.Tests {

  /// <summary>The level selector and the level files it reads</summary>
  public class LevelSelectorTests {

    /// <summary>Next and Previous move the clamped selection, Play starts it, End and Back return</summary>
    [Fact]
    public void SelectorPlaysSelectedLevel() {
      using(GameDriver driver = new GameDriver()) {
        driver.Click(driver.Buttons[1]);
        LevelSelectorGameState selector = Assert.IsType<LevelSelectorGameState>(driver.State);
        ISceneGraphService sceneGraph = driver.Service<ISceneGraphService>();
        // The first level is centered, with only its right neighbour beside it.
        Assert.Equal(2, sceneGraph.Root.Childs.Count);

        // Three Next clicks go 0, 1, 2 and then stay at 2, the last of the three levels. The
        // Previous click after them lands on 1.
        for(int index = 0; index < 3; ++index) {
          driver.Click(driver.Buttons[1]);
        }
        driver.Click(driver.Buttons[0]);
        // The displayed index moves toward the selection over time, so it is 1.0 only after these
        // ticks.
        driver.Tick(120);
        Assert.Equal(1.0f, GameDriver.Field(selector, "displayedLevelIndex"));
        // The middle level has a neighbour on each side, giving three nodes.
        Assert.Equal(3, sceneGraph.Root.Childs.Count);

        driver.Click(driver.Buttons[2]);
        PlayLevelGameState play = Assert.IsType<PlayLevelGameState>(driver.State);
        Maze played = (Maze)GameDriver.Field(play, "level");
        // Index 1 in the file listing is compared with what the selector started, matching
        // selection 1.
        Maze second = TextMazeParser.Parse(File.OpenText(Directory.GetFiles("Levels", "*.maze.txt")[1]));
        Assert.Equal(second.Width, played.Width);
        Assert.Equal(second.Height, played.Height);
        Assert.Equal(second.StartX, played.StartX);
        Assert.Equal(second.StartY, played.StartY);

        driver.Tick(241);
        new Autopilot(driver, played).Steer(60 * 60);
        Assert.Equal(GameCondition.Won, driver.Condition);
        driver.Tick(61);
        driver.Click(Assert.Single(driver.Buttons));
        // Winning returns to the same selector instance, whose previews stay in the scene.
        Assert.Same(selector, driver.State);
        Assert.Equal(3, sceneGraph.Root.Childs.Count);

        driver.Click(driver.Buttons[3]);
        Assert.IsType<MainMenuGameState>(driver.State);
        // Leaving the selector removes its previews, and only one GameSceneNode remains.
        Assert.IsType<GameSceneNode>(Assert.Single(sceneGraph.Root.Childs));
      }
    }

    /// <summary>Every shipped level parses and can be won</summary>
    [Fact]
    public void ShippedLevelsCanBeWon() {
      using(GameDriver driver = new GameDriver()) {
        string[] files = Directory.GetFiles("Levels", "*.maze.txt");
        // The count is pinned so that an added or lost level file fails here.
        Assert.Equal(3, files.Length);
        foreach(string file in files) {
          PlayLevelGameState play = driver.Play(File.ReadAllText(file));
          new Autopilot(driver, (Maze)GameDriver.Field(play, "level")).Steer(60 * 60);
          Assert.Equal(GameCondition.Won, driver.Condition);
        }
      }
    }

  }

} // namespace Nuclex.Balance.Tests
