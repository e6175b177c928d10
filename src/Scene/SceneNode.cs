using System;

using Microsoft.Xna.Framework;

namespace Nuclex.Balance.Scene {

  /// <summary>Part in a game's scene graph</summary>
  public class SceneNode : IDisposable {

    /// <summary>Transforms the node in local space to parent node space</summary>
    public Matrix Transform;

    /// <summary>Initializes a new scene node</summary>
    public SceneNode() {
      this.childs = new SceneNodeCollection();
      this.Transform = Matrix.Identity;
    }

    /// <summary>Child nodes beneath the node</summary>
    public SceneNodeCollection Childs {
      get { return this.childs; }
    }

    /// <summary>Scene graph in which the scene node exists</summary>
    public SceneGraphComponent SceneGraph {
      get { return this.sceneGraph; }
      internal set {
        // The old graph is saved first so the override can unsubscribe from its services after the
        // field already points to the new graph.
        SceneGraphComponent originalSceneGraph = this.sceneGraph;
        this.sceneGraph = value;

        OnSceneGraphChanging(originalSceneGraph);
        // Children always follow their parent into the same scene graph; the collection assigns
        // them the new one.
        this.childs.Reparent(this.sceneGraph);
      }
    }

    /// <summary>Draws the scene node</summary>
    public virtual void Draw() { }

    /// <summary>Releases all resources used by the scene node</summary>
    public virtual void Dispose() { }

    /// <summary>Occluder that cast shadows produced by this scene node</summary>
    public virtual IOccluder Occluder {
      // Null means the node casts no shadow; occluding nodes override this.
      get { return null; }
    }

    /// <summary>Called when the scene graph in which this node is located changes</summary>
    /// <param name="oldSceneGraph">Old scene graph in which the node was located</param>
    protected virtual void OnSceneGraphChanging(SceneGraphComponent oldSceneGraph) { }

    /// <summary>Scene graph in which this scene node is located</summary>
    protected SceneGraphComponent sceneGraph;
    /// <summary>Child nodes that are located beneath this node</summary>
    private SceneNodeCollection childs;

  } // class SceneNode

} // namespace Nuclex.Balance.Scene
