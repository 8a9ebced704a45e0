/*
 * A sweeping fire breath. Aiming or the AI sets a unit direction in velocity, and StartAbility
 * launches the owner in a short hop under heavy gravity. ActUpdate waits for the landing, then
 * starts the particle effect and restores gravity. For one second the direction rotates, and every
 * 0.3 seconds a swept circle cast damages units in front of a mouth point 15 units above the feet.
 * Finish then stops the particles and ends the ability. The started flag and the saved gravity g
 * link StartAbility to the first grounded ActUpdate frame.
 */
using UnityEngine;
[System.Serializable]
public class flamethrower:ability{
    float fullTimer = 0.15f;
    Vector2 swordOrigin = new Vector2(0,6);
    bool hitYet;
    unit hit;
    public Vector2 velocity; 
    float chargeSpeed = 300f;
    float acceleration = 3500f;
    float timer;
    bool pressing;
    float currentSpeed;
    float smokeTimer;
    float stepTimer;
    float originY = 15;
    int damage = 1;
    float hitVelocity;
    float noDamageTimer;
    float flameTimer;
    /// <summary>
    /// Reach of the flame, 90 units. The damage sweep covers this distance, and the AI fires only
    /// within 80 percent of it.
    /// </summary>
    float range = 30f * 3;
    float radius = 7f;
    float angle = 20f;
    float hitTimer;
    GameObject fireObj;
    float initialJump = 200f;
    /// <summary>
    /// Width of the sweep. The flame starts half of this to one side of the aimed direction and
    /// then turns at 1.5 times this per second.
    /// </summary>
    float rotateRange = 30;
    public flamethrower() {
        name = "Flamethrower";
        code = 1;
        totalCooldown = 3;
        description = "Unit breaths fire in a direction.";
    }
    protected override void _SetStats(man m) {
        numHits = 1;
        totalCooldown = 1;
    }
    public override void Reset() {
        swordOrigin = new Vector2(0,6);
        hitYet = false;
        hit = null;
        timer = fullTimer;
        smokeTimer = 0;
        autoRadius = 16 * 2;
        noDamageTimer = 0;
    }
    public override void AimUpdate() {
        Vector2 mousePos = Camera.main.ScreenToWorldPoint(FInput.mousePosition);
        SetReticle(0,0);

        if(Vector2.Distance(mousePos,parent.truePos) > 0) {
            // The reticle length is chargeSpeed × fullTimer = 300 × 0.15 = 45 units from the mouth
            // point, cut short at the first obstacle on obstMask.
            float maxDist = chargeSpeed * fullTimer;


            if(reticle != null) {
                Vector2 finalPos = parent.truePos + swordOrigin + (mousePos - (parent.truePos + swordOrigin)).normalized * maxDist;
                RaycastHit2D hit = Physics2D.Linecast(parent.truePos + swordOrigin, finalPos, abilityPrefabs.inst.obstMask);
                if(hit.collider != null) {
                    finalPos = hit.point;
                }
                reticle.transform.position = (finalPos).RoundVector(-80);
            }

            if(unit.mouseClick && !uiCam.overlapGUI) {
                pressing = true;
            }
            // The click that sets pressing passes this check at once, so a click off the GUI
            // commits the direction in that frame.
            if(unit.mouseClick && !uiCam.overlapGUI&&pressing) {
                velocity = (mousePos - parent.truePos).normalized;
                if(reticle != null) {
                    reticle.transform.position = new Vector3(-10000,0,0);
                }
                FinishAiming();
                pressing = false;
            } else {
                if(unit.mouseClick) {
                    pressing = false;
                }
            }
        } else {
            if(reticle != null) {
                reticle.transform.position = new Vector3(-10000,0,0);
            }
        }
	}
    Vector2 truePos() {
        return parent.truePos + new Vector2(0,originY);
    }

    public override void StartAbility() {
        if(useAutoTrack && tracking != null) {
            unit u = tracking;
            if(u != null) {
                // Leads a tracked unit by its per-second velocity times the time a 300 unit/s
                // travel from the mouth would take. A manual click aims from the owner's feet
                // instead.
                Vector2 finalPos = u.truePos + (u.truePos - u.prevPos) / unit.fdt() * ((u.truePos - truePos()).magnitude / chargeSpeed);
                velocity = (finalPos - truePos()).normalized;
            }
        } else {
            velocity = (clickPos - parent.truePos).normalized;
        }
        // The owner is launched upward and gravity is overridden to 1000 for the hop. The previous
        // gravity is kept in g so ActUpdate can restore it once the flame starts.
        parent.AddKnockUpVelocity(initialJump);
        camScript.inst.StartRumble(5,.5f);
        soundPlayer.PlayFromResources("sounds/lowjump",1,1);
        g = parent.status.GetOverrideGravity();
        parent.status.SetOverrideGravity(1000);
        camScript.inst.StartRumble(2,.2f);
        started = false;
    }

    float g;
    /// <summary>
    /// False until the hop lands; while it is false, ActUpdate does nothing else.
    /// </summary>
    bool started;

    void ActualStart() {
        flameTimer = 1;//how long the total sequence takes
        hitTimer = 0.3f; // how often it does damage
        // The fire object is created once and reused. Each start moves it to the mouth, parents it
        // to the owner, and clears old particles before enabling and replaying them.
        if(fireObj == null) {
            fireObj = GameObject.Instantiate(Resources.Load<GameObject>("flamethrowerFire"),parent.transform.position,Quaternion.identity);
        }
        // Turns the aim by -15 so the sweep in ActUpdate begins to one side of the aimed
        // direction.
        velocity = velocity.Rotate(-rotateRange / 2);
        fireObj.transform.position = parent.truePos + new Vector2(0,originY);
        fireObj.transform.parent = parent.transform;
        fireObj.transform.forward = velocity.normalized;
        foreach(ParticleSystem ps in fireObj.GetComponentsInChildren<ParticleSystem>()) {
            ps.Clear();
        }
        fireObj.gameObject.SetActive(true);
        foreach(ParticleSystem ps in fireObj.GetComponentsInChildren<ParticleSystem>()) {
            ps.Play();
        }
        camScript.inst.StartRumble(3,0.3f);
    }

    float rumbleTimer;

    public override void ActUpdate() {
        if(!started) {
            // While the owner is still knocked up from the hop, the frame is skipped. On the first
            // grounded frame the flame starts and the saved gravity returns.
            if(parent.status.knockedUp) {
                return;
            }
			ActualStart();
            parent.status.SetOverrideGravity(g);
            started = true;
        }
        camScript.inst.StartRumble(9,1);
        soundPlayer.PlaySound(39);
        // Each frame turns the flame by 45 × fdt. Over the 1-second flameTimer that adds up to 45,
        // taking it from -15 to +30 relative to the aim.
        velocity= velocity.Rotate(unit.fdt() * rotateRange*3 / 2);
        fireObj.transform.forward = velocity.normalized;
        flameTimer -= unit.fdt();
        hitTimer -= unit.fdt();
        rumbleTimer -= unit.fdt();
        // Besides the rumble and sound played every frame, a lighter rumble and a repeat of the
        // sound run every 0.04 seconds.
        if(rumbleTimer < 0) {
            camScript.inst.StartRumble(1.25f, 0.6f);
            soundPlayer.PlaySound(39);
            rumbleTimer = 0.04f;
        }
        if(hitTimer <= 0) {
            // Adding 0.3 instead of resetting keeps the rhythm even when a frame overshoots.
            // Starting from 0.3, this gives ticks near 0.3, 0.6 and 0.9 seconds, about three hits
            // of damage 1 per use.
            hitTimer += 0.3f;
            // The circle of radius 7 starts one radius ahead of the mouth and is swept range -
            // radius = 83 units, so it reaches 90 units. Units are found through the parent of the
            // hit-box collider, and the owner is skipped.
            RaycastHit2D[] hits = Physics2D.CircleCastAll(parent.truePos + new Vector2(0,originY) + velocity.normalized * radius, radius, velocity, range - radius, abilityPrefabs.inst.justHitBoxMask);
            foreach(RaycastHit2D hit in hits) {
                unit u = hit.collider.transform.parent.GetComponent<unit>();
                if(u != null  && u != parent) {
                    u.Damage(this,damage,parent);
                }
            }
        }

        if(flameTimer <= 0) {
            Finish();
        }
    }
	public override void AIEvaluateChild(int queuePoint) {
		bool ignoreAlreadyTargeted = false;
		unit u;
		Vector2 tgt = aiTools.TargetForAbility(parent, queuePoint, out u, 5f,ignoreAlreadyTargeted);
		if(u == null) {
			return;
		}
		// The second query looks further ahead in the queue the farther and faster the target is.
		// Example: 60 units away at moveSpeed 100 gives round(6000/1500) = 4, so queuePoint + 5.
		tgt = aiTools.TargetForAbility(parent,  1 + queuePoint + Mathf.RoundToInt((tgt - parent.GetCurrentDragPoint()).magnitude*u.moveSpeed/(5f*chargeSpeed)), out u, 5f,ignoreAlreadyTargeted);
		if(tgt != Vector2.zero && Vector2.Distance(parent.GetCurrentDragPoint(),tgt) < range*0.8f) {
			// Line of sight is tested from 15 units above the drag point, the height the flame
			// comes from.
			if(Physics2D.Linecast(parent.GetCurrentDragPoint() + new Vector2(0,originY),tgt,abilityPrefabs.inst.obstMask).collider == null) {
				parent.aimingPower = this;
				velocity = (tgt - (parent.GetCurrentDragPoint() + new Vector2(0,originY))).normalized;
				parent.spendingLeft = 0;
				FinishAiming();
			}
		}
	}
    void Finish() {
        // The particles are stopped rather than destroyed, so the reused fire object can be
        // replayed on the next start.
        foreach(ParticleSystem ps in fireObj.GetComponentsInChildren<ParticleSystem>()) {
            ps.Stop();
        }
        parent.FinishActAbility();
    }
}
