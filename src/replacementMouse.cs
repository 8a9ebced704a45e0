/*
 * Replaces the system cursor, which it hides every frame, and exposes itself through a static
 * instance. Awake loads the hover sprite, attaches a group-move cursor child and sets defaults.
 * Start destroys the object when a battle manager exists, unless the object sits under a totalUI
 * or a world map avatar exists. Update rescales the object with the camera, and together with
 * LateUpdate it switches off the three cursor sprites each frame.
 */
using UnityEngine;

public class replacementMouse : MonoBehaviour {
	public SpriteRenderer reg, target;
	
	public SpriteRenderer move;
	
	public static replacementMouse inst;
	
	public static float DEFAULTORTH = 100;
	public static float DEFAULTORTHDIV = 6;
	
	public static bool enableForChoice;
	public static bool show = true;
	
	public Camera overrideCamera;
	
	
	public static Sprite current;
	public static bool hovering;
	
	Sprite hover;
	
	public float overrideZ = -1;

	void Awake () {
		hover = Resources.LoadAll<Sprite>("cursor_hover")[0];
		
		// With DEFAULTORTHDIV at 6 this is 180, so a camera size of 360 gives the cursor scale 2.
		DEFAULTORTH = 1080f / DEFAULTORTHDIV;
		inst = this;
		if(overrideCamera == null)
			overrideCamera = Camera.main;
		reg.transform.localPosition = Vector3.zero;
		// -1 marks an unset value and is replaced by -300.
		if(overrideZ == -1)
			overrideZ = -300;
			
		var gm = Instantiate(Resources.Load("groupMoveCursor")) as GameObject;
		gm.transform.parent = transform;
		gm.transform.localPosition = new Vector3(0, 0, -15);
	}

	private void Start(){
		Cursor.visible = false;
		if(manager.inst != null){
			if(transform.parent == null || transform.parent.GetComponent<totalUI>() == null){
				if(worldMapAvatar.inst == null){
					Destroy(gameObject);
					return;
				}
			}
		}
		inst = this;
		transform.parent = null;
	}
	
	void Update () {
		Cursor.visible = false;
		Cursor.lockState = CursorLockMode.None;
		if(overrideCamera != null)
			transform.localScale = Vector3.one * (overrideCamera.orthographicSize / DEFAULTORTH);
		
		reg.gameObject.SetActive(false);
		move.gameObject.SetActive(false);
		target.gameObject.SetActive(false);
	}
	
	bool debugHide;
	
	void LateUpdate(){
		Cursor.visible = false;
		
		if(FInput.GetButton("Win")){
			if(FInput.GetButtonDown("Cancel"))
				debugHide = !debugHide;
		}
			
		reg.enabled = false;
		move.enabled = false;
		target.enabled = false;
	}
	
	void OnPreCull(){
		Cursor.visible = false;
	}
}
