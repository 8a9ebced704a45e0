/*
 * Names four chunk-reading stages, with None at zero.
 */
namespace WebSocketSharp.Net
{
  internal enum InputChunkState
  {
    None,
    Body,
    BodyFinished,
    Trailer
  }
}
