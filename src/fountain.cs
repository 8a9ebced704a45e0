/*
 * A thrown healing flask. Aiming places a radial reticle at a point clamped in distance and cut
 * short by obstacles. StartAbility launches a vial on an arc timed to reach that point, and
 * ActUpdate moves it each frame until it lands and spawns a healing fountain for the owner's team.
 * targetPos carries the aim, or the AI's choice of the nearest enemy's home, over to the throw.
 */
using UnityEngine;
[System.Serializable]
public class fountain:ability{
    public Vector2 targetPos;
    float radius = 16 *2;
    float maxDist = 16*8;
    float minDist;
    float jumpVelocity = 200;
    Vector2 vialVelocity;
    float vialY;
    float vialYVelocity;
    SpriteRenderer vial;
    SpriteRenderer vialShadow;
    Vector2 vialPos;
    bool hit;
    float knockUpV = 35;
    float knockBackV = 25;
    int numSmoke = 10;
	public override void Reset(){
        hit = false;
        code = 13;
        totalCooldown = 5;
        radius =16*2;
        name = "Fountain";
        // Example: strength 35 gives 4 + round(3.5) = 8 damage, and vitality 30 gives a heal of 12
        // + 5 = 17.
        damage = 4 + Mathf.RoundToInt(GetParentMan().strength/10f);
        healAmount = 12 + Mathf.RoundToInt(GetParentMan().vitality / 6f);
        autoRadius = 16*4;
        canUseAuto = false;
        isHeal = true;
        description = "Unit throws a\nhealing flask\nto a location,\ncreating a healing\nfountain.";
    }
    protected override void _CancelAim() {
        // Cancelling hides the radial reticle, moves it off screen, detaches it from the owner and
        // restores its radius.
        if(reticle != null) {
            reticle.gameObject.SetActive(false);
            reticle.transform.position = new Vector3(-10000,0,0);
            reticle.GetComponent<radialReticle>().parent = null;
            reticle.GetComponent<radialReticle>().radius = radius;
        }
    }
    public override void AimUpdate() {
        if(reticle != null) {
            reticle.gameObject.SetActive(true);
        }
        Vector2 dir = Camera.main.ScreenToWorldPoint(FInput.mousePosition);
        SetReticle(1,radius);
        if(Vector2.Distance(dir,parent.truePos) > 0) {
            // The throw distance is clamped between minDist and maxDist (128 units).
            float extraForThirtyTwo = Vector2.Distance(dir, parent.truePos);
            if(extraForThirtyTwo > maxDist){ extraForThirtyTwo = maxDist;}
            if(extraForThirtyTwo < minDist){ extraForThirtyTwo = minDist;}

            if(reticle != null) {
                reticle.transform.position = (parent.truePos + (dir - parent.truePos).normalized * extraForThirtyTwo).RoundVector(-80);
                reticle.GetComponent<radialReticle>().parent = parent;
                reticle.GetComponent<radialReticle>().radius = radius;
            }
            if(reticle != null) {
                // This second placement cuts the throw at the first obstacle on justObstMask and
                // overwrites the first, so a click stores the cut-short point.
                Vector2 finalPos = parent.truePos + (dir - parent.truePos).normalized * extraForThirtyTwo;
                RaycastHit2D hit = Physics2D.Linecast(parent.truePos, finalPos, abilityPrefabs.inst.justObstMask);
                if(hit.collider != null) {
                    finalPos = hit.point;
                }
                reticle.transform.position = (finalPos).RoundVector(-80);
				reticle.GetComponent<radialReticle>().parent = parent;
			}
			if(unit.mouseClick && !uiCam.overlapGUI) {
                // targetPos is read from the reticle, so it is the clamped, cut-short point, with
                // the Vector3 z dropped.
                targetPos = reticle.transform.position;
                if(reticle != null) {
                    reticle.transform.position = new Vector3(-10000,0,0);
                    reticle.GetComponent<radialReticle>().parent = null;
                }
                FinishAiming();
            }
        } else {
            if(reticle != null) {
                reticle.transform.position = new Vector3(-10000,0,0);
            }
        }
	}
    public override void StartAbility() {
        float g = parent.status.knockUpGravity;
        // A vertical launch at jumpVelocity under gravity g stays in the air for 2v/g. The
        // horizontal speed is set so the vial covers the target distance in that time. Example:
        // with g 800 the flight lasts 0.5 s, so a 100-unit throw moves at 200 units/s.
        float apex = (jumpVelocity * 2 / g);
        float distance = Vector2.Distance(targetPos, parent.truePos);
        float velocityMag = distance / apex;
        vial = (Instantiate(Resources.Load("vialObj")) as GameObject).GetComponent<SpriteRenderer>();
        vialShadow = vial.transform.Find("vialShadow").GetComponent<SpriteRenderer>();
        vialVelocity = (targetPos-parent.truePos).normalized*velocityMag;
        vialYVelocity = jumpVelocity;
        vialPos = parent.truePos;
        vialY = 7;
        soundPlayer.PlaySound(19);
    }
    public override void ActUpdate() {
        // The vial moves across the ground plane at constant velocity while its height is
        // integrated separately under the knock-up gravity. The shadow stays at the ground
        // position.
        vialPos += vialVelocity * unit.fdt();
        vialYVelocity -= parent.status.knockUpGravity*unit.fdt();
        vialY += vialYVelocity * unit.fdt();
        vial.transform.position = (vialPos + new Vector2(0,vialY)).RoundVector(0.01f*vialPos.y);
        vialShadow.transform.position = (vialPos).RoundVector(0.01f * vialPos.y);
        // The vial lands when its height drops to 1 or below. The fountain is spawned at the
        // vial's ground position for the owner's team, and the ability ends.
        if(vialY <= 1) {
            GameObject v = (Instantiate(Resources.Load("healFountain")) as GameObject);
            v.transform.position = vialPos;
            v.GetComponent<healingFountain>().team = parent.team;
            soundPlayer.PlaySound(18);
            soundPlayer.PlayFromResources("clericheal",1,1);
            camScript.inst.StartRumble(4,0.2f);
            vial.GetComponent<anim2D>().Die();
            parent.FinishActAbility();
        }
    }
	public override void AIEvaluateChild(int queuePoint) {
		unit targ = aiTools.FindClosestEnemy(parent,500);
		// The AI throws only at the closest enemy within 500, and only when it is inside 90
		// percent of maxDist (115.2 units), in line of sight from 6 units up, and with no obstacle
		// in a 16 × 16 box around the drag point.
		if(targ != null && Vector2.Distance(parent.GetCurrentDragPoint(),targ.GetHome()) < maxDist*0.9f) {
			if(Physics2D.Linecast(parent.GetCurrentDragPoint()+new Vector2(0,6),targ.GetHome(),abilityPrefabs.inst.justObstMask).collider == null) {
				Vector2 testHitBox = new Vector2(8,8);
				if(Physics2D.OverlapArea(parent.GetCurrentDragPoint()-testHitBox,parent.GetCurrentDragPoint()+testHitBox,abilityPrefabs.inst.justObstMask) == null) {
					parent.aimingPower = this;
					targetPos = targ.GetHome();
					parent.spendingLeft = 0;
					FinishAiming();
				}
			}
		}
	}
}
