using UnityEngine;

/// <summary>
/// Tracks whether the player is on a gamepad: any stick or pad button turns ACTIVE on, and moving
/// or clicking the mouse turns it off again. While ACTIVE, FInput moves the cursor with the left
/// stick.
/// </summary>
public class JoystickSupport : MonoBehaviour {
	public static bool ACTIVE;

	static readonly string[] padButtons = { "Joy A", "Joy B", "Joy X", "Joy LB", "Joy Back", "Joy Start", "Joy LClick" };
	static readonly string[] padAxes = { "Joy L Horizontal", "Joy L Vertical", "Joy R Horizontal", "Joy R Vertical", "Joy RT" };

	Vector3 lastMouse;

	/// <summary>
	/// The right stick, zero inside the dead zone.
	/// </summary>
	public static Vector2 RightStick(float deadZone) {
		Vector2 v = new Vector2(Input.GetAxis("Joy R Horizontal"), Input.GetAxis("Joy R Vertical"));
		if (v.magnitude <= deadZone) {
			return Vector2.zero;
		}
		return v;
	}

	/// <summary>
	/// Cursor speed factor from the options, 1 by default.
	/// </summary>
	public static float StickSensitivity() {
		return PlayerPrefs.GetFloat("Joystick_Sensitivity", 1f);
	}

	void Update() {
		bool pad = false;
		foreach (string b in padButtons) {
			if (Input.GetButton(b)) {
				pad = true;
			}
		}
		foreach (string a in padAxes) {
			if (Mathf.Abs(Input.GetAxis(a)) > 0.2f) {
				pad = true;
			}
		}
		if (pad) {
			ACTIVE = true;
		} else if (Input.mousePosition != lastMouse || Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1)) {
			ACTIVE = false;
		}
		lastMouse = Input.mousePosition;
	}
}
