/*
 * Shows a two-option question inside the shared Tooltip and reports the pick through the static
 * CHOICE_MADE. Do fills the texts, shows the holder and switches the Tooltip to its sprite-only
 * box. Update then polls the buttons each frame, and any click sets Tooltip.EXIT and hides the
 * holder.
 */
using UnityEngine;
using UnityEngine.UI;

public class Tooltip_Choice : MonoBehaviour {
	private Tooltip parent;
	public GameObject holder;

	public menuButton choice0btn, choice1btn;
	public menuButton backBtn;

	public Text questionText;
	public TextMesh choice0Text;
	public TextMesh choice1Text;

	/// <summary>
	/// 0 or 1 for a choice, -1 for back; Do resets it to -1, so it stays -1 if the Tooltip closes
	/// without a click.
	/// </summary>
	public static int CHOICE_MADE = -1;

	// Use this for initialization
	public static Tooltip_Choice inst;
	void Start () {
		inst = this;
		parent = transform.parent.parent.GetComponent<Tooltip> ();
	}

	public void Do(string question, string choice0, string choice1, bool canGoBack = false)
	{
		CHOICE_MADE = -1;

		backBtn.SetActive(canGoBack);

		questionText.text = question;
		choice0Text.text = choice0;
		choice1Text.text = choice1;

		holder.SetActive (true);

		Tooltip.SetImportant (string.Empty, "     ", true, false);
		Tooltip.inst.mainBox.SetActive (false);
		Tooltip.inst.spriteOnlyBox.SetActive (true);
	}

	// Update is called once per frame
	void Update () {
		// Checked first, so once the Tooltip is closed no clicks are read and the holder only
		// hides.
		if(!Tooltip.Active())
			holder.SetActive(false);

		else if(choice0btn.ClickOff())
		{
			CHOICE_MADE = 0;
			Tooltip.EXIT = true;
			holder.SetActive(false);
		}
		else if(choice1btn.ClickOff())
		{
			CHOICE_MADE = 1;
			Tooltip.EXIT = true;
			holder.SetActive(false);
		}
		else if(backBtn.ClickOff())
		{
			CHOICE_MADE = -1;
			Tooltip.EXIT = true;
			holder.SetActive(false);
		}
	}
}
