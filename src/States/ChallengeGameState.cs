using Nuclex.Balance.Gui;
using Nuclex.Balance.Text;
using Nuclex.Balance.Utility;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using System;
using System.IO;

namespace Nuclex.Balance.States {

  /// <summary>Playing through all official courses in a row</summary>
  public class ChallengeGameState : GameState {

    /// <summary>The individual levels that make up the challenge mode</summary>
    private static readonly string[] challengeLevels = new string[] {
@"Title=Warm Up Race
Difficulty=1
GoalTime=00:00:30
###################
#        S        #
#     +-+-+-+     #
#                 #
#   +-+-+ +-+-+   #
#   |         |   #
# + +   +-+   + + #
# | |         | | #
# + + +     + + + #
# |   |  F  |   | #
# + + +     + + + #
# | |         | | #
# + +   +-+   + + #
#   |         |   #
#   +-+-+ +-+-+   #
#                 #
#     +-+-+-+     #
#                 #
###################
",
@"Title=Jailbreak
Difficulty=1
GoalTime=00:1:30
#######################
#                 |   #
# +-+ +-+-+-+-+-+-+-+ #
# |   |             | #
# + +-+-+-+-+ +-+-+ + #
# | |         |   | | #
# + + +-+-+-+-+-+ + + #
# | | |         | | | #
# + + + +-+-+-+ + + + #
# | |   |     | | | | #
# + + + + +-+ + + + + #
# | | | | |S| | | |   #
# + + +-+ + + + + + + #
# | | | |       | | | #
# + + + +-+-+-+ + + + #
# | | |         | | | #
# + +-+-+-+-+-+-+ + + #
# |               | | #
# + +-+-+-+-+-+-+ + + #
# |       |         | #
# +-+-+-+-+-+-+-+-+-+ #
#  F|                 #
#######################
",
@"Title=Beware of the Holes
Difficulty=2
GoalTime=00:01:30
#########################
#         |O O O|       #
# +-+-+-+ +     + +-+-+ #
#       |         |     #
# +-+-+ +-+-+ +-+ + +-+ #
# |   | |   |S|  O      #
# + + + + + +-+     +-+-#
#   |   | |   |     |   #
#   +   + + + + +-+-+ + #
#O  |O  | | |         | #
#-+ +-+-+ + +-+-+ +-+-+ #
#    O|           |     #
# +-+-+ +-+ + + +-+ +-+-#
#         |O| |O|       #
#-+-+-+-+-+-+ +-+ +-+-+ #
#O|F|O     O|   |     | #
# + + + +-+ +-+ +-+-+ + #
#     |             |   #
#-+ +-+ +-+ +-+-+-+ + + #
#       |             |O#
#########################
",
@"Title=Take Aim!
Difficulty=3
GoalTime=00:01:00
#####################
#         |      F  #
# +-+-+ +-+     + + #
#     |  S|     | | #
#-+-+ +-+ + +-+-+ + #
#         | |     | #
#-+-+ +-+-+ + +-+-+ #
#  O   O    | |     #
#           + +-+-+ #
#  O   O    |     | #
#           +-+-+ + #
#  O   O        | | #
#-+-+ +-+-+     + +-#
# |       |O O O|   #
# + + +-+-+     +   #
# | | |             #
# + + + +-+     + +-#
#   |     |O O O|   #
#####################
",
@"Title=Gravity
Difficulty=1
GoalTime=00:00:45
#####################
#                   #
# + +       + +     #
# | |       |S|     #
# +-+   + + +-+ + + #
#       | |   | | | #
#   + + +-+   +-+ +-#
#   | |             #
# + +-+ + +-+ + + + #
# |     |  O  | | | #
#-+     +-+-+-+ +-+ #
#                   #
# + + + +     + + + #
# | | | |     | | | #
# +-+ +-+ + + +-+ +-#
#         | |       #
# + +-+   +-+   + + #
# | |O          | | #
#-+ +-+ + +-+ + +-+ #
#F      |  O  |     #
#####################
",
@"Title=Lesser of Two Evils
Difficulty=2
GoalTime=00:00:30
###################
#      O F O      #
#                 #
#      O   O      #
#                 #
#    O       O    #
#                 #
#      O   O      #
#                 #
#        O        #
#                 #
#        S        #
#       + +       #
#       | |       #
# +-+-+-+ +-+-+-+ #
# |O           O| #
# +   +-+-+-+   + #
# |  O|     |O  | #
# +   + + + +   + #
# |O    |F|    O| #
###################
",
@"Title=Careful!
Difficulty=3
GoalTime=00:00:25
#################
#  O  |         #
#     +         #
#O S O|         #
#     + +-+     #
#  O   O  |     #
#-+-+     +     #
#    O   O      #
#   +     +-+   #
#   |  O   O|   #
#   +-+ +   +   #
#       |O      #
#       +-+ +-+ #
#           |F  #
#           +   #
#               #
#################
",
@"Title=Super Happy Fun Slide
Difficulty=1
GoalTime=00:01:45
#########################
#F                      #
#-+-+-+-+-+-+-+-+-+-+-+ #
#S                    | #
#-+-+-+-+-+ +-+-+-+-+ + #
#         | |       | | #
# +-+-+-+-+ + +-+-+-+ + #
# |         | |O      | #
# + +-+-+-+ + +-+-+-+-+ #
# | |     | |           #
# + +-+-+ + +-+-+-+-+-+ #
# |     | |          O| #
# +-+-+ + + +-+-+-+-+-+ #
#     | | | |           #
# +-+-+ + + +-+-+-+-+-+ #
# |     | |          O| #
# + +-+-+ +-+-+-+-+-+-+ #
#                       #
#########################
",
@"Title=A Real Maze
Difficulty=2
GoalTime=00:2:00
#######################
#S|   |       |       #
# + + + +-+-+ + +-+-+ #
#   |   |   |       | #
# +-+-+ +-+ + +-+-+-+ #
#     |     |     |   #
#-+ + +-+-+-+-+ + + +-#
#   | | |     | | |   #
# +-+ + + +-+ + + +-+ #
# |   |   |     | |   #
# +-+-+-+ + +-+-+-+ +-#
#       | |   |       #
#-+ +-+ + +-+-+ +-+-+-#
#   |   |     |     | #
# +-+-+-+-+-+ +-+ +-+ #
#     |     | |   |   #
#-+ + + +-+-+ +-+-+ +-#
#   | | |   |     |   #
# +-+ + + +-+ + + +-+ #
# |   |   |   | | |F| #
# +-+-+-+ + +-+ +-+ + #
#         |   |       #
#######################
",
@"Title=Evil One
Difficulty=3
GoalTime=00:01:15
#########################
#                       #
# +-+-+   +-+-+ +-+-+-+ #
# |F     O    | |     | #
#-+           + + +   + #
# |F     O    | | |O  | #
# +-+-+-+-+-+ +-+ +   + #
#           |     |   | #
# +-+-+-+   +-+-+-+ +-+ #
# |  O  |         | |   #
# +     +-+-+   +-+ +-+ #
# |        O|   |O   O| #
# + + +-+   +-+-+     + #
#   |  S|            O| #
# + + +-+   +-+-+     + #
# |        O|   |O O O| #
# +     +-+-+   +-+-+-+ #
# |  O  |    O O        #
# +-+-+-+               #
#            O O        #
#########################
"
    };

    /// <summary>Finishing times for the levels the player has played so far</summary>
    private TimeSpan[] finishingTimes;
    /// <summary>Index of the level the player is currently playing</summary>
    private int currentLevel;

    // While the player is playing, we keep a reference to his current game play state
    // here so we can query its status to finish the puzzle check for when he's finished
    private PlayLevelGameState runningPlayLevelGameState;

    // We also need a reference to the app graphics assets so we can create the
    // challenge complete screen, which is the only graphical thing we're showing
    // without using the global GUI manager.
    private Texture2D guiElementsTexture;
    private MenuButton endButton;

    /// <summary>Initializes a new challenge game state</summary>
    public ChallengeGameState() {
      // One slot per course; a slot keeps its default zero span until that course is won, and the
      // array is never resized, so the courses list must not change while a challenge runs.
      this.finishingTimes = new TimeSpan[challengeLevels.Length];
      // Starts at the first course; OnEnter only ever moves this forward, by one per won course.
      this.currentLevel = 0;
    }

    /// <summary>Called when this gamestate is entered</summary>
    public override void OnEnter() {
      // A null reference means this is the first entry, so there is no finished level to score yet
      // and the first course is started directly.
      if (this.runningPlayLevelGameState != null) {
        // If we just came back from playing a level, we need to take a look at how
        // he finished it. If he failed, we directly go back to the main menu
        if (!this.runningPlayLevelGameState.Won) {
          // A lost level ends the whole challenge, and the times recorded so far are dropped along
          // with this state.
          this.GameStateManager.CurrentState = new MainMenuGameState();
          return;
        }

        // The player finished the current loop, record the time he took to do so
        this.finishingTimes[this.currentLevel] = this.runningPlayLevelGameState.PassedTime;

        // Advance to the next challenge in the list
        this.currentLevel++;
      }

      // If we just finished the final challenge, we need to show the winning screen
      if (this.currentLevel == challengeLevels.Length) {
        // Reached once currentLevel equals the course count, one past the last valid index, so it
        // must be checked before indexing challengeLevels below.
        createWinningScreen();
        return;
      } // if

      // Show the current challenge level in the list. We also keep the current play level
      // game state in the class member so we can examine its status once the player
      // comes back here.
      this.runningPlayLevelGameState = new PlayLevelGameState(
        loadLevel(challengeLevels[this.currentLevel]), this
      );
      // Switching states calls OnLeave on this one and later OnEnter again when the level hands
      // control back, which is what drives the loop above.
      this.GameStateManager.CurrentState = this.runningPlayLevelGameState;
    }

    /// <summary>Called when this gamestate is left</summary>
    public override void OnLeave() {
      IGuiService guiService = (IGuiService)this.GameStateManager.Game.Services.GetService(
        typeof(IGuiService)
      );

      // Clears every menu button in the shared service, not just the end button, so buttons added
      // by other states are removed as well.
      guiService.MenuButtons.Clear();
      this.endButton = null;
    }

    /// <summary>Draws the screen while this game state is running</summary>
    /// <param name="gameTime">Time elapsed since the last call</param>
    public override void Draw(GameTime gameTime) {
      // Draw only runs while this state is current, which after the loop is just the summary
      // screen, so every slot of finishingTimes is filled by then.
      ITextRenderingService textService = (ITextRenderingService)this.GameStateManager.Game.Services.GetService(
        typeof(ITextRenderingService)
      );

      // Compute the center of the playing field
      Rectangle clientBounds = this.GameStateManager.Game.Window.ClientBounds;
      int centerX = clientBounds.Width / 2;
      int centerY = clientBounds.Height / 2;

      // The x offsets roughly center each string by hand; changing the text length needs a
      // matching offset change.
      textService.QueueText("Help", new Vector2(centerX - 50.0f, 20.0f), Color.Wheat, "Congratulations!");
      textService.QueueText("Help", new Vector2(centerX - 100.0f, 40.0f), Color.Wheat, "You have beaten challenge mode!");

      TimeSpan totalTime = TimeSpan.Zero;
      // Rows are 20 pixels apart starting at y=100; with ten courses the divider below lands at
      // y=300 and the total at y=320.
      for(int index = 0; index < this.finishingTimes.Length; ++index) {
        // Level numbers are shown zero-based, so the first course reads as "Level 0".
        textService.QueueText(
          "Help", new Vector2(centerX - 200.0f, 100.0f + index * 20.0f),
          Color.Wheat, string.Format("Level {0} time: {1}", index, TimeFormatter.ToString(this.finishingTimes[index]))
        );
        // TimeSpan addition throws OverflowException on overflow, which finishing times in this
        // range cannot reach.
        totalTime += this.finishingTimes[index];
      } // for index

      textService.QueueText("Help", new Vector2(centerX - 100.0f, 100.0f + this.finishingTimes.Length * 20.0f), Color.Wheat, "-----------------------------------");
      textService.QueueText("Help", new Vector2(centerX - 100.0f, 120.0f + this.finishingTimes.Length * 20.0f), Color.Wheat, string.Format("Total {0}", TimeFormatter.ToString(totalTime)));
    }

    /// <summary>Creates the winning screen after beating the challenge mode</summary>
    private void createWinningScreen() {
      // Called once, when the last course is won; the button it adds lives until OnLeave clears
      // the service's list.
      IGuiService guiService = (IGuiService)GameStateManager.Game.Services.GetService(
        typeof(IGuiService)
      );
      IContentManagerService contentService = (IContentManagerService)this.GameStateManager.Game.Services.GetService(
        typeof(IContentManagerService)
      );

      // The texture is kept in a field because the button draws from it for as long as it exists.
      this.guiElementsTexture = contentService.ContentManager.Load<Texture2D>(
        "Resources/Textures/EndLevel"
      );

      // Compute the center of the playing field
      Rectangle clientBounds = this.GameStateManager.Game.Window.ClientBounds;
      // The button is centered horizontally and its center sits 40 pixels above the bottom edge,
      // half of a 64 pixel high sprite plus an 8 pixel margin.
      int centerX = clientBounds.Width / 2;

      // Create the end screen buttons
      this.endButton = new MenuButton(
        new Point(centerX, clientBounds.Height - 32 - 8),
        new Rectangle(0, 128, 128, 64), this.guiElementsTexture
      );
      // Handler is never removed, but OnLeave drops the button reference, so a new button is made
      // on each completed challenge.
      this.endButton.Pressed += new EventHandler<EventArgs>(this.endPressed);
      guiService.MenuButtons.Add(this.endButton);
    }

    /// <summary>Called when the end screen button is pressed</summary>
    /// <param name="sender">Button that invoked the call</param>
    /// <param name="e">Useless additional event information</param>
    private void endPressed(object sender, EventArgs e) {
      // A new menu state is created rather than reusing one, so returning to challenge mode starts
      // over with fresh times.
      this.GameStateManager.CurrentState = new MainMenuGameState();
    }

    /// <summary>Loads the specified level into a maze instance</summary>
    /// <param name="levelDescription">Level that will be loaded from a string</param>
    /// <returns>The newly loaded maze instance</returns>
    private static Maze loadLevel(string levelDescription) {
      // Parsing errors in the embedded course text surface here as exceptions from the parser when
      // the level is started.
      using(StringReader reader = new StringReader(levelDescription)) {
        return TextMazeParser.Parse(reader);
      }
    }

  }
  
} // namespace Nuclex.Balance.States
