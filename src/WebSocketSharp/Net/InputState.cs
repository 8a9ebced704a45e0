/*
 * Names two input stages: RequestLine, which is zero, and Headers.
 */
namespace WebSocketSharp.Net
{
  internal enum InputState
  {
    RequestLine,
    Headers
  }
}
