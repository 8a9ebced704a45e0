/*
 * Names three line-reading states: None, CR and LF.
 */
namespace WebSocketSharp.Net
{
  internal enum LineState
  {
    None,
    CR,
    LF
  }
}
