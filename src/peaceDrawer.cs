using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds a character from layered child sprites under drawBody and picks body, skin, legs, hair,
/// head and weapon frames each frame from currentState; sprite ordering relies on small local z
/// offsets rather than sorting layers.
/// </summary>
public class peaceDrawer : CharDrawer
{

	//stores the man that's making these sprites

	public man selfMan;

	//is this a preset?
	public bool preset;
	public bool stealthed;
	bool prevStealthed;

	//the team for the drawer
	public int team;
	//prefab that makes up the entire character drawer
	public GameObject skin;
	public GameObject body;
	public GameObject hair;
	public GameObject head;
	public GameObject wep;


	public GameObject shield;

	public GameObject shadow;

	public SpriteRenderer legs;

	public bool noWeapon = true;
	public float animScale = 1.0f;

	//this is the parent object for all of the sprite components
	//done to keep things clean
	public Transform drawBody;

	//have the sprites been generated yet?
	public bool generated;

	public float runFrameTime = 0.3f;

	public int currentState;
	int currentFrame;
	float timer;
	float flickerTimer;
	float arrowHitTimer;

	/// <summary>
	/// Counts remaining blink cycles; -2 means idle and already restored to visible, so FlashUpdate
	/// stops touching visibility.
	/// </summary>
	int flashes;
	int prevState;
	public  bool beingKnocked;

	/// <summary>
	/// Offset of drawBody and the shadow from the actor's origin; the shadow sits one pixel below
	/// it and 2 units behind in z.
	/// </summary>
	Vector2 displace = new Vector2(0, 7);

	public bool stopDisplacing;

	public bool crouched;

	public float drawBodyHeight = 7;


	/// <summary>
	/// 
	/// FIRING STUFF
	/// 
	/// </summary>

	float hitFlash = 0.2f;

	/// <summary>
	/// -1 means no fire animation is playing; any other value skips the normal state animation and
	/// layering in Update.
	/// </summary>
	int fireFrame = -1;
	int fireDirection;
	float fireTimer;

	public int overrideWeapon = -1;

	//use if the weapon will show sometimes and other times it will not
	public bool dontSetWeapon;

	public bool do_not_auto_set_z;

	bool firstUpdate = true;

	Vector2 prevPos;
	bool runFast;
	bool overrideRunning;
	public bool unmoving;

	public bool do_not_set_opacity;


	void Start ()
	{
		stopDisplacing = false;
		truePos = transform.position;
	}

	/// <summary>
	/// 
	/// What happens when I get hit?
	/// 
	/// </summary>
	/// <param name="num"></param>
	public void HitFlash (int num)
	{
		// Each unit of num is one 0.15 second blink: hidden for the last 0.07 seconds of each
		// cycle, shown before that.
		flashes = num;

		hitFlash = 0.15f;

		if (drawBody == null)
			return;
		// Only the direct children of drawBody are passed to flashManager, so skin, which is
		// parented under body, is not flashed here.
		foreach(Transform sr in drawBody)
		{
			if(sr.GetComponent<SpriteRenderer>()!=null)
				flashManager.StartFlash (sr.GetComponent<SpriteRenderer> (), 3, 0.05f, 0.05f);
		}
	}
	//generically stop flashing!
	public  void StopFlashing()
	{
		flashes = 0;
	}
		

	/// <summary>
	/// The flash itself is here!
	/// </summary>
	void FlashUpdate ()
	{
		// At flashes == 0 one more cycle still runs, so HitFlash(2) blinks three times before
		// dropping to -1 and then settling at -2.
		if (flashes >= 0) {
			
			hitFlash -= unit.dt ();

			if (hitFlash < 0.07)
				Visible (false);
			else
				Visible (true);
			
			if (hitFlash < 0) {
				// Adding rather than resetting carries leftover time into the next cycle so long
				// frames don't stretch the blink.
				hitFlash += 0.15f;
				flashes--;
			}

		} else if (flashes > -2) {
			Visible (true);
			flashes = -2;
		}
	}
	//is adjust the layering of the character sprites when performing different animations
	void Update ()
	{
		// Unmoving characters are generated and drawn once on the first Update, then skip all
		// later per-frame work.
		if (unmoving ) {
			if(generated == false){
				Generate ();
				generated = true;
			}
			if (!firstUpdate)
				return;
		}
		firstUpdate = false;
		
		if(GetComponent<peacefulAvatar>() != null)
			runFast = GetComponent<peacefulAvatar> ().RunningFast ();

		GetState ();

		if (fireFrame == -1) {
				

			//make sure we're generated
			if (generated == false) {
				Generate ();
				generated = true;
			}

			// If legs were lost the drawer is marked ungenerated so Generate rebuilds every part
			// on the next Update.
			if (legs == null) {
				generated = false;
				return;
			}

			// Crouching raises the legs 2 pixels and lowers the upper body 2 pixels, so the figure
			// is shorter without the legs poking below.
			if (crouched) {
				legs.transform.localPosition = new Vector3 (0, 2, 0.0012f);
				drawBody.transform.localPosition = tools.RoundVector (new Vector2 (0, drawBodyHeight), 0f) + new Vector3 (0, -2, 0);
			} else {
				legs.transform.localPosition = new Vector3 (0, 0, 0.0012f);
				drawBody.transform.localPosition = tools.RoundVector (new Vector2 (0, drawBodyHeight), 0f);
			}
			
			Visible (true);

		

			//update the layering based on the state we're in
			switch (currentState) {
			case 0:
				body.GetComponent<SpriteRenderer>().sprite = FetchArmorSprite (0);
				skin.GetComponent<SpriteRenderer>().sprite = FetchSkinSprite (0);
				currentFrame = 0;
				break;

			case 1:
				body.GetComponent<SpriteRenderer>().sprite = FetchArmorSprite (1);
				skin.GetComponent<SpriteRenderer>().sprite = FetchSkinSprite (1);
				currentFrame = 0;
				break;

			// Downward run cycles frames 0..3 into sprite indices 2..5; runFast halves the frame
			// time, e.g. 0.3 becomes 0.15 seconds.
			case 2:
				timer -= unit.dt () * animScale;
				if (timer < 0) {
					currentFrame++;
					if (currentFrame > 3)
						currentFrame = 0;

					body.GetComponent<SpriteRenderer>().sprite = FetchArmorSprite (2 + currentFrame);
					skin.GetComponent<SpriteRenderer>().sprite = FetchSkinSprite (2 + currentFrame);
					timer = runFrameTime;
					if (runFast) {
						timer = runFrameTime / 2;
					}
				}
				// On entering the run state the current frame is drawn immediately instead of
				// waiting for the timer to run out.
				if (prevState != currentState) {
					body.GetComponent<SpriteRenderer>().sprite = FetchArmorSprite(2 + currentFrame);
					skin.GetComponent<SpriteRenderer>().sprite = FetchSkinSprite (2 + currentFrame);
				}
				break;

			case 3:
				timer -= unit.dt () * animScale;
				
				if (timer < 0) {
					currentFrame++;
					if (currentFrame > 3)
						currentFrame = 0;

					body.GetComponent<SpriteRenderer>().sprite = FetchArmorSprite (6 + currentFrame);
					skin.GetComponent<SpriteRenderer>().sprite = FetchSkinSprite (6 + currentFrame);
					timer = runFrameTime;
					if (runFast) {
						timer = runFrameTime / 2;
					}
				}
				// Unlike the timed branch above, this state change uses index 2 + frame rather
				// than 6 + frame.
				if (prevState != currentState) {
					body.GetComponent<SpriteRenderer>().sprite = FetchArmorSprite(2 + currentFrame);
					skin.GetComponent<SpriteRenderer>().sprite = FetchSkinSprite (2 + currentFrame);
				}
				break;
			}
		
			prevState = currentState;


			//set the position based on the layering order we need for each character type

			if (!stopDisplacing) {


				SetDisplacement ();
			}


			//do the stealth layering update, we have to do this explicitly now because
			//other solutions make the rendering order matter where we don't want it to, 
			//i.e. key shining above the character

			if (prevStealthed != stealthed) {
				prevStealthed = stealthed;

				if (stealthed)
					SetOpacity (0.25f);
				else {
					SetOpacity (1);
					shadow.GetComponent<Renderer> ().enabled = true;
				}
			}

			// Opacity and the shadow are reset every frame while not stealthed, overriding other
			// alpha changes on these sprites.
			if (!stealthed) {
			
				SetOpacity (1);
				shadow.GetComponent<Renderer> ().enabled = true;
			}
		}



		if (fireFrame != -1) {
			fireTimer -= unit.dt ();
			FireFrameUpdate (fireFrame);
			if (fireTimer < 0)
				fireFrame = -1;
		}

		FlashUpdate ();
	}
	//updates the opacity (stealth) for all of the components of the character, including the shadow

	public void SetOpacity(float a)
	{
		if (do_not_set_opacity)
			return;
		foreach (SpriteRenderer sr in drawBody.GetComponentsInChildren<SpriteRenderer>()) {
			Color c = sr.color;
			sr.color = new Color (c.r, c.g, c.b, a);

			//special case this, because shadows are set only on Characters at 0.2 p


			if (sr.gameObject.layer == 25) {

				sr.color = new Color (c.r, c.g, c.b, a * 0.2f);
			}
		}
	}
	//what state is the man in? This will determine the frame of animation they're in

	public void GetState ()
	{
		if (selfMan == null)
			return;

		if (running) {

			// During cutscenes a character only uses run frames when its position actually changed
			// since the last LateUpdate.
			if (fgm.cutscene == false || overrideRunning) {
				if (facingUp)
					currentState = 3;
				else
					currentState = 2;
			} else {
				if (facingUp)
					currentState = 1;
				else
					currentState = 0;
			}
		} else {
			if (facingUp)
				currentState = 1;
			else
				currentState = 0;

		}
	}
	//this performs a special rounding function so that objects never get between integer pixels, into their corresponding place relative to their y position


	void LateUpdate()
	{
		// overrideRunning is true whenever truePos moved since the previous frame; GetState reads
		// it during cutscenes.
		overrideRunning = (prevPos != truePos);

		prevPos = truePos;


		Vector3 v;
		// Position is always rebuilt from truePos, so code must move truePos; writes to
		// transform.position are overwritten here.
		v = tools.RoundActorPosition (truePos);


		// Keeps the current z so the rounded position doesn't change draw order for actors whose
		// depth is set elsewhere.
		if(do_not_auto_set_z)
			v.z = transform.position.z;
		transform.position = v;



	}
	//elaborate on looping through frames when firing!
	void FireFrameUpdate (int i)
	{
		SetDisplacement ();
		// Directions 0 and 1 (facing up) use fire frames from 6, 2 and 3 from 1; the bow frame
		// depends only on i.
		switch (fireDirection) {
		case 0:
			body.GetComponent<SpriteRenderer>().sprite = spriteRef.GetArcherFire ((int)selfMan.jobType, 6 + i);
			wep.GetComponent<SpriteRenderer>().sprite = spriteRef.GetArcherBow (2 + i);
			break;
		case 1:
			body.GetComponent<SpriteRenderer>().sprite = spriteRef.GetArcherFire ((int)selfMan.jobType, 6 + i);
			wep.GetComponent<SpriteRenderer>().sprite = spriteRef.GetArcherBow (2 + i);
			break;
		case 2:
			body.GetComponent<SpriteRenderer>().sprite = spriteRef.GetArcherFire ((int)selfMan.jobType, 1 + i);
			wep.GetComponent<SpriteRenderer>().sprite = spriteRef.GetArcherBow (2 + i);
			break;
		case 3:
			body.GetComponent<SpriteRenderer>().sprite = spriteRef.GetArcherFire ((int)selfMan.jobType, 1 + i);
			wep.GetComponent<SpriteRenderer>().sprite = spriteRef.GetArcherBow (2 + i);
			break;
		}
	}
	//it lets me set the weapon position info without having to cancel out stuff in the run animation

	public void SetJustWeapon ()
	{
		GetState ();
		// Weapon z sign follows facing: negative draws in front when facing down, positive behind
		// when facing up.
		switch (currentState) {
		case 0:
			wep.transform.localPosition = new Vector3 (0, 0, -0.003f);
			break;
		case 1:
			wep.transform.localPosition = new Vector3 (0, 0, 0.003f);
			break;

		case 2:

			if (currentFrame == 0 || currentFrame == 2)
				wep.transform.localPosition = new Vector3 (0, 1, -0.003f);
			else
				wep.transform.localPosition = new Vector3 (0, 0, -0.003f);
			break;
		case 3:

			if (currentFrame == 0 || currentFrame == 2)
				wep.transform.localPosition = new Vector3 (0, 1, 0.003f);
			else
				wep.transform.localPosition = new Vector3 (0, 0, 0.003f);
			break;

		
		}
	}
	//this sets the positions for things for their layering (when they are overlapping or drawn underneath another)

	public void SetDisplacement ()
	{
		// selfMan may be unset if SetDisplacement runs before Generate; it then falls back to
		// manRef, and stays null otherwise.
		if (selfMan == null && GetComponent<manRef>() != null)
			selfMan = GetComponent<manRef> ().refMan;
		switch (currentState) {
		case 0:
			hair.transform.localPosition = new Vector3 (0, -1 + selfMan.extraHeight, 0.002f);
			head.transform.localPosition = new Vector3 (0, -1 + selfMan.extraHeight, -0.001f);
			wep.transform.localPosition = new Vector3 (0, 0, -0.003f);
			break;
		case 1:
			hair.transform.localPosition = new Vector3 (0, -1 + selfMan.extraHeight, -0.002f);
			head.transform.localPosition = new Vector3 (0, -1 + selfMan.extraHeight, 0.001f);
			wep.transform.localPosition = new Vector3 (0, 0, 0.003f);
			break;
		case 2:
			// Run frames 0 and 2 lift the head, hair and weapon by one pixel to make the bob.
			if (currentFrame == 0 || currentFrame == 2) {
				hair.transform.localPosition = new Vector3 (0, 0 + selfMan.extraHeight, 0.002f);
				head.transform.localPosition = new Vector3 (0, 0 + selfMan.extraHeight, -0.001f);
				wep.transform.localPosition = new Vector3 (0, 1, -0.003f);


			} else {
				hair.transform.localPosition = new Vector3 (0, (-1 + selfMan.extraHeight), 0.002f);
				head.transform.localPosition = new Vector3 (0, (-1 + selfMan.extraHeight), -0.001f);
				wep.transform.localPosition = new Vector3 (0, 0, -0.003f);
			}
			break;
		
		// Running upward, hair ignores extraHeight, unlike the head.
		case 3:
			if (currentFrame == 0 || currentFrame == 2) {
				hair.transform.localPosition = new Vector3 (0, 0, -0.002f);
				head.transform.localPosition = new Vector3 (0, 0 + selfMan.extraHeight, 0.001f);
				wep.transform.localPosition = new Vector3 (0, 1, 0.003f);

			} else {
				hair.transform.localPosition = new Vector3 (0, -1, -0.002f);
				head.transform.localPosition = new Vector3 (0, (-1 + selfMan.extraHeight), 0.001f);
				wep.transform.localPosition = new Vector3 (0, 0, 0.003f);
				
			}
			break;
		}

		//do the same for the body layering, except for legs

		if (currentState == 2 || currentState == 3) {
			if (currentFrame == 0 || currentFrame == 2) {
				body.transform.localPosition = new Vector3 (0, 1, 0);
			} else {
				body.transform.localPosition = new Vector3 (0, 0, 0);
			}
			// Frame -1 gives the standing legs sprite.
			legs.sprite = spriteRef.GetLegs (currentFrame, facingUp, (int)selfMan.jobType);
		} else {
			body.transform.localPosition = new Vector3 (0, 0, 0);
			legs.sprite = spriteRef.GetLegs (-1, facingUp, (int)selfMan.jobType);
		}

		//set the faded sprite in correlation to the head position so it's weird when you look away

		if (selfMan != null && head.transform.Find ("fadedSprite") != null) {
			if (facingUp) {
				head.transform.Find ("fadedSprite").GetComponent<Renderer> ().enabled = false;
			} else
				head.transform.Find ("fadedSprite").GetComponent<Renderer> ().enabled = true;
		}

		//make sure nothing faces the wrong way!
		if (facingLeft != facingUp)
			body.transform.localScale = new Vector3 (-1, body.transform.localScale.y, body.transform.localScale.z);
		else
			body.transform.localScale = new Vector3 (1, body.transform.localScale.y, body.transform.localScale.z);

		if (facingLeft)
			hair.transform.localScale = new Vector3 (-1, hair.transform.localScale.y, hair.transform.localScale.z);
		else
			hair.transform.localScale = new Vector3 (1, hair.transform.localScale.y, hair.transform.localScale.z);

		if (!dontSetWeapon) {
		

			if (facingUp) {
				wep.transform.localScale = new Vector3 (-1, 1, 1);
			} else
				wep.transform.localScale = new Vector3 (1, 1, 1);
		}
	}


	Sprite FetchArmorSprite(int index)
	{
		if (selfMan == null)
			return null;
		
		// Custom front and back sprites replace the job torso; index is not used, so armor doesn't
		// change with animation frame.
		if (facingUp == false && selfMan.customFront != null)
			return selfMan.customFront;
		if (facingUp == true && selfMan.customBack != null)
			return selfMan.customBack;
		
		return spriteRef.GetTorso ((int)selfMan.jobType, facingUp, 0);


	}
	Sprite FetchSkinSprite (int index)
	{
	
		
		return spriteRef.GetTorso (0, facingUp, 0);
		
		
	}
	/// <summary>
	/// 
	/// 
	/// All of the fancy stuff we need to generate the character sprite transforms & assets.
	/// 
	/// 
	/// </summary>
	/// 


	public void  Generate()
	{

		// manRef takes priority over peacefulAvatar; without either (or a null refMan) nothing is
		// built and generated stays false for this call.
		if (GetComponent<manRef> () != null)
			selfMan = GetComponent<manRef> ().refMan;
		else if (GetComponent<peacefulAvatar> () != null)
			selfMan = GetComponent<peacefulAvatar> ().refMan;
		
		if (selfMan == null)
			return;

		// Each call creates a new drawBody and parts; the old objects are not removed here.
		drawBody = new GameObject ("drawBody").transform;
		drawBody.parent = transform;
		drawBody.localPosition = displace;
		// The health bar is re-parented so it moves, scales and hides with the drawn body.
		if (GetComponentInChildren<healthBar>() != null) {
			GetComponentInChildren<healthBar>().transform.parent = drawBody;
		}

		//create the shadow sprite for the object, it should always look the same


		shadow = spriteRef.GetSpriteObject ("spriteObject");

		shadow.GetComponent<SpriteRenderer>().sprite = spriteRef.GetShadowSprite ();
		shadow.GetComponent<SpriteRenderer>().color = new Color (0, 0, 0, 0.4f);
		if (levelShadows.inst != null && levelShadows.inst.manShadow != null) {
			shadow.GetComponent<SpriteRenderer> ().sprite = levelShadows.inst.manShadow;
			shadow.GetComponent<SpriteRenderer>().color = levelShadows.inst.shadowColor;
		}
		shadow.transform.parent = transform;
		shadow.transform.localPosition = (Vector3)displace + new Vector3 (0, -1, 2);

		shadow.name = "shadow";


		//create the weapon, which will be showing depending on the state of the thing

		wep = spriteRef.GetSpriteObject ("spriteObject");

	
		if (noWeapon)
			wep.GetComponent<SpriteRenderer>().sprite = null;
		else {
			
			if (overrideWeapon >= 0)
				wep.GetComponent<SpriteRenderer>().sprite = spriteRef.GetWeapon(selfMan);
			else
				wep.GetComponent<SpriteRenderer>().sprite = spriteRef.GetWeapon (selfMan);

		}
		wep.transform.parent = drawBody.transform;
		wep.transform.localPosition = Vector3.zero;

	

		//create the body

		body = spriteRef.GetSpriteObject ("spriteObject");
		body.GetComponent<SpriteRenderer>().sprite = FetchArmorSprite (0);
		// jobType 0 tints the body with the skin colour.
		if ((int)selfMan.jobType == 0)
			body.GetComponent<SpriteRenderer>().color = selfMan.skinColor;
		body.transform.parent = drawBody.transform;
		body.transform.localPosition = new Vector3 (0, 0, 0);

		body.name = "body";

		//create the legs, which we only show sometimes

		legs = spriteRef.GetSpriteObject ("spriteObject").GetComponent<SpriteRenderer>();
		legs.color = new Color (0.1f, 0.1f, 0.1f, 1);
		legs.transform.parent = drawBody.transform;
		legs.transform.localPosition = new Vector3 (0, 0, 0.0012f);

		legs.sprite = spriteRef.GetLegs (-1, false, (int)selfMan.jobType);

		//create the body skin, which we only show sometimes

		skin = spriteRef.GetSpriteObject ("spriteObject");
		skin.GetComponent<SpriteRenderer>().color = selfMan.skinColor;
		skin.transform.parent = body.transform;
		skin.transform.localPosition = new Vector3 (0, 0, 0.001f);

		if (spriteRef.GetSkinShowing ((int)selfMan.jobType)) {
			skin.GetComponent<SpriteRenderer>().color = selfMan.skinColor;
			skin.GetComponent<SpriteRenderer>().sprite = spriteRef.GetNude (0);
		
		} else {
			// Zero scale hides skin on jobs whose clothing covers it while keeping the object
			// available to other code.
			skin.transform.localScale = Vector3.zero;
		}


		skin.name = "skin";

		//create the hair

		hair = spriteRef.GetSpriteObject ("spriteObject");

		hair.GetComponent<SpriteRenderer>().sprite = spriteRef.GetHairStyle (selfMan.hairType);


		hair.GetComponent<SpriteRenderer>().color = selfMan.hairColor;
		hair.transform.parent = drawBody.transform;
		hair.transform.localPosition = new Vector3 (0, selfMan.extraHeight, 0.002f);

		hair.name = "hair";

		//create the head

		head = spriteRef.GetSpriteObject ("spriteObject");

		head.GetComponent<SpriteRenderer>().sprite = spriteRef.GetHeadSprite ();

		head.GetComponent<SpriteRenderer>().color = selfMan.skinColor;
		head.transform.parent = drawBody.transform;
		head.transform.localPosition = new Vector3 (0, selfMan.extraHeight, -0.001f);

		head.name = "head";


		generated = true;



		// Parts left on the default layer take the owner's layer; parts with another layer, such
		// as a shadow layer, keep it.
		foreach (Transform tran in drawBody) {
			if (tran.gameObject.layer == 0)
				tran.gameObject.layer = gameObject.layer;
		}
		if (spriteRef.inst.fadedSpriteObject != null)
			GenerateFadedSprites ();


	}
	//faded sprites are the way I show which direction the character is facing, by making their head out of focus

	public void GenerateFadedSprites()
	{
		foreach (SpriteRenderer sr in drawBody.GetComponentsInChildren<SpriteRenderer>()) {
			
				
			// Skin and layer 16 sprites get no faded copy; each other sprite gets a child named
			// "fadedSprite" that SetDisplacement looks up on the head.
			if (sr != skin.GetComponent<SpriteRenderer>()) {
				

				if (sr.gameObject.layer != 16) {
					
					
					GameObject ob = Instantiate (spriteRef.inst.fadedSpriteObject) as GameObject;
					ob.name = "fadedSprite";
					ob.transform.parent = sr.transform;
					ob.transform.localPosition = Vector2.zero;
					ob.GetComponent<fadedUnitSprite> ().parent = sr;





				}
			}
			
		}
	}
	//called when I get hit by the arrow

	public void ArrowHit()
	{
		arrowHitTimer = 1;
	}
	//should they show anything?

	void Visible(bool b)
	{
		if (!b) {
			// Hiding by zero scale hides every child of drawBody, including the health bar if one
			// was moved under it.
			drawBody.localScale = Vector3.zero;

		} else {

			drawBody.localScale = new Vector3 (1, 1, 1);
		}
	}
	/// <summary>
	/// 
	/// 0 is positive y, 2 is negative x
	/// 
	/// </summary>
	/// <param name="direction"></param>
	public void Fire(int direction)
	{


		// Directions 0 and 1 face up; any other value faces down.
		if (direction == 0 || direction == 1) {
			facingUp = true;


		}else {
			facingUp = false;

		}
		fireDirection = direction;
		fireFrame = 0;
		fireTimer = 0.2f;
	}
	public void SetRunInstant()
	{
		// Slightly negative so the next run Update advances a frame at once.
		timer = -0.0001f;
	}
}
