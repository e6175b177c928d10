using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using FarseerGames.FarseerXNAPhysics;
using FarseerGames.FarseerXNAPhysics.Dynamics;

using Nuclex.Balance.Utility;
using Nuclex.Balance.Scene;

namespace Nuclex.Balance.Gameplay {
  /// <summary>Controls gameplay logic</summary>
  public class GameplayControllerComponent : DrawableGameComponent, IGameplayControllerService {
    public event EventHandler<GameConditionChangedEventArgs> GameConditionChanged;

    /// <summary>Initializes a new gameplay controller instance</summary>
    /// <param name="game">Game with which the controller will be plugged together</param>
    public GameplayControllerComponent(Game game) : base(game) {
      this.ball = new Ball(this);
      this.condition = GameCondition.Idle;

      game.Services.AddService(typeof(IGameplayControllerService), this);
    }

    /// <summary>Physics simulator the gameplay mechanics are simulated with</summary>
    public PhysicsSimulator PhysicsSimulator {
      get { return this.physicsSimulator; }
    }

    /// <summary>Enters the specified level</summary>
    /// <param name="level">Level to enter</param>
    public void EnterLevel(Maze level) {
      // Leaving first removes any previous scene and simulator, and it raises Idle before Playing.
      LeaveLevel();

      this.level = level;

      ISceneGraphService sceneGraphService = (ISceneGraphService)
        base.Game.Services.GetService(typeof(ISceneGraphService));

      this.scene = new GameSceneNode(level);
      sceneGraphService.Root.Childs.Add(this.scene);

      // The camera sits above and behind the maze, raised along with the box height.
      sceneGraphService.View = Matrix.CreateLookAt(
        new Vector3(0.0f, 16.0f + this.scene.BoxHeight, 8.0f),
        new Vector3(0.0f, 4.0f + this.scene.BoxHeight, 2.0f),
        Vector3.UnitY
      );

      createPhysicsScene();
      this.ball.EnterLevel(level);
      // Reset runs last so that Playing is only signalled once the scene, physics and ball exist.
      Reset();
    }

    /// <summary>Setups the game for a fresh start</summary>
    public void Reset() {
      this.tiltFactor = Vector2.Zero;

      this.ball.Reset();

      // Calling Reset after Fallen or Won restarts the level.
      switchCondition(GameCondition.Playing);
    }

    /// <summary>Leaves the current level (or drops the new level, if pending)</summary>
    public void LeaveLevel() {
      this.ball.LeaveLevel();

      if(this.scene != null) {
        ISceneGraphService sceneGraphService = (ISceneGraphService)
          base.Game.Services.GetService(typeof(ISceneGraphService));

        sceneGraphService.Root.Childs.Remove(this.scene);
        this.scene = null;
      }

      if(this.physicsSimulator != null) {
        this.physicsSimulator = null;
      }

      switchCondition(GameCondition.Idle);
    }

    /// <summary>Scene node holding the current level's scene</summary>
    public GameSceneNode Scene {
      get { return this.scene; }
    }

    public override void Update(GameTime gameTime) {
      base.Update(gameTime);

      // While Idle, no level is loaded and the simulator can be null.
      if(this.condition == GameCondition.Idle) {
        return;
      }

      // The ball is pushed opposite to the tilt factor.
      this.ball.ApplyForce(-this.tiltFactor);
      this.physicsSimulator.Update((float)gameTime.ElapsedGameTime.TotalSeconds);
      this.ball.Update(gameTime);

      // Tilt the maze according to the current tilt factor
      Matrix tilt = Matrix.Identity;
      // Tilt is a fraction of MaxTiltAngle in degrees. A factor of 0.5 with 10 degrees gives a 5
      // degree rotation.
      tilt *= Matrix.CreateRotationZ(
        MathHelper.ToRadians(this.tiltFactor.X * Balance.Default.MaxTiltAngle)
      );
      tilt *= Matrix.CreateRotationX(
        -MathHelper.ToRadians(this.tiltFactor.Y * Balance.Default.MaxTiltAngle)
      );
      this.scene.Maze.Transform = tilt;

      updateGameCondition(gameTime);
    }

    /// <summary>The gameplay's current tilt factor</summary>
    public Vector2 TiltFactor {
      get { return this.tiltFactor; }
      set { this.tiltFactor = value; }
    }

    /// <summary>Modifies the tilt factor by the specified amount</summary>
    /// <param name="amount">Modification value</param>
    public void Tilt(Vector2 amount) {
      this.tiltFactor += amount;
      // Each axis is clamped to -1..1 after accumulating, however large the amount.
      this.tiltFactor = Vector2.Max(new Vector2(-1.0f, -1.0f), this.tiltFactor);
      this.tiltFactor = Vector2.Min(new Vector2(1.0f, 1.0f), this.tiltFactor);
    }

    /// <summary>Switches the gameplay into a new condition</summary>
    /// <param name="newCondition">Condition the gameplay will be switched into</param>
    private void switchCondition(GameCondition newCondition) {
      // The event fires only on an actual change, so repeated switches are silent.
      if(this.condition != newCondition) {
        this.condition = newCondition;
        OnGameConditionChanged(newCondition);
      }
    }

    /// <summary>Checks whether the ball has fallen into a hole or reached the exit</summary>
    /// <param name="gameTime">Current time</param>
    private void updateGameCondition(GameTime gameTime) {
      // Only Playing is checked, so Won and Fallen persist until Reset or LeaveLevel.
      if(this.condition == GameCondition.Playing) {
        if(this.ball.Hole.HasValue) { // The ball falls right now
          CoordinateConverter coordinateConverter = new CoordinateConverter(this.level);
          Point tile = coordinateConverter.MazeCoordinates(this.ball.Hole.Value);

          if(this.level[tile.X, tile.Y] == TileType.Exit) {
            switchCondition(GameCondition.Won);
            return;
          }

          switchCondition(GameCondition.Fallen);
        }
      }
    }

    /// <summary>Creates the physics scene</summary>
    private void createPhysicsScene() {
      CoordinateConverter coordinateConverter = new CoordinateConverter(this.level);

      // Physics simulator stepping the ball's movements and handling collisions
      // with the level walls (created further down below)
      this.physicsSimulator = new PhysicsSimulator();
      // Zero allowed penetration keeps the ball from sinking into walls.
      this.physicsSimulator.AllowedPenetration = 0.0f;

      // Create static wall blocks for all wall tiles of the maze
      for(int y = 0; y < this.level.Height; ++y) {
        for(int x = 0; x < this.level.Width; ++x) {
          if(this.level[x, y] == TileType.Wall) {
            Vector2 leftTop = coordinateConverter.WorldCoordinates(x, y);
            Vector2 rightBottom = coordinateConverter.WorldCoordinates(x + 1, y + 1);

            RigidBody wall = new RectangleRigidBody(
              rightBottom.X - leftTop.X,
              rightBottom.Y - leftTop.Y,
              1.0f
            );

            // Rectangle bodies are positioned by their center, so the midpoint of the tile corners
            // is used.
            wall.Position = (leftTop + rightBottom) / 2.0f;
            wall.IsStatic = true;
            
            // We use a really small friction for maze walls so the ball doesn't
            // get caught up or stuck as easily.
            wall.FrictionCoefficient = 0.005f;

            this.physicsSimulator.Add(wall);
          }
        }
      }
    }

    /// <summary>Fires the GameConditionChanged event</summary>
    /// <param name="newStatus">New condition the game has switched into</param>
    protected virtual void OnGameConditionChanged(GameCondition newStatus) {
      if(this.GameConditionChanged != null) {
        this.GameConditionChanged(this, new GameConditionChangedEventArgs(newStatus));
      }
    }

    /// <summary>Current tilt condition of the maze (-1 to 1 range)</summary>
    private Vector2 tiltFactor;
    /// <summary>Physics simulator simulating the ball's movements in the maze</summary>
    private PhysicsSimulator physicsSimulator;
    /// <summary>Scene node of the current level</summary>
    private GameSceneNode scene;
    /// <summary>The ball rolling through the maze</summary>
    private Ball ball;
    /// <summary>Level currently being played</summary>
    private Maze level;
    /// <summary>Game mode the gameplay controller is currently resolving</summary>
    private GameCondition condition;

  }

} // namespace Nuclex.Balance.Gameplay
