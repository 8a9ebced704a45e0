/*
 * Animates a critter that bolts when a unit comes near. Start records its position, and Generate
 * builds child body and shadow sprites from Resources plus optional smoke. Each frame FrameUpdate
 * picks the sprite and bounce height from the running and facing flags. WildUpdate then sets those
 * flags and moves truePos toward the parent, and LateUpdate writes truePos to the transform.
 */
using UnityEngine;

public class wildlife : MonoBehaviour
{
	public string mobName;
	public bool runFromUnits = true;
	public bool runToParent = true;
	public float triggerDistance = 100f;
	public float frameLength = 0.2f;
	public float runSpeed = 64f;
	private Vector2 truePos;

	public float bounceMag;
	public float bounceFreq;
	public bool waitOneBounce = true;
	private bool firstBounce = true;
	public bool getWildlifeSmoke = true;

	private float bounceTimer = 0f;

	SpriteRenderer shadow;
	SpriteRenderer body;
	Sprite[] frames;
	public bool facingLeft = true;
	public bool facingUp = false;
	bool triggered = false;
	bool running = false;
	float runTimer = 0f;
	int runFrame = 0;

	void Start()
    {
		truePos = transform.position;
		// With waitOneBounce set, the critter hops once in place before it starts to travel.
		firstBounce = waitOneBounce;
		Generate();
    }

    void Generate()
    {
        frames = Resources.LoadAll<Sprite>("mobs/" + mobName);
		Sprite shadSprite = Resources.Load<Sprite>("mobs/" + mobName + "_shadow");
		body = new GameObject("body").AddComponent<SpriteRenderer>();
		body.transform.parent = this.transform;
		body.transform.localPosition = new Vector3(0, 7, 0);
        body.sprite = frames[0];
		shadow = new GameObject("shadow").AddComponent<SpriteRenderer>();
		shadow.transform.parent = this.transform;
		if (shadSprite == null)
        {
			shadSprite = spriteRef.GetShadowSprite();
        }
		shadow.sprite = shadSprite;
		shadow.color = new Color(0f, 0f, 0f, 0.25f);
		if (levelShadows.inst != null && levelShadows.inst.manShadow != null)
        {
			shadow.sprite = levelShadows.inst.manShadow;
			shadow.color = levelShadows.inst.shadowColor;
        }
		shadow.transform.localPosition = new Vector3(0f, 7, 0f) + new Vector3(0, -1, 2);
		if (getWildlifeSmoke)
        {
			GameObject b = (GameObject)Instantiate(Resources.Load("wildlifeSmoke") as GameObject);
			b.transform.parent = body.transform;
			b.transform.localPosition = new Vector3(0, -7, 0.1f);
		}
	}

    void Update()
    {
		FrameUpdate();
		WildUpdate();
	}

	void WildUpdate()
    {

		// Manager state 0 stops the run, but triggered is kept, so running resumes once the state
		// changes.
		if (manager.GetCurrentState() == 0)
        {
			running = false;
			return;
        }
		if (runFromUnits && triggered)
        {
			running = true;
        }
		if (runFromUnits && !triggered)
        {
			for (int i = 0; i < manager.numUnits; i++)
            {
				if (manager.allUnits[i] != null)
                {
					if ((manager.allUnits[i].truePos - truePos).magnitude < triggerDistance)
                    {
						// The jump sound plays only on the first trigger, and only while the first
						// bounce is still pending.
						if (triggered == false && firstBounce)
						{
							soundPlayer.PlayFromResources("sounds/jump", 1f, 1f);
						}
						triggered = true;
						running = true;
                    }
                }
			}
        }
		if (triggered && runToParent && !firstBounce)
        {
			// Movement happens in truePos rather than on the transform, and the facing flags
			// follow the direction of each step.
			Vector2 newPos = Vector2.MoveTowards(truePos, transform.parent.position, runSpeed * unit.dt());
			facingLeft = newPos.x < truePos.x;
			facingUp = newPos.y > truePos.y;
			truePos = newPos;
        }
    }

	void FrameUpdate()
    {
		// The body is mirrored when it faces left and up, or right and down.
		if (facingLeft == facingUp)
		{
            body.transform.localScale = new Vector3(-1, 1, 1);
		}
		else
        {
            body.transform.localScale = Vector3.one;
        }
		if (!running)
        {
			runTimer = 0f;
			bounceTimer = 0f;
			if (facingUp)
				body.sprite = frames[1];
			else
				body.sprite = frames[0];
		}
        else
        {
			//bounce, and reset when stopped
			bounceTimer += unit.dt();
			// Height is |sin(bounceTimer * bounceFreq)| * bounceMag above the base offset of 7.
			// With bounceFreq 10 the sine first turns negative after about 0.31 s, which ends the
			// first bounce and lets WildUpdate start moving.
			float sineValue = Mathf.Abs(Mathf.Sin(bounceTimer * bounceFreq) * bounceMag);
			if (firstBounce && Mathf.Sin(bounceTimer * bounceFreq) < 0f)
            {
				firstBounce = false;
			}
			body.transform.localPosition = new Vector3(0, 7 + sineValue, 0);
			// Running frames are 2 to 5 facing down and 6 to 9 facing up, so the sheet needs at
			// least ten sprites; runFrame advances every frameLength seconds and wraps after 4.
			if (facingUp)
				body.sprite = frames[6 + runFrame];
			else
				body.sprite = frames[2 + runFrame];
			runTimer -= Time.deltaTime;
			if (runTimer < 0f)
			{
				runTimer += frameLength;
				runFrame += 1;
				if (runFrame >= 4)
				{
					runFrame = 0;
				}
			}
		}
	}

    void LateUpdate()
    {
		transform.position = tools.RoundVector(truePos, 0.01f * truePos.y);
	}
}
