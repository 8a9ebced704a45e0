/*
 * On click, spawns a flash copy offset by (38, -10) and enlarged to 2.04 wide and 1.7 tall,
 * rumbles the camera, and deactivates its own button.
 */
using UnityEngine;

public class miscmakeflagbutton : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
		if (GetComponent<menuButton>().ClickOff())
		{
			GameObject gameObject = TotemMenu.Flash(base.gameObject, false, -1f);
			gameObject.transform.position += new Vector3(38f, -10f, 0f);
			gameObject.transform.localScale *= 1.7f;
			Vector3 localScale = gameObject.transform.localScale;
			localScale.x *= 1.2f;
			gameObject.transform.localScale = localScale;
			camScript.inst.StartRumble(2f, 0.5f, 20f);
			base.gameObject.SetActive(false);
		}
	}
}
