using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Nuclex.Balance.Effects;

namespace Nuclex.Balance.Scene {

  /// <summary>1st visitor for the scene graph, generates the shadow volumes</summary>
  public class SceneGraphComponent : DrawableGameComponent, ISceneGraphService {

    /// <summary>Struct used to store occluder node info during recursive drawing</summary>
    private struct OccluderInfo {
      /// <summary>World transform of the occluder mesh</summary>
      public Matrix Transform;
      /// <summary>Occluder data as found at that node</summary>
      public IOccluder Occluder;

      /// <summary>Initializes a new occluder info structure</summary>
      /// <param name="transform">Transform matrix of the occluder</param>
      /// <param name="occluder">Occluder itself</param>
      public OccluderInfo(Matrix transform, IOccluder occluder) {
        this.Transform = transform;
        this.Occluder = occluder;
      }

    }

    /// <summary>Number of vertices in a shadow volume vertex buffer</summary>
    private const int ShadowVolumeVertexBatchSize = 4096;

    /// <summary>Initializes a new scene graph component</summary>
    /// <param name="game">Game the component belongs to</param>
    public SceneGraphComponent(Game game) : base(game) {
      // Registering in the constructor rather than in Initialize lets other components find this
      // service while the game is still being assembled.
      game.Services.AddService(typeof(ISceneGraphService), this);

      this.rootSceneNode = new SceneNode();
      this.rootSceneNode.SceneGraph = this;

      this.world = Matrix.Identity;
      // The camera sits above and behind the origin and looks slightly down towards a point just
      // in front of it, with Y as up.
      this.view = Matrix.CreateLookAt(
        new Vector3(0.0f, 8.0f, 8.0f), new Vector3(0.0f, 1.0f, 2.0f), Vector3.UnitY
      );
      // A 45 degree field of view with a fixed 4:3 aspect, so wider back buffers are stretched
      // unless Projection is replaced.
      this.projection = Matrix.CreatePerspectiveFieldOfView(
        MathHelper.PiOver4, 4.0f / 3.0f, 0.01f, 1000.0f
      );
      // The light vector points towards the sun, not away from it; anyone who assigns SunDirection
      // must keep it normalized.
      this.sunDirection = Vector3.Normalize(new Vector3(0.5f, 1.0f, 0.5f));
    }

    /// <summary>Returns the GameComponent's game instance</summary>
    public new Game Game {
      get { return base.Game; }
    }

    /// <summary>Active root scene node</summary>
    public SceneNode Root {
      get { return this.rootSceneNode; }
    }

    /// <summary>Receives the active projection matrix</summary>
    public Matrix Projection {
      get { return this.projection; }
      set { this.projection = value; }
    }

    /// <summary>Receives the active camera matrix</summary>
    public Matrix View {
      get { return this.view; }
      set { this.view = value; }
    }

    /// <summary>Receives the active world matrix</summary>
    public Matrix World {
      get { return this.world; }
      set { this.world = value; }
    }

    /// <summary>Normalized vector pointing towards the light source</summary>
    public Vector3 SunDirection {
      get { return this.sunDirection; }
      set { this.sunDirection = value; }
    }

    /// <summary>Prepares an effect parameter based on its semantic</summary>
    /// <param name="effect">Effect that will be prepared</param>
    /// <remarks>
    ///   This method will set the effect's semantic parameters to their
    ///   appropriate values before the effect is used. This is most often
    ///   helpful when we're loading the effect from an external dependency
    ///   or using a shared effect. It saves us from setting the effect's
    ///   parameters by the actual effect code.
    /// </remarks>
    public void PrepareEffect(Effect effect) {
      // XNA uses row vectors, so world comes first and projection last; reordering the product
      // would move every vertex wrongly.
      Matrix worldViewProjection = this.world * this.view * this.projection;
      foreach(EffectParameter parameter in effect.Parameters) {
        switch(parameter.Semantic) {
          case "WORLDVIEWPROJECTION": {
            parameter.SetValue(worldViewProjection);
            break;
          }
          case "INVERSEWORLDVIEWPROJECTION": {
            // Matrix.Invert is only evaluated for effects that declare the semantic, which avoids
            // two inversions per call for effects that do not need them.
            parameter.SetValue(Matrix.Invert(worldViewProjection));
            break;
          }
          case "WORLD": {
            parameter.SetValue(this.world);
            break;
          }
          case "INVERSEWORLD": {
            parameter.SetValue(Matrix.Invert(this.world));
            break;
          }
          case "EYE": {
            // The camera position is the translation of the inverted view matrix.
            parameter.SetValue(Matrix.Invert(this.view).Translation);
            break;
          }
          case "LIGHTVEC0": {
            parameter.SetValue(this.sunDirection);
            break;
          }
        } // switch
      } // foreach parameter
    }

    /// <summary>Initializes the scene graph component</summary>
    public override void Initialize() {
      // The setting is copied here because createShadowVertexBuffer may clear this copy on devices
      // without two-sided stencil, while the stored setting itself is left alone.
      this.enableShadows = Balance.Default.EnableShadows;
      IGraphicsDeviceService graphicsDeviceService = (IGraphicsDeviceService)Game.Services.GetService(
        typeof(IGraphicsDeviceService)
      );

      graphicsDeviceService.DeviceCreated += new EventHandler(graphicsDeviceCreated);
      graphicsDeviceService.DeviceDisposing += new EventHandler(graphicsDeviceDisposing);
      graphicsDeviceService.DeviceResetting += new EventHandler(graphicsDeviceResetting);
      graphicsDeviceService.DeviceReset += new EventHandler(graphicsDeviceReset);

      GraphicsDevice graphicsDevice = graphicsDeviceService.GraphicsDevice;
      // If the device already exists, the DeviceCreated event has fired before the subscription
      // above, so the buffers must be built here.
      if(graphicsDevice != null) {
        createShadowVertexBuffer();
      }
    }

    /// <summary>Performs drawing of the visible scene</summary>
    /// <param name="gameTime">Timing information for the current frame</param>
    public override void Draw(GameTime gameTime) {
      base.Draw(gameTime);

      List<OccluderInfo> occluders = new List<OccluderInfo>();
      Stack<Matrix> matrixStack = new Stack<Matrix>();
      matrixStack.Push(this.world);

      // recursiveDraw leaves this.world at the last node's transform, so the caller's matrix is
      // kept aside and restored even when drawing throws.
      Matrix savedWorld = this.world;
      try {
        recursiveDraw(occluders, matrixStack, this.rootSceneNode);

        // Both flags are checked so that switching the setting off takes effect right away, while
        // hardware without two-sided stencil stays off; with no occluders there is nothing to
        // shadow.
        if(Balance.Default.EnableShadows && this.enableShadows && (occluders.Count > 0)) {
          this.world = savedWorld;

          // The order matters: the floor must be in the depth buffer before the volumes are
          // stenciled, and the darkening quad reads that stencil last.
          drawFloorPlane();
          drawShadowVolumes(occluders);
          drawShadows(occluders);
        }
      }
      finally {
        this.world = savedWorld;
      }
    }

    /// <summary>Draws a floor plane</summary>
    private void drawFloorPlane() {
      Effect floorPlaneEffect = (
        (IEffectManagerService)Game.Services.GetService(
          typeof(IEffectManagerService)
        )
      ).GetEffect("Resources/Effects/FloorPlane");
      PrepareEffect(floorPlaneEffect);

      GraphicsDevice device = (
        (IGraphicsDeviceService)Game.Services.GetService(
          typeof(IGraphicsDeviceService)
        )
      ).GraphicsDevice;

      // The first six vertices of the static buffer are the floor, so drawing two triangles from
      // offset 0 never touches the quad stored after them.
      device.Vertices[0].SetSource(
        this.staticSceneryVertexBuffer, 0, VertexPositionColor.SizeInBytes
      );
      device.VertexDeclaration = this.vertexPositionColorDeclaration;
      // The floor is seen from above and below, so culling is disabled; this state stays set for
      // whatever is drawn next.
      device.RenderState.CullMode = CullMode.None;

      floorPlaneEffect.Begin();
      foreach(EffectPass pass in floorPlaneEffect.CurrentTechnique.Passes) {
        pass.Begin();
        device.DrawPrimitives(PrimitiveType.TriangleList, 0, 2);
        pass.End();
      }
      floorPlaneEffect.End();
    }

    /// <summary>Performs the scene drawing</summary>
    /// <param name="occluders">Receives nodes with occluder data"</param>
    /// <param name="matrixStack">Receives the transform matrix statck item"</param>
    /// <param name="node">Node for which to draw the scene"</param>
    private void recursiveDraw(
      List<OccluderInfo> occluders, Stack<Matrix> matrixStack, SceneNode node
    ) {

      // Draw the node itself, man
      Matrix nodeTransform = node.Transform * matrixStack.Peek();
      // node.Draw reads the world through PrepareEffect, so this.world has to be set before each
      // node draws.
      this.world = nodeTransform;
      node.Draw();

      // Does the node have an attached occluder surface? If so, we need to
      // remember the node so we can generate shadow volumes from it's data
      IOccluder occluder = node.Occluder;
      if(null != occluder) {
        occluders.Add(new OccluderInfo(nodeTransform, occluder));
      }

      // Have the node's children drawn as well
      if(node.Childs.Count > 0) {
        // The stack is only pushed for nodes with children, so a leaf costs no push or pop, and
        // every push has a matching pop.
        matrixStack.Push(nodeTransform);
        foreach(SceneNode child in node.Childs) {
          recursiveDraw(occluders, matrixStack, child);
        }
        matrixStack.Pop();
      }

    }

    /// <summary>Draws the shadow volumes in the stencil buffer</summary>
    /// <param name="occluders">Occluders for which to draw the shadow volumes"</param>
    private void drawShadowVolumes(List<OccluderInfo> occluders) {
      GraphicsDevice device = (
        (IGraphicsDeviceService)Game.Services.GetService(
          typeof(IGraphicsDeviceService)
        )
      ).GraphicsDevice;

      Effect shadowVolumeEffect = (
        (IEffectManagerService)Game.Services.GetService(
          typeof(IEffectManagerService)
        )
      ).GetEffect("Resources/Effects/StencilShadowVolume");

      device.VertexDeclaration = this.vertexPositionColorDeclaration;

      shadowVolumeEffect.Begin();
      foreach(OccluderInfo occluderInfo in occluders) {

        // PrepareEffect reads this.world, so the occluder transform is applied first so that the
        // volume is drawn in its own space.
        this.world = occluderInfo.Transform;
        PrepareEffect(shadowVolumeEffect);

        // We must use a special copy of the world matrix for generating
        // the shadow volume, one that has its translation offset removed
        Matrix worldWithoutTranslation = this.world;
        // A direction must not be translated; inverting only the rotation and scale part brings
        // the sun vector into the occluder's local space.
        worldWithoutTranslation.Translation = Vector3.Zero;

        // Each occluder extrudes its shadow volume away from the light by this distance.
        List<VertexPositionColor> vertices = occluderInfo.Occluder.GenerateShadowVolume(
          Vector3.Transform(this.sunDirection, Matrix.Invert(worldWithoutTranslation)),
          20.0f
        );

        VertexPositionColor[] verticesArray = vertices.ToArray();
        for (int vertex = 0; vertex < vertices.Count; )  {
          int vertexCount = Math.Min(
            ShadowVolumeVertexBatchSize, vertices.Count - vertex
          );

          // Need to make sure this is a multiple of 3
          vertexCount -= vertexCount % 3;
          // Discard lets the driver hand back fresh memory instead of stalling on the batch that
          // is still being drawn.
          this.shadowVolumeVertexBuffer.SetData<VertexPositionColor>(
            verticesArray, vertex, vertexCount, SetDataOptions.Discard
          );
          
          device.Vertices[0].SetSource(
            this.shadowVolumeVertexBuffer, 0, VertexPositionColor.SizeInBytes
          );
          foreach(EffectPass pass in shadowVolumeEffect.CurrentTechnique.Passes) {
            pass.Begin();
            device.DrawPrimitives(PrimitiveType.TriangleList, 0, vertexCount / 3);
            pass.End();
          }

          vertex += vertexCount;
        }

      }
      shadowVolumeEffect.End();
    }

    /// <summary>Draws a soft shadow screen effect</summary>
    /// <param name="occluders">Active occluders, needed to generate shadow volumes</param>
    private void drawShadows(List<OccluderInfo> occluders) {
      GraphicsDevice device = (
        (IGraphicsDeviceService)Game.Services.GetService(
          typeof(IGraphicsDeviceService)
        )
      ).GraphicsDevice;

      Effect shadowEffect = (
        (IEffectManagerService)Game.Services.GetService(
          typeof(IEffectManagerService)
        )
      ).GetEffect("Resources/Effects/Shadow");

      shadowEffect.Begin();
      foreach(EffectPass pass in shadowEffect.CurrentTechnique.Passes) {
        pass.Begin();

        // A quad covering the screen in clip space (-1..1) at depth 1; the shadow effect is
        // expected to darken only the stenciled pixels.
        device.DrawUserPrimitives(
          PrimitiveType.TriangleList,
          new VertexPositionColor[] {
            new VertexPositionColor(new Vector3(-1.0f, -1.0f,  1.0f), Color.Black),
            new VertexPositionColor(new Vector3(-1.0f,  1.0f,  1.0f), Color.Black),
            new VertexPositionColor(new Vector3( 1.0f,  1.0f,  1.0f), Color.Black),
            new VertexPositionColor(new Vector3(-1.0f, -1.0f,  1.0f), Color.Black),
            new VertexPositionColor(new Vector3( 1.0f,  1.0f,  1.0f), Color.Black),
            new VertexPositionColor(new Vector3( 1.0f, -1.0f,  1.0f), Color.Black)
          },
          0, 2
        );

        pass.End();
      }
      shadowEffect.End();
    }

    /// <summary>Called when the graphics device has been successfully created</summary>
    /// <param name="sender">Graphics device service that fired the event</param>
    /// <param name="e">Additional arguments for the event</param>
    private void graphicsDeviceCreated(object sender, EventArgs e) {
      createShadowVertexBuffer();
    }

    /// <summary>Called when the graphics device is about to be reset</summary>
    /// <param name="sender">Graphics device service that fired the event</param>
    /// <param name="e">Additional arguments for the event</param>
    private void graphicsDeviceResetting(object sender, EventArgs e) {
      // Manual resources in the default pool must be freed before a reset, or the reset fails;
      // DeviceReset builds them again.
      destroyShadowVertexBuffer();
    }

    /// <summary>Called when the graphics device has been successfully reset</summary>
    /// <param name="sender">Graphics device service that fired the event</param>
    /// <param name="e">Additional arguments for the event</param>
    private void graphicsDeviceReset(object sender, EventArgs e) {
      createShadowVertexBuffer();
    }

    /// <summary>Called when the graphics device is about to be disposed</summary>
    /// <param name="sender">Graphics device service that fired the event</param>
    /// <param name="e">Additional arguments for the event</param>
    private void graphicsDeviceDisposing(object sender, EventArgs e) {
      destroyShadowVertexBuffer();
    }

    /// <summary>Called when a new default pool has been created</summary>
    private void createShadowVertexBuffer() {

      GraphicsDevice device = (
        (IGraphicsDeviceService)Game.Services.GetService(
          typeof(IGraphicsDeviceService)
        )
      ).GraphicsDevice;

      // Features of the graphics device which are not necessarily guaranteed
      // to be present (at least, without special fallbacks) are available in
      // the device's GraphicsDeviceCapabilities structure.
      GraphicsDeviceCapabilities.StencilCaps stencilCapabilities = (
        device.GraphicsDeviceCapabilities.StencilCapabilities
      );

      // If 2-sided stencil is not supported, we cannot do stencil shadow
      // volumes properly. Disable shadow volume generation.
      if(!stencilCapabilities.SupportsTwoSided) {
        // This turns shadows off for the whole session, even if a later device does support
        // two-sided stencil.
        this.enableShadows = false;
      }

      if(this.enableShadows) {
        // Dynamic and write-only allows the per-batch Discard uploads in drawShadowVolumes.
        this.shadowVolumeVertexBuffer = new VertexBuffer(
          device, typeof(VertexPositionColor),
          ShadowVolumeVertexBatchSize,
          ResourceUsage.WriteOnly | ResourceUsage.Dynamic,
          ResourceManagementMode.Manual
        );
      }

      // Twelve vertices: six for the ±100 floor plane at y = 0, and six for a screen quad at depth
      // 1.
      this.staticSceneryVertexBuffer = new VertexBuffer(
        device, typeof(VertexPositionColor),
        12, ResourceUsage.None, ResourceManagementMode.Manual
      );

      this.staticSceneryVertexBuffer.SetData<VertexPositionColor>(
        new VertexPositionColor[] {
          new VertexPositionColor(new Vector3(-100.0f, 0.0f, -100.0f), Color.Black),
          new VertexPositionColor(new Vector3(-100.0f, 0.0f,  100.0f), Color.Black),
          new VertexPositionColor(new Vector3( 100.0f, 0.0f,  100.0f), Color.Black),
          new VertexPositionColor(new Vector3(-100.0f, 0.0f, -100.0f), Color.Black),
          new VertexPositionColor(new Vector3( 100.0f, 0.0f,  100.0f), Color.Black),
          new VertexPositionColor(new Vector3( 100.0f, 0.0f, -100.0f), Color.Black),

          new VertexPositionColor(new Vector3(-1.0f, -1.0f, 1.0f), Color.Black),
          new VertexPositionColor(new Vector3(-1.0f,  1.0f, 1.0f), Color.Black),
          new VertexPositionColor(new Vector3( 1.0f,  1.0f, 1.0f), Color.Black),
          new VertexPositionColor(new Vector3(-1.0f, -1.0f, 1.0f), Color.Black),
          new VertexPositionColor(new Vector3( 1.0f,  1.0f, 1.0f), Color.Black),
          new VertexPositionColor(new Vector3( 1.0f, -1.0f, 1.0f), Color.Black)
        }
      );

      this.vertexPositionColorDeclaration = new VertexDeclaration(
        device, VertexPositionColor.VertexElements
      );
    }

    /// <summary>Called shortly before a default pool disposes</summary>
    private void destroyShadowVertexBuffer() {
      // Each resource is nulled after disposal so that both the Resetting and the Disposing
      // handlers can run without disposing twice.
      if(null != this.vertexPositionColorDeclaration) {
        this.vertexPositionColorDeclaration.Dispose();
        this.vertexPositionColorDeclaration = null;
      }
      if(null != this.shadowVolumeVertexBuffer) {
        this.shadowVolumeVertexBuffer.Dispose();
        this.shadowVolumeVertexBuffer = null;
      }
      if(null != this.staticSceneryVertexBuffer) {
        this.staticSceneryVertexBuffer.Dispose();
        this.staticSceneryVertexBuffer = null;
      }
    }

    /// <summary>Root scene graph node</summary>
    private SceneNode rootSceneNode;
    /// <summary>Currently active projection matrix</summary>
    private Matrix projection;
    /// <summary>Currently active camera matrix</summary>
    private Matrix view;
    /// <summary>Currently active world matrix</summary>
    private Matrix world;
    /// <summary>Normalized vector pointing towards the light source</summary>
    private Vector3 sunDirection;
    /// <summary>True if shadows are enabled</summary>
    private bool enableShadows;

    /// <summary>Vertex buffer used to draw shadow volumes</summary>
    private VertexBuffer shadowVolumeVertexBuffer;
    /// <summary>Vertex buffer that holds a static floor plane</summary>
    private VertexBuffer staticSceneryVertexBuffer;

    /// <summary>Declaration of the Color+Position vertex format</summary>
    private VertexDeclaration vertexPositionColorDeclaration;

  }

} // namespace Nuclex.Balance.Scene
