/*
 * Builds and runs a one-off kick that one unit delivers to another. DoKick sets up a fresh kick
 * aimed at the target's position and hands it to the unit. Its ActRtn coroutine optionally steps
 * forward, shows the effect, launches and smacks the target, applies any boot effect, pauses, then
 * recoils the kicker and finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class kick : ability {

	unit target;//target unit
	float initialRange=8f;//initial range the unit will move towards
	Vector2 walkingDirection=Vector2.zero;//unit's walking direction
	public kick() {

		name="Kick";
		description="Unit will automatically kick enemies they come into contact with.";
		walkingDirection=Vector2.zero;
		no_start_effect=true;
	}

	protected override void _SetStats(man m) {
		canUseManual=false;
		initialRange=0f;
		noMoveAfterCast=false;
		range=14f;
		walkingDirection=Vector2.zero;
	}
	//static function to activate the kick
	public static void DoKick(unit u, unit target,Vector2 walkDirection) {
		// Returns when the unit already has an ability running, so a kick never replaces one in
		// progress.
		if(u.usingPower!=null) return;
		kick k=new kick();
		Vector2 dif=target.Pos()-u.Pos();



		k.parent=u;
		k.target=target;
		k.SetStats(u.repMan,false);
		k.DoReset();

		k.clickPos=u.Pos()+dif;
		k.relativeClickPos=dif;

		k.walkingDirection=walkDirection;

		u.StartNewAbility(k);
	}

	public override System.Collections.IEnumerator ActRtn() {

		Vector2 pos=clickPos;
		float speed=200f;
		Vector2 oDif=pos-parent.truePos;
		Vector2 oDir=oDif.normalized;
		float rangeLeft=initialRange;
		// Steps at 200 units per second, clamping the last step so the total travelled is exactly
		// initialRange; with initialRange at 0 no step is taken.
		while(rangeLeft>0f) {
			float delt=speed*unit.fdt();
			if(delt>rangeLeft) {
				delt=rangeLeft;
			}
			rangeLeft-=delt;
			parent.truePos=parent.truePos+oDir*delt;

			yield return 1;

		}
		GameObject o=tools.CreateFromResources("KickEffect");
		o.transform.position=parent.transform.position+new Vector3(0,5f,0.5f);
		float regRange=40f;
		// Width follows range against a 40-unit base, e.g. range 14 gives 14*0.75/40 = 0.2625.
		o.transform.localScale=new Vector3(range*0.75f/regRange,0.5f,1f);
		o.transform.right=oDir;


		float ttt=0f;

		Vector2 kickDirection=oDir;


		if(walkingDirection.magnitude>0f) { //if they can walk...
			Vector2 facing=walkingDirection.normalized;
			Vector2 dir=oDir.normalized;
			Vector2 vv=(Vector2)Vector3.Project(dir,facing);
			Vector2 v;
			// Keeps the part of the kick direction at right angles to the walk, e.g. kicking along
			// (1,0) while walking along (0.707,0.707) leaves (0.5,-0.5), normalized to
			// (0.707,-0.707); a kick straight along the walk leaves zero and falls back to the
			// kick direction.
			v=dir-vv;

			if(v.magnitude==0) {//I think this gets the direction in which the unit is currently rotated X degrees.
				v+=dir.normalized;
			}

			v=v.normalized;
			kickDirection=v;


		}

		unit u=target;
		if(u==null) {
			Debug.Log("No unit!");
		}
		else {
			float knockUpValue=1f;
			// A target already in the air gets no extra launch, only the smack.
			if(u.status.knockedUp) { }
			else {
				if(parent.currentAccessory is knockoutboots) knockUpValue=2f;
				u.AddKnockUpVelocity(75f * knockUpValue);
				u.AddKnockBackVelocity((kickDirection * 25f) * knockUpValue);
			}
			u.Smack(knockUpValue);
			was_auto=true;
			if(parent.currentAccessory!=null && parent.currentAccessory is steeltoedboots) {
				u.Damage(this,1,parent);
			}
			else if(parent.currentAccessory!=null && parent.currentAccessory is shockwaveboots) {
				u.Damage(this,0,HitActions.MakeStun(1),parent);
			}
		}

		ttt=0.05f;
		while(ttt>0f) {
			ttt-=unit.fdt();
			yield return 1;
		}

		parent.AddKnockBackVelocity(-kickDirection * 15f);
		yield return 1;

		ResetWeaponSprite();
		parent.FinishActAbility(false);//just resets the drawer and weapon while finishing the attack...
		parent.drawer.ResetWeapon();
		yield break;
	}
}
