// Stand-in for the rectangle body of the FarseerXNAPhysics library, written from the game's call
// sites only. The rectangle is positioned by its center and always treated as axis aligned:
// its orientation is kept but does not turn it in collisions.

using System;

namespace FarseerGames.FarseerXNAPhysics.Dynamics {

  /// <summary>Rigid body in the shape of an axis aligned rectangle</summary>
  public class RectangleRigidBody : RigidBody {

    /// <summary>Initializes a new rectangle body</summary>
    /// <param name="width">Width of the rectangle</param>
    /// <param name="height">Height of the rectangle</param>
    /// <param name="mass">Mass of the body</param>
    public RectangleRigidBody(float width, float height, float mass) : base(mass) {
      this.width = width;
      this.height = height;
    }

    /// <summary>Width of the rectangle</summary>
    internal float Width {
      get { return this.width; }
    }

    /// <summary>Height of the rectangle</summary>
    internal float Height {
      get { return this.height; }
    }

    /// <summary>Half of the body's smallest size, used to limit the motion per sub-step</summary>
    internal override float Extent {
      get { return Math.Min(this.width, this.height) / 2.0f; }
    }

    /// <summary>Width of the rectangle</summary>
    private float width;
    /// <summary>Height of the rectangle</summary>
    private float height;

  }

} // namespace FarseerGames.FarseerXNAPhysics.Dynamics
