/*
 * Shows first and last name separated by a blank line; SetName then replaces the text with the
 * first name alone.
 */
using UnityEngine;

public class statCardName : MonoBehaviour
{
	public string first;
	public string last;

	// Use this for initialization
	void Start()
	{
		GetComponent<TextMesh>().text = first + "\n\n" + last;
	}

	public void SetName(string f)
	{
		first = f;
		GetComponent<TextMesh>().text = first;
	}
}
