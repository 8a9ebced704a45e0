/*
 * Builds and animates a layered sprite figure for a man. GenerateParts runs once and creates the
 * shadow, legs, body, weapon, skin, hair, head and helmet objects under a drawBody transform.
 * Generate fills them with sprites and colours from the current man. SetMan is the entry point for
 * a new man: it clears cached sprite arrays, regenerates, passes the man to child drawers and
 * rebuilds equipment. Each frame, DoUpdate restores position and scale, steps a frame timer for
 * states 2 and 3, and calls SetDisplacement to place the head, hair, weapon, body and legs.
 * Outline copies follow their parent drawer's man.
 */
using UnityEngine;
using System.Collections.Generic;

public class manDrawer : MonoBehaviour {

	#region variables

	//actual variables
	public man current;
	public Color currentColor;
	/// <summary>
	/// Intermediate transform holding all limb sprites. It is shifted down one unit while crouched,
	/// via drawBodyHeight.
	/// </summary>
	private Transform drawBody;
	/// <summary>
	/// States 0 and 1 are static. States 2 and 3 cycle four frames, and states 1 and 3 reverse the
	/// depth order of hair, head and weapon compared with 0 and 2.
	/// </summary>
	public int currentState;
	public int currentFrame;
	public Vector3 displace;
	public int team;
	public bool isOutline;
	public bool drawShadow;
	public Color outlineColor;
	public bool drawWeapon;
	/// <summary>
	/// Counts down by unit.dt() times animScale. When it drops below zero the frame advances and it
	/// is reset to runFrameTime.
	/// </summary>
	float timer;
	private int prevState;
	public bool previewDebug;
	private float animScale = 1.0f;
	public bool drawOutline;
	public bool stopDisplacing;
	float runFrameTime = 0.2f;
	public bool dead;
	public bool hideSkin;
	GameObject skull;
	public bool charCard;
	public Color charCardCol1;
	public Color charCardCol2;
	Material m;
	/// <summary>
	/// Scale to restore after Destruct zeroes the transform.
	/// </summary>
	Vector3 originalTransform;
	public Vector3 originalPos;
	public GameObject body;
	public GameObject skin;
	public GameObject hair;
	public GameObject head;
	public GameObject shadow;
	public GameObject wep;
	public GameObject helmet;
	GameObject accessory_holder;
	/// <summary>
	/// Objects created by EquipCheck. They are destroyed at the start of its next call.
	/// </summary>
	List<GameObject> equipment = new List<GameObject>();
	public SpriteRenderer legs;
	public bool generated;
	bool facingUp;
	bool facingLeft;
	/// <summary>
	/// A non-empty value sends DoUpdate down the mirrored, shifted placement path and skips the
	/// normal animation.
	/// </summary>
	public string mobName = string.Empty;
	public bool crouched;
	float drawBodyHeight;

	//references
	public SpriteRenderer skinSprite;
	public SpriteRenderer bodySprite;
	public GameObject override_spriteObject;
	Sprite[] torsos;
	Sprite[] skins;
	Sprite[] legSprites;

	#endregion

	public Transform DrawBody()
	{
		return drawBody;
	}

	#region awake, start, public stuff

	/// <summary>
	/// Hides the figure by zero scale. The saved scale is only overwritten when the current scale
	/// is non-zero, so calling this twice keeps the real scale.
	/// </summary>
	public void Destruct()
	{
		if (transform.localScale!=Vector3.zero)
		{
			originalTransform = transform.localScale;
		}
		transform.localScale = Vector3.zero;
	}

	/// <summary>
	/// GenerateParts changes and restores scale itself; the scale is written back again here before
	/// originalPos is captured.
	/// </summary>
	void Awake()
	{
		originalTransform = transform.localScale;
		GenerateParts();
		transform.localScale = originalTransform;
		originalPos = transform.localPosition;
		currentColor = Color.cyan;
		if (isOutline)
		{
			m = Resources.Load<Material>("guiTextMat");
		}
	}

	void Start () {
	}

	/// <summary>
	/// Clears every part's sprite. The helmet is hidden through a clear colour instead.
	/// </summary>
	public void SetNull()
	{
		body.GetComponent<SpriteRenderer>().sprite = null;
		skin.GetComponent<SpriteRenderer>().sprite = null;
		legs.sprite = null;
		hair.GetComponent<SpriteRenderer>().sprite = null;
		head.GetComponent<SpriteRenderer>().sprite = null;
		helmet.GetComponent<SpriteRenderer>().color = Color.clear;
		wep.GetComponent<SpriteRenderer>().sprite = null;
	}

	#endregion
	#region generation

	/// <summary>
	/// Scale is forced to one while parts are parented and placed so their local positions are not
	/// distorted, then restored at the end. An outline copy takes its parent's scale instead.
	/// </summary>
	public void GenerateParts()
	{
		if (generated) return;
		//get current scale in case this is an outline;
		Vector3 localScaleF = transform.localScale;
		if (isOutline && transform.parent != null)
		{
			localScaleF = transform.parent.localScale;
		}
		transform.localScale = Vector3.one;
		if (drawBody==null)
		{
			drawBody = new GameObject("drawBody").transform;
		}
		drawBody.parent = transform;
		drawBody.transform.localPosition =tools.RoundVector(new Vector2(0,drawBodyHeight), 0);

		if (generated==false)
		{
			shadow = MakeSpriteObject("shadow2");
		}
		shadow.GetComponent<SpriteRenderer>().color = new Color(0,0,0,0.4f);
		shadow.transform.parent = transform;
		// The shadow sits one unit below the displaced origin with z 2. It stays inactive until
		// Generate finds a man.
		shadow.transform.localPosition = displace + new Vector3(0,-1,2);
		shadow.layer = gameObject.layer;
		if (drawShadow)
		{
			shadow.GetComponent<SpriteRenderer>().sprite = spriteRef.GetShadowSprite();
		}
		else
		{
			shadow.GetComponent<SpriteRenderer>().sprite = null;
		}
		shadow.SetActive(false);

		if (legs==null)
		{
			legs = MakeSpriteObject("legs").GetComponent<SpriteRenderer>();
		}
		legs.color = new Color(0.1f,0.1f,0.1f,1);
		legs.transform.parent = drawBody;
		// Small z offsets set the depth order between parts: legs 0.0005, skin 0.001, hair 0.002,
		// body 0, head -0.001, helmet a further -0.001 relative to the head.
		legs.transform.localPosition = new Vector3(0,0,0.0005f);
		legs.gameObject.name = "legs";

		if (body==null)
		{
			body = MakeSpriteObject("body");
		}
		body.transform.parent = drawBody;
		body.transform.localPosition = new Vector3(0,0,0);
		body.name = "body";
	

		// Parent for equipment objects. SetDisplacement mirrors it along with the body.
		accessory_holder = new GameObject("Accessory Holder");
		accessory_holder.transform.parent = drawBody;
		accessory_holder.transform.localPosition = new Vector3(0,0,0);

		if (wep==null)
		{
			wep = MakeSpriteObject("wep");
		}
		wep.transform.parent = drawBody;
		wep.transform.localPosition = new Vector3(0,0,0);
		wep.gameObject.name = "wep";

		if (skin==null)
		{
			skin = MakeSpriteObject("skin");
		}
		skinSprite = skin.GetComponent<SpriteRenderer>();
		skin.transform.parent = drawBody;
		skin.transform.localPosition = new Vector3(0,0,0.001f);
		skin.gameObject.name = "skin";

		if (generated==false)
		{
			hair = MakeSpriteObject("hair2");
		}
		if (generated==false)
		{
			head = MakeSpriteObject("head2");
		}
		if (generated==false)
		{
			helmet = MakeSpriteObject("helmet");
		}

		head.transform.parent = drawBody;
		head.transform.localPosition = new Vector3(0,-1,-0.001f);
		head.gameObject.name = "head2";

		// The helmet is parented to the head so it follows the head's displacement.
		helmet.transform.parent = head.transform;
		helmet.transform.localPosition = new Vector3(0,4,-0.001f);
		helmet.gameObject.name = "helmet";

		hair.transform.parent = drawBody;
		hair.transform.localPosition = new Vector3(0,-1,0.002f);
		hair.gameObject.name = "hair";

		hair.gameObject.layer = gameObject.layer;
		head.gameObject.layer = gameObject.layer;
		helmet.gameObject.layer = gameObject.layer;
		skin.gameObject.layer = gameObject.layer;
		body.gameObject.layer = gameObject.layer;
		legs.gameObject.layer = gameObject.layer;
		shadow.gameObject.layer = gameObject.layer;
		drawBody.gameObject.layer = gameObject.layer;
		transform.localScale = localScaleF;
		generated = true;
		// The outline colour is applied only when its alpha is above zero; otherwise the
		// DrawOutline components keep their own colour.
		if (drawOutline)
		{
			hair.AddComponent<DrawOutline>();
			head.AddComponent<DrawOutline>();
			helmet.AddComponent<DrawOutline>();
			body.AddComponent<DrawOutline>();
			legs.gameObject.AddComponent<DrawOutline>();
			if  (outlineColor.a > 0)
			{
				DrawOutline[] drs =  GetComponentsInChildren<DrawOutline>();
				foreach (DrawOutline d in drs)
				{
					d.color = outlineColor;
				}
			}
		}
	}

	/// <summary>
	/// Takes parts from spriteRef unless a prefab override is set. Only cloned overrides receive
	/// the outline material.
	/// </summary>
	GameObject MakeSpriteObject(string name)
	{
		if (override_spriteObject==null)
		{
			return spriteRef.GetSpriteObject(name);
		}
		else
		{
			GameObject s = (GameObject)Instantiate(override_spriteObject);
			s.name = name;
			if (m!=null && isOutline)
			{
				s.GetComponent<SpriteRenderer>().material = m;
			}
			return s;
		}
	}

	/// <summary>
	/// The early returns below leave the transform at scale one; SetMan writes originalTransform
	/// back afterwards.
	/// </summary>
	public void Generate()
	{
		Vector3 localScaleF = transform.localScale;
		if (isOutline && transform.parent != null)
		{
			localScaleF = transform.parent.localScale;
		}
		transform.localScale = Vector3.one;
		if (body != null && body.GetComponent<SpriteRenderer>() != null && !isOutline)
		{
			body.GetComponent<SpriteRenderer>().color = Color.white;
		}



		if (!gameObject.activeSelf)
		{
			return;
		}
		if (shadow!=null)
		{
			shadow.SetActive(false);
		}

		// The shadow stays hidden while there is no man.
		if (current == null) return;

		if (shadow!=null)
		{
			shadow.SetActive(true);
		}

		bool canMob = false;

		mobName = current.mobName;

		if (mobName.Length > 1)
		{
			canMob = true;
		}

		// Reparents a child health bar to drawBody so it follows the crouch offset.
		if (GetComponentInChildren<healthBar>()!=null)
		{
			GetComponentInChildren<healthBar>().transform.parent = drawBody;
		}

		if (wep == null)
		{
			wep = MakeSpriteObject("wep");
		}
		// Mobs and drawers with drawWeapon off show no weapon sprite.
		if (canMob || !drawWeapon)
		{
			wep.GetComponent<SpriteRenderer>().sprite = null;
		}
		else
		{
			wep.GetComponent<SpriteRenderer>().sprite = spriteRef.JobWeapon(current.jobType);
		}
		if (drawOutline && wep.GetComponent<DrawOutline>()==null)
		{
			wep.AddComponent<DrawOutline>();
		}
		wep.gameObject.layer = gameObject.layer;

		// A mob uses the first sprite loaded from mobs/<mobName> as its body. The skin is hidden
		// by zero scale and the hair, weapon and head sprites are cleared.
		if (canMob)
		{
            bodySprite = body.GetComponent<SpriteRenderer>();
            
			Sprite[] ss = Resources.LoadAll<Sprite>("mobs/" + mobName);
			body.GetComponent<SpriteRenderer>().sprite = ss[0];
	
			skin.transform.localScale = Vector3.zero;
			hair.GetComponent<SpriteRenderer>().sprite = null;
			wep.GetComponent<SpriteRenderer>().sprite = null;
			head.GetComponent<SpriteRenderer>().sprite = null;
			return;
		}

		skin.transform.localScale = Vector3.one;
		skin.transform.localScale = Vector3.one;

		skinSprite = skin.GetComponent<SpriteRenderer>();
		bodySprite = body.GetComponent<SpriteRenderer>();
		bodySprite.sprite = FetchArmorSprite(0);
		skinSprite.color = current.skinColor;

		// Skin is only shown for job types flagged by spriteRef. Otherwise it is collapsed to zero
		// scale.
		if (spriteRef.GetSkinShowing((int)current.jobType))
		{
			skinSprite.color = current.skinColor;
			skinSprite.sprite = spriteRef.GetNude(0);
		}
		else
		{
			skin.transform.localScale = Vector3.zero;
		}
		skin.name = "skin";
		legs.sprite = spriteRef.GetLegs(-1,false,(int)current.jobType);
		hair.GetComponent<SpriteRenderer>().sprite = spriteRef.GetHairStyle(current.hairType);
		hair.GetComponent<SpriteRenderer>().color = current.hairColor;
		hair.name = "hair3";
		head.GetComponent<SpriteRenderer>().sprite = spriteRef.GetHeadSprite();
		// Any helmetType of 0 or more hides the head sprite. The helmet renderer itself is not
		// assigned here.
		if (current.helmetType>-1)
		{
			head.GetComponent<SpriteRenderer>().sprite = null;
		}
		head.GetComponent<SpriteRenderer>().color = current.skinColor;

		// An outline copy paints every part in outlineColor, which turns it into a flat
		// silhouette.
		if (isOutline)
		{
			skinSprite.color = outlineColor;
			body.GetComponent<SpriteRenderer>().color = outlineColor;
			hair.GetComponent<SpriteRenderer>().color = outlineColor;
			legs.GetComponent<SpriteRenderer>().color = outlineColor;
			wep.GetComponent<SpriteRenderer>().color = outlineColor;
			head.GetComponent<SpriteRenderer>().color = outlineColor;
		}
		transform.localScale = localScaleF;
	}
	#endregion
	#region animation

	/// <summary>
	/// Head height is base plus extraHeight. For example, extraHeight 2 places head and hair at y 1
	/// when standing, and at y 0 on running frames 1 and 3 where the base drops to -2. The weapon
	/// sits one unit above the base each time.
	/// </summary>
	public void SetDisplacement()
	{
		int headPos = -1;
		int headHeight = headPos + current.extraHeight;
		int headPosRun = -1;
		int headHeightRun = headPosRun + current.extraHeight;
		int headPosDown = -2;
		int headHeightDown = headPosDown + current.extraHeight;

		switch (currentState)
		{
		case 0:
		{
			hair.transform.localPosition = new Vector3(0,headHeight,0.002f);
			head.transform.localPosition = new Vector3(0,headHeight,-0.001f);
			wep.transform.localPosition = new Vector3(0,headPos+1,-0.003f);
			break;
		}
		case 1:
		{
			hair.transform.localPosition = new Vector3(0,headHeight,-0.002f);
			head.transform.localPosition = new Vector3(0,headHeight,0.001f);
			wep.transform.localPosition = new Vector3(0,headPos+1,0.003f);
			break;
		}
		case 3:
		{
			if (currentFrame == 0 || currentFrame == 2)
			{
				hair.transform.localPosition = new Vector3(0,headHeightRun,-0.002f);
				head.transform.localPosition = new Vector3(0,headHeightRun,0.001f);
				wep.transform.localPosition = new Vector3(0,headPosRun+1,0.003f);
			}
			else
			{
				hair.transform.localPosition = new Vector3(0,headHeightDown,-0.002f);
				head.transform.localPosition = new Vector3(0,headHeightDown,0.001f);
				wep.transform.localPosition = new Vector3(0,headPosDown+1,0.003f);
			}
			break;
		}
		case 2:
		{
			if (currentFrame == 0 || currentFrame == 2)
			{
				hair.transform.localPosition = new Vector3(0,headHeightRun,0.002f);
				head.transform.localPosition = new Vector3(0,headHeightRun,-0.001f);
				wep.transform.localPosition = new Vector3(0,headPosRun+1,-0.003f);
			}
			else
			{
				hair.transform.localPosition = new Vector3(0,headHeightDown,0.002f);
				head.transform.localPosition = new Vector3(0,headHeightDown,-0.001f);
				wep.transform.localPosition = new Vector3(0,headPosDown+1,-0.003f);
			}
			break;
		}
		}

		// The body bobs while running: y 0 on frames 0 and 2, and y -1 on frames 1 and 3.
		if (currentState == 2 || currentState == 3)
		{
			if (currentFrame == 0 || currentFrame == 2)
			{
				body.transform.localPosition = new Vector3(0,headPos+1,0);
			}
			else
			{
				body.transform.localPosition = new Vector3(0,headPos,0);
			}
			legs.sprite = FetchLegs(currentFrame,facingUp);
		}
		else
		{
			body.transform.localPosition = new Vector3(0,headPos+1,0);
			legs.sprite = FetchLegs(-1,facingUp);
		}
		// The body is mirrored when exactly one of facingLeft and facingUp is true.
		if (facingLeft != facingUp)
		{
			body.transform.localScale = new Vector3(-1,body.transform.localScale.y,body.transform.localScale.z);
		}
		else
		{
			body.transform.localScale = new Vector3(1,body.transform.localScale.y,body.transform.localScale.z);
		}

		if (facingLeft)
		{
			hair.transform.localScale = new Vector3(-1,hair.transform.localScale.y,hair.transform.localScale.z);
		}
		else
		{
			hair.transform.localScale = new Vector3(1,hair.transform.localScale.y,hair.transform.localScale.z);
		}
		// The holder copies the body's mirroring and uses z scale -1 when facing up to reverse its
		// children's depth. Its position is written back unchanged.
		if (accessory_holder!=null)
		{
			Vector3 localScaleA = body.transform.localScale;
			Vector3 locPos = accessory_holder.transform.localPosition;
			if (facingUp)
			{
				localScaleA.z = -1;
			}
			else
			{
				localScaleA.z = 1;
			}
			accessory_holder.transform.localScale = localScaleA;
			accessory_holder.transform.localPosition = locPos;
		}
		if (drawWeapon)
		{
			if (facingUp)
			{
				wep.transform.localScale = new Vector3(-1,1,1);
			}
			else
			{
				wep.transform.localScale = new Vector3(1,1,1);
			}
		}
	}

	/// <summary>
	/// Loads the leg sheet once. Index -1 returns the standing sprite: 0 facing down, 1 facing up.
	/// Running frames use 2..5 facing down and 6..9 facing up, so frame 3 facing up returns index
	/// 9.
	/// </summary>
	Sprite FetchLegs(int index, bool facingUp)
	{
		if (legSprites == null)
		{
			legSprites = Resources.LoadAll<Sprite>("bodySets/legs");
		}
		if (index==-1)
		{
			if (facingUp)
			return legSprites[1];
			else
			return legSprites[0];
		}
		if (facingUp)
		return legSprites[6+index];
		else
		return legSprites[2+index];
	}

	/// <summary>
	/// The index argument is not read. A customFront sprite wins. The torso set is cached for the
	/// job and team current at the first call and is only reset by SetMan.
	/// </summary>
	Sprite FetchArmorSprite(int index)
	{
		if (current == null) return null;
		if (current.customFront != null)
			return current.customFront;
		if (torsos == null)
		{
			torsos = spriteRef.GetTorsos(current.jobType,team);
		}
		return spriteRef.GetTorsoFrom(torsos,false,team);
	}

	/// <summary>
	/// Returns null with no man, for a mob, or when the job hides skin.
	/// </summary>
	Sprite FetchSkinSprite(int index)
	{
		if (current == null || current.IsMob() || !fgm.GetSkinShowing(current.jobType)) return null;
		if (skins == null)
		{
			skins = spriteRef.GetSkins();
		}
		return spriteRef.GetTorsoFrom(skins,false,0);
	}

	/// <summary>
	/// Builds a new man on each call, so SetMan's same-reference check never skips it.
	/// </summary>
	public void SetAvatar(avatar a)
	{
		man m = new man();
		m.hairType = a.hairType;
		m.hairColor = a.hairColor;
		m.jobType = a.jobType;
		m.skinColor = a.skinColor;
		SetMan(m);
	}

	public man GetMan()
	{
		return current;
	}

	/// <summary>
	/// GetComponentsInChildren also returns this component, but that call ends immediately because
	/// current already equals m.
	/// </summary>
	public void SetMan(man m)
	{
		if (current == m)
		return;
		torsos = null;
		skins = null;
		current = m;
		Generate();
		transform.localScale = originalTransform;
		dead = false;
		if (skull!=null)
		Destroy(skull);
		manDrawer[] ds = GetComponentsInChildren<manDrawer>();
		foreach (manDrawer d in ds)
		{
			d.SetMan(m);
		}

		EquipCheck();
	}

	/// <summary>
	/// Turns each part grey at full alpha and spawns a skull 4 units toward negative z. Running
	/// states collapse to the standing state with the same depth order: 2 becomes 0 and 3 becomes
	/// 1.
	/// </summary>
	public void SetDeadFade()
	{
		//start by finding all spriterenderers that are visible.
		if (drawBody==null)
		return;
		SpriteRenderer[] ss = drawBody.GetComponentsInChildren<SpriteRenderer>();
		foreach (SpriteRenderer s in ss)
		{
			float gray = s.color.grayscale;
			s.color = new Color(gray,gray,gray,1);
		}
		if (abilityPrefabs.inst != null)
		{
			skull = (GameObject)Instantiate(abilityPrefabs.inst.skullSpinNoDisappear);
			skull.layer = gameObject.layer;
			skull.transform.position = drawBody.position + new Vector3(0,0,-4);
			skull.transform.localScale = transform.localScale;
			skull.transform.parent = transform;
		}

		if (currentState == 2)
			currentState = 0;
		if (currentState == 3)
			currentState = 1;
	}

	/// <summary>
	/// Destruct zeroes the scale and Generate restores the scale it read, which is zero. The figure
	/// stays hidden until DoUpdate writes originalTransform back on a later frame.
	/// </summary>
	public void SetColor(Color c)
	{
		Destruct();
		currentColor = c;
		Generate();
	}

	public void Refresh()
	{
		Destruct();
		Generate();
	}
	#endregion

	#region update
	/// <summary>
	/// An outline drawer is expected to have a parent. It follows the parent drawer's man whenever
	/// that differs.
	/// </summary>
	void Update () {
		if (current != null)
		{
			if (Application.isPlaying)
			DoUpdate();
		}
		if (isOutline && transform.parent.GetComponent<manDrawer>()!=null)
		{
			if (current != transform.parent.GetComponent<manDrawer>().current)
			{
				SetMan(transform.parent.GetComponent<manDrawer>().current);
			}
		}
	}

	/// <summary>
	/// The mob path mirrors x and offsets 4 units, and skips the death fade and animation.
	/// Otherwise position and scale are restored every frame.
	/// </summary>
	void DoUpdate()
	{
		if (mobName.Length>0)
		{
			transform.localScale = new Vector3(-originalTransform.x, originalTransform.y,originalTransform.z);
			transform.localPosition = originalPos + new Vector3(4,0,0);
		}
		else
		{
			transform.localPosition = originalPos;
			transform.localScale = originalTransform;
			// The dead flag makes the fade run once per death. SetMan clears it.
			if (current.dead && !dead)
			{
				dead = true;
				SetDeadFade();
			}
			// Crouching lifts the legs one unit and drops drawBody one unit.
			if (crouched)
			{
				legs.transform.localPosition = new Vector3(0,1,0.0005f);
				drawBodyHeight = -1;
			}
			else
			{
				legs.transform.localPosition = new Vector3(0,0,0.0005f);
				drawBodyHeight = 0;
			}
			if (drawBody!=null) drawBody.transform.localPosition =tools.RoundVector(new Vector2(0,drawBodyHeight), 0);
			
			if (current.mobName.Length <= 0)
			{
				switch (currentState)
				{
				case 0:
				{
					body.GetComponent<SpriteRenderer>().sprite = FetchArmorSprite(0);
					skin.GetComponent<SpriteRenderer>().sprite = FetchSkinSprite(0);
					currentFrame = 0;
					break;
				}
				case 1:
				{
					body.GetComponent<SpriteRenderer>().sprite = FetchArmorSprite(1);
					skin.GetComponent<SpriteRenderer>().sprite = FetchSkinSprite(1);
					currentFrame = 0;
					break;
				}
				case 2:
				{
					// With animScale 1 and runFrameTime 0.2, the frame advances every 0.2 s and
					// wraps from 3 to 0, so a cycle takes 0.8 s. The fetch methods ignore their
					// index, so the visible motion comes from the legs and bob in SetDisplacement.
					timer -= unit.dt() * animScale;
					if (timer < 0)
					{
						currentFrame ++;
						if (currentFrame > 3)
							currentFrame = 0;
						
						body.GetComponent<SpriteRenderer>().sprite = FetchArmorSprite(2+currentFrame);
						skin.GetComponent<SpriteRenderer>().sprite = FetchSkinSprite(2+currentFrame);
						timer = runFrameTime;

					}
					// On entering the state, sprites are set immediately instead of waiting for
					// the timer.
					if (prevState != currentState)
					{
						body.GetComponent<SpriteRenderer>().sprite = FetchArmorSprite(2+currentFrame);
						skin.GetComponent<SpriteRenderer>().sprite = FetchSkinSprite(2+currentFrame);
					}
					break;
				}
				case 3:
				{
					timer -= unit.dt() * animScale;
					if (timer < 0)
					{
						currentFrame ++;
						if (currentFrame > 3)
							currentFrame = 0;
						body.GetComponent<SpriteRenderer>().sprite = FetchArmorSprite(6+currentFrame);
						skin.GetComponent<SpriteRenderer>().sprite = FetchSkinSprite(6+currentFrame);
						timer = runFrameTime;
					}
					if (prevState != currentState)
					{
						body.GetComponent<SpriteRenderer>().sprite = FetchArmorSprite(2+currentFrame);
						skin.GetComponent<SpriteRenderer>().sprite = FetchSkinSprite(2+currentFrame);
					}
					break;
				}
				}
				prevState = currentState;

				if (!stopDisplacing)
				{
					SetDisplacement();
				}
			}
		}
	}

	/// <summary>
	/// Keeps each renderer's RGB and sets alpha. Parts on layer 25 get one fifth, so a=0.5 gives
	/// 0.1. hideSkin disables the skin renderer on every call.
	/// </summary>
	public void SetOpacity(float a)
	{
		if (drawBody==null || drawBody.GetComponentsInParent<SpriteRenderer>() == null)
		{
			return;
		}
		SpriteRenderer[] srs = drawBody.GetComponentsInChildren<SpriteRenderer>();
		foreach (SpriteRenderer sr in srs)
		{
			Color c = sr.color;
			sr.color = new Color(c.r,c.g,c.b,a);
			if (sr.gameObject.layer == 25)
			{
				sr.color = new Color(c.r,c.g,c.b,a * 0.2f);
			}
		}
		if (hideSkin)
		{
			skin.GetComponent<SpriteRenderer>().enabled = false;
		}
	}
	#endregion

	/// <summary>
	/// Outline copies carry no equipment. Old objects are destroyed first, then up to three new
	/// ones for weapon, accessory and consumable are created under the holder. They are given scale
	/// one and this drawer's layer, and take the body's mask interaction.
	/// </summary>
	public void EquipCheck()
	{
		if (isOutline)
			return;

		if (accessory_holder==null)
		return;
		while (this.equipment.Count > 0)
		{
			if (this.equipment[0]!=null)
			Destroy(this.equipment[0]);
			this.equipment.RemoveAt(0);
		}


		man m = current;
		if (m==null)
		return;
		if (m.currentWeapon!=null)
		{
			GameObject weapon = m.currentWeapon.Make_InBattleEquipment();
			if (weapon!=null)
			{
				weapon.transform.parent = accessory_holder.transform;
				weapon.transform.localPosition = new Vector3(0,0,-0.002f);
				this.equipment.Add(weapon);
			}
		}
		if (m.currentAccessory!=null)
		{
			GameObject accessory = m.currentAccessory.Make_InBattleEquipment();
			if (accessory!=null)
			{
				accessory.transform.parent = accessory_holder.transform;
				accessory.transform.localPosition = new Vector3(0,0,-0.002f);
				this.equipment.Add(accessory);
			}
		}
		if (m.currentConsumable!=null)
		{
			GameObject consumable = m.currentConsumable.Make_InBattleEquipment();
			if (consumable!=null)
			{
				consumable.transform.parent = accessory_holder.transform;
				consumable.transform.localPosition = new Vector3(0,0,-0.002f);
				this.equipment.Add(consumable);
			}
		}
		for (int i = 0; i < this.equipment.Count; i ++)
		{
			this.equipment[i].transform.localScale = Vector3.one;
		}
		Transform[] transforms = accessory_holder.GetComponentsInChildren<Transform>();
		foreach (Transform t in transforms)
		{
			t.gameObject.layer = gameObject.layer;
		}

		SpriteRenderer[] srs = accessory_holder.GetComponentsInChildren<SpriteRenderer>();
		foreach (SpriteRenderer sr in srs)
		{
			if (body!=null)
				sr.maskInteraction = body.GetComponent<SpriteRenderer>().maskInteraction;	
		}
	}
}
