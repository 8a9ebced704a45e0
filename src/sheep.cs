/*
 * Decorative sheep. At Start it may pick a facing, then creates a shadow sprite from the level's
 * shadow settings or its own defaults. While grazing, Update alternates two animation frames on a
 * timer, and LateUpdate places the sheep from truePos.
 */
using UnityEngine;

public class sheep : MonoBehaviour {
	public bool facingUp, facingLeft;

	public bool randomFacing;
	public bool grazing;

	float timer;

	public SpriteRenderer sr;
    public Sprite defaultShadow;
    public Color defaultShadowColor;
	int currentFrame;

    public Vector2 truePos;

	SpriteRenderer shad;

    public float grazeFrameMS = 100;

    public Sprite[] frames;

	// Use this for initialization
	void Start () {
		if(randomFacing) {
			// Seeding with the instance ID makes the facing depend on the instance rather than on
			// timing; this also reseeds the global Random state.
			Random.InitState(GetInstanceID());
			facingUp = false;
			facingLeft = false;
			if(Random.value < .5f) {
				facingUp = true;
			}
			if(Random.value < .5f) {
				facingLeft = true;
			}
		}

        truePos = transform.position;

		timer = grazeFrameMS/1000f;

		shad = spriteRef.GetSpriteObject("spriteObject").GetComponent<SpriteRenderer>();

        // Falls back to the defaults when there is no levelShadows instance or it has no sheep
        // shadow.
        if (levelShadows.inst == null || levelShadows.inst.sheepShadow == null)
        {
            shad.sprite = defaultShadow;
            shad.color = defaultShadowColor;
        }
        else
        {
            shad.sprite = levelShadows.inst.sheepShadow;
            shad.color = levelShadows.inst.shadowColor;
        }

        shad.transform.position = tools.RoundVector(transform.position, 40);

		// Parenting makes the shadow follow the sheep from then on.
		shad.transform.parent = transform;
	}
	
	// Update is called once per frame
	void Update () {
		if(grazing) {
			// Uses unit.dt() rather than Time.deltaTime, so grazing follows the game's own time
			// step.
			timer -= unit.dt();
			if(timer < 0f) {
				timer += grazeFrameMS/1000f;
				currentFrame ++;
				// currentFrame only cycles between 0 and 1.
				if(currentFrame > 1) {
					currentFrame = 0;
				}
			}
			if(facingUp) {
				// Frames 4–5 are the upward grazing pair and 1–2 the other pair; facing left
				// mirrors the sprite by negative x scale.
				sr.sprite = frames[4+currentFrame];
			}
			else {
				sr.sprite = frames[1+currentFrame];
			}
			if(facingLeft) {
				sr.transform.localScale = new Vector3(-1f,1f,1f);
			}
			else {
				sr.transform.localScale = new Vector3(1f,1f,1f);
			}
		}
	}

    void LateUpdate()
    {
        // Recomputed from truePos every frame, so moving the sheep means changing truePos rather
        // than transform.position. The second argument comes from y: for example, y = 105 gives 1.
        transform.position = tools.RoundVector(truePos, .01f * Mathf.Round(truePos.y - 5));
    }
}
