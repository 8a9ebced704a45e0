/*
 * Routes mouse, button and cursor queries through one place that also honours joystick buttons, a
 * playback override from SuperfastPlayer, and a console or chat that is taking typed text. The
 * static fields are shared state, and only this component fills them: its coroutine sets them, and
 * so does LateUpdate. The static queries are current only while one instance is running.
 * LateUpdate also toggles the console on a double tap of the Win button and detects double clicks.
 * It also moves a joystick-driven cursor with the left stick and snaps it toward nearby menu
 * buttons.
 */
using UnityEngine;
using System.Collections;

public class FInput : MonoBehaviour {
    /// <summary>
    /// Starts at 10. The double-click logic treats exactly 10 as the value set on the frame a
    /// double click was just registered.
    /// </summary>
    static float double_click_timer = 10;
    /// <summary>
    /// Cursor position in screen pixels, for callers to read instead of Input.mousePosition.
    /// LateUpdate sets it from the stick, the override player or the real mouse, and always leaves
    /// z at 1.
    /// </summary>
    public static Vector3 mousePosition;



    /// <summary>
    /// Raised for one frame by LateMouseRtn after a real left-button press. GetMouseButtonDown(0)
    /// returns it in place of Unity's own flag.
    /// </summary>
    static bool late_mouseDown;



    static bool double_click;
	/// <summary>
	/// The menu button under the cursor on the first click of a pair; double_click_b holds the one
	/// under the second click.
	/// </summary>
	static menuButton double_click_a;
	static menuButton double_click_b;
    /// <summary>
    /// Assigned elsewhere. LateUpdate clears it once button 0 is neither pressed, held nor
    /// released.
    /// </summary>
    public static menuButton clicked_down_on;
    /// <summary>
    /// Seconds since the last Win release. It jumps to 10 after a toggle, so the next tap cannot
    /// count as quick.
    /// </summary>
    float console_tap;

    /// <summary>
    /// With the flag set, both clicks must also have landed on the same menuButton. Two nulls count
    /// as the same.
    /// </summary>
    public static bool DoubleClick(bool only_if_clicked_same_button = false){
        if(only_if_clicked_same_button == false){
            return double_click;
        }
        return double_click && double_click_a == double_click_b;
    }
    /// <summary>
    /// Joystick A and B stand in for mouse buttons 0 and 1 before the override player is asked. For
    /// button 0, the real mouse press comes from the delayed late_mouseDown flag.
    /// </summary>
    public static bool GetMouseButtonDown(int i)
    {
        if (i == 0 && GetButtonDown("Joy A")) { return true; }
        if (i == 1 && GetButtonDown("Joy B")) { return true; }
        if (SuperfastPlayer.OverrideMouse())
        {
            return SuperfastPlayer.ClickDown(i);
        }
        if (i > 0)
        {
            return Input.GetMouseButtonDown(i);
        }
        return late_mouseDown;
    }
    public static bool GetMouseButton(int i)
    {
        if(i == 0 && GetButton("Joy A")) { return true; }
        if(i == 1 && GetButton("Joy B")) { return true; }
        if(SuperfastPlayer.OverrideMouse())
        {
            return SuperfastPlayer.Click(i);
        }
        return Input.GetMouseButton(i);
    }
    public static bool GetMouseButtonUp(int i)
    {
        if (i == 0 && GetButtonUp("Joy A")) { return true; }
        if (i == 1 && GetButtonUp("Joy B")) { return true; }
        if (SuperfastPlayer.OverrideMouse())
        {
            return SuperfastPlayer.ClickUp(i);
        }
        return Input.GetMouseButtonUp(i);
    }

	/// <summary>
	/// While this is true, the GetButton wrappers report false unless no_interrupt is passed.
	/// </summary>
	public static bool SomethingIsTyping(){
		return fgm_console.ACTIVE || NetChat.Typing();
	}
	public static bool GetButtonDown(string n, bool no_interrupt = false){
		if(SomethingIsTyping() && no_interrupt == false){ return false; }
		return Input.GetButtonDown (n);
	}
	public static bool GetButton(string n, bool no_interrupt = false){
		if(SomethingIsTyping() && no_interrupt == false){ return false; }
		return Input.GetButton (n);
	}
	public static bool GetButtonUp(string n, bool no_interrupt = false){
		if(SomethingIsTyping() && no_interrupt == false){ return false; }
		return Input.GetButtonUp (n);
	}


    public static string inputString
    {
        get
        {
            string original = Input.inputString;
            string ret = "";
            foreach(char c in original)
            {
                ret += c;
            }
            return ret;
        }
    }
    /// <summary>
    /// True only when button i is neither held, pressed nor released this frame, as reported by the
    /// wrappers above.
    /// </summary>
    public static bool NoMouseButton(int i)
    {
        return !(GetMouseButton(i) || GetMouseButtonDown(i) || GetMouseButtonUp(i));
    }
    
    /// <summary>
    /// Stick snapping is skipped while the selected unit is aiming or dragging. Both manager.inst
    /// and player.inst must exist for this to apply.
    /// </summary>
    bool NotAGoodTimeToSnap()
    {
        bool high_altitude = manager.inst != null && player.inst != null;
        if(high_altitude && player.inst.selected != null)
        {
            if(player.inst.selected.aimingPower != null || player.inst.selected.dragging) { return true; }
        }
        return false;
    }

    void Start()
    {
        StartCoroutine(LateMouseRtn());
    }
    /// <summary>
    /// Each pass clears the flag and waits a frame. If a press is seen, it waits one more frame and
    /// raises the flag, and the next pass clears it after one frame.
    /// </summary>
    IEnumerator LateMouseRtn()
    {
        while(true)
        {
            late_mouseDown = false;
            yield return 1;
            if(Input.GetMouseButtonDown(0))
            {
                yield return 1;
                late_mouseDown = true;
                yield return 1;
            }
        }
    }

	void LateUpdate () {
        if(GetMouseButton(0) == false && GetMouseButtonUp(0) == false && GetMouseButtonDown(0) == false)
        {
            clicked_down_on = null;
        }

        // Two Win releases less than 0.6 s apart toggle the console, and a single release closes
        // an open console. The timer then jumps to 10, so a third quick tap starts a new pair.
        if (Input.GetButtonUp("Win"))
        {
            if(console_tap < 0.6f || fgm_console.ACTIVE)
            {
                fgm_console.ACTIVE = !fgm_console.ACTIVE;
                console_tap = 10;
            }
            else
            {
                console_tap = 0;
            }
        }
        console_tap += Time.deltaTime;



        // A press within 0.4 s of a first click makes a double click. Setting the timer to exactly
        // 10 stops the next block from treating this press as a new first click.
        if (GetMouseButtonDown(0) && double_click_timer < 0.4f)
        {
            double_click_b = menuButton.CurrentMouseOver();
            double_click = true;
            double_click_timer = 10;
        }
        else
        {
            double_click = false;
        }
        // Any other press records the button under the cursor and restarts timing at 0. For
        // example, clicks at 0 s and 0.3 s make a double click, and a third at 0.5 s starts a new
        // pair.
        if(GetMouseButtonDown(0) && double_click_timer != 10)
        {
            double_click_a = menuButton.CurrentMouseOver();
            double_click_b = null;
            double_click_timer = 0;
        }
        else
        {
            double_click_timer += Time.deltaTime;
        }

        if (JoystickSupport.ACTIVE)
        {
            if (systemMenu.CursorVisible())
            {
                // The stick has a 0.2 deadzone, and holding RT past 0.1 cuts speed to 0.35. Each
                // frame moves the cursor Screen.width/100 times stick times sensitivity, with no
                // frame-time scaling: 19.2 px at 1920 wide, full tilt, sensitivity 1.
                Vector3 axis = new Vector3(Input.GetAxis("Joy L Horizontal"), Input.GetAxis("Joy L Vertical"), 0);
                float sloomed = 1;
                if(Input.GetAxis("Joy RT") > 0.1f)
                {
                    sloomed = 0.35f;
                }

                if (axis.magnitude > 0.2f)
                {
                    mousePosition += axis * (Screen.width / 100f) * 1 * sloomed * JoystickSupport.StickSensitivity();
                }

                if (NotAGoodTimeToSnap() == false) // Check to make sure the user isn't dragging something right now.
                {
                    if (PlayerPrefs.GetInt("Joystick_SnapToButtons", 1) == 1)
                    {
                        // Snapping uses the closest button that is within Screen.width/24 px (80
                        // px at 1920) or whose collider contains the cursor.
                        float found_dist = 0;
                        menuButton b = menuButton.ClosestButton(mousePosition, out found_dist);
                        float max_range = Screen.width / 24f;
                        if (b != null)
                        {
                            if (found_dist < max_range || (b.Collider().OverlapPoint(b.Cam().ScreenToWorldPoint(mousePosition))))
                            {
                                // Stronger stick input weakens the pull, and it vanishes at
                                // magnitude 1.2. With the stick at rest, at 60 fps, the cursor
                                // closes about 16% of the gap per frame.
                                float slowness_factor = 1.2f - axis.magnitude;
                                if (slowness_factor < 0) { slowness_factor = 0; }

                                Vector2 mouse_pos = mousePosition;
                                Vector2 snap_pos = b.ScreenPosition();
                                Vector2 direction = snap_pos - mouse_pos;
                                // Caps the target at max_range, so a distant button found by
                                // collider overlap pulls no further than that.
                                if (direction.magnitude > max_range)
                                {
                                    snap_pos = mouse_pos + (snap_pos - mouse_pos).normalized * max_range;
                                }

                                mouse_pos = Vector2.Lerp(mouse_pos, snap_pos, 8 * slowness_factor * Time.deltaTime);
                                mousePosition = new Vector3(mouse_pos.x, mouse_pos.y, mousePosition.z);
                            }
                        }
                    }
                }
            }
        }
        else if (SuperfastPlayer.OverrideMouse())
        {
            mousePosition = SuperfastPlayer.inst.mousePosition;
        }
        else if (Input.GetKey(KeyCode.PageUp) == false)
        {
            SetMousePosition();
        }

        // Clamp cursor if we're dragging an ability OR if the cursor is being snapped towards something else by the joystick input.
        if (JoystickSupport.ACTIVE || (player.inst != null && player.inst.selected != null && player.inst.selected.dragging))
        {
            mousePosition.x = Mathf.Clamp(mousePosition.x, 0, Screen.width);
            mousePosition.y = Mathf.Clamp(mousePosition.y, 0, Screen.height);
        }

        // Z value that is used by unity in the presence of the hardware cursor. Normally, Z decides the distance at which the cursor is clickable.
        mousePosition.z = 1;
    }
    void Update(){}

    /// <summary>
    /// Returns early under joystick control, so the hardware mouse cannot overwrite the
    /// stick-driven cursor.
    /// </summary>
    public static void SetMousePosition() //Must use in update to avoid interference from fgm.
    {
        if (JoystickSupport.ACTIVE) { return; }

        mousePosition = Input.mousePosition;
    }
}
