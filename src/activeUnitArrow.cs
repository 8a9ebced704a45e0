/*
 * Shows an arrow at the edge of the UI view that points toward the watched unit while that unit is
 * outside the main camera's view. LateUpdate pulses the arrow's alpha depending on the game state.
 */
using UnityEngine;

public class activeUnitArrow : MonoBehaviour
{
	public SpriteRenderer sr;
	public unit watching;

	public bool thisIsAStupidIdea;
	bool onScreen;

	float a;
	float timer;

	void Start()
	{
		sr.color = manager.GetTeamColor(watching.team, watching.commandable, watching.potentialAlly);
		gameObject.SetActive(!thisIsAStupidIdea);
	}
	void Update()
	{
		Camera ui = uiCam.UICam();
		Vector2 disp = watching.truePos - (Vector2)camScript.inst.truePos;
		float height = Camera.main.orthographicSize * 2;
		float width = height * 16 / 9;
		// Overshoot in either direction counts as off screen, using a 16:9 width.
		if (Mathf.Abs(disp.x) > width / 2 || Mathf.Abs(disp.y) > height / 2)
		{
			onScreen = false;
		}
		else
		{
			onScreen = true;
			return;
		}
		float f = Screen.height;
		if (Screen.height > Screen.width)
		{
			f = Screen.width;
			f = uiCam.UICam().orthographicSize * ((float)Screen.width / Screen.height);
		}
		else 
		{
			f = uiCam.UICam().orthographicSize;
		}
		// Places the arrow on a circle of the UI camera's half-size on its narrower side, moved 24
		// units in toward the centre.
		disp = disp.normalized * f - disp.normalized * 24;
		Vector2 pos = (Vector2)ui.transform.position + disp;
		transform.position = new Vector3(pos.x, pos.y, -50);

		// The angle in radians from straight up is converted to degrees for the rotation about z.
		float angle = tools.GetAngleRadians(new Vector2(0, 1), disp) * -360 / (2 * Mathf.PI);
		transform.rotation = Quaternion.identity;
		transform.Rotate(new Vector3(0, 0, 1), -angle);
	}
	void LateUpdate()
	{
		timer += Time.deltaTime;
		if (timer > 2 * Mathf.PI)
		{
			timer -= 2 * Mathf.PI;
		}
		if (manager.GetCurrentState() == 1 && watching.StillMoving() && !onScreen)
		{
			// Maps sin into 0..1 and then into 0.25..0.8, so sin = 1 gives 0.8. The alpha eases
			// toward that target at 6 per second and fades to zero otherwise.
			float f = Mathf.Sin(timer * 16);
			f = (f + 1) / 2;
			f = f * (.8f - .25f) + .25f;
			a = tools.MoveFloatTowards(a, f, Time.deltaTime * 6);
		}
		else if(manager.GetCurrentState() == 0 && watching.aggroTarget != null && watching.aggroTarget.team == 0 && !onScreen)
		{
			float f = Mathf.Sin(timer * 6);
			f = (f + 1) / 2;
			f = f * (.5f - .15f) + .15f;
			a = tools.MoveFloatTowards(a, f, Time.deltaTime * 6);
		}
		else
		{
			a -= Time.deltaTime * 6;
			if(a < 0)
			{
				a = 0;
			}
		}
		tools.SetAlpha(sr, a);
	}
}
