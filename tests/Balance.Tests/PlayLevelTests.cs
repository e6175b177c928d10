using System;
using System.Windows.Forms;

using FarseerGames.FarseerXNAPhysics.Dynamics;

using Microsoft.Xna.Framework;

using Nuclex.Balance.Gameplay;
using Nuclex.Balance.States;
using Nuclex.Balance.Utility;

using Xunit;

namespace Nuclex.Balance.Tests {

  /// <summary>Playing a level: countdown, tilt, walls, holes, exit, timeout and retry</summary>
  public class PlayLevelTests {

    /// <summary>A corridor with the start on the left and the exit on the right</summary>
    private const string Corridor =
      "Title=Corridor\nDifficulty=1\nGoalTime=00:00:30\n#########\n#S     F#\n#########\n";

    /// <summary>A corridor with a hole between the start and the exit</summary>
    private const string HoleCorridor =
      "Title=Hole\nDifficulty=1\nGoalTime=00:00:30\n#########\n#S   O F#\n#########\n";

    /// <summary>No input counts in the countdown; then the keys steer the ball into the exit</summary>
    [Fact]
    public void SteeringIntoExitWins() {
      using(GameDriver driver = new GameDriver()) {
        PlayLevelGameState play = new PlayLevelGameState(
          TextMazeParser.Parse(new System.IO.StringReader(Corridor)), driver.State
        );
        driver.Service<IGameStateManagerService>().CurrentState = play;
        driver.Hold(Keys.Right, true);
        driver.Tick(240);
        Assert.Equal(Vector2.Zero, driver.Gameplay.TiltFactor);

        driver.TickUntil(() => driver.Condition == GameCondition.Won, 300);
        Assert.True(play.Won);
        Assert.True(play.PassedTime > TimeSpan.Zero);
        driver.Tick(60);
        Assert.Empty(driver.Buttons);

        driver.Tick(1);
        driver.Hold(Keys.Right, false);
        driver.Click(Assert.Single(driver.Buttons));
        Assert.IsType<MainMenuGameState>(driver.State);
      }
    }

    /// <summary>Tilt is clamped to 1 however long a key is held, and the wall stops the ball</summary>
    [Fact]
    public void TiltIsClampedAndWallsStopTheBall() {
      using(GameDriver driver = new GameDriver()) {
        driver.Play(Corridor);
        float start = driver.Gameplay.Scene.Ball.Transform.Translation.X;
        driver.Hold(Keys.Left, true);
        driver.Tick(180);

        Assert.Equal(new Vector2(1.0f, 0.0f), driver.Gameplay.TiltFactor);
        // The wall is 0.2 thick and the ball's radius 0.25, so its center can come 0.25 closer
        // to the wall than the tile center.
        float position = driver.Gameplay.Scene.Ball.Transform.Translation.X;
        Assert.InRange(position, start - 0.25f - 0.01f, start - 0.2f);
        Assert.Equal(GameCondition.Playing, driver.Condition);
      }
    }

    /// <summary>A ball rolled into a hole loses; Retry restarts the level from its start</summary>
    [Fact]
    public void FallingOffersRetryWhichRestarts() {
      using(GameDriver driver = new GameDriver()) {
        PlayLevelGameState play = driver.Play(HoleCorridor);
        Vector3 start = driver.Gameplay.Scene.Ball.Transform.Translation;
        driver.Hold(Keys.Right, true);
        driver.TickUntil(() => driver.Condition == GameCondition.Fallen, 120);
        driver.Hold(Keys.Right, false);
        Assert.False(play.Won);

        driver.Tick(61);
        Assert.Equal(2, driver.Buttons.Count);
        driver.Click(driver.Buttons[0]);
        Assert.Empty(driver.Buttons);
        Assert.Equal(GameCondition.Playing, driver.Condition);
        Assert.Equal(start, driver.Gameplay.Scene.Ball.Transform.Translation);
        Assert.Equal(PlayLevelGameState.SubState.Countdown, GameDriver.Field(play, "subState"));
        driver.Tick(241);
        Assert.Equal(PlayLevelGameState.SubState.Playing, GameDriver.Field(play, "subState"));
      }
    }

    /// <summary>Running past the goal time loses and offers Retry and End</summary>
    [Fact]
    public void TimeoutLoses() {
      using(GameDriver driver = new GameDriver()) {
        PlayLevelGameState play = driver.Play(Corridor.Replace("00:00:30", "00:00:02"));
        driver.Tick(120);
        Assert.Equal(PlayLevelGameState.SubState.Playing, GameDriver.Field(play, "subState"));
        driver.Tick(1);
        Assert.Equal(PlayLevelGameState.SubState.Falling, GameDriver.Field(play, "subState"));
        Assert.False(play.Won);
        driver.Tick(61);
        Assert.Equal(2, driver.Buttons.Count);
      }
    }

    /// <summary>The ball is caught only within HoleRadius of a hole's or the exit's center</summary>
    [Theory]
    [InlineData(5, 0.02f, GameCondition.Playing)]
    [InlineData(5, -0.02f, GameCondition.Fallen)]
    [InlineData(7, -0.02f, GameCondition.Won)]
    public void BallIsCaughtWithinHoleRadius(int column, float beyondRadius, GameCondition condition) {
      using(GameDriver driver = new GameDriver()) {
        driver.Play(HoleCorridor);
        CoordinateConverter converter = new CoordinateConverter(
          (Maze)GameDriver.Field(driver.Gameplay, "level")
        );
        Vector2 center = (converter.WorldCoordinates(column, 1) + converter.WorldCoordinates(column + 1, 2)) / 2.0f;
        RigidBody body = (RigidBody)GameDriver.Field(GameDriver.Field(driver.Gameplay, "ball"), "body");
        body.Position = center - new Vector2(Balance.Default.HoleRadius + beyondRadius, 0.0f);
        driver.Tick(1);
        Assert.Equal(condition, driver.Condition);
      }
    }

  }

} // namespace Nuclex.Balance.Tests
