using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

/// <summary>
/// The player's analytics ID, the record of the match being played, and feedback. Both go as JSON POSTs to the
/// analytics server at the address in the environment variable ANALYTICS_URL (ending in '/'; by default this
/// machine, http://127.0.0.1:8080/analytics/): feedback to "feedback", a finished match to "match".
/// </summary>
public static class Analytics
{
	[Serializable]
	public class MatchRecording
	{
		public string id;
		public string map;
		public int numTurns;
		public bool loss;
		public List<string> otherEvents = new List<string>();
	}

	[Serializable]
	public class Feedback
	{
		public string id;
		public string name;
		public string text;
	}

	public static string id = string.Empty;

	public static MatchRecording currentRecording = new MatchRecording();

	static string URL()
	{
		string url = Environment.GetEnvironmentVariable("ANALYTICS_URL");
		return string.IsNullOrEmpty(url) ? "http://127.0.0.1:8080/analytics/" : url;
	}

	/// <summary>
	/// The first run makes a random ID and keeps it in PlayerPrefs; later runs read it back.
	/// </summary>
	public static IEnumerator CreateID()
	{
		id = PlayerPrefs.GetString("AnalyticsID");
		if (id.Length == 0)
		{
			id = Guid.NewGuid().ToString("N");
			PlayerPrefs.SetString("AnalyticsID", id);
			PlayerPrefs.Save();
		}
		yield break;
	}

	public static void StartMatch()
	{
		currentRecording = new MatchRecording();
		currentRecording.id = id;
		currentRecording.map = SceneManager.GetActiveScene().name;
	}

	public static void UploadMatch()
	{
		Post("match", JsonUtility.ToJson(currentRecording));
	}

	public static void DoSendFeedback(string name, string text)
	{
		Feedback f = new Feedback();
		f.id = id;
		f.name = name;
		f.text = text;
		Post("feedback", JsonUtility.ToJson(f));
	}

	/// <summary>
	/// Sends without waiting; nothing reads the answer.
	/// </summary>
	static void Post(string path, string json)
	{
		UnityWebRequest www = new UnityWebRequest(URL() + path, "POST", new DownloadHandlerBuffer(), new UploadHandlerRaw(Encoding.UTF8.GetBytes(json)));
		www.SetRequestHeader("Content-Type", "application/json");
		www.SendWebRequest();
	}
}
