/*
 * Static store of cursor sprites, normal and dark, plus shared flags for the hover, pan and aim
 * modes. Initialize loads the sprites from Resources and must run before they are read, since they
 * stay null until then.
 */
using UnityEngine;

public class CursorControl : MonoBehaviour 
{
	public static Sprite regular, hover, pan, aim;
	public static Sprite regular_dark, hover_dark, pan_dark, aim_dark;
	
	public static bool hovering, panning, aiming;
	
	public static void Initialize()
	{
		regular = Resources.Load<Sprite>("cursor/cursor_regular");
		hover = Resources.Load<Sprite>("cursor/cursor_hover");
		pan = Resources.Load<Sprite>("cursor/cursor_pan");
		aim = Resources.Load<Sprite>("cursor/cursor_aim");
		
		regular_dark = Resources.Load<Sprite>("cursor/cursor_regular_dark");
		hover_dark = Resources.Load<Sprite>("cursor/cursor_hover_dark");
		pan_dark = Resources.Load<Sprite>("cursor/cursor_pan_dark");
		aim_dark = Resources.Load<Sprite>("cursor/cursor_aim_dark");
	}
}
