/*
 * Follows the pointer after a slot starts placement, with a small effect orbiting it, and
 * registers itself in the static dragged field while alive. When the drop condition is met, it
 * converts its UI position to a world point, spawns bursts and a TimedBattleEffect carrying the
 * power and slot, adds one use to the slot, shakes the camera, clears dragged and destroys itself.
 */
using UnityEngine;

public class AbbolAbilityPlacer : MonoBehaviour {
	
	public string power = string.Empty;
	Vector3 lv = Vector3.zero;
	
	void Start () {
		dragging = true;
		dragged = this;
		lv += new Vector3(0,0,5);
		z = transform.position.z;
	}
	
	float t = 0;
	public GameObject lilEffect;

	float lt = 0;
	bool dragging = false;
	
	float z;
	
	public static AbbolAbilityPlacer dragged;
	
	public AbbolAbility parent;
	
	public bool onClickOff = true;
	
	float at = 0;
	
	void Update () {
		if (dragging) {
			at += Time.deltaTime;
			// t rises to 1 over about a sixth of a second, so the follow speed eases in after
			// spawning.
			t += Time.deltaTime * 6;
			lt += Time.deltaTime * 5 * (2 + (Mathf.Sin(at)) * 1);
			
			if (t > 1) t = 1;
			
			Vector2 mp = uiCam.GetMousePosition();
			transform.position = Vector3.Lerp(transform.position, mp, Time.deltaTime * t * 12);
			
			//set zee back
			Vector3 pos = transform.position;
			// The lerp toward a 2D point would pull z to zero, so the starting z is restored.
			pos.z = z;
			transform.position = pos;
			
			lilEffect.transform.localPosition = Vector3.Lerp(lilEffect.transform.localPosition, lv, Time.deltaTime * 32);
			
			// The orbit radius wobbles between 7 and 13 around a centre 2 units below the placer.
			lv = new Vector3(Mathf.Cos(lt) * (10 + (Mathf.Sin(lt/2.4f)) * 3), 
			                 Mathf.Sin(lt) * (10 + (Mathf.Sin(lt/2.4f)) * 3), 0) + new Vector3(0,-2,0);
			
			
			// With onClickOff the drop happens on release; otherwise it happens on the next press.
			if ((onClickOff && !FInput.GetMouseButton(0)) || (!onClickOff && FInput.GetMouseButtonDown(0))){
				

				Vector3 mpos = Camera.main.ScreenToWorldPoint(uiCam.UICam().WorldToScreenPoint(transform.position));
				// Depth comes from height: a world y of 50 gives a z of 0.5.
				mpos.z = mpos.y * 0.01f;
				
				for(int i = 0; i < 4; i++){
					GameObject pEx = (GameObject)Instantiate(abilityPrefabs.inst.parryEx);
					pEx.transform.position = mpos + new Vector3(0,2 * i,0);
					pEx.transform.localScale = Vector3.one * 2;
				}
				
				
				
				
				GameObject g = tools.CreateFromResources("TimedBattleEffect");
				g.GetComponent<TimedBattleEffect>().power = power;
				g.GetComponent<TimedBattleEffect>().parent = parent;
				parent.usesSoFar += 1;
				g.transform.position = mpos;
				
				
				if (camScript.inst != null) camScript.inst.StartRumble(5, 0.4f, 20f);
				if (camSnapper.inst != null) camSnapper.inst.doRumble(5, 0.4f);
				
				soundPlayer.PlayFromResources("sounds/power02", 1f, 1f);
				
				dragged = null;
				
				Destroy(gameObject);
			}
		}
	}
	
	public static bool IsDragging() {
		return (dragged != null && dragged.gameObject.activeSelf);
	}
}
