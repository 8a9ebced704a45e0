using System;

namespace WebSocketSharp.Net
{
  /// <summary>
  /// Contains the values of the HTTP authentication schemes.
  /// </summary>
  /// <remarks>
  /// The AuthenticationSchemes enumeration type has a <see cref="System.FlagsAttribute"/> attribute
  /// that allows a bitwise combination of its member values.
  /// </remarks>
  [Flags]
  public enum AuthenticationSchemes
  {
    /// <summary>
    /// Indicates that no authentication is allowed.
    /// </summary>
    None,
    /// <summary>
    /// Indicates digest authentication as specified in RFC 2617.
    /// </summary>
    Digest,
    /// <summary>
    /// Indicates basic authentication.
    /// </summary>
    Basic = 0x08,
    /// <summary>
    /// Indicates anonymous authentication.
    /// </summary>
    Anonymous = 0x8000
  }
}
