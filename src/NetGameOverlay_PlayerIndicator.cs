using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One player in the in-match overlay: flag, name, team colour, whether they're online or in the
/// match, and whether their orders for the turn have arrived.
/// </summary>
public class NetGameOverlay_PlayerIndicator : MonoBehaviour {
	/// <summary>
	/// "online", "inmatch", or empty when offline.
	/// </summary>
	public string state = string.Empty;
	public bool received;

	public SpriteRenderer teamIndicator;
	public TextMesh nameText;
	public RawImage flag;
	public GameObject onlineIndicator;
	public GameObject inmatchIndicator;
	public GameObject receivedIndicator;

	public void SetName(string s) {
		nameText.text = s;
	}

	public void SetFlag(Texture2D t) {
		flag.texture = t;
	}

	void Update() {
		onlineIndicator.SetActive(state.Equals("online"));
		inmatchIndicator.SetActive(state.Equals("inmatch"));
		receivedIndicator.SetActive(received);
	}
}
