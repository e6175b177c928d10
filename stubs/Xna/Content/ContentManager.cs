// Stand-in for the XNA Framework 1.0: the content manager, loading textures from "<asset>.png"
// (only the size is read) and effects from "<asset>.fx" (only checked to exist), relative to the
// working directory. No other asset types and no compiled .xnb content.

using System;
using System.Collections.Generic;
using System.IO;

using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content {

  /// <summary>Loads assets and keeps them until they are unloaded</summary>
  public class ContentManager {

    /// <summary>Initializes a new content manager</summary>
    /// <param name="serviceProvider">Services of the game the content is loaded for</param>
    public ContentManager(IServiceProvider serviceProvider) {
      if(serviceProvider == null) {
        throw new ArgumentNullException("serviceProvider");
      }
      this.loadedAssets = new Dictionary<string, object>();
    }

    /// <summary>Loads an asset, or returns it if it was loaded before</summary>
    /// <typeparam name="T">Type of the asset: Texture2D or Effect</typeparam>
    /// <param name="assetName">Path of the asset without the file extension</param>
    /// <returns>The asset</returns>
    public T Load<T>(string assetName) {
      object asset;
      if(!this.loadedAssets.TryGetValue(assetName, out asset)) {
        asset = loadAsset(typeof(T), assetName);
        this.loadedAssets.Add(assetName, asset);
      }
      if(!(asset is T)) {
        throw new ContentLoadException(
          "The asset '" + assetName + "' was loaded before as a different type than " +
          typeof(T).Name
        );
      }
      return (T)asset;
    }

    /// <summary>Disposes all loaded assets and forgets them</summary>
    public void Unload() {
      foreach(object asset in this.loadedAssets.Values) {
        IDisposable disposable = asset as IDisposable;
        if(disposable != null) {
          disposable.Dispose();
        }
      }
      this.loadedAssets.Clear();
    }

    /// <summary>Loads an asset from its file</summary>
    /// <param name="type">Type the asset is loaded as</param>
    /// <param name="assetName">Path of the asset without the file extension</param>
    /// <returns>The asset</returns>
    private static object loadAsset(Type type, string assetName) {
      if(type == typeof(Texture2D)) {
        return loadTexture(assetName);
      }
      if(type == typeof(Effect)) {
        requireFile(assetName, assetName + ".fx");
        return new Effect();
      }
      throw new ContentLoadException(
        "The asset '" + assetName + "' cannot be loaded as " + type.Name +
        "; only Texture2D and Effect are supported"
      );
    }

    /// <summary>Loads a texture, reading its size from the header of its PNG file</summary>
    /// <param name="assetName">Path of the asset without the file extension</param>
    /// <returns>The texture</returns>
    private static Texture2D loadTexture(string assetName) {
      string path = assetName + ".png";
      requireFile(assetName, path);

      byte[] header;
      using(BinaryReader reader = new BinaryReader(File.OpenRead(path))) {
        header = reader.ReadBytes(24);
      }

      // The IHDR chunk comes right after the 8-byte signature and holds width and height.
      if((header.Length < 24) || (header[12] != 'I') || (header[13] != 'H') ||
         (header[14] != 'D') || (header[15] != 'R')) {
        throw new ContentLoadException(
          "The asset '" + assetName + "' is not a PNG image (" + path + ")"
        );
      }
      return new Texture2D(readBigEndian(header, 16), readBigEndian(header, 20));
    }

    /// <summary>Throws a ContentLoadException if an asset's file does not exist</summary>
    /// <param name="assetName">Name of the asset</param>
    /// <param name="path">Path of the asset's file</param>
    private static void requireFile(string assetName, string path) {
      if(!File.Exists(path)) {
        throw new ContentLoadException(
          "The asset '" + assetName + "' could not be found (" + path + ")"
        );
      }
    }

    /// <summary>Reads a big-endian 32-bit integer</summary>
    /// <param name="bytes">Bytes holding the integer</param>
    /// <param name="offset">Offset of the integer's first byte</param>
    /// <returns>The integer</returns>
    private static int readBigEndian(byte[] bytes, int offset) {
      return (bytes[offset] << 24) | (bytes[offset + 1] << 16) |
        (bytes[offset + 2] << 8) | bytes[offset + 3];
    }

    /// <summary>Loaded assets by name</summary>
    private Dictionary<string, object> loadedAssets;

  }

  /// <summary>Thrown when an asset cannot be loaded</summary>
  public class ContentLoadException : Exception {

    /// <summary>Initializes a new exception</summary>
    /// <param name="message">Describes the problem, naming the asset</param>
    internal ContentLoadException(string message) : base(message) { }

  }

} // namespace Microsoft.Xna.Framework.Content
