using System;
using System.Collections.Generic;
using System.IO;
using Nuclex.Balance.Gui;
using Nuclex.Balance.Models;
using Nuclex.Balance.Scene;
using Nuclex.Balance.Utility;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Nuclex.Balance.States {

  /// <summary>Displays available levels and lets the player select one</summary>
  public class LevelSelectorGameState : GameState {

    /// <summary>Initializes a new level selector game state</summary>
    public LevelSelectorGameState() {
      // Paths are relative to the process working directory, and the array order sets the carousel
      // order. An empty folder leaves the array empty, so no preview is built and nextPressed
      // clamps the index to -1.
      this.levelFiles = Directory.GetFiles("Levels", "*.maze.txt");
    }

    /// <summary>Called when the game has switched to this game state</summary>
    public override void OnEnter() {
      // Retrieve a grip on the scene graph service so we can build our content
      ISceneGraphService sceneGraphService = (ISceneGraphService)(
        GameStateManager.Game.Services.GetService(typeof(ISceneGraphService))
      );

      sceneGraphService.World = Matrix.Identity;
      sceneGraphService.View = Matrix.CreateLookAt(
        new Vector3(0.0f, 25.0f, 18.0f), new Vector3(0.0f, -4.0f, 0.0f), Vector3.UnitY
      );
      sceneGraphService.SunDirection = Vector3.Normalize(new Vector3(0.75f, 1.0f, 0.75f));

      this.updateNodes();

      createMenuButtons();
    }
    
    /// <summary>Called when the game is leaving this state</summary>
    public override void OnLeave() {
      IGuiService guiService = (IGuiService)(
        GameStateManager.Game.Services.GetService(typeof(IGuiService))
      );

      guiService.MenuButtons.Clear();
      this.previousButton = null;
      this.nextButton = null;
      this.playButton = null;
      this.backButton = null;

      killNode(this.leftNode);
      this.leftNode = null;
      killNode(this.midNode);
      this.midNode = null;
      killNode(this.rightNode);
      this.rightNode = null;
    }

    /// <summary>Updates the game state, moving all animations forwards</summary>
    /// <param name="gameTime">Current game time</param>
    public override void Update(GameTime gameTime) {
      // The displayed index eases toward the selected one at four times the remaining gap per
      // second. The 0.1 floor stops it from crawling when the gap is tiny. Example: a gap of 1 at
      // 60 fps moves about 0.067 in the first frame.
      float difference = this.selectedLevelIndex - this.displayedLevelIndex;
      float absDifference = Math.Abs(difference);
      float distance = (
        Math.Max(absDifference, 0.1f) *
        (float)gameTime.ElapsedGameTime.TotalSeconds * 4.0f
      );
      
      int oldNodeIndex = (int)Math.Round(this.displayedLevelIndex);

      // Snap to the target once this frame's step would reach or overshoot it, so the position
      // never oscillates around it.
      if (absDifference <= distance) {
        this.displayedLevelIndex = this.selectedLevelIndex;
      } else {
        this.displayedLevelIndex += distance * Math.Sign(difference);
      }

      ISceneGraphService sceneGraphService = (ISceneGraphService)(
        GameStateManager.Game.Services.GetService(typeof(ISceneGraphService))
      );

      int newNodeIndex = (int)Math.Round(this.displayedLevelIndex);
      // Each node slot keeps the level it was built for. When the rounded center shifts, the nodes
      // are rotated between slots. A slot left null is rebuilt for its new level in updateNodes on
      // the next Draw.
      switch(newNodeIndex - oldNodeIndex) {
        // After a jump of two, only the old left node is still in view, and it becomes the new
        // right neighbour.
        case -2: {
          killNode(this.rightNode);
          this.rightNode = this.leftNode;
          killNode(this.midNode);
          this.midNode = null;
          this.leftNode = null;
          break;
        }
        case -1: {
          killNode(this.rightNode);
          this.rightNode = this.midNode;
          this.midNode = this.leftNode;
          this.leftNode = null;
          break;
        }
        case 1: {
          killNode(this.leftNode);
          this.leftNode = this.midNode;
          this.midNode = this.rightNode;
          this.rightNode = null;
          break;
        }
        case 2: {
          killNode(this.leftNode);
          this.leftNode = this.rightNode;
          killNode(this.midNode);
          this.midNode = null;
          this.rightNode = null;
          break;
        }
        case 0: {
          break; // Unchanged level selection
        }
        // Any larger jump leaves no node that can be reused, so all three are rebuilt.
        default: { // This means the user selected a new level randomly
          killNode(this.leftNode);
          this.leftNode = null;
          killNode(this.midNode);
          this.midNode = null;
          killNode(this.rightNode);
          this.rightNode = null;
          break;
        }
      } 

      base.Update(gameTime);
    }

    /// <summary>Draws the animations of the game state to the screen</summary>
    /// <param name="gameTime">Time passed since the last draw operation</param>
    public override void Draw(GameTime gameTime) {
      this.updateNodes();

      base.Draw(gameTime);
    }

    /// <summary>Builds the scene nodes for the maze previews</summary>
    private void updateNodes() {
      // Nodes are built around the rounded index. The fractional remainder, from -0.5 to 0.5, then
      // rotates the three of them as one carousel.
      int displayedIndex = (int)Math.Round(this.displayedLevelIndex);

      // constructNode returns null beyond either end of the level list. That slot stays empty and
      // every later Draw checks it again.
      if(this.leftNode == null) { this.leftNode = constructNode(displayedIndex - 1); }
      if(this.midNode == null) { this.midNode = constructNode(displayedIndex); }
      if(this.rightNode == null) { this.rightNode = constructNode(displayedIndex + 1); }

      // Calculate the angle to rotate the nodes by to get the node to appear fixed at the
      // displayed level index
      float relativeDisplayedIndex = this.displayedLevelIndex - displayedIndex;

      // The nodes sit on a circle around a pivot 25 units behind the origin, with neighbours 45
      // degrees apart. Subtracting the pivot keeps the centered maze at the origin when the offset
      // is zero. Example: a remainder of 0.5 moves the mid node 22.5 degrees around the circle.
      Vector3 rotationPoint = new Vector3(0, 0, -25.0f);

      if (this.leftNode != null) {
        this.leftNode.Transform.Translation = Vector3.Transform(
          rotationPoint,
          Matrix.CreateRotationY(MathHelper.ToRadians((relativeDisplayedIndex + 1) * 45.0f))
        ) - rotationPoint;
      }
      if (this.midNode != null) {
        this.midNode.Transform.Translation = Vector3.Transform(
          rotationPoint,
          Matrix.CreateRotationY(MathHelper.ToRadians(relativeDisplayedIndex * 45.0f))
        ) - rotationPoint;
      }
      if (this.rightNode != null) {
        this.rightNode.Transform.Translation = Vector3.Transform(
          rotationPoint,
          Matrix.CreateRotationY(MathHelper.ToRadians((relativeDisplayedIndex - 1) * 45.0f))
        ) - rotationPoint;
      }
    }

    /// <summary>Gets rid of a scene graph node</summary>
    /// <param name="node">Scene graph node that will be destroyed</param>
    private void killNode(GameSceneNode node) {
      if(node != null) {
        ISceneGraphService sceneGraphService = (ISceneGraphService)(
          GameStateManager.Game.Services.GetService(typeof(ISceneGraphService))
        );

        // A node can be disposed without being in the scene graph, so it is only removed when
        // present.
        if (sceneGraphService.Root.Childs.Contains(node)) {
          sceneGraphService.Root.Childs.Remove(node);
        }

        node.Dispose();
      }
    }

    /// <summary>Constructs a new game scene node for the specified level index</summary>
    /// <param name="index">Index of the level the node will display</param>
    /// <returns>A new game scene node or null if the level index was invalid</returns>
    private GameSceneNode constructNode(int index) {
      if((index < 0) || (index >= this.levelFiles.Length)) {
        return null;
      }

      GameSceneNode node;
      // The maze is parsed again every time a preview is rebuilt, so a parse error or a missing
      // file surfaces during Update or Draw.
      using(TextReader levelReader = new StreamReader(new FileStream(this.levelFiles[index], FileMode.Open))) {
        Maze maze = TextMazeParser.Parse(levelReader);

        node = new GameSceneNode(maze);
      }

      ISceneGraphService sceneGraphService = (ISceneGraphService)(
        GameStateManager.Game.Services.GetService(typeof(ISceneGraphService))
      );

      // The node must be in the root's children to be drawn. killNode relies on this when it
      // removes the node.
      sceneGraphService.Root.Childs.Add(node);

      return node;
    }

    /// <summary>Creates the buttons displayed on the screen</summary>
    private void createMenuButtons() {
      IGuiService guiService = (IGuiService)(
        GameStateManager.Game.Services.GetService(typeof(IGuiService))
      );

      IContentManagerService contentManagerService = (IContentManagerService)(
        GameStateManager.Game.Services.GetService(typeof(IContentManagerService))
      );

      this.guiElementsTexture = contentManagerService.ContentManager.Load<Texture2D>(
        @"Resources/Textures/LevelSelector"
      );

      // Button positions come from the window size at the moment the state is entered. A later
      // resize does not move them.
      Rectangle bounds = GameStateManager.Game.Window.ClientBounds;
      int centerX = bounds.Width / 2;
      int centerY = bounds.Height / 2;

      this.previousButton = new MenuButton(
        new Point(40, centerY), new Rectangle(0, 0, 64, 64), this.guiElementsTexture
      );
      this.previousButton.Pressed += new EventHandler<EventArgs>(this.previousPressed);
      guiService.MenuButtons.Add(previousButton);
      
      this.nextButton = new MenuButton(
        new Point(bounds.Width - 32 - 8, centerY), new Rectangle(64, 0, 64, 64), this.guiElementsTexture
      );
      this.nextButton.Pressed += new EventHandler<EventArgs>(this.nextPressed);
      guiService.MenuButtons.Add(nextButton);

      this.playButton = new MenuButton(
        new Point(centerX, bounds.Height - 96 - 8 - 8), new Rectangle(0, 64, 128, 64), this.guiElementsTexture
      );
      this.playButton.Pressed += new EventHandler<EventArgs>(this.playPressed);
      guiService.MenuButtons.Add(playButton);

      this.backButton = new MenuButton(
        new Point(centerX, bounds.Height - 32 - 8), new Rectangle(0, 128, 128, 64), this.guiElementsTexture
      );
      this.backButton.Pressed += new EventHandler<EventArgs>(this.backPressed);
      guiService.MenuButtons.Add(backButton);
    }

    /// <summary>Displays the previous level in the level selector</summary>
    private void previousPressed(object sender, EventArgs arguments) {
      // Clamped to the first level. Only selectedLevelIndex changes here, and Update animates the
      // carousel toward it.
      this.selectedLevelIndex = Math.Max(this.selectedLevelIndex - 1, 0);
    }

    /// <summary>Displays the next level in the level selector</summary>
    private void nextPressed(object sender, EventArgs arguments) {
      // Clamped to the last level. With no level files this yields -1, and playPressed then
      // starts nothing.
      this.selectedLevelIndex = Math.Min(
        this.selectedLevelIndex + 1, this.levelFiles.Length - 1
      );
    }

    /// <summary>Switches to the game level displayed by the level selector</summary>
    private void playPressed(object sender, EventArgs arguments) {
      if(this.levelFiles.Length == 0) {
        return;
      }

      // The level is loaded from disk again rather than taken from the preview node. This state is
      // passed along so the play state's end button returns to it.
      using(TextReader levelReader = new StreamReader(new FileStream(this.levelFiles[this.selectedLevelIndex], FileMode.Open))) {
        Maze maze = TextMazeParser.Parse(levelReader);

        GameStateManager.CurrentState = new PlayLevelGameState(maze, this);
      }
    }

    /// <summary>Returns to the main menu</summary>
    private void backPressed(object sender, EventArgs arguments) {
      GameStateManager.CurrentState = new MainMenuGameState();
    }

    /// <summary>List of all level file paths</summary>
    readonly private string[] levelFiles;
    /// <summary>Level that is currently selected/displayed</summary>
    private int selectedLevelIndex;
    /// <summary>Level currently displayed center stage</summary>
    private float displayedLevelIndex;
    /// <summary>Maze displayed left of the center stage maze</summary>
    private GameSceneNode leftNode;
    /// <summary>Maze displayed on center stage</summary>
    private GameSceneNode midNode;
    /// <summary>Maze displayed right of the center stage maze</summary>
    private GameSceneNode rightNode;

    /// <summary>Textures holding menu buttons and masks</summary>
    private Texture2D guiElementsTexture;    
    /// <summary>Menu button for navigating the level selector</summary>
    private MenuButton previousButton;
    /// <summary>Menu button for navigating the level selector</summary>
    private MenuButton nextButton;
    /// <summary>Button for starting the currently selected level</summary>
    private MenuButton playButton;
    /// <summary>Button for getting back to the main menu</summary>
    private MenuButton backButton;

  }

} // namespace Nuclex.Balance.States
