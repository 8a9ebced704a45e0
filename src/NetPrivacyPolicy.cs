/*
 * Downloads a privacy policy, pages it across a ButtonSet and reports acceptance through the
 * static ACCEPTED flag. Rtn fetches the text and hands it to SetPolicy if the request succeeded.
 * It then loops every frame, showing the checkbox once the last page is reached and copying its
 * state into ACCEPTED. SetPolicy keys the checkbox preference on the text's first line, so a
 * version accepted earlier shows the checkbox at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class NetPrivacyPolicy : MonoBehaviour
{
	
	public ButtonSet set;
	
	public static NetPrivacyPolicy inst;
	
	public PrefCheckbox checkbox;
	
	public static bool ACCEPTED;
	
	private bool reached_bottom;
	
	public int lines_per_text = 12;

	void Awake()
	{
		inst = this;
		checkbox.gameObject.SetActive(false);
		ACCEPTED = false;
	}

	public IEnumerator Rtn()
	{
		reached_bottom = false;
		checkbox.gameObject.SetActive(false);
		ACCEPTED = false;
		IEnumerator ie = NetIO.Get(NetIO.prirorixURL + "privacypolicy", "");
		UnityWebRequest www = null;
		while (ie.MoveNext())
		{
			www = (UnityWebRequest)ie.Current;
			yield return 1;
		}
		if (NetGamesClient.GoodToGo(www))
		{
			SetPolicy(www.downloadHandler.text);
		}
		while (true)
		{
			yield return 1;
			// NumPages() - 1 is the last page index; once reached, reached_bottom stays true until
			// Rtn restarts.
			if (!reached_bottom && set.CurrentPage() >= set.NumPages() - 1)
			{
				reached_bottom = true;
			}
			checkbox.gameObject.SetActive(reached_bottom);
			ACCEPTED = checkbox.IsChecked();
		}
	}

	public void SetPolicy(string policy)
	{
		string[] lines = policy.Split('\n');
		List<string> pages = new List<string>();
		// The first line is a version key, so it is never shown; a new version uses a fresh
		// preference and must be accepted again.
		string version = lines[0];
		string pref = "PrivacyPolicyAccepted_" + version;
		checkbox.pref = pref;
		checkbox.defaultOn = false;
		checkbox.Refresh();
		if (checkbox.IsChecked())
		{
			reached_bottom = true;
		}
		int count = 0;
		string text = "";
		// Lines after the first are grouped into pages; with 12 per page, 26 such lines give pages
		// of 12, 12 and 2.
		for (int i = 1; i < lines.Length; i++)
		{
			text = text + lines[i] + "\n";
			count++;
			if (count >= lines_per_text)
			{
				pages.Add(text);
				count = 0;
				text = "";
			}
		}
		if (count > 0)
		{
			pages.Add(text);
		}
		set.numButtons = pages.Count;
		set.Refresh();
		for (int i = 0; i < set.numButtons; i++)
		{
			menuButton button = set.AllButtons()[i];
			button.config_texts[0].text = pages[i];
		}
	}
}
