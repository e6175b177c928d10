// Stand-in for the circle body of the FarseerXNAPhysics library, written from the game's call
// sites only. The circle is exact: the edge count the original uses to approximate it with a
// polygon is accepted and ignored.

namespace FarseerGames.FarseerXNAPhysics.Dynamics {

  /// <summary>Rigid body in the shape of a circle</summary>
  public class CircleRigidBody : RigidBody {

    /// <summary>Initializes a new circle body</summary>
    /// <param name="radius">Radius of the circle</param>
    /// <param name="edgeCount">Number of edges of the circle's outline (ignored)</param>
    /// <param name="mass">Mass of the body</param>
    public CircleRigidBody(float radius, int edgeCount, float mass) : base(mass) {
      this.radius = radius;
    }

    /// <summary>Radius of the circle</summary>
    internal float Radius {
      get { return this.radius; }
    }

    /// <summary>Half of the body's smallest size, used to limit the motion per sub-step</summary>
    internal override float Extent {
      get { return this.radius; }
    }

    /// <summary>Radius of the circle</summary>
    private float radius;

  }

} // namespace FarseerGames.FarseerXNAPhysics.Dynamics
