// Stand-in for the XNA Framework 1.0: the Game class with its service container, component
// collection and game time. The game steps at a fixed 1/60 s, either driven by Tick() or by the
// real-time loop in Run(); there is no variable time step and no frame skipping logic beyond
// dropping a large backlog.

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework {

  /// <summary>Base class for games: owns the window, the services and the components</summary>
  public class Game : IDisposable {

    /// <summary>Initializes a new game with its window, services and components</summary>
    public Game() {
      this.services = new GameServiceContainer();
      this.components = new GameComponentCollection();
      this.window = new GameWindow();
    }

    /// <summary>Services the game and its components offer each other</summary>
    public GameServiceContainer Services {
      get { return this.services; }
    }

    /// <summary>Components that are initialized, updated and drawn with the game</summary>
    public GameComponentCollection Components {
      get { return this.components; }
    }

    /// <summary>Window the game is displayed in</summary>
    public GameWindow Window {
      get { return this.window; }
    }

    /// <summary>Sets whether the mouse cursor is shown while it is over the game window</summary>
    public bool IsMouseVisible {
      set { this.window.MouseVisible = value; }
    }

    /// <summary>
    ///   Starts the game if needed, shows the window and runs one step per 1/60 s of real time
    ///   until Exit() is called or the window is closed; then shuts the game down
    /// </summary>
    public void Run() {
      startUp();

      Stopwatch clock = Stopwatch.StartNew();
      long stepsDone = 0;
      while(!this.exitRequested && !this.window.IsClosed) {
        long stepsDue = clock.Elapsed.Ticks / StepTicks;
        if(stepsDone < stepsDue) {
          // A backlog that cannot be caught up with any more is dropped instead of being run
          // back to back.
          if(stepsDue - stepsDone > MaximumBacklog) {
            stepsDone = stepsDue - 1;
          }
          Tick();
          ++stepsDone;
        } else {
          Application.DoEvents();
          Thread.Sleep(1);
        }
      }

      shutDown();
    }

    /// <summary>
    ///   Starts the game if needed, processes the window's pending events and runs one step of
    ///   1/60 s: Update, then Draw
    /// </summary>
    public void Tick() {
      startUp();
      Application.DoEvents();

      GameTime gameTime = new GameTime(TimeSpan.FromTicks(StepTicks));
      Update(gameTime);
      Draw(gameTime);
    }

    /// <summary>Asks the game to end; Run() returns after the current step</summary>
    public void Exit() {
      this.exitRequested = true;
    }

    /// <summary>Shuts the game down if it is running and disposes the window</summary>
    public void Dispose() {
      shutDown();
      this.stopped = true;
      this.window.Dispose();
    }

    /// <summary>Initializes all components in the order added, then loads the content</summary>
    protected virtual void Initialize() {
      foreach(GameComponent component in this.components.ToArray()) {
        component.Initialize();
      }
      LoadGraphicsContent(true);
    }

    /// <summary>Updates all components in the order added</summary>
    /// <param name="gameTime">Time that has passed in the game</param>
    protected virtual void Update(GameTime gameTime) {
      foreach(GameComponent component in this.components.ToArray()) {
        component.Update(gameTime);
      }
    }

    /// <summary>Draws all drawable components by ascending DrawOrder (ties in add order)</summary>
    /// <param name="gameTime">Time that has passed in the game</param>
    protected virtual void Draw(GameTime gameTime) {
      // OrderBy is a stable sort, unlike List.Sort.
      IEnumerable<DrawableGameComponent> drawables = this.components.ToArray()
        .OfType<DrawableGameComponent>()
        .OrderBy(drawable => drawable.DrawOrder);
      foreach(DrawableGameComponent drawable in drawables) {
        drawable.Draw(gameTime);
      }
    }

    /// <summary>Loads graphics content; called with true once the components are initialized</summary>
    /// <param name="loadAllContent">
    ///   True to load all content, false to load only the content lost in a device reset
    /// </param>
    protected virtual void LoadGraphicsContent(bool loadAllContent) { }

    /// <summary>Unloads graphics content; called with true when the game shuts down</summary>
    /// <param name="unloadAllContent">
    ///   True to unload all content, false to unload only the content lost in a device reset
    /// </param>
    protected virtual void UnloadGraphicsContent(bool unloadAllContent) { }

    /// <summary>Shows the window, creates the device and initializes the game, once</summary>
    private void startUp() {
      if(this.stopped) {
        throw new InvalidOperationException("The game has already been shut down");
      }
      if(this.started) {
        return;
      }

      this.deviceManager = this.services.GetService(
        typeof(IGraphicsDeviceService)
      ) as GraphicsDeviceManager;
      if(this.deviceManager == null) {
        throw new InvalidOperationException(
          "The game has no GraphicsDeviceManager; create one in the game's constructor"
        );
      }
      this.started = true;

      this.window.Show();
      this.deviceManager.CreateDevice();

      Initialize();
    }

    /// <summary>Unloads the content, destroys the device and closes the window, once</summary>
    private void shutDown() {
      if(!this.started || this.stopped) {
        return;
      }
      this.stopped = true;

      UnloadGraphicsContent(true);
      this.deviceManager.DestroyDevice();

      if(!this.window.IsDisposed) {
        this.window.Close();
      }
    }

    /// <summary>Length of one game step (1/60 s) in ticks</summary>
    private const long StepTicks = TimeSpan.TicksPerSecond / 60;
    /// <summary>Number of overdue steps beyond which Run() stops trying to catch up</summary>
    private const long MaximumBacklog = 30;

    /// <summary>Services the game and its components offer each other</summary>
    private GameServiceContainer services;
    /// <summary>Components of the game</summary>
    private GameComponentCollection components;
    /// <summary>Window the game is displayed in</summary>
    private GameWindow window;
    /// <summary>Device manager found in the services at startup</summary>
    private GraphicsDeviceManager deviceManager;
    /// <summary>Whether the game has been started (device created, initialized)</summary>
    private bool started;
    /// <summary>Whether the game has been shut down or disposed</summary>
    private bool stopped;
    /// <summary>Whether Exit() has been called</summary>
    private bool exitRequested;

  }

  /// <summary>Time information passed to Update and Draw</summary>
  public class GameTime {

    /// <summary>Initializes a new game time</summary>
    /// <param name="elapsedGameTime">Game time that passed since the last step</param>
    internal GameTime(TimeSpan elapsedGameTime) {
      this.elapsedGameTime = elapsedGameTime;
    }

    /// <summary>Game time that passed since the last step</summary>
    public TimeSpan ElapsedGameTime {
      get { return this.elapsedGameTime; }
    }

    /// <summary>Game time that passed since the last step</summary>
    private TimeSpan elapsedGameTime;

  }

  /// <summary>Holds the services of a game, one per service type</summary>
  public class GameServiceContainer : IServiceProvider {

    /// <summary>Initializes a new, empty service container</summary>
    internal GameServiceContainer() {
      this.services = new Dictionary<Type, object>();
    }

    /// <summary>Registers a service</summary>
    /// <param name="type">Type under which the service is registered</param>
    /// <param name="provider">Object providing the service</param>
    public void AddService(Type type, object provider) {
      if(this.services.ContainsKey(type)) {
        throw new ArgumentException(
          "A service of type " + type.FullName + " is already registered", "type"
        );
      }
      this.services.Add(type, provider);
    }

    /// <summary>Looks up a service</summary>
    /// <param name="type">Type under which the service was registered</param>
    /// <returns>The object providing the service, or null if there is none</returns>
    public object GetService(Type type) {
      object provider;
      this.services.TryGetValue(type, out provider);
      return provider;
    }

    /// <summary>Registered services by type</summary>
    private Dictionary<Type, object> services;

  }

  /// <summary>Components of a game, in the order they were added</summary>
  public class GameComponentCollection {

    /// <summary>Initializes a new, empty component collection</summary>
    internal GameComponentCollection() {
      this.components = new List<GameComponent>();
    }

    /// <summary>Adds a component to the game</summary>
    /// <param name="component">Component that will be added</param>
    public void Add(GameComponent component) {
      if(component == null) {
        throw new ArgumentNullException("component");
      }
      this.components.Add(component);
    }

    /// <summary>Copies the components into an array, in the order they were added</summary>
    /// <returns>An array holding all components</returns>
    internal GameComponent[] ToArray() {
      return this.components.ToArray();
    }

    /// <summary>The components in the order they were added</summary>
    private List<GameComponent> components;

  }

} // namespace Microsoft.Xna.Framework
