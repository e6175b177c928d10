using Microsoft.Xna.Framework.Graphics;

namespace Nuclex.Balance.Models {

  /// <summary>Model made up from a set of custom model meshes</summary>
  public abstract class CustomModel {

    /// <summary>Initializes a new custom model</summary>
    public CustomModel() {
      // Starts with an empty mesh collection; subclasses fill it in their constructor.
      this.meshes = new CustomModelMeshCollection();
    }

    /// <summary>Meshes the model is made up of</summary>
    public CustomModelMeshCollection Meshes {
      get { return this.meshes; }
    }

    /// <summary>Generates the silhouette of the model from a specific angle</summary>
    public virtual Utility.SilhouetteGenerator SilhouetteGenerator {
      // Null by default: a model only supplies a silhouette when its subclass overrides this.
      get { return null; }
    }

    /// <summary>Collection of custom model meshes that compose the model</summary>
    protected CustomModelMeshCollection meshes;

  } // class CustomModel

} // namespace Nuclex.Balance.Models
