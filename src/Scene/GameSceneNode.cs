using Nuclex.Balance.Utility;

using Microsoft.Xna.Framework;

using System;

namespace Nuclex.Balance.Scene {

  /// <summary>Model of the game containing the maze, ball and box</summary>
  public class GameSceneNode : SceneNode {

    /// <summary>Initializes a new game model</summary>
    /// <param name="level">Maze that will be stored inside the box</param>
    public GameSceneNode(Maze level) {
      // All child nodes are built once here; the properties below return null for nothing only
      // because this runs in the constructor.
      this.createAndArrange(level);
    }

    /// <summary>Gets the box containing the maze and the ball</summary>
    public BoxModelSceneNode Box {
      get { return this.boxNode; }
    }

    /// <summary>Gets the knob on the eastern side of the maze box</summary>
    public KnobModelSceneNode EastKnob {
      get { return this.eastKnobNode; }
    }

    /// <summary>Gets the knob on the southern side of the maze box</summary>
    public KnobModelSceneNode SouthKnob {
      get { return this.southKnobNode; }
    }

    /// <summary>Gets the maze contained in the box</summary>
    public MazeModelSceneNode Maze {
      get { return this.mazeNode; }
    }

    /// <summary>Gets the ball that has to be guided through the maze</summary>
    public BallModelSceneNode Ball {
      get { return this.ballNode; }
    }

    /// <summary>Height of the box's rim</summary>
    public float BoxHeight {
      get { return this.boxHeight; }
    }

    /// <summary>Creates the sub nodes of the gme scene and arranges them</summary>
    /// <param name="level">Maze with which to construct the box model</param>
    private void createAndArrange(Maze level) {
      // Used to compute the size of the model (which is "my" coordinate space)
      CoordinateConverter converter = new CoordinateConverter(level);

      // Compute the utilized height for the box walls so the entire maze can be
      // tilted without its corners touching the box's inner side. Needs the game world
      // length of the maze diagonal and the box model's scaling (relative to the world)
      this.boxHeight = getRequiredBoxHeight(converter.WorldDimensions);

      // Create the box that will be our rotation reference node
      {
        // Reused for each intermediate transform node so every child gets its own offset or
        // rotation without touching the shared box transform.
        SceneNode tempNode;

        // Create a box that is just big enough to comprehensively enclose the
        // game playing field and add a border around it
        Vector3 boxDimensions = new Vector3(
          converter.WorldDimensions.X + Balance.Default.BoxThickness * 4.0f,
          this.boxHeight,
          converter.WorldDimensions.Y + Balance.Default.BoxThickness * 4.0f
        );
        {

          // We'll set the scale of the box and then work within my local coordinate
          // system all the time. To do so, we need the biggest dimension of the box
          float boxWorldDimension = Math.Max(
            converter.WorldDimensions.X, converter.WorldDimensions.Y
          );

          // With the knowledge of the maximum dimension, we can now setup the scale
          // so that once scaled, my local coordinate system will have world units
          this.Transform = Matrix.CreateScale(10.0f / boxWorldDimension);

        }

        // Create the box and add it to our local model at its "natural" height so
        // the maze will be inside the box
        this.boxNode = new BoxModelSceneNode(boxDimensions);
        // Lifts the box by its full height so its inner floor sits around the local origin rather
        // than below it.
        this.boxNode.Transform.Translation = new Vector3(0.0f, this.boxHeight, 0.0f);
        this.Childs.Add(this.boxNode);

        this.mazeNode = new MazeModelSceneNode(level);

        // Now move the maze down a bit. The maze model always starts at y=0, but
        // the physically simulated maze doesn't necessarily have to, right? This
        // will keep the maze slightly above the level of the box. See? Convenience!
        tempNode = new SceneNode();
        // Drops the maze by the wall height, so its walls rise from that level and the top of the
        // walls ends up near the box origin.
        tempNode.Transform.Translation = new Vector3(
          0.0f, -Balance.Default.WallHeight, 0.0f // The maze floor below the walls :)
        );
        // The maze is parented under the box, so tilting the box tilts the maze and the ball with
        // it.
        this.boxNode.Childs.Add(tempNode);
        tempNode.Childs.Add(this.mazeNode);

        // Create and place the knob on the right side of the box
        this.eastKnobNode = new KnobModelSceneNode(0.33f, 0.2f);
        tempNode = new SceneNode();
        // The 90 degree turn about Z lays the knob's axis along X, pointing out of the east side
        // at half the box width.
        tempNode.Transform = Matrix.CreateRotationZ(MathHelper.ToRadians(90.0f));
        tempNode.Transform.Translation = new Vector3(boxDimensions.X / 2.0f, -boxDimensions.Y / 2.0f, 0.0f);
        this.boxNode.Childs.Add(tempNode);
        tempNode.Childs.Add(this.eastKnobNode);

        // Create and place the knob on the bottom side of the box
        this.southKnobNode = new KnobModelSceneNode(0.33f, 0.2f);
        tempNode = new SceneNode();
        // The -90 degree turn about X points the knob along +Z, out of the south side at half the
        // box depth; both knobs sit halfway down the rim.
        tempNode.Transform = Matrix.CreateRotationX(MathHelper.ToRadians(-90.0f));
        tempNode.Transform.Translation = new Vector3(0.0f, -boxDimensions.Y / 2.0f, boxDimensions.Z / 2.0f);
        this.boxNode.Childs.Add(tempNode);
        tempNode.Childs.Add(this.southKnobNode);

      }

      // Create the ball and place it into our local space
      {
        SceneNode tempNode;

        this.ballNode = new BallModelSceneNode(Balance.Default.BallRadius);
        tempNode = new SceneNode();
        // The ball is parented to the maze node, lifted by its radius onto the floor, so it moves
        // with every tilt of the maze.
        tempNode.Transform.Translation = new Vector3(0.0f, Balance.Default.BallRadius, 0.0f);
        this.mazeNode.Childs.Add(tempNode);
        tempNode.Childs.Add(this.ballNode);
      }

    }

    /// <summary>Calculates the required height for the game's box</summary>
    /// <param name="mazeDimensions">Dimensions of the maze</param>
    /// <returns>The height the box needs to have</returns>
    private static float getRequiredBoxHeight(Vector2 mazeDimensions) {
      // MaxTiltAngle is in degrees; for 10 the sine is taken of 10 degrees.
      const double degreesToRadians = Math.PI / 180.0d;

      // The maze's walls will be the only thing spinning around the center, so only
      // their heights need to be considered when calculating the box's required height
      double sineWallAngle = Math.Sin(Balance.Default.MaxTiltAngle * degreesToRadians);

      // The maze dimensions also only accomodate half the box, as the whole ball
      // must be able to surround the center, not just half of it
      mazeDimensions = mazeDimensions / 2.0f;

      // Find the heigest opposing point considering tilting around X and Z axis and add
      // the maze wall thickness and box floor thickness to the result
      float halfRimHeight = Math.Max(
        (float)sineWallAngle * mazeDimensions.X,
        (float)sineWallAngle * mazeDimensions.Y
      );
      // Example: a half-extent of 5 with a sine of 0.17 gives 0.85, then wall height and floor
      // thickness are added on top.
      return halfRimHeight + Balance.Default.WallHeight + Balance.Default.FloorThickness;
    }

    /// <summary>The game's box</summary>
    private BoxModelSceneNode boxNode;
    /// <summary>Knob on the east side of the game's box</summary>
    private KnobModelSceneNode eastKnobNode;
    /// <summary>Knob on the south side of the game's box</summary>
    private KnobModelSceneNode southKnobNode;
    /// <summary>The maze inside the game's box</summary>
    private MazeModelSceneNode mazeNode;
    /// <summary>The ball that has to be guided through the maze</summary>
    private BallModelSceneNode ballNode;
    /// <summary>The height of the game's box</summary>
    private float boxHeight;

  } // class GameSceneNode

} // namespace Nuclex.Balance.Scene
