/*
 * Shows a player's flag texture as a button; a click records whose profile to view and plays a
 * flash and a camera rumble.
 */
using UnityEngine;
using UnityEngine.UI;

public class NetPlayerFlag : MonoBehaviour
{
	private string dname;

	private Texture2D tex;

	private menuButton mb;

	private RawImage img;

	private menuMouseOver mouseover;

	private void Awake()
	{
		mb = GetComponent<menuButton>();
		mb.wobbleOnMouseOver = true;
		img = GetComponent<RawImage>();
		mouseover = GetComponent<menuMouseOver>();
	}

	public void Configure(string _dname, Texture2D _tex)
	{
		// Fetches the components again when Configure runs before Awake has cached them.
		if (img == null || mb == null || mouseover == null)
		{
			mb = GetComponent<menuButton>();
			mb.wobbleOnMouseOver = true;
			img = GetComponent<RawImage>();
			mouseover = GetComponent<menuMouseOver>();
		}
		dname = _dname;
		tex = _tex;
		img.texture = tex;
		mouseover.defaultText = "View " + _dname + "'s profile.";
	}

	private void Update()
	{
		if (mb.ClickOff())
		{
			NetGamesClient.PROFILE_TO_VIEW = dname;
			GameObject gameObject = TotemMenu.Flash(base.gameObject, false, -1f);
			gameObject.transform.position += new Vector3(20f, 0f, 0f);
			Vector3 localScale = gameObject.transform.localScale;
			// The flash copy ends up 0.65 as wide and 1.3 as tall as the original scale.
			localScale.x *= 0.5f;
			localScale *= 1.3f;
			gameObject.transform.localScale = localScale;
			camScript.inst.StartRumble(1f, 0.5f, 20f);
		}
	}
}
