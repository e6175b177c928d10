using System.Collections.ObjectModel;

using Nuclex.Balance.Utility;

namespace Nuclex.Balance.Models {
  /// <summary>Contains a collection of custom model meshes</summary>
  public class CustomModelMeshCollection : Collection<CustomModelMesh> {}

} // namespace Nuclex.Balance.Models
