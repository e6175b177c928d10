using System.Collections.ObjectModel;

namespace Nuclex.Balance.Models {
  /// <summary>Mesh part collection for custom models</summary>
  public class CustomModelMeshPartCollection : Collection<CustomModelMeshPart> {

    /// <summary>Initializes a new mesh part collection</summary>
    public CustomModelMeshPartCollection() : base() { }

  }

} // namespace Nuclex.Balance.Models
