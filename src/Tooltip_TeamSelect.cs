/*
 * Asks the player for team 0 or 1 inside the shared Tooltip and returns the pick in the static
 * DESIRED_TEAM, with -1 for back. Do only shows the holder and switches the Tooltip to its
 * sprite-only box. Update polls the buttons and sets Tooltip.EXIT on any click.
 */
using UnityEngine;

public class Tooltip_TeamSelect : MonoBehaviour {
	private Tooltip parent;
	public GameObject holder;

	/// <summary>
	/// Do does not reset it, so it keeps its last value if the Tooltip closes without a click.
	/// </summary>
	public static int DESIRED_TEAM;

	public menuButton team0btn, team1btn;
	public menuButton backBtn;
	
	// Use this for initialization
	public static Tooltip_TeamSelect inst;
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
	}
	
	// Update is called once per frame
	void Update () {
		if(!Tooltip.Active())
			holder.SetActive(false);

		else if(team0btn.ClickOff())
		{
			DESIRED_TEAM = 0;
			Tooltip.EXIT = true;
		}
		else if(team1btn.ClickOff())
		{
			DESIRED_TEAM = 1;
			Tooltip.EXIT = true;
		}
		else if(backBtn.ClickOff())
		{
			DESIRED_TEAM = -1;
			Tooltip.EXIT = true;
		}
	}
}
