/*
 * Toggles the group-move reticle from a click or the GroupMoveButton input. The button fades in
 * only while manager state is 0 and no cutscene, win or loss is on.
 */
using UnityEngine;

public class groupMoveButton : MonoBehaviour {
	public Sprite reg;
	public Sprite hl;
	Vector3 home;
	SpriteRenderer sr;
	BoxCollider2D col;
	public static groupMoveButton inst;
	bool visible;
	public bool enabled;
	public GameObject groupMoverReticle;
	public static bool disableGroupMove;
	float flashTimer;

	void Start () {
		sr = GetComponent<SpriteRenderer>();
		col = GetComponent<BoxCollider2D>();
		tools.SetAlpha(sr, 0);
		inst = this;
	}

	void Update () {

		inst = this;
		if(manager.GetCurrentState() != 0 || disableGroupMove || fgm.cutscene || manager.HasWon() || manager.HasLost()) {
			visible = false;
			groupMoverReticle.SetActive(false);
			sr.sprite = reg;
			return;
		}
		else {
			visible = true;
		}
		if(groupMoverReticle.activeSelf) {

			// While the reticle is active, flashTimer runs a 0.4-second cycle, hidden below 0.2
			// and shown above, so the button blinks 0.2 seconds off and 0.2 on.
			flashTimer -= unit.dt();
			if(flashTimer < 0.2f)
				visible = false;
			else 
				visible = true;

			if(flashTimer < 0) {
				flashTimer += 0.4f;
			}
		}
		else {
			sr.enabled = true;
			flashTimer = 0.4f;
		}

		if(col.OverlapPoint(uiCam.UICam().ScreenToWorldPoint(FInput.mousePosition))) {
			sr.sprite = hl;
			if(FInput.GetMouseButtonDown(0)) {
				soundPlayer.PlayFromResources("sounds/equipKey", 0.5f, 1f);
				StartCoroutine(tools.FlickerSprite(sr, false));
				Ref();
			}
		}
		else {
			sr.sprite = reg;	
		}

		if(FInput.GetButtonDown("GroupMoveButton", false)) {
			soundPlayer.PlayFromResources("sounds/equipKey", 0.5f, 1f);
			StartCoroutine(tools.FlickerSprite(sr, false));
			Ref();
		}

		if(manager.GetCurrentState() == 1) {
			if(groupMoverReticle.activeSelf) {
				soundPlayer.PlayFromResources("sounds/equipKey", 0.5f, 1f);
				Ref();
			}
		}
	}

	void LateUpdate () {
		// Fades at 8 alpha per second in either direction.
		if(!visible)
			tools.SetAlpha(sr, sr.color.a - Time.deltaTime*8);
		else
			tools.SetAlpha(sr, sr.color.a + Time.deltaTime*8);
	}

	/// <summary>
	/// Does nothing until an instance has run Start.
	/// </summary>
	public static void Refresh () {
		if(inst == null)
			return;
		inst.Ref();
	}

	public void Ref () {
		groupMoverReticle.SetActive(!groupMoverReticle.activeSelf);
	}


	
}
