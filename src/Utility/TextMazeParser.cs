using System;
using System.IO;
using System.Collections.Generic;

namespace Nuclex.Balance.Utility {

  /// <summary>Parses level layouts written in simple ASCII text files</summary>
  public static class TextMazeParser {

    /// <summary>Parses level layouts written in simple ASCII text files</summary>
    /// <param name="reader">Text reader the level layout will be read from</param>
    /// <returns>The level parsed from the text file</returns>
    public static Maze Parse(TextReader reader) {
      // The header is fixed: Title, Difficulty and GoalTime must be the first three lines, in that
      // order. Each one is read with a single ReadLine and checked against the expected name.
      string title = parseAssignment(reader.ReadLine(), "Title");
      string difficulty = parseAssignment(reader.ReadLine(), "Difficulty");
      string goalTime = parseAssignment(reader.ReadLine(), "GoalTime");
      // Maze rows start right after the third header line. The first empty line or the end of
      // input ends the maze, so nothing after a blank line is read.
      List<string> mazeRows = parseMaze(reader);

      return buildMaze(title, difficulty, goalTime, mazeRows);
    }

    /// <summary>Parses a variable assignment (&lt;varname&gt; = &lt;value&gt;)</summary>
    /// <param name="line">Line text that will be parsed as an assignment</param>
    /// <param name="expectedField">Name of the expected field</param>
    /// <returns>The value of the assignment found in the line</returns>
    private static string parseAssignment(string line, string expectedField) {
      if(line == null) {
        throw new WrongFileFormatException(
          string.Format("Level is missing an assignment to '{0}'", expectedField)
        );
      }

      // The 256-character cap is checked on the raw line, before any trimming.
      if(line.Length > 256) {
        throw new WrongFileFormatException("Line too long");
      }

      // Only the first '=' splits the line, so the value may contain further '=' characters. For
      // example "GoalTime = 0:01:30" gives the field "GoalTime" and the value "0:01:30".
      int assignmentOffset = line.IndexOf('=');
      if(assignmentOffset < 0) {
        throw new WrongFileFormatException(
          string.Format("Assignment to '{0}' not found", expectedField)
        );
      }

      string assignedField = line.Substring(0, assignmentOffset).Trim();
      if(assignedField.Length == 0) {
        throw new WrongFileFormatException("Expected a variable name to the left of '='");
      }
      // The name comparison ignores case, so "title = x" is accepted for "Title".
      if(string.Compare(expectedField, assignedField, true) != 0) {
        throw new WrongFileFormatException(
          string.Format(
            "Expected assignment to '{0}', but found '{1}'", expectedField, assignedField
          )
        );
      }

      string assignedValue = line.Substring(assignmentOffset + 1).Trim();
      if(assignedValue.Length == 0) {
        throw new WrongFileFormatException("Expected a value to the right of '='");
      }

      return assignedValue;
    }

    /// <summary>Parses the maze's rows and returns them in a list</summary>
    /// <param name="reader">Reader the maze will be read from</param>
    /// <returns>A list containing the maze's rows</returns>
    private static List<string> parseMaze(TextReader reader) {
      List<string> mazeRows = new List<string>();

      // The loop stops on null or a zero-length line. A line holding only spaces is not empty
      // here; it is trimmed to nothing below and then rejected as too narrow.
      for(string row = reader.ReadLine(); row != null && row.Length > 0; row = reader.ReadLine()) {
        if(row.Length > 256) {
          throw new WrongFileFormatException("Line too long");
        }

        // Trimming happens after the length check, so leading and trailing blanks count toward the
        // 256 limit but not toward the maze width.
        row = row.Trim();

        // The first row sets the width that every later row must match.
        if(mazeRows.Count > 0) { // Will be != 0 when there's already a row in the list
          if(mazeRows[0].Length != row.Length) {
            throw new WrongFileFormatException("Maze is not rectangular");
          }
        }

        if(row.Length < 3) { // Too small, the borders would overlap, no room to fret
          throw new WrongFileFormatException("Maze is too narrow");
        }

        // Check that only odd-numbered lines are added so only complete boxes exist
        if((row.Length & 1) == 0) {
          throw new WrongFileFormatException("Maze width needs to be an odd number");
        }

        mazeRows.Add(row);
      }

      // Maze also has to be at least 3 rows in height
      if(mazeRows.Count < 3) {
        throw new WrongFileFormatException("Maze is too short");
      }

      // Check that only odd-numbered lines are added so only complete boxes exist
      if((mazeRows.Count & 1) == 0) {
        throw new WrongFileFormatException("Maze height needs to be an odd number");
      }

      return mazeRows;
    }

    /// <summary>Constructs a maze from a list of strings parsed by parseMaze()</summary>
    /// <param name="title">Maze's title</param>
    /// <param name="difficulty">Maze's difficulty description</param>
    /// <param name="goalTime">Time in which the maze is playable</param>
    /// <param name="mazeRows">List of maze rows</param>
    /// <returns>The constructed maze</returns>
    private static Maze buildMaze(string title, string difficulty, string goalTime, List<string> mazeRows) {
      // A bad goal time makes TimeSpan.Parse throw its own exception, not
      // WrongFileFormatException. The difficulty is read but not passed on. The maze indexer is
      // [x, y] = [column, row], while mazeRows is indexed [row][column].
      Maze maze = new Maze(title, TimeSpan.Parse(goalTime), mazeRows[0].Length, mazeRows.Count);

      string upperBorder = mazeRows[0];
      // TrimEnd('#') leaves an empty string only when the row is made of '#' alone.
      if(upperBorder.TrimEnd('#').Length != 0) {
        throw new WrongFileFormatException("Upper border has to consist of '#' only");
      }

      string lowerBorder = mazeRows[mazeRows.Count - 1];
      if(lowerBorder.TrimEnd('#').Length != 0) {
        throw new WrongFileFormatException("Lower border has to consist of '#' only");
      }

      // The border is written as Wall before the interior is parsed, so the loops below skip index
      // 0 and the last index in both directions.
      setupMazeBorder(maze);

      int row; // parse all rows but the borders, which were prepared by now
      for(row = 1; row < maze.Height - 1; ++row) {
        // Parity decides the role of a position. Odd row and odd column is a floor cell, exactly
        // one odd index is a wall segment, and both even is a post between segments.
        bool isQueueRow = ((row & 1) != 0);

        // Check if the line is valid and get a little summary of all elements in this row
        if(!mazeRows[row].EndsWith("#") || !mazeRows[row].StartsWith("#")) {
          throw new WrongFileFormatException(
            string.Format("Row {0} doesn't begin and end with a '#'", row)
          );
        }

        // parse all columns but the borders, which were prepared by now
        for(int column = 1; column < maze.Width - 1; ++column) {
          bool isQueueColumn = ((column & 1) != 0);
          char mazeEntry = mazeRows[row][column];

          if(isQueueRow && isQueueColumn) {  // Coordinates given in full maze size
            constructFloorTile(maze, row, column, mazeEntry);
          } else if(isQueueRow || isQueueColumn) { // Coordinates given in full maze size
            constructStraightWallTile(maze, row, column, mazeEntry);
          } else {
            switch(mazeEntry) {
              // Interior posts are not stored here; the corner pass after parsing sets them.
              case ' ': { continue; } // Completely solid middle, no need to store it
              case '+': { continue; } // Corner wall
              default: {
                throw new WrongFileFormatException(
                  string.Format(
                    "Invalid character '{0}' in row {1}, column {2}", mazeEntry, row, column
                  )
                );
              }
            }
          }
        }
      }

      // Make sure the maze was given a starting point at all
      if(maze.StartX == 0 || maze.StartY == 0) {
        throw new WrongFileFormatException("Maze does not define a starting location");
      }

      // Now scan the maze for tiles that should become corners instead of wall tiles
      for(int y = 0; y < maze.Height; y += 2) {
        for(int x = 0; x < maze.Width; x += 2) {
          constructCornerWallTile(maze, y, x);
        }
      }

      return maze;
    }

    /// <summary>Prepares the level's borders</summary>
    /// <param name="maze">Maze object that is being built</param>
    private static void setupMazeBorder(Maze maze) {
      maze[0, 0] = TileType.Wall;
      maze[maze.Width - 1, 0] = TileType.Wall;
      maze[0, maze.Height - 1] = TileType.Wall;
      maze[maze.Width - 1, maze.Height - 1] = TileType.Wall;

      for(int x = 1; x < maze.Width - 1; ++x) {
        maze[x, 0] = TileType.Wall;
        maze[x, maze.Height - 1] = TileType.Wall;
      }
      for(int y = 1; y < maze.Height - 1; ++y) {
        maze[0, y] = TileType.Wall;
        maze[maze.Width - 1, y] = TileType.Wall;
      }
    }

    /// <summary>Determines the floor below a queue position in the maze</summary>
    /// <param name="maze">Maze object that is being built</param>
    /// <param name="row">Row in which the floor tile is located</param>
    /// <param name="column">Column in which the floor tile is located</param>
    /// <param name="c">Character defining the floor type</param>
    private static void constructFloorTile(Maze maze, int row, int column, char c) {
      switch(c) {
        case ' ': { // Normal empty floor space
          maze[column, row] = TileType.Floor;
          break;
        }
        case 'O': { // Hole in which the ball falls
          maze[column, row] = TileType.Hole;
          break;
        }
        case 'S': { // Level start position
          maze[column, row] = TileType.Floor;
          // A second 'S' is rejected. The first one is recognised by its nonzero coordinates.
          if(maze.StartX != 0 || maze.StartY != 0) {
            throw new WrongFileFormatException("Maze contains multiple start positions");
          }
          maze.StartX = column;
          maze.StartY = row;
          break;
        }
        case 'F': { // Finish position (smiley!)
          maze[column, row] = TileType.Exit;
          break;
        }
        default: {
          throw new WrongFileFormatException(
            string.Format(
              "Invalid character '{0}' in row {1}, column {2}; expected ' ' or 'O' ", c, row, column
            )
          );
        }
      }
    }

    /// <summary>Parse the wall tiles that aren't corners</summary>
    /// <param name="maze">Maze object that is being built</param>
    /// <param name="row">Row in which the wall tile is located</param>
    /// <param name="column">Column in which the wall tile is located</param>
    /// <param name="c">Character defining the wall type</param>
    private static void constructStraightWallTile(Maze maze, int row, int column, char c) {
      switch(c) {
        case '-': { // Horizontal wall (upper/lower edge of maze)
          maze[column, row] = TileType.Wall;
          break;
        }
        case '|': { // Vertical wall (left/right edge of maze)
          maze[column, row] = TileType.Wall;
          break;
        }
        case ' ': { // Space between walls, this grows like a wildflower in the maze
          maze[column, row] = TileType.Floor;
          break;
        }
        default: {
          throw new WrongFileFormatException(
            string.Format(
              "Invalid character '{0}' in row {1}, column {2}; expected '-' or '|' ", c, row, column
            )
          );
        }
      }
    }

    /// <summary>Parses the corners that don't make up the border of the level</summary>
    /// <param name="maze">Maze object that is being built</param>
    /// <param name="row">Row in which the corner tile is located</param>
    /// <param name="column">Column in which the corner tile is located</param>
    private static void constructCornerWallTile(Maze maze, int row, int column) {
      // A post becomes a Wall when at least one horizontal or vertical neighbor is a Wall;
      // otherwise it is stored as Floor. Neighbors are always wall segments or the border, never
      // other posts, because posts are two apart.
      bool isCorner = false;

      // Check the left, right, upper and lower neighbors
      if(column > 0 && maze[column - 1, row] == TileType.Wall) {
        isCorner = true;
      } else if(column < maze.Width - 1 && maze[column + 1, row] == TileType.Wall) {
        isCorner = true;
      } else if(row > 0 && maze[column, row - 1] == TileType.Wall) {
        isCorner = true;
      } else if(row < maze.Height - 1 && maze[column, row + 1] == TileType.Wall) {
        isCorner = true;
      }

      maze[column, row] = isCorner ? TileType.Wall : TileType.Floor;
    }

  }

} // namespace Nuclex.Balance.Utility
