using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using Nuclex.Balance.Models;
using Nuclex.Balance.Scene;
using Nuclex.Balance.Text;

using Xunit;

namespace Nuclex.Balance.Tests {

  /// <summary>Drawing: the ball's mesh, the scene graph's nodes and the fonts</summary>
  public class DrawingTests {

    /// <summary>The ball's texture runs from V 0 at the south pole to V 1 at the north pole</summary>
    [Fact]
    public void BallTextureFollowsHeight() {
      BallModelMeshPart ball = new BallModelMeshPart(0.25f);
      foreach(VertexPositionNormalTexture vertex in ball.GeneratedVertices) {
        Assert.Equal(vertex.Position.Y / 0.5f + 0.5f, vertex.TextureCoordinate.Y, 4);
      }
    }

    /// <summary>A node replaced in the scene graph leaves it</summary>
    [Fact]
    public void ReplacedNodeLeavesSceneGraph() {
      using(GameDriver driver = new GameDriver()) {
        SceneNodeCollection childs = driver.Service<ISceneGraphService>().Root.Childs;
        SceneNode replaced = childs[0];
        childs[0] = new SceneNode();
        Assert.Null(replaced.SceneGraph);
        Assert.NotNull(childs[0].SceneGraph);
      }
    }

    /// <summary>A font loaded while the game runs draws in the next frame</summary>
    [Fact]
    public void FontLoadedWhileRunningDraws() {
      using(GameDriver driver = new GameDriver()) {
        ITextRenderingService text = driver.Service<ITextRenderingService>();
        text.LoadFont("Late", "Resources/Fonts/help.xml");
        text.QueueText("Late", Vector2.Zero, Color.White, "late");
        driver.Tick(1);
      }
    }

  }

} // namespace Nuclex.Balance.Tests
