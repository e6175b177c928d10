using Microsoft.Xna.Framework;

namespace Nuclex.Balance.Scene {

  /// <summary>Service which provides access to the scene graph library</summary>
  public interface ISceneGraphService {

    /// <summary>Root node of the scene graph</summary>
    SceneNode Root { get; }

    /// <summary>Projection (field-of-view) the scene will be rendered with</summary>
    Matrix Projection { get; set; }

    /// <summary>View (camera position) the scene will be rendered with</summary>
    Matrix View { get; set; }

    /// <summary>World matrix for all subsequent drawing operations</summary>
    Matrix World { get; set; }

    /// <summary>Direction in which the sun shines</summary>
    Vector3 SunDirection { get; set; }

  }

} // namespace Nuclex.Balance.Scene
