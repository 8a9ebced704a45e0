using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using SocketIO;

/// <summary>
/// Generic wrapper that holds a single value in its data field.
/// </summary>
public class Container<T> {
	public T data;
}

[System.Serializable]
public class Testo {
	public string beep = string.Empty;
	public float wap = 50f;

	/// <summary>
	/// The parameterless constructor overrides both field initialisers, so wap starts at 0, not 50.
	/// </summary>
	public Testo() {
		this.beep = "defaulto";
		this.wap = 0;
	}

	public Testo(string b, float w) {
		this.beep = b;
		this.wap = w;
	}
}

[System.Serializable]
public class XMLList {
	public List<string> alldata;
}

/// <summary>
/// The game's web client. Post/Get/PostJSON are stepped by hand by their callers, one step a frame:
/// every step yields the request itself, and the last step comes once the request is done.
/// </summary>
public static class NetIO {
	/// <summary>
	/// Base URLs of the game's servers, each ending with '/'. Set by the environment variables
	/// GAME_SERVER_URL and GAME_HYDE_URL; by default they point at this machine.
	/// </summary>
	public static string prirorixURL = Setting("GAME_SERVER_URL", "http://127.0.0.1:8080/");
	public static string hydeURL = Setting("GAME_HYDE_URL", "http://127.0.0.1:8081/");

	static string Setting(string name, string fallback) {
		string value = Environment.GetEnvironmentVariable(name);
		return string.IsNullOrEmpty(value) ? fallback : value;
	}

	static IEnumerator Send(UnityWebRequest www) {
		www.SendWebRequest();
		while (!www.isDone)
			yield return www;
		yield return www;
	}

	/// <summary>
	/// Posts data (JSON text) as the request body.
	/// </summary>
	public static IEnumerator Post(string url, string data) {
		UnityWebRequest www = new UnityWebRequest(url, "POST");
		www.uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(data));
		www.downloadHandler = new DownloadHandlerBuffer();
		www.SetRequestHeader("Content-Type", "application/json");
		return Send(www);
	}

	public static IEnumerator PostJSON(object obj, string url) {
		return Post(url, JsonUtility.ToJson(obj));
	}

	/// <summary>
	/// A non-empty query is added to the URL after a '?'.
	/// </summary>
	public static IEnumerator Get(string url, string query = "") {
		if (!string.IsNullOrEmpty(query))
			url += "?" + query;
		return Send(UnityWebRequest.Get(url));
	}

	/// <summary>
	/// Asks the server's root; yields 0 while waiting, then the response code (0 when unreachable).
	/// </summary>
	public static IEnumerator<long> CheckConnection() {
		UnityWebRequest www = UnityWebRequest.Get(prirorixURL);
		www.SendWebRequest();
		while (!www.isDone)
			yield return 0;
		yield return www.responseCode;
	}

	/// <summary>
	/// The password as it is sent to the server: its SHA-256 hash in lower-case hex.
	/// </summary>
	public static string Encrypt(string s) {
		using (SHA256 sha = SHA256.Create()) {
			byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(s));
			StringBuilder sb = new StringBuilder(hash.Length * 2);
			foreach (byte b in hash)
				sb.Append(b.ToString("x2"));
			return sb.ToString();
		}
	}

	/// <summary>
	/// A string value; other values as their JSON text; a missing or null one as empty.
	/// </summary>
	public static string JSOString(JSONObject jso) {
		if (jso == null || jso.type == JSONObject.Type.NULL)
			return string.Empty;
		if (jso.type == JSONObject.Type.STRING)
			return jso.str;
		return jso.ToString();
	}

	/// <summary>
	/// A number (fractions cut off) or a string holding a whole number; anything else gives _default.
	/// </summary>
	public static int JSOInt(JSONObject jso, int _default = 0) {
		if (jso == null)
			return _default;
		if (jso.type == JSONObject.Type.NUMBER)
			return jso.useInt ? (int)jso.i : (int)jso.n;
		int result;
		if (jso.type == JSONObject.Type.STRING && int.TryParse(jso.str, NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
			return result;
		return _default;
	}

	public static bool JSOBool(JSONObject jso) {
		return jso != null && jso.type == JSONObject.Type.BOOL && jso.b;
	}

	/// <summary>
	/// UTC, ISO 8601 round-trip form, as StringToDate reads it.
	/// </summary>
	public static string DateToString(DateTime dt) {
		return dt.ToUniversalTime().ToString("o", CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// An ISO 8601 date as UTC; one without a zone is taken as UTC.
	/// </summary>
	public static DateTime StringToDate(string s) {
		return DateTime.Parse(s, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
	}
}
