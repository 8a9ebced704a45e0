/*
 * Collects a password inside the shared Tooltip and hands it back through the static
 * PASSWORD_ENTERED. Do clears both the field and the previous value, activates the field and
 * switches the Tooltip to its sprite-only box. Update hides the enter button while the field text
 * is null or empty. Enter copies the text and sets Tooltip.EXIT, while back sets Tooltip.EXIT with
 * PASSWORD_ENTERED left empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tooltip_EnterPassword : MonoBehaviour {
	private Tooltip parent;
	public GameObject holder;

	public static string PASSWORD_ENTERED = string.Empty;

	public menuTextField pw_field;

	public menuButton enterbtn, backbtn;

	public static Tooltip_EnterPassword inst;
	void Start () {
		inst = this;
		parent = transform.parent.parent.GetComponent<Tooltip> ();
	}
	
	public void Do()
	{
		holder.SetActive (true);
		
		Tooltip.SetImportant (string.Empty, "     ", true, false);
		Tooltip.inst.mainBox.SetActive (false);
		Tooltip.inst.spriteOnlyBox.SetActive (true);

		pw_field.SetText(string.Empty);
		
		PASSWORD_ENTERED = string.Empty;
		pw_field.active = true;
		}
	
	// Update is called once per frame
	void Update () {
		if(!Tooltip.Active())
			holder.SetActive(false);
		else
		{
			if(pw_field.Text() == null || pw_field.Text().Length < 1)
				enterbtn.SetActive(false);
			else
			{
				enterbtn.SetActive(true);
				if(enterbtn.ClickOff())
				{
					PASSWORD_ENTERED = pw_field.Text();
					Tooltip.EXIT = true;
				}
			}

			if(backbtn.ClickOff())
			{
				backbtn.ResetClicks();
				backbtn.ResetState();
				PASSWORD_ENTERED = string.Empty;
				Tooltip.EXIT = true;
			}
		}
	}
}
