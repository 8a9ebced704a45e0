// Stand-in for SocketIO.SocketIOComponent, the game's socket connection to its server. Nothing is contacted:
// Connect raises "connect", Emit records what was sent in `sent`, and a caller (the player program or a test)
// delivers a server event with Deliver. As with the real component, events reach their handlers on the
// component's next Update.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SocketIO
{
	public class SocketIOComponent : MonoBehaviour
	{
		public bool autoConnect = false;

		public readonly List<SocketIOEvent> sent = new List<SocketIOEvent>();

		readonly Dictionary<string, List<Action<SocketIOEvent>>> handlers = new Dictionary<string, List<Action<SocketIOEvent>>>();
		readonly Queue<SocketIOEvent> incoming = new Queue<SocketIOEvent>();

		public bool IsConnected { get; private set; }

		void Start()
		{
			if (autoConnect) Connect();
		}

		void Update()
		{
			while (incoming.Count > 0)
			{
				SocketIOEvent ev = incoming.Dequeue();
				if (!handlers.TryGetValue(ev.name, out var list)) continue;
				foreach (Action<SocketIOEvent> handler in list.ToArray())
					StandIn.Guard(() => { handler(ev); return null; });
			}
		}

		public void Connect()
		{
			IsConnected = true;
			incoming.Enqueue(new SocketIOEvent("connect"));
		}

		public void On(string ev, Action<SocketIOEvent> callback)
		{
			if (!handlers.TryGetValue(ev, out var list)) handlers[ev] = list = new List<Action<SocketIOEvent>>();
			list.Add(callback);
		}

		public void Emit(string ev) { Emit(ev, null); }

		public void Emit(string ev, JSONObject data)
		{
			sent.Add(new SocketIOEvent(ev, data));
		}

		// A server event as the server would send it; "disconnect" also ends the connection.
		public void Deliver(string ev, JSONObject data)
		{
			if (ev == "disconnect") IsConnected = false;
			incoming.Enqueue(new SocketIOEvent(ev, data));
		}
	}
}
