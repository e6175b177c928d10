using System.Collections.ObjectModel;

namespace Nuclex.Balance.Scene {

  /// <summary>Collection of scene nodes</summary>
  public class SceneNodeCollection : Collection<SceneNode> {

    /// <summary>Scene graph owning this collection</summary>
    internal SceneGraphComponent SceneGraph {
      get { return this.sceneGraph; }
      set { this.sceneGraph = value; }
    }

    /// <summary>Assigns the collection and all its nodes to a scene graph</summary>
    /// <param name="sceneGraph">Scene graph that will own the nodes</param>
    internal void Reparent(SceneGraphComponent sceneGraph) {
      // Nodes are detached to null first so any hook on the old graph sees a removal before the
      // new assignment.
      this.sceneGraph = sceneGraph;

      for(int index = 0; index < this.Count; ++index) {
        SceneNode child = this[index];

        if(child.SceneGraph != null) {
          child.SceneGraph = null;
        }

        child.SceneGraph = this.sceneGraph;
      }
    }

    /// <summary>Removes all scene nodes from the collection</summary>
    protected override void ClearItems() {
      // Nodes are detached before the list is emptied, while they can still be reached by index.
      for(int index = 0; index < this.Count; ++index) {
        this[index].SceneGraph = null;
      }

      base.ClearItems();
    }

    /// <summary>Inserts a node in the collection</summary>
    /// <param name="index">Index at which to insert the node</param>
    /// <param name="item">Scene node to insert into the collection</param>
    protected override void InsertItem(int index, SceneNode item) {
      // The item is in the list before it is assigned to the graph, so a handler looking at the
      // collection already sees it.
      base.InsertItem(index, item);
      this.parent(item);
    }

    /// <summary>Removes a scene node from the collection</summary>
    /// <param name="index">Index of the scene node to be removed</param>
    protected override void RemoveItem(int index) {
      SceneNode removedNode = this[index];
      removedNode.SceneGraph = null;

      base.RemoveItem(index);
    }

    /// <summary>Replaces a scene node with another</summary>
    /// <param name="index">Index of the scene node to be replaced</param>
    /// <param name="item">New scene node to replace the old one</param>
    protected override void SetItem(int index, SceneNode item) {
      // The replaced node is detached before the new one is attached.
      this[index].SceneGraph = null;
      base.SetItem(index, item);
      this.parent(item);
    }

    /// <summary>Sets a node's owning scene graph to the scene graph</summary>
    /// <param name="item">Scene node whose parent will be set</param>
    private void parent(SceneNode item) {

      // Clearing first forces a detach from any previous graph even when the new graph is the same
      // one.
      if(item.SceneGraph != null) {
        item.SceneGraph = null;
      }

      item.SceneGraph = this.sceneGraph;
    }

    /// <summary>Nodes of the scene's graph owning this collection of nodes</summary>
    private SceneGraphComponent sceneGraph;

  }

} // namespace Nuclex.Balance.Scene
