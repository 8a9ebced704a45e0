/*
 * Lobbed projectile that keeps a ground position and a separate height. Each physics step moves
 * the ground point by velocity and the height by a vertical speed that gravity reduces, all scaled
 * by the manager's frame speed. Whenever the height reaches zero, it is mirrored, the projectile
 * may explode, the vertical speed reverses with damping, and one bounce is used up. The object is
 * destroyed after its last bounce or when lifetime runs out. LateUpdate draws it at the ground
 * point raised by its height.
 */
using System;
using UnityEngine;

[Serializable]
public class arrowBouncer : MonoBehaviour {
    public Vector2 initialVelocity;
    public float initialHV, initialH;
    public float gravity = -300f;
    public float bounceDamp = 0.7f;
    public float lifetime = 8f;
    public unit parent;
    public bool explode = true;
    public int numBounces = 2;
    public int damage = 5;
    public int onlyDamageTeam = -1;
    public float explodeRadius = 16f;
    public GameObject explosion;
    public string overrideSoundName = string.Empty;

    public float rumbleAmount = 7f;


    private float t;

    public Vector2 velocity;

    private float h;
    private float hv;
    public Vector2 truePos;

    public bool goAwayOnPlanning;

    /// <summary>
    /// Runtime state is copied from the initial values. A NaN x velocity destroys the object at
    /// once.
    /// </summary>
    void Start() {
        h = initialH;
        this.truePos = (Vector2) this.transform.position;
        hv = initialHV;
        velocity = initialVelocity;
        t = lifetime;

        if (float.IsNaN(velocity.x)) {
            Destroy(this.gameObject);
        }
    }

    float TimeFrame() {
        return unit.fdt() * manager.inst.GetFrameSpeed();
    }

    void FixedUpdate() {
        // Projectiles marked goAwayOnPlanning vanish once the select state begins; all others set
        // mob.mobActing each step.
        if (goAwayOnPlanning && manager.GetCurrentState() == manager.gameState.select) {
            Destroy(this.gameObject);
        }
        if (!goAwayOnPlanning) {
            mob.mobActing = true;
        }
        h += hv * TimeFrame();
        truePos += velocity * TimeFrame();
        
        hv += gravity * TimeFrame();
        // The height is reflected and the vertical speed damped, so hv -100 with bounceDamp 0.7
        // becomes 70 upward.
        if (h <= 0f) {
            h = -h;

            if (explode) {
                Explode();
            }

            hv = -hv * bounceDamp;
            numBounces--;

            if (numBounces <= 0) {
                // Particle systems are unparented and stopped, so their trails fade out instead of
                // being destroyed with the projectile.
                foreach(ParticleSystem ps in this.GetComponentsInChildren<ParticleSystem>()) {
                    ps.transform.parent = null;
                    ps.Stop();
                }
                Destroy(this.gameObject);
            }
        }

        t -= TimeFrame();
        if (t < 0f) {
            foreach (ParticleSystem ps in this.GetComponentsInChildren<ParticleSystem>()) {
                ps.transform.parent = null;
                ps.Stop();
            }
            Destroy(this.gameObject);
        }
        
    }

    void LateUpdate() {
        // The draw depth comes from the ground y, not the lifted height, so sorting follows the
        // ground point.
        this.transform.position = tools.RoundVector(truePos + new Vector2(0, h), truePos.y * 0.01f);
    }

    void Explode() {

        camScript.inst.StartRumble(rumbleAmount, 0.3f, 30f);
        GameObject g = Instantiate(explosion, truePos, Quaternion.identity);
        // Any override name shorter than 2 characters falls back to the default hit sound.
        if (overrideSoundName.Length < 2) {
            overrideSoundName = "sounds/cannonHit";
        }
        soundPlayer.PlayFromResources(overrideSoundName, 1f, 1f);
        g.transform.localScale = Vector2.one * 2f;
        g.transform.position = truePos;

        foreach (Collider2D col in Physics2D.OverlapCircleAll(truePos, explodeRadius, abilityPrefabs.inst.justHitBoxMask)) {
            unit u = col.transform.parent.GetComponent<unit>();
            if (u != null) {
                // onlyDamageTeam -1 damages every team; any other value limits damage to that
                // team. Units within 16 take full damage, and those farther out take half, so 5
                // becomes RoundToInt(2.5), which is 2.
                if (onlyDamageTeam == -1 || onlyDamageTeam == u.team) {
                    Vector2 distance = u.truePos - truePos;
                    if (distance.magnitude < 16f) {
                        u.Damage(this, damage);
                    } else {
                        u.Damage(this, Mathf.RoundToInt((float) damage/2f));
                    }
                }
            }
        }
    }
}
