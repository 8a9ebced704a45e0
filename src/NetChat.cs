/*
 * Keeps an in-game chat log and redraws it every frame into a TextMesh on the same object.
 * Incoming messages enter through ReceiveChat, which drops a repeat of the same object, stamps the
 * receive time and may replace the sender name from the in-game name list. Update shows recent
 * lines, fading them after five seconds and hiding them after eight; while the player is typing,
 * every line is shown with its age. Return opens the input line and, pressed again, sends any text
 * through NetSocket, and Escape closes it. The static inst set in Awake lets Clear and Typing work
 * without a reference.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class NetChat : MonoBehaviour {
	public static NetChat inst;

	/// <summary>
	/// A cid of -1 keeps the name as sent, while a non-negative cid is an index into the in-game
	/// name list.
	/// </summary>
	public class Message {
		public string name;
		public string text;
		public DateTime receive_time;
		public DateTime sent_time;
		public int cid = -1;

		public Message() {
			this.cid = -1;
		}

		public Message(string sp, string txt) {
			this.name = sp;
			this.text = txt;
			this.sent_time = DateTime.UtcNow;
		}

		public float TimePassed() {
			return (float)DateTime.UtcNow.Subtract(this.receive_time).TotalSeconds;
		}

		/// <summary>
		/// Compares name, text and send time by value; name and text must be non-null on this
		/// instance.
		/// </summary>
		public bool Identical(Message m) {
			return (this.name.Equals(m.name) && this.text.Equals(m.text) && this.sent_time.Equals(m.sent_time));
		}
	}

	public bool available = false;
	public List<Message> log = new List<Message>();
	private Vector3 home;
	private float time_to_fade = 5f;
	private float time_to_vanish = 8f;
	private float scroll = 0f;
	private bool show_all = false;
	private bool typing = false;
	private string typed = string.Empty;
	private TextMesh tm;

	public static void Clear() {
		if (!(inst == null)) {
			NetChat.inst.log.Clear();
		}
	}

	/// <summary>
	/// Receives a chat message and adds it to the log.
	/// </summary>
	/// <param name="m">The received message.</param>
	/// <param name="old_message">Whether the message was sent earlier.</param>
	public void ReceiveChat(Message m, bool old_message = false) {
		Debug.Log("CHAT RECEIVED " + m.text);
		// Message does not override Equals, so this matches only the very same object already in
		// the log, not a copy with equal fields.
		for (int i = 0; i < log.Count; i++) {
			if (log[i].Equals(m))
				return;
		}

		Debug.Log("CHAT RECEIVEDA");
		if (old_message)
			m.receive_time = DateTime.UtcNow;
		else
			m.receive_time = DateTime.UtcNow;
		
		// Example: cid 2 with three names in game takes the third name, while cid 3 keeps the sent
		// name.
		if (m.cid >= 0)
			if (NetGamesClient.GET_NAMES_IN_GAME().Count > m.cid)
				m.name = NetGamesClient.GET_NAMES_IN_GAME()[m.cid];
		
		log.Add(m);
	}

	public static bool Typing() {
		if (inst == null)
			return false;
		return inst.typing;
	}

	private void Awake() {
		inst = this;
		this.home = base.transform.localPosition;
		// Update writes to tm every frame, so a TextMesh must sit on the same GameObject.
		this.tm = base.GetComponent<TextMesh>();
	}

	private void Update()
	{
		if (!this.available)
		{
			this.typing = false;
			this.typed = string.Empty;
			this.show_all = false;
			if (!(NetGamesClient.inst == null) && NetGamesClient.inst.go_to == 0)
			{
				
			}
		}
		if (!this.typing)
		{
			this.typed = string.Empty;
		}
		this.show_all = this.typing;
		string result = string.Empty;
		if (this.typing)
		{
			string cursor = string.Empty;
			// The cursor blinks, showing only in the second half of each second.
			if (DateTime.UtcNow.Millisecond > 500)
			{
				cursor = "_";
			}
			result = NetGamesClient.GET_PLAYER_NAME() + ": " + this.typed + cursor;
		}
		Color tagColor = new Color(0.8f, 0.8f, 0.8f, 0.35f);
		string tagColorHex = ColorUtility.ToHtmlStringRGBA(tagColor);
		// Walks from newest to oldest and prepends each line, so the oldest line ends up on top
		// and the input line stays at the bottom; a newline is added only once result already
		// holds text.
		for (int i = log.Count - 1; i >= 0; i--)
		{
			string line = log[i].name + ": " + log[i].text;
			Color lineColor = tm.color;
			float age = log[i].TimePassed();
			if (!show_all)
			{
				if (age > time_to_vanish)
				{
					continue;
				}
				if (age > time_to_fade)
				{
					// With the default times alpha is 1 minus (age - 5) / 1.6: age 5.8 gives 0.5
					// and age 6.6 gives 0, so the line stays invisible until it is skipped at age
					// 8.
					float alpha = age - time_to_fade;
					alpha /= time_to_vanish / time_to_fade;
					alpha = 1f - alpha;
					alpha = Mathf.Clamp(alpha, 0f, 1f);
					lineColor.a = alpha;
					string fadeHex = ColorUtility.ToHtmlStringRGBA(lineColor);
					line = "<color=#" + fadeHex + ">" + line + "</color>";
				}
			}
			if (!result.Equals(string.Empty))
			{
				result = "\n" + result;
			}
			if (show_all)
			{
				line = line + " <color=#" + tagColorHex + ">" + this.TimeSinceString(log[i]) + "</color>";
			}
			result = line + result;
		}
		this.tm.text = result;
		if (this.typing)
		{
			// Backspace drops the last typed character, and newlines and carriage returns are
			// ignored because Return is handled below as the send key.
			string inputString = FInput.inputString;
			for (int j = 0; j < inputString.Length; j++)
			{
				if (inputString[j] == '\b')
				{
					if (this.typed.Length > 0)
					{
						this.typed = this.typed.Substring(0, this.typed.Length - 1);
					}
				}
				else if (inputString[j] != '\n' && inputString[j] != '\r')
				{
					this.typed += inputString[j];
				}
			}
		}
		if (UnityEngine.Input.GetKeyDown("return"))
		{
			if (!this.typing)
			{
				this.typing = true;
				this.typed = string.Empty;
			}
			else
			{
				if (!this.typed.Equals(string.Empty))
				{
					NetSocket.inst.SendChat(new Message(NetGamesClient.GET_PLAYER_NAME(), this.typed));
				}
				this.typing = false;
				this.typed = string.Empty;
			}
		}
		// Escape closes the input without sending; the text is cleared at the start of the next
		// Update.
		if (UnityEngine.Input.GetKeyDown("escape"))
		{
			if (this.typing)
			{
				this.typing = false;
			}
		}
	}

	/// <summary>
	/// Counts from sent_time, not receive_time, using each unit only above one of it: 100 minutes
	/// is 1.67 hours and reads "2 hours ago", while under a minute gives " just now".
	/// </summary>
	private string TimeSinceString(Message m)
	{
		TimeSpan timeSpan = DateTime.UtcNow.Subtract(m.sent_time);
		if (timeSpan.TotalDays > 1.0)
		{
			return Mathf.RoundToInt((float)timeSpan.TotalDays).ToString() + " days ago";
		}
		if (timeSpan.TotalHours > 1.0)
		{
			return Mathf.RoundToInt((float)timeSpan.TotalHours).ToString() + " hours ago";
		}
		if (timeSpan.TotalMinutes > 1.0)
		{
			return Mathf.RoundToInt((float)timeSpan.TotalMinutes).ToString() + " minutes ago";
		}
		return " just now";
	}
}
