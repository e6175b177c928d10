using System;

using FarseerGames.FarseerXNAPhysics.Dynamics;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using Nuclex.Balance.Scene;
using Nuclex.Balance.Utility;

namespace Nuclex.Balance.Gameplay
{

  /// <summary>Represents the ball that moves through the maze</summary>
  public class Ball {

    /// <summary>Initializes a new ball</summary>
    /// <param name="gameplayController">Controller running the gameplay</param>
    public Ball(GameplayControllerComponent gameplayController) {
      // The controller supplies the physics simulator in EnterLevel and the scene's ball node in
      // Update, so it must outlive the ball.
      this.gameplayController = gameplayController;

      // Create the ball's physics body, set the mass and a little friction coefficient
      this.body = new CircleRigidBody(Balance.Default.BallRadius, 64,0.125f);
      // Mass and friction set the ball's response to ApplyForce and how it slides along walls.
      this.body.Mass = 0.125f;
      this.body.FrictionCoefficient = 0.2f;
    }

    /// <summary>Puts the ball into the specified level</summary>
    /// <param name="level">Level the ball will be set into</param>
    public void EnterLevel(Maze level) {
      this.level = level;

      // Add the ball's body to the level's physics simulator
      this.gameplayController.PhysicsSimulator.Add(this.body);

      // Put the ball at the correct starting position
      Reset();
    }

    /// <summary>Takes the ball out of its current level</summary>
    public void LeaveLevel() {
    }

    /// <summary>Resets the ball back to the level's starting position</summary>
    public void Reset() {
      // Without a level there is no start tile, so the ball keeps its current state.
      if(this.level != null) {

        // We'll use a coordinate converter's tile placement product to find the
        // ball's starting position in the maze.
        CoordinateConverter cc = new CoordinateConverter(this.level);
        // The start is the tile's center, the midpoint of its two opposite world corners.
        Vector2 startPosition = getTileCenterPosition(cc, this.level.StartX, this.level.StartY);

        // Place the ball at the starting position and zero out all its velocity
        this.body.Position = startPosition;
        // All velocities are cleared so a ball reset mid-roll does not carry its old motion into
        // the new start.
        this.body.LinearVelocity = Vector2.Zero;
        this.body.Orientation = 0.0f;
        this.body.AngularVelocity = 0.0f;

        // Prepare the ball to fall into the maze at a later time
        this.fallsPlane = 0.0f;
        // Clearing the fall state and the hole lets the ball be captured again; otherwise it would
        // keep sinking after a reset.
        this.fallsPlaneStep = 0.0f;
        this.holePosition = null;
      }
    }

    /// <summary>Applies the specified force to the center of the ball</summary>
    /// <param name="force">Force to apply to the ball</param>
    /// <remarks>
    ///   <para>
    ///     Forces affect the linear velocity of a physics body. If you have a body that
    ///     receives a constant force (such as to simulate air resistance, wind or gravity),
    ///     the body will continue to gain speed until it reaches a certain limit (known as
    ///     the aerodynamic drag limit).
    ///   </para>
    ///   <para>
    ///     To rotate the body, apply a torque to it. Forces can't be used, as they will always
    ///     rotate a body around its center of mass and you can only change the center of
    ///     mass by changing the shape of a body.
    ///   </para>
    /// </remarks>
    public void ApplyForce(Vector2 force) {
      // The force goes through the ball's center, so it only changes linear velocity, never spin.
      this.body.ApplyForce(force);
    }

    /// <summary>Hole the ball is sinking into, if any</summary>
    public Vector2? Hole {
      get { return this.holePosition; }
    }

    /// <summary>Updates the ball (letting it sink into holes and such)</summary>
    /// <param name="gameTime">Game time that has passed since the last update</param>
    public void Update(GameTime gameTime) {

      // See if we're on track to end up in a hole
      if(this.holePosition.HasValue == false) {
        // Capture is only tested while no hole is held, so once caught the ball stays bound to
        // that hole until Reset.
        Vector2? closestHole = findClosestHole();
        if(closestHole.HasValue) {
          float distance = Vector2.Distance(closestHole.Value, this.body.Position);
          // The ball is caught once its center is within HoleRadius of the nearest hole or exit
          // center.
          if(distance < Balance.Default.HoleRadius) {
            this.holePosition = closestHole;
          }
        }
      }

      // Is the ball sinking into a hole?
      if(this.holePosition.HasValue) {

        // Compute the disance between the ball's default position and the hole
        Vector2 difference = this.body.Position - this.holePosition.Value;

        // Ball is moving into the hole and hasn't yet reached it's deepest point
        if((difference.LengthSquared() > 0.0f) && (this.fallsPlane > -Balance.Default.BallRadius)) {

          // Compute the scale reduction of the bouncing radius based on
          // how far the ball has sunk into the hole
          float depth = this.fallsPlane / Balance.Default.BallRadius;
          // This is the sag of a circle of BallRadius at the current depth: 0 at depth 0, 1 at
          // depth -1. With depth -0.6 it gives 1 - sqrt(1 - 0.36) = 0.2.
          float invertedRadiusScale = 1.0f - (float)Math.Sqrt(1.0f - depth * depth);

          // Scale the area the ball can bounce in based on how far it
          // has sunk into the hole
          float radius = Balance.Default.HoleRadius - Balance.Default.BallRadius * invertedRadiusScale;
          // Only a ball outside the shrinking radius is pulled back onto its edge, so the ball can
          // still move freely inside; the LengthSquared check above keeps Normalize away from a
          // zero vector.
          if(difference.Length() > radius) {
            this.body.Position = this.holePosition.Value + Vector2.Normalize(difference) * radius;
          }
        }

        // Describe the pull of a hole as a simple parabola for the Z-ordinate
        this.fallsPlaneStep -= 0.005f;
        // The step drops by 0.005 each update, so the fall speeds up like a parabola: 0, -0.005,
        // -0.015, -0.03 after four updates.
        this.fallsPlane += this.fallsPlaneStep;
        // The depth is clamped at -2 so the ball stops sinking and stays visible at a fixed depth.
        if(this.fallsPlane < -2.0f) {
          this.fallsPlane = -2.0f;
        }
      }

      // Update the ball scene node to match the physics body
      BallModelSceneNode ball = this.gameplayController.Scene.Ball;
      // Physics runs in the 2D X/Y plane, which maps to world X/Z; the fake fall depth becomes the
      // world Y.
      ball.Transform.Translation = new Vector3(
        this.body.Position.X, this.fallsPlane, this.body.Position.Y
      );
    }

    /// <summary>Finds the hole closest to the ball in a 3x3 tile area</summary>
    /// <returns>The position of the closest hole if found</returns>
    /// <remarks>
    ///   This method relies on the fact that Vector2 is actually a struct
    ///   and will explicitly be returned by value. No copying or messing
    ///   with references here.
    /// </remarks>
    private Vector2? findClosestHole() {
      CoordinateConverter cc = new CoordinateConverter(this.level);
      // Only the ball's tile and its eight neighbours are searched, clamped at the maze border, so
      // a corner tile scans just 2x2.
      Point ballPosition = cc.MazeCoordinates(this.body.Position);

      // Compute the scan area around the ball that we need to search for holes, clamp
      // the scan area to the level's boundaries if necessary
      Point topLeft = new Point(Math.Max(ballPosition.X - 1, 0), Math.Max(ballPosition.Y - 1, 0));
      Point bottomRight = new Point(Math.Min(ballPosition.X + 1, this.level.Width - 1), Math.Min(ballPosition.Y + 1, this.level.Height - 1));

      Vector2? closestHole = null;
      // The HasValue test below makes the first hole found win regardless of this starting value.
      float closestDistance = 0.0f;

      // Look at all tiles in the closest maze cell, scanning from left to right
      for(int y = topLeft.Y; y <= bottomRight.Y; ++y) {
        for(int x = topLeft.X; x <= bottomRight.X; ++x) {

          // Ignore any tile that doesn't define a hole or other end condition
          bool isHoleType = (this.level[x, y] == TileType.Hole) || (this.level[x, y] == TileType.Exit);
          if(isHoleType) {
            Vector2 holePosition = getTileCenterPosition(cc, x, y);
            float distance = Vector2.Distance(holePosition, this.body.Position);

            // If the distance from the hole to the ball is higher than that of
            // the closest hole, ignore it
            if((distance < closestDistance) || !closestHole.HasValue) {
              closestDistance = distance;
              closestHole = holePosition;
            }
          }
        }
      }

      // Null when no hole or exit lies in the 3x3 area.
      return closestHole;
    }

    /// <summary>Computes the coordinates of the center of a maze tile</summary>
    /// <param name="cc">Coordinate converter used to convert between dimensions</param>
    /// <param name="x">X index of the tile</param>
    /// <param name="y">Y index of the tile</param>
    /// <returns>The coordinates of the center of the tile</returns>
    private static Vector2 getTileCenterPosition(CoordinateConverter cc, int x, int y) {
      Vector2 topLeftCorner = cc.WorldCoordinates(x, y);
      Vector2 bottomRightCorner = cc.WorldCoordinates(x + 1, y + 1);
      // Example: corners (0,0) and (2,2) give the center (1,1).
      return (topLeftCorner + bottomRightCorner) / 2.0f;
    }

    /// <summary>Level in which the ball is located</summary>
    private Maze level;
    /// <summary>Physics body representing the ball</summary>
    private RigidBody body;
    /// <summary>Fake Y-axis position of the ball when it's sinking into a hole</summary>
    private float fallsPlane;
    /// <summary>Fake Y-axis velocity of the ball when it's sinking into a hole</summary>
    private float fallsPlaneStep;
    /// <summary>Hole the ball is sinking into</summary>
    private Vector2? holePosition;
    /// <summary>Controller running the gameplay</summary>
    private GameplayControllerComponent gameplayController;
  }

} // namespace Nuclex.Balance.Gameplay
