/*
 * Fades a notice panel and its backdrop according to how far the panel sits from its resting
 * position, and slides the OK button into place once the panel is fully visible. Awake records the
 * home positions and parks the panel 80 units aside and transparent. Update then derives the alpha
 * from that distance every frame.
 */
using UnityEngine;
using System.Collections;

public class MajorNotice : MonoBehaviour {
	public SpriteRenderer total;
	public SpriteRenderer blocker;
	public menuButton okButton;
	public readOut header;
	public readOut text;

	private float blocker_a;

	public static MajorNotice inst;

	private Vector3 okb_home;
	private Vector3 okb_hide;

	private Vector3 total_home;
	private Vector3 total_hide_disp;
	void Awake()
	{
		total_home = total.transform.localPosition;
		okb_home = okButton.transform.localPosition;

		total_hide_disp = new Vector3(80f, 0);

		okb_hide = okb_home + new Vector3(0, 35f);
		
		okButton.gameObject.SetActive(false);
		blocker.gameObject.SetActive(false);
		blocker_a = blocker.color.a;

		tools.SetAlpha(blocker, 0);

		total.transform.localPosition = total_home + total_hide_disp;
		
		tools.SetAlpha(total, 0);
	}

	void Start()
	{
		inst = this;
	}

	void Update()
	{
		float a;

		// Alpha falls linearly with distance from home: 0 units gives 1, 35 gives 0.5, and 70 or
		// more clamps to 0, so the 80-unit parked offset is fully hidden.
		a = Vector3.Distance(total.transform.localPosition, total_home);
		a = 70f - a;
		a /= 70f;

		a = Mathf.Clamp(a, 0, 1);
		
		tools.SetAlpha(total, a);
		tools.SetAlpha(blocker, a * blocker_a);

		blocker.gameObject.SetActive(a > 0);

		// Until the panel is fully visible, the button is reset, disabled and parked 35 units
		// above home. Once visible, it glides back at 128 units per second.
		if(a < 1)
		{
			if(okButton.isActiveAndEnabled)
			{
				okButton.ResetState();
			}
			
			okButton.SetActive(false);
			okButton.transform.localPosition = okb_hide;
		}
		else
		{
			okButton.SetActive(true);
			okButton.transform.localPosition = Vector3.MoveTowards(okButton.transform.localPosition, okb_home, Time.deltaTime * 128);
		}
	}

	public static IEnumerator ShowNotice(string header, string text)
	{
		yield return 1;
	}
}
