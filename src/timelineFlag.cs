/*
 * A timeline marker that follows either a unit or a TimedBattleEffect. It maps time 0–5 to x
 * -95..95, placing unit flags above the line and effect flags below. GetSpotY stacks flags of the
 * same kind that sit within 5 units of each other, using Beats for priority. LateUpdate sets depth
 * and snaps the position.
 */
using UnityEngine;

public class timelineFlag : MonoBehaviour {
    public unit following;
    public TimedBattleEffect followingTBE;
    public SpriteRenderer powerSprite;
    public int ind;
    public int ylevel = 1;
    public manDrawer manDraw;
    private Vector2 truePos;
    public uiTimeline parent;

    private Vector2 prevTruePos;
    // Start is called before the first frame update
    void Start() {
        truePos = transform.localPosition;
        prevTruePos = truePos;

        if (following != null && following.repMan != null) {
            manDraw.SetMan(following.repMan);
            manDraw.SetOpacity(1);
        }
        if (followingTBE != null) {
            powerSprite.sprite = Resources.Load<Sprite>("Totem Powers/" + followingTBE.power.ToLower());
        }
    }

    public SpriteRenderer abilityIcon;
    public Sprite atk, grd, heal, inter;

    // Update is called once per frame
    void Update() {
        // Hides the flag when it follows nothing or its unit has no health.
        if (following == null && followingTBE == null) {
            gameObject.SetActive(false);
            return;
        }
        if (following != null && following.health <= 0) {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);

        if (followingTBE != null) {
            abilityIcon.enabled = false;
            if (manager.GetCurrentState() == 1) {
                //clear the way
                return;
            }
            // Time 2.5 maps to x 0.
            float tx = -95 + 190 * followingTBE.time / 5;
            float ty = GetSpotY(truePos.x);

            // Effect flags go below the line: level 1 gives y -8 and level 2 gives -10. Unit flags
            // use 2·level - 3, so level 1 gives -1.
            truePos = Vector2.Lerp(truePos, new Vector2(tx, ty * -2 - 6), Time.deltaTime * 8);
        } else {
            if (following.LastQueuePoint().power != null) {
                abilityIcon.enabled = true;
                ability a = following.LastQueuePoint().power;
                // The icon is chosen from the last queued ability: interact or item first, then
                // heal, then guard, otherwise attack.
                if (a.name == "Interact" || a.name == "UseItem") {
                    abilityIcon.sprite = inter;
                } else if (a.isHeal){
                    abilityIcon.sprite = heal;
                } else if (a.guard) {
                    abilityIcon.sprite = grd;
                } else {
                    abilityIcon.sprite = atk;
                }
            } else {
                abilityIcon.enabled = false;
            }

            if (manager.GetCurrentState() == 1) {
                //clear the way
                return;
            }
            float trueX = -95 + 190 * following.timeIntoTurn / 5;
            float trueY = GetSpotY(truePos.x);

            truePos = Vector2.Lerp(truePos, new Vector2(trueX, trueY * 2 - 3), Time.deltaTime * 8);
            // The man drawing uses state 2 while the flag is more than 1 unit from its target x.
            if (Mathf.Abs(trueX - truePos.x) > 1) {
                manDraw.currentState = 2;
            } else {
                manDraw.currentState = 0;
            }
        }
    }
    void LateUpdate() {
        // Depth follows y. The dragged effect or the highlighted unit goes to -10, and the
        // selected unit goes to -9.5.
        float tz = -5 + .1f * truePos.y;
        if (followingTBE != null) {
            if (TimedBattleEffect.interacting == followingTBE) {
                tz = -10;
            }
        } else {
            if (player.inst.highlighting == following) {
                tz = -10;
            } else if (player.inst.selected == following) {
                tz = -9.5f;
            }
        }
        transform.localPosition = tools.RoundVector(truePos, tz);
    }

    /// <summary>
    /// Starts at level 1 and compares only with flags of the same kind. If a flag that this one
    /// does not beat sits on the level within 5 units in x, it moves up a level and rescans.
    /// </summary>
    private float GetSpotY(float x) {
        int lev = 1;

        bool redo = true;
        while (redo) {
            redo = false;
            for (int i = 0; i < parent.flags.Count; i++) {

                if (parent.flags[i] == null || (following == null) != (parent.flags[i].following == null)) {
                    continue;
                }
                if (parent.flags[i] != null && parent.flags[i] != this &&
                    parent.flags[i].ylevel == lev && !Beats(parent.flags[i])) {
                    if (Mathf.Abs(parent.flags[i].transform.localPosition.x - x) < 5) {
                        lev++;
                        redo = true;
                        break;
                    }
                }
            }
        }
        ylevel = lev;
        return lev;
    }

    /// <summary>
    /// Priority order is the dragged effect, then the highlighted unit, then the selected unit,
    /// then the lower ind.
    /// </summary>
    bool Beats(timelineFlag tf) {
        if (tf.followingTBE != null) {
            if (TimedBattleEffect.interacting == tf.followingTBE) {
                return false;
            }
            if (TimedBattleEffect.interacting == followingTBE) {
                return true;
            }
            return ind < tf.ind;
        }
        if (player.inst.highlighting == tf.following) {
            return false;
        }
        if (player.inst.highlighting == following) {
            return true;
        }
        if (player.inst.selected == tf.following) {
            return false;
        }
        if (player.inst.selected == following) {
            return true;
        }

        return ind < tf.ind;
    }
}
