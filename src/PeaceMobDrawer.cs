/*
 * Draws a non-player character from sprites loaded by name under "mobs/" in Resources. Each frame
 * it picks an idle frame or one of four running frames from the inherited facing and running
 * flags, and mirrors the sprite by flipping its local scale. Refresh must run before Update,
 * because it loads the frames, caches the SpriteRenderer and creates the "wep" and shadow
 * children; Start calls it once, and later calls may pass a new name. A sheet that loads from the
 * "_asym" name hands drawing to AsymUpdate, which has its own left and right frames instead of
 * flipping. LateUpdate places the object from truePos.
 */
using UnityEngine;

public class PeaceMobDrawer : CharDrawer
{
    public Sprite[] frames;
    public string name = "";
    private int currentFrame;
    private float frameTimer;

    private SpriteRenderer sr;
    private SpriteRenderer wep;

    public bool asymmetrical;

    private Vector2 prevPos;

    public GameObject shad;

    public float frameTimeMS = 200;
    private float alph = 1;

    Vector3 scale;

    public bool is_static = false;

    void Awake() {
        // Captured once so that every flip negates the original x scale rather than the current,
        // possibly already negated, one.
        scale = transform.localScale;
    }

    void Start() {
        Refresh();
    }

    /// <summary>
    /// "-=-" is the default that means "keep the current name"; any other argument replaces it,
    /// including "", which loads no frames and leaves the drawer hidden.
    /// </summary>
    public void Refresh(string new_name = "-=-") {
        if (! new_name.Equals("-=-"))
            name = new_name;
        
        string rname = name;
        string rname_a = name + "_asym";
        asymmetrical = false;

        if (rname.Equals(""))
            frames = new Sprite[0];
        else {
            frames = Resources.LoadAll<Sprite>("mobs/" + rname);
            if (frames == null || frames.Length == 0) {
                if ((frames = Resources.LoadAll<Sprite>("mobs/" + rname_a)) != null) {
                    asymmetrical = true;
                }
            }
        }

        truePos = transform.position;
        // The "wep" child is made once and reused by later Refresh calls.
        if (wep == null)
            wep = new GameObject("wep").AddComponent<SpriteRenderer>();
        wep.transform.parent = transform;
        wep.transform.localPosition = new Vector3(0, 0, -0.2f);
        wep.sprite = Resources.Load<Sprite>("mobs/wep_" + name);

        prevPos = truePos;

        sr = GetComponent<SpriteRenderer>();

        // The shadow is only built when none is assigned, so repeated Refresh calls do not stack
        // extra shadows.
        if (shad == null) {
            if (shad == null) {
                shad = new GameObject("shad");
            }
            shad.AddComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("shadow");
            shad.GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, 0.25f);
            shad.transform.parent = transform;
            // Sits one unit below the body and further along z.
            shad.transform.localPosition = new Vector3(0, -1, 2);
        }
    }

    void Update() {
        // With no frames the renderer is hidden and nothing else in Update runs, including the
        // weapon, flip and shadow updates.
        if (frames == null || frames.Length < 1) {
            sr.enabled = false;
            return;
        }
        sr.enabled = true;

        if (asymmetrical) {
            AsymUpdate();
            return;
        }

        // The weapon goes behind the body (z +0.1) when facing up and in front of it (z -0.1) when
        // facing down.
        if (facingUp) {
            wep.transform.localPosition = new Vector3(0, 0, 0.1f);
        } else {
            wep.transform.localPosition = new Vector3(0, 0, -0.1f);
        }

        // Flipped when facingUp equals facingLeft, i.e. up-left and down-right; the running branch
        // below repeats the same rule.
        if (facingUp == facingLeft) {
            transform.localScale = new Vector3(-scale.x, scale.y, scale.z);
        } else {
            transform.localScale = new Vector3(scale.x, scale.y, scale.z);
        }
        
        // Elapsed time is subtracted and one frame length (frameTimeMS / 1000 seconds) is added
        // per step, so a long frame skips ahead; with 200 ms frames, 0.1 s left and a 0.5 s frame,
        // the loop advances three frames. The index wraps 0..3.
        if (running) {
            frameTimer -= Time.deltaTime;
            while (frameTimer <= 0) {
                frameTimer += frameTimeMS / 1000f;
                currentFrame ++;
                if (currentFrame > 3) {
                    currentFrame = 0;
                }
            }
            // Symmetric sheet layout: 0 idle down, 1 idle up, 2-5 running down, 6-9 running up.
            if (facingUp) {
                sr.sprite = frames[6 + currentFrame];
                if (facingLeft) {
                    transform.localScale = new Vector3(-scale.x, scale.y, scale.z);
                } else {
                    transform.localScale = new Vector3(scale.x, scale.y, scale.z);
                }
                wep.transform.localPosition = new Vector3(0, 0, 0.1f);
            } else {
                sr.sprite = frames[2 + currentFrame];
                if (!facingLeft) {
                    transform.localScale = new Vector3(-scale.x, scale.y, scale.z);
                } else {
                    transform.localScale = new Vector3(scale.x, scale.y, scale.z);
                }
                wep.transform.localPosition = new Vector3(0, 0, -0.1f);
            }
        } else {
            if (facingUp) {
                sr.sprite = frames[1];
            } else {
                sr.sprite = frames[0];
            }
        }


        prevPos = truePos;

        shad.GetComponent<SpriteRenderer>().enabled = sr.sprite != null; 
    }

    /// <summary>
    /// Asymmetric sheet layout, with no scale flipping: 0/1 idle down-left/right, 2/3 idle
    /// up-left/right, 4-7 running down-left, 8-11 running down-right, 12-15 running up-left, 16-19
    /// running up-right. Unlike Update, the shadow is not toggled here.
    /// </summary>
    void AsymUpdate() {
        if (facingUp) {
            wep.transform.localPosition = new Vector3(0, 0, 0.1f);
        } else {
            wep.transform.localPosition = new Vector3(0, 0, -0.1f);
        }

        if (running) {
            frameTimer -= Time.deltaTime;
            while (frameTimer <= 0) {
                frameTimer += frameTimeMS / 1000f;
                currentFrame ++;
                if (currentFrame > 3) {
                    currentFrame = 0;
                }
            }

            if (facingUp) {
                if (facingLeft) {
                    sr.sprite = frames[12 + currentFrame];
                } else {
                    sr.sprite = frames[16 + currentFrame];
                }
                wep.transform.localPosition = new Vector3(0, 0, 0.1f);
            } else if (!facingLeft) {
                sr.sprite = frames[8 + currentFrame];
            } else {
                sr.sprite = frames[4 + currentFrame];
            }
        } else {
            if (facingUp) {
                if (facingLeft) {
                    sr.sprite = frames[2];
                } else {
                    sr.sprite = frames[3];
                }
            } else if (facingLeft) {
                sr.sprite = frames[0];
            } else {
                sr.sprite = frames[1];
            }
        }

        prevPos = truePos;
    }

    void LateUpdate() {
        // Static drawers keep the position they were placed at; others are moved to truePos via
        // tools.RoundVector, with truePos.y * 0.01 as its second argument.
        if (!is_static)
            transform.position = tools.RoundVector(truePos, truePos.y * 0.01f);
    }

    /// <summary>
    /// Update overwrites this on its next run whenever frames is non-empty.
    /// </summary>
    public void SetSprite(Sprite s) {
        sr.sprite = s;
    }

}
