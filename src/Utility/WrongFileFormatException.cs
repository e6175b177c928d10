using System;
using System.Runtime.Serialization;

namespace Nuclex.Balance.Utility {

  /// <summary>The file has an unexpexted format</summary>
  [Serializable()]
  public class WrongFileFormatException : Exception {

    /// <summary>Initializes a new file format exception</summary>
    public WrongFileFormatException() : base() {}
    /// <summary>Initializes a new file format exception</summary>
    /// <param name="message">Message explaining the error</param>
    public WrongFileFormatException(string message) : base(message) {}
    /// <summary>Initializes a new file format exception</summary>
    /// <param name="message">Message explaining the error</param>
    /// <param name="innerexception">Exception that triggered this exception</param>
    public WrongFileFormatException(string message, Exception innerexception) : base(message, innerexception) {}
    /// <summary>Initializes a new file format exception</summary>
    /// <param name="info">Serialized object data of the exception</param>
    /// <param name="context">Contextual information about the source or destination</param>
    public WrongFileFormatException(SerializationInfo info, StreamingContext context) : base(info, context) {}

  }

} // namespace Nuclex.Balance.Utility
