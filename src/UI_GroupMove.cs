/*
 * Drives the static ACTIVE flag from a click toggle, which holding the g key inverts for as long
 * as it is held, and shows the state on an icon. Each frame ACTIVE is cleared when there is no
 * manager instance; otherwise it is recomputed and the icon's color and displacement frames are
 * swapped.
 */
using UnityEngine;

public class UI_GroupMove : MonoBehaviour {
	public static bool ACTIVE;
	private menuButton mb;
	private bool toggled_on;
	
	public SpriteRenderer icon;
	private displaceAnim iconAnim;
	public Color active_icon_color;
	private Color reg;
	/// <summary>
	/// Frames for the icon's displaceAnim: one rest offset, or two offsets of -1 and 1 on y while
	/// active.
	/// </summary>
	private Vector2[] regdisp = new Vector2[]{new Vector2(0, 0)};
	private Vector2[] activedisp = new Vector2[]{new Vector2(0, -1), new Vector2(0, 1)};
	void Awake()
	{
		mb = GetComponent<menuButton>();
		iconAnim = icon.GetComponent<displaceAnim>();
		reg = icon.color;
	}
	void Update () {
		if(manager.inst == null)
		{
			ACTIVE = false;
			return;
		}
		if(mb.ClickOff())
			toggled_on = !toggled_on;
		
		bool local_toggle = toggled_on;
		if(Input.GetKey("g"))
			local_toggle = !local_toggle;
		
		ACTIVE = local_toggle;
		
		if(ACTIVE)
		{
			icon.color = active_icon_color;
			iconAnim.frames = activedisp;
		}
		else
		{
			icon.color = reg;
			iconAnim.frames = regdisp;
		}
	}
}
