using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Nuclex.Balance.Effects {

  /// <summary>Implements a manager that handles loading and unloading of pixel shaders</summary>
  public class EffectManagerComponent : GameComponent, IEffectManagerService {
    public event EventHandler EffectsChanged;

    /// <summary>Initializes a new shader manager component</summary>
    /// <param name="game">
    ///   The game with which the component instance is to be registered
    /// </param>
    public EffectManagerComponent(Game game) : base(game) {
      game.Services.AddService(typeof(IEffectManagerService), this);
      this.effects = new Dictionary<string, Effect>();
    }

    public Effect GetEffect(string name) {
      // An unknown name throws, so callers should check ContainsEffect first.
      return this.effects[name];
    }

    public bool ContainsEffect(string name) {
      return this.effects.ContainsKey(name);
    }

    public override void Initialize() {
      base.Initialize();

      IGraphicsDeviceService graphicsDeviceService = (IGraphicsDeviceService)
        base.Game.Services.GetService(typeof(IGraphicsDeviceService));

      graphicsDeviceService.DeviceCreated += this.graphicsDeviceCreated;
      graphicsDeviceService.DeviceDisposing += this.graphicsDeviceDisposing;
      graphicsDeviceService.DeviceResetting += this.graphicsDeviceResetting;
      graphicsDeviceService.DeviceReset += this.graphicsDeviceReset;

      GraphicsDevice graphicsDevice = graphicsDeviceService.GraphicsDevice;

      // If we don't check for a null graphics device here, graphics-based componenents
      // that need the manager's services will break.
      if(graphicsDevice != null) {
        // Effects are content-managed, so creation only notifies listeners.
        this.createAllEffects();
      }
    }

    /// <summary>Adds an effect to the list of loaded effects</summary>
    /// <param name="assetName">Name the shader asset will be assumed to have</param>
    public void AddEffect(string assetName) {
      IContentManagerService contentManagerService = (IContentManagerService)base.Game.Services.GetService(typeof(IContentManagerService));

      Effect effect = contentManagerService.ContentManager.Load<Effect>(assetName);
      prepareEffect(effect);

      // The full reload after the device is re-created adds the same names again, so the
      // released effect stored under a name is replaced.
      this.effects[assetName] = effect;
    }

    /// <summary>Called when the effect are created and reset</summary>
    protected virtual void OnEffectsChanged() {
      if(this.EffectsChanged != null) {
        this.EffectsChanged(this, EventArgs.Empty);
      }
    }

    /// <summary>Creates all effect objects or restores their state</summary>
    private void createAllEffects() {
      OnEffectsChanged();
    }
    
    /// <summary>Disposes all unmanaged effect resources</summary>
    private void destroyAllEffects() { }

    /// <summary>Loads all missing textures any inserts their managed references</summary>
    private void prepareEffect(Effect effect) {
      IContentManagerService contentManagerService = (IContentManagerService)
        base.Game.Services.GetService(typeof(IContentManagerService));

      // Every texture parameter must carry a ResourceName annotation naming the texture asset to
      // load.
      foreach(EffectParameter parameter in effect.Parameters) {
        if(parameter.ParameterType == EffectParameterType.Texture) {
          parameter.SetValue(
            contentManagerService.ContentManager.Load<Texture2D>(
              parameter.Annotations["ResourceName"].GetValueString()
            )
          );
        }
      }
    }

    /// <summary>Called by the graphics device when the device is created</summary>
    /// <param name="sender">The graphics device that was created</param>
    /// <param name="e">Event arguments (unused)</param>
    private void graphicsDeviceCreated(object sender, EventArgs e) {
      createAllEffects();
    }

    /// <summary>Called by the graphics device when the device is reset</summary>
    /// <param name="sender">The graphics device that has been reset</param>
    /// <param name="e">Event arguments (unused)</param>
    private void graphicsDeviceResetting(object sender, EventArgs e) {
      // Nothing is released, and listeners are told again after the reset.
      destroyAllEffects();
    }

    /// <summary>Called by the graphics device when the device has been reset</summary>
    /// <param name="sender">The graphics device that has been reset</param>
    /// <param name="e">Event arguments (unused)</param>
    private void graphicsDeviceReset(object sender, EventArgs e) {
      createAllEffects();
    }

    /// <summary>Called by the graphics device when disposing the device</summary>
    /// <param name="sender">The graphics device that will be disposed</param>
    /// <param name="e">Event arguments (unused)</param>
    private void graphicsDeviceDisposing(object sender, EventArgs e) {
      destroyAllEffects();
    }

    /// <summary>List of all loaded effects</summary>
    private Dictionary<string, Effect> effects;

  } // class EffectManagerComponent

} // namespace Nuclex.Balance.Effects
