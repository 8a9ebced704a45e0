/*
 * Defines small byte-backed enums for WebSocket frames, plus a connection state enum.
 */
namespace WebSocketSharp
{
    public enum ByteOrder : byte
    {
        Little,
        Big
    }

    public enum CompressionMethod : byte
    {
        None,
        Deflate
    }

    internal enum Fin : byte
    {
        More,
        Final
    }

    internal enum Mask : byte
    {
        Unmask,
        Mask
    }

    /// <summary>
    /// Values match the WebSocket frame opcodes of RFC 6455: continuation, text, binary, close,
    /// ping and pong.
    /// </summary>
    public enum Opcode : byte
    {
        Cont = 0x0,
        Text = 0x1,
        Binary = 0x2,
        Close = 0x8,
        Ping = 0x9,
        Pong = 0xa
    }

    internal enum Rsv : byte
    {
        Off,
        On
    }

    /// <summary>
    /// Backed by ushort; Connecting is zero and so is the default value.
    /// </summary>
    public enum WebSocketState : ushort
	{
		Connecting,
		Open,
		Closing,
		Closed
	}
}
