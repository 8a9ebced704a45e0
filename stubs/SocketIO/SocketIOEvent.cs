// Stand-in for SocketIO.SocketIOEvent: one socket event, its name and its JSON data.
namespace SocketIO
{
	public class SocketIOEvent
	{
		public string name;
		public JSONObject data;

		public SocketIOEvent(string name, JSONObject data = null)
		{
			this.name = name;
			this.data = data;
		}
	}
}
