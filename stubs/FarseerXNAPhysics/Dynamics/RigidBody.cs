// Stand-in for the rigid body of the FarseerXNAPhysics library, written from the game's call
// sites only. A body is a mass with a position, an orientation and their velocities; forces
// applied to it are collected until the next PhysicsSimulator.Update. The shape comes from the
// derived classes and collisions are handled by PhysicsSimulator. There is no torque, inertia,
// restitution or collision filtering.

using Microsoft.Xna.Framework;

namespace FarseerGames.FarseerXNAPhysics.Dynamics {

  /// <summary>Body with a mass and velocities that is moved by the physics simulator</summary>
  public abstract class RigidBody {

    /// <summary>Initializes a new rigid body</summary>
    /// <param name="mass">Mass of the body</param>
    protected RigidBody(float mass) {
      this.mass = mass;
    }

    /// <summary>Position of the body's center</summary>
    public Vector2 Position {
      get { return this.position; }
      set { this.position = value; }
    }

    /// <summary>Speed and direction the body moves in, in units per second</summary>
    public Vector2 LinearVelocity {
      get { return this.linearVelocity; }
      set { this.linearVelocity = value; }
    }

    /// <summary>Rotation of the body in radians</summary>
    public float Orientation {
      get { return this.orientation; }
      set { this.orientation = value; }
    }

    /// <summary>Rotation speed of the body in radians per second</summary>
    public float AngularVelocity {
      get { return this.angularVelocity; }
      set { this.angularVelocity = value; }
    }

    /// <summary>Mass of the body; forces are divided by it</summary>
    public float Mass {
      get { return this.mass; }
      set { this.mass = value; }
    }

    /// <summary>How strongly the body resists sliding along another body</summary>
    public float FrictionCoefficient {
      get { return this.frictionCoefficient; }
      set { this.frictionCoefficient = value; }
    }

    /// <summary>Whether the body stays in place and only acts as an obstacle</summary>
    public bool IsStatic {
      get { return this.isStatic; }
      set { this.isStatic = value; }
    }

    /// <summary>Applies a force to the body's center until the next simulation step</summary>
    /// <param name="force">Force that will be applied</param>
    public void ApplyForce(Vector2 force) {
      this.force = this.force + force;
    }

    /// <summary>Sum of the forces applied since the last simulation step</summary>
    internal Vector2 Force {
      get { return this.force; }
    }

    /// <summary>Forgets the forces applied so far</summary>
    internal void ClearForce() {
      this.force = new Vector2(0.0f, 0.0f);
    }

    /// <summary>Half of the body's smallest size, used to limit the motion per sub-step</summary>
    internal abstract float Extent { get; }

    /// <summary>Position of the body's center</summary>
    private Vector2 position;
    /// <summary>Speed and direction the body moves in</summary>
    private Vector2 linearVelocity;
    /// <summary>Rotation of the body in radians</summary>
    private float orientation;
    /// <summary>Rotation speed of the body in radians per second</summary>
    private float angularVelocity;
    /// <summary>Mass of the body</summary>
    private float mass;
    /// <summary>How strongly the body resists sliding along another body</summary>
    private float frictionCoefficient;
    /// <summary>Whether the body stays in place</summary>
    private bool isStatic;
    /// <summary>Forces applied since the last simulation step</summary>
    private Vector2 force;

  }

} // namespace FarseerGames.FarseerXNAPhysics.Dynamics
