using System;
using System.IO;

using Nuclex.Balance.Utility;

using Xunit;

namespace Nuclex.Balance.Tests {

  /// <summary>Reading level files and formatting the level timer</summary>
  public class TextMazeParserTests {

    /// <summary>Header lines of a well-formed level</summary>
    private const string Header = "Title=Test\nDifficulty=1\nGoalTime=00:01:30\n";

    /// <summary>A well-formed maze: a free post at (2, 2), posts beside walls at (4, 2), (6, 2)</summary>
    private const string Grid =
      "#########\n" +
      "#S    |O#\n" +
      "#   +-+ #\n" +
      "#      F#\n" +
      "#########\n";

    /// <summary>A good file gives its size, start, goal time and tiles</summary>
    [Fact]
    public void ParsesWellFormedLevel() {
      Maze maze = TextMazeParser.Parse(new StringReader(Header + Grid));

      Assert.Equal(9, maze.Width);
      Assert.Equal(5, maze.Height);
      Assert.Equal(1, maze.StartX);
      Assert.Equal(1, maze.StartY);
      Assert.Equal(new TimeSpan(0, 1, 30), maze.GoalTime);

      Assert.Equal(TileType.Wall, maze[0, 0]);
      Assert.Equal(TileType.Floor, maze[1, 1]);
      Assert.Equal(TileType.Hole, maze[7, 1]);
      Assert.Equal(TileType.Exit, maze[7, 3]);
      Assert.Equal(TileType.Wall, maze[6, 1]);
      Assert.Equal(TileType.Wall, maze[5, 2]);
      Assert.Equal(TileType.Floor, maze[3, 2]);
      Assert.Equal(TileType.Wall, maze[4, 2]);
      Assert.Equal(TileType.Wall, maze[6, 2]);
      Assert.Equal(TileType.Floor, maze[2, 2]);
    }

    /// <summary>Each fault the parser checks is reported with its own message</summary>
    [Theory]
    [InlineData("Title=Test\nDifficulty=1\nGoalTime=\n" + Grid, "Expected a value to the right of '='")]
    [InlineData("Name=Test\nDifficulty=1\nGoalTime=00:01:30\n" + Grid, "Expected assignment to 'Title'")]
    [InlineData(Header + "#########\n#S    |O#\n#   +-+ #\n#     F#\n#########\n", "Maze is not rectangular")]
    [InlineData(Header + "########\n#S    F#\n########\n", "Maze width needs to be an odd number")]
    [InlineData(Header + "#########\n#S     F#\n#       #\n#########\n", "Maze height needs to be an odd number")]
    [InlineData(Header + "#### ####\n#S     F#\n#########\n", "Upper border has to consist of '#' only")]
    [InlineData(Header + "#########\n|S     F#\n#########\n", "Row 1 doesn't begin and end with a '#'")]
    [InlineData(Header + "#########\n#S  X  F#\n#########\n", "Invalid character 'X' in row 1, column 4")]
    [InlineData(Header + "#########\n#      F#\n#########\n", "Maze does not define a starting location")]
    [InlineData(Header + "#########\n#S S   F#\n#########\n", "Maze contains multiple start positions")]
    public void RejectsMalformedLevel(string text, string message) {
      WrongFileFormatException exception = Assert.Throws<WrongFileFormatException>(
        () => TextMazeParser.Parse(new StringReader(text))
      );
      Assert.StartsWith(message, exception.Message);
    }

    /// <summary>The timer shows seconds, minutes and hours as far as they are needed</summary>
    [Theory]
    [InlineData(0, 0, 7, "7")]
    [InlineData(0, 1, 5, "1:05")]
    [InlineData(1, 2, 3, "1:02:03")]
    public void FormatsTime(int hours, int minutes, int seconds, string expected) {
      Assert.Equal(expected, TimeFormatter.ToString(new TimeSpan(hours, minutes, seconds)));
    }

  }

} // namespace Nuclex.Balance.Tests
