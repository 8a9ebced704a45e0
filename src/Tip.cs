using UnityEngine;

/// <summary>
/// One page of a Tooltip: a title, its text, and optionally the button it is about.
/// </summary>
[System.Serializable]
public class Tip {
	public string title;
	public string text;
	public menuButton button;

	public Tip(string title, string text, menuButton button = null) {
		this.title = title;
		this.text = text;
		this.button = button;
	}
}
