using System;

using Nuclex.Balance.Effects;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Nuclex.Balance.Scene {

  /// <summary>Displayable part of a scene</summary>
  public abstract class VisualSceneNode : SceneNode {

    /// <summary>Immediately releases all unmanaged resources</summary>
    public override void Dispose() {
      // Leaves the scene graph, so no device or effect event reaches the node anymore, and
      // releases device resources at once, without waiting for the device to be disposed or reset.
      this.SceneGraph = null;
      doDestroyDeviceResources();
    }

    /// <summary>
    ///   Called when the scene graph in which this node is located changes
    /// </summary>
    /// <param name="oldSceneGraph">Old scene graph in which the node was located</param>
    protected override void OnSceneGraphChanging(SceneGraphComponent oldSceneGraph) {
      // By now this.sceneGraph already holds the new graph, while oldSceneGraph is the one being
      // left.
      base.OnSceneGraphChanging(oldSceneGraph);

      // Unregister from the graphics device being created or destroyed
      if(oldSceneGraph != null) {
        IGraphicsDeviceService oldGraphicsDeviceService = (IGraphicsDeviceService)oldSceneGraph.
          Game.Services.GetService(typeof(IGraphicsDeviceService));

        // Removing a newly made delegate works because delegate equality compares target and
        // method.
        oldGraphicsDeviceService.DeviceCreated -= new EventHandler(graphicsDeviceCreated);
        oldGraphicsDeviceService.DeviceDisposing -= new EventHandler(graphicsDeviceDisposing);
        oldGraphicsDeviceService.DeviceReset -= new EventHandler(graphicsDeviceReset);
        oldGraphicsDeviceService.DeviceResetting -= new EventHandler(graphicsDeviceResetting);

        // Unregister from notifications about effect updates
        IEffectManagerService oldEffectManagerService = (IEffectManagerService)oldSceneGraph.Game.
          Services.GetService(typeof(IEffectManagerService));

        oldEffectManagerService.EffectsChanged -= new EventHandler(effectsChanged);
      }

      // Subscribe to events about when to create or destroy our resources
      if(this.SceneGraph != null) {
        IGraphicsDeviceService newGraphicsDeviceService = (IGraphicsDeviceService)this.sceneGraph.
          Game.Services.GetService(typeof(IGraphicsDeviceService));

        newGraphicsDeviceService.DeviceCreated += new EventHandler(graphicsDeviceCreated);
        newGraphicsDeviceService.DeviceDisposing += new EventHandler(graphicsDeviceDisposing);
        newGraphicsDeviceService.DeviceReset += new EventHandler(graphicsDeviceReset);
        newGraphicsDeviceService.DeviceResetting += new EventHandler(graphicsDeviceResetting);

        // If the device already exists, no DeviceCreated event will follow, so resources are built
        // right away.
        if(newGraphicsDeviceService.GraphicsDevice != null) {
          doCreateDeviceResources();
        }

        // Subscribe to notifications about effect updates
        IEffectManagerService newEffectManagerService = (IEffectManagerService)this.sceneGraph.
          Game.Services.GetService(typeof(IEffectManagerService));

        newEffectManagerService.EffectsChanged += new EventHandler(effectsChanged);
        // Effects are applied at once as well, since EffectsChanged fires only on later reloads.
        doUpdateEffects();
      }
    }

    /// <summary>
    ///   Called when the graphics device's resources need to be constructed
    /// </summary>
    /// <param name="graphicsDevice">Graphics device the resources belong to</param>
    protected virtual void OnCreateDeviceResources(GraphicsDevice graphicsDevice) {}

    /// <summary>Called when the graphics device's resources need to be destroyed</summary>
    protected virtual void OnDestroyDeviceResources() { }

    /// <summary>Called when the effects of the scene have been (re-)loaded</summary>
    /// <param name="effectManager">Effect manager from which the effects can be retrieved</param>
    protected virtual void OnUpdateEffects(IEffectManagerService effectManager) { }

    /// <summary>Destroys the node's graphics device resources</summary>
    private void doDestroyDeviceResources() {
      // Guards against destroying twice, since both Resetting and Disposing may come before a
      // reset or create.
      if(this.resourceGraphicsDevice != null) {
        // Cleared before the callback so the node counts as having no resources even if the
        // callback throws.
        this.resourceGraphicsDevice = null;

        OnDestroyDeviceResources();
      }
    }

    /// <summary>Updates the effects used by the scene node</summary>
    private void doUpdateEffects() {
      IEffectManagerService effectManagerService = (IEffectManagerService)this.SceneGraph.
        Game.Services.GetService(typeof(IEffectManagerService));

      OnUpdateEffects(effectManagerService);
    }

    /// <summary>Constructs the resources needed by the scene node for rendering</summary>
    private void doCreateDeviceResources() {
      IGraphicsDeviceService graphicsDeviceService = (IGraphicsDeviceService)this.SceneGraph.
        Game.Services.GetService(typeof(IGraphicsDeviceService));

      GraphicsDevice graphicsDevice = graphicsDeviceService.GraphicsDevice;
      // Builds only when the device has changed; a second Created or Reset for the same device
      // does nothing.
      if(!Object.ReferenceEquals(this.resourceGraphicsDevice, graphicsDevice)) {
        // Resources tied to a different device are released before new ones are made for this one.
        doDestroyDeviceResources();

        this.resourceGraphicsDevice = graphicsDevice;
        if(graphicsDevice != null) {
          OnCreateDeviceResources(graphicsDevice);
        }
      }
    }

    private void graphicsDeviceCreated(object sender, EventArgs e) {
      doCreateDeviceResources();
    }

    private void graphicsDeviceResetting(object sender, EventArgs e) {
      doDestroyDeviceResources();
    }

    private void graphicsDeviceReset(object sender, EventArgs e) {
      doCreateDeviceResources();
    }

    private void graphicsDeviceDisposing(object sender, EventArgs e) {
      doDestroyDeviceResources();
    }

    private void effectsChanged(object sender, EventArgs e) {
      doUpdateEffects();
    }

    /// <summary>Graphics device the node's resources currently belong to</summary>
    private GraphicsDevice resourceGraphicsDevice;

  } // class VisualSceneNode

} // namespace Nuclex.Balance.Scene
