// Stand-in for the physics simulator of the FarseerXNAPhysics library, written from the game's
// call sites only. It moves the bodies by the forces applied to them and keeps circles out of
// static axis aligned rectangles, sliding them along the walls with some friction. It does not
// collide moving bodies with each other, rotate shapes, bounce bodies off walls or support
// joints; static bodies never move.

using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;

using FarseerGames.FarseerXNAPhysics.Dynamics;

namespace FarseerGames.FarseerXNAPhysics {

  /// <summary>Moves rigid bodies and keeps circles out of static rectangles</summary>
  public class PhysicsSimulator {

    /// <summary>Initializes a new, empty physics simulator</summary>
    public PhysicsSimulator() {
      this.bodies = new List<RigidBody>();
    }

    /// <summary>How deep a circle may sink into a wall before it is pushed out</summary>
    public float AllowedPenetration {
      get { return this.allowedPenetration; }
      set { this.allowedPenetration = value; }
    }

    /// <summary>Adds a body to the simulation</summary>
    /// <param name="body">Body that will be simulated</param>
    public void Add(RigidBody body) {
      this.bodies.Add(body);
    }

    /// <summary>Advances the simulation</summary>
    /// <param name="dt">Time to advance by, in seconds</param>
    /// <remarks>
    ///   The collected forces change the velocities once for the whole step. The motion is then
    ///   split into sub-steps short enough that no body moves more than half its extent
    ///   (the radius for a circle) in one, and contacts are resolved after each sub-step, so a
    ///   fast ball cannot pass through a thin wall.
    /// </remarks>
    public void Update(float dt) {
      foreach(RigidBody body in this.bodies) {
        if(!body.IsStatic && (body.Mass > 0.0f) && (dt > 0.0f)) {
          body.LinearVelocity = body.LinearVelocity + body.Force * (dt / body.Mass);
        }
        body.ClearForce();
      }
      if(dt <= 0.0f) {
        return;
      }

      int subStepCount = countSubSteps(dt);
      float subStep = dt / subStepCount;
      for(int step = 0; step < subStepCount; ++step) {
        foreach(RigidBody body in this.bodies) {
          if(!body.IsStatic) {
            body.Position = body.Position + body.LinearVelocity * subStep;
            body.Orientation = body.Orientation + body.AngularVelocity * subStep;
          }
        }

        // Walls faced head-on are handled first, so a ball sliding along a wall made of several
        // blocks isn't knocked off it by the corner of the next block.
        resolveContacts(false);
        resolveContacts(true);
      }
    }

    /// <summary>Determines how many sub-steps the motion of a step is split into</summary>
    /// <param name="dt">Time the step advances by, in seconds</param>
    /// <returns>The number of sub-steps, at least 1</returns>
    private int countSubSteps(float dt) {
      int count = 1;
      foreach(RigidBody body in this.bodies) {
        float maximumMotion = body.Extent / 2.0f;
        if(!body.IsStatic && (maximumMotion > 0.0f)) {
          Vector2 velocity = body.LinearVelocity;
          float motion = (float)Math.Sqrt(velocity.X * velocity.X + velocity.Y * velocity.Y) * dt;
          int needed = (int)Math.Ceiling(motion / maximumMotion);
          if(needed > count) {
            count = needed;
          }
        }
      }
      return Math.Min(count, MaximumSubSteps);
    }

    /// <summary>Pushes every moving circle out of every static rectangle it overlaps</summary>
    /// <param name="includeCorners">Whether contacts with rectangle corners are resolved</param>
    private void resolveContacts(bool includeCorners) {
      foreach(RigidBody body in this.bodies) {
        CircleRigidBody circle = body as CircleRigidBody;
        if((circle != null) && !circle.IsStatic) {
          foreach(RigidBody other in this.bodies) {
            RectangleRigidBody wall = other as RectangleRigidBody;
            if((wall != null) && wall.IsStatic) {
              separate(circle, wall, includeCorners);
            }
          }
        }
      }
    }

    /// <summary>Pushes a circle out of a static rectangle if they overlap</summary>
    /// <param name="circle">Moving circle</param>
    /// <param name="wall">Static rectangle the circle is kept out of</param>
    /// <param name="includeCorners">Whether a contact with a corner is resolved</param>
    private void separate(CircleRigidBody circle, RectangleRigidBody wall, bool includeCorners) {
      float radius = circle.Radius;
      float halfWidth = wall.Width / 2.0f;
      float halfHeight = wall.Height / 2.0f;

      // Circle center relative to the rectangle's center
      float offsetX = circle.Position.X - wall.Position.X;
      float offsetY = circle.Position.Y - wall.Position.Y;
      if((Math.Abs(offsetX) >= halfWidth + radius) || (Math.Abs(offsetY) >= halfHeight + radius)) {
        return;
      }

      // Contact normal (pointing from the wall to the circle) and penetration depth
      float normalX, normalY, depth;
      bool outsideX = Math.Abs(offsetX) > halfWidth;
      bool outsideY = Math.Abs(offsetY) > halfHeight;
      if(!outsideX && !outsideY) {

        // The center is inside the rectangle: leave through the nearest side
        float gapX = halfWidth - Math.Abs(offsetX);
        float gapY = halfHeight - Math.Abs(offsetY);
        if(gapX < gapY) {
          normalX = (offsetX < 0.0f) ? -1.0f : 1.0f;
          normalY = 0.0f;
          depth = gapX + radius;
        } else {
          normalX = 0.0f;
          normalY = (offsetY < 0.0f) ? -1.0f : 1.0f;
          depth = gapY + radius;
        }

      } else {
        if(outsideX && outsideY && !includeCorners) {
          return;
        }

        // The closest point on the rectangle is on its outline, away from the center
        float closestX = Math.Max(-halfWidth, Math.Min(halfWidth, offsetX));
        float closestY = Math.Max(-halfHeight, Math.Min(halfHeight, offsetY));
        float awayX = offsetX - closestX;
        float awayY = offsetY - closestY;
        float distance = (float)Math.Sqrt(awayX * awayX + awayY * awayY);
        if(distance >= radius) {
          return;
        }

        normalX = awayX / distance;
        normalY = awayY / distance;
        depth = radius - distance;
      }

      if(depth <= this.allowedPenetration) {
        return;
      }

      float push = depth - this.allowedPenetration;
      circle.Position = circle.Position + new Vector2(normalX * push, normalY * push);

      // Remove the velocity into the wall and slow the sliding in proportion to the speed
      // removed. The pair's friction is the geometric mean of the two coefficients.
      Vector2 velocity = circle.LinearVelocity;
      float normalSpeed = velocity.X * normalX + velocity.Y * normalY;
      if(normalSpeed < 0.0f) {
        float slideX = velocity.X - normalX * normalSpeed;
        float slideY = velocity.Y - normalY * normalSpeed;
        float slideSpeed = (float)Math.Sqrt(slideX * slideX + slideY * slideY);

        float friction = (float)Math.Sqrt(
          Math.Max(0.0f, circle.FrictionCoefficient * wall.FrictionCoefficient)
        );
        float scale = 0.0f;
        if(slideSpeed > 0.0f) {
          scale = Math.Max(0.0f, slideSpeed + friction * normalSpeed) / slideSpeed;
        }
        circle.LinearVelocity = new Vector2(slideX * scale, slideY * scale);
      }
    }

    /// <summary>Most sub-steps a single update is split into</summary>
    private const int MaximumSubSteps = 64;

    /// <summary>All bodies in the simulation</summary>
    private List<RigidBody> bodies;
    /// <summary>How deep a circle may sink into a wall before it is pushed out</summary>
    private float allowedPenetration;

  }

} // namespace FarseerGames.FarseerXNAPhysics
