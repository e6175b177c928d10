/*
 * Checks the challenge flow through the menus by clicking the driver's buttons and ticking its
 * clock. The states are reached through the driver's current state and through private fields that
 * GameDriver.Field reads by name. The first test loses the first course by giving no input. The
 * second test steers each of the ten courses to a win with Autopilot and follows the recorded
 * times until the results screen hands back to the main menu.
 */
using System;

using Nuclex.Balance.Gameplay;
using Nuclex.Balance.States;
using Nuclex.Balance.Utility;

using Xunit;

namespace Nuclex.Balance.Tests {

  /// <summary>Challenge mode: the ten built-in courses in a row</summary>
  public class ChallengeTests {

    /// <summary>Losing the first course ends the challenge in the main menu</summary>
    [Fact]
    public void LosingReturnsToMainMenu() {
      using(GameDriver driver = new GameDriver()) {
        driver.Click(driver.Buttons[0]);
        PlayLevelGameState play = Assert.IsType<PlayLevelGameState>(driver.State);
        // With no steering the course runs out, and the two end-of-course buttons appear within at
        // most 2400 ticks.
        driver.TickUntil(() => driver.Buttons.Count == 2, 60 * 40);
        Assert.False(play.Won);

        driver.Click(driver.Buttons[1]);
        Assert.IsType<MainMenuGameState>(driver.State);
        Assert.Equal(4, driver.Buttons.Count);
      }
    }

    /// <summary>Each won course records its time and starts the next; then the results show</summary>
    [Fact]
    public void WinningAllCoursesShowsResults() {
      using(GameDriver driver = new GameDriver()) {
        driver.Click(driver.Buttons[0]);
        ChallengeGameState challenge = null;
        TimeSpan[] times = new TimeSpan[10];
        for(int course = 0; course < 10; ++course) {
          PlayLevelGameState play = Assert.IsType<PlayLevelGameState>(driver.State);
          Maze level = (Maze)GameDriver.Field(play, "level");
          driver.Tick(241);
          // The cast binds before the multiply, so a 12.7 second goal time gives 12 * 60 = 720
          // ticks to reach the goal.
          new Autopilot(driver, level).Steer((int)level.GoalTime.TotalSeconds * 60);
          Assert.Equal(GameCondition.Won, driver.Condition);

          driver.Tick(61);
          driver.Click(Assert.Single(driver.Buttons));
          // The play state holds the challenge state it returns to, which is how the test reaches
          // it.
          challenge = (ChallengeGameState)GameDriver.Field(play, "returnGameState");
          times[course] = play.PassedTime;
          // Only courses finished so far are filled in; after course 0 the other nine entries are
          // still the default TimeSpan.
          Assert.Equal(times, GameDriver.Field(challenge, "finishingTimes"));
        }

        // After the tenth win the challenge itself becomes the state and shows the results.
        Assert.Same(challenge, driver.State);
        driver.Tick(10);
        driver.Click(Assert.Single(driver.Buttons));
        Assert.IsType<MainMenuGameState>(driver.State);
      }
    }

  }

} // namespace Nuclex.Balance.Tests
