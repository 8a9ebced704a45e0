/*
 * Drives one dialogue portrait. Sprite sheets are loaded from Resources by actor name and mood:
 * frames 0 to 7 form a blink, and frames from 8 on form the talking loop. Update watches
 * currentActor, mood and talking, rebuilds the anim2D frames when they change, and schedules
 * blinks while silent. SwitchRtn fades the portrait out, changes the actor and fades it back in.
 * SetHomeHide must be called before the slide in Update, because home and hide start at zero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class dialogue_speaker : MonoBehaviour 
{
	public flamChar currentActor;
	/// <summary>
	/// Update compares these with the public values and reloads sprites when either differs.
	/// </summary>
	flamChar prevActor = flamChar.None;
	
	
	Sprite[] currentSpriteSet;
	
	SpriteRenderer sr;
	
	anim2D anim;
	
	float blinkLengthMS = 90, talkLengthMS = 250;
	
	public dialogueController.dialogueModifier.actorMood mood;
	dialogueController.dialogueModifier.actorMood prevMood;
	
	
	bool transitioning;
	public bool talking;
	bool prevTalking;
	
	public string overrideName = string.Empty;
	
	public flamChar switchingTo = flamChar.None;
	
	public bool for_dialogue = false;
	
	public float GetAlpha()
	{
		return(sr.color.a);
	}
	
	public bool Transitioning()
	{
		return(transitioning);
	}
	
	void Awake()
	{
		anim = GetComponent<anim2D>();
		sr = GetComponent<SpriteRenderer>();
		
		// Without an anim2D on the object, one is added that loops a single empty frame.
		if(anim == null)
		{
			anim = gameObject.AddComponent<anim2D>();
			anim.loop = true;
			anim.autoKill = false;
			anim.frames = new Sprite[1];
		}
	}
	
	void Start () 
	{
	}
	
	Vector3 home, hide;
	
	public Vector3 GetHome()
	{
		return(home);
	}
	
	public void SetHomeHide()
	{
		home = transform.localPosition;
		hide = transform.localPosition;
		truePos = transform.localPosition;
		
		// hide is home shifted 90 units along x.
		if(home.x > 0) hide.x += 90;
		else hide.x += 90;
	}
	
	public void Invis()
	{
		sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, 0);
	}
	
	Vector3 truePos;
	
	void Update () 
	{		
		if(for_dialogue)
		{
			// While an actor is set but no sprite is shown yet, the portrait eases toward hide;
			// otherwise it eases toward home.
			if(sr.sprite == null && currentActor != flamChar.None)
			{
				UpdateSprites();
				
				truePos = tools.MLerp(truePos, hide, Time.deltaTime * 7, Time.deltaTime * 2);
				transform.localPosition = tools.RoundVector(truePos, hide.z);
			}
			else
			{
				truePos = tools.MLerp(truePos, home, Time.deltaTime * 10, Time.deltaTime * 2);
				transform.localPosition = tools.RoundVector(truePos, home.z);
			}
		}
		
		if(prevActor != currentActor || prevMood != mood)
		{
			prevActor = currentActor;
			prevMood = mood;
			
			UpdateSprites();
		}
		
		if(talking != prevTalking)
		{
			UpdateAnim();
			
			prevTalking = talking;
		}
	
		// blinkTime counts down in seconds. The value 1000 holds it off until UpdateAnim, run at
		// the end of Blink, sets a new 4 to 9 second wait.
		if(talking == false)
		{
			blinkTime -= Time.deltaTime;
			
			if(blinkTime < 0)
			{
				blinkTime = 1000;
				StartCoroutine(Blink());
			}
		}
	}
	
	void UpdateSprites()
	{
		currentSpriteSet = GetSprites();
		if(currentSpriteSet == null) return;
		
		UpdateAnim();
	}
	
	void UpdateAnim()
	{
		// Sheets with fewer than 8 sprites get one empty frame instead.
		if(currentSpriteSet == null || currentSpriteSet.Length < 8)
		{
			anim.animating = true;
			anim.frames = new Sprite[1];
			return;
		}
		
		anim.loop = true;
		
		if(talking)
		{
			anim.frameLengthMs = talkLengthMS;
			// A 12-sprite sheet gives four talking frames, indices 8 to 11.
			anim.frames = new Sprite[currentSpriteSet.Length - 8];
			
			for(int i = 0; i < anim.frames.Length; ++i)
				anim.frames[i] = currentSpriteSet[i + 8];
			
		}
		else
		{
			anim.frameLengthMs = blinkLengthMS;
			
			// Just after talking stops, the next blink comes sooner, in 1 to 4 seconds instead of
			// 4 to 9.
			if(prevTalking)
				blinkTime = Random.Range(1f, 4f);
			else
				blinkTime = Random.Range(4f, 9f);
			
			anim.frames = new Sprite[1];
			anim.frames[0] = currentSpriteSet[0];
		}
		
		anim.currentFrame = 0;
		anim.animating = true;
	}
	
	public IEnumerator Blink()
	{
		if(currentSpriteSet == null || currentSpriteSet.Length < 8)
		{
			yield break;
		}
		
		anim.frameLengthMs = blinkLengthMS;
		// Plays frames 0 to 7 once and ends on frame 0. The wait ends when frame 8 is reached, or
		// early if talking starts.
		anim.frames = new Sprite[9];
		anim.loop = false;
		
		
		for(int i = 0; i < 8; ++i)
			anim.frames[i] = currentSpriteSet[i];
		
		anim.frames[8] = currentSpriteSet[0];
		
		anim.currentFrame = 0;
		while(anim.currentFrame < 8)
		{
			yield return true;
			
			if(talking)
			yield break;
		}
		
		UpdateAnim();
		yield break;
	}
	
	public void SwitchToInstant(flamChar newActor)
	{
		if(currentActor == newActor) return;
		
		switchingTo = newActor;
		
		currentActor = newActor;
		
		if(currentActor == flamChar.None)
		{
			currentSpriteSet = new Sprite[12];
			sr.sprite = null;
		}
	}
	
	
	public string Name()
	{
		// An override is used only when it is longer than one character.
		if(overrideName != null && overrideName.Length > 1)
			return overrideName;
		
		// switchingTo is set before the fade finishes, so the name shows the incoming actor during
		// the switch.
		if(switchingTo != flamChar.None)
			return switchingTo.ToString();

		
		return("");
	}
	
	public flamChar Character()
	{
		return(switchingTo);
	}
	
	public IEnumerator SwitchTo(flamChar newActor)
	{
		if(newActor == currentActor) yield break;
		
		if(newActor == flamChar.None)
		{
			yield return StartCoroutine(tools.FadeSprite(sr, false, fadeSpeed, 1, 0));
			
			switchingTo = newActor;
			
			currentActor = newActor;
			
			currentSpriteSet = new Sprite[12];
			sr.sprite = null;
			yield break;
		}
		
		switchingTo = newActor;
		
		StopAllCoroutines();
		yield return StartCoroutine(SwitchActorCoroutine(newActor));
		
		yield break;
	}
	
	Coroutine lastSwitch;
	
	public Coroutine SwitchRtn(flamChar newActor)
	{
		// Stopping the previous switch keeps only the latest request running.
		if(lastSwitch != null) StopCoroutine(lastSwitch);
		
		lastSwitch = StartCoroutine(SwitchTo(newActor));
		return lastSwitch;
	}
	
	float fadeSpeed = 8;
	
	float blinkTime = 0;
	
	bool fading = false;
	
	public IEnumerator SwitchActorCoroutine(flamChar newActor)
	{
		if(newActor == currentActor) yield break;
		
		fading = true;
		transitioning = true;
		
		
		yield return StartCoroutine(tools.FadeSprite(sr, false, fadeSpeed, 1, 0));
		
		currentActor = newActor;
		
		if(currentActor == flamChar.None)
		{
			currentSpriteSet = new Sprite[12];
			sr.sprite = null;
		}
		
		// Two frames let Update notice the new actor and rebuild the anim2D frames before the
		// first frame is shown and faded in.
		yield return true;
		yield return true;
		sr.sprite = GetComponent<anim2D>().frames[0];
		yield return new WaitForSeconds(.05f);
		yield return StartCoroutine(tools.FadeSprite(sr, true, fadeSpeed, 1, 0));
		fading = false;
		transitioning = false;
		
		yield break;
	}
	
	public void SetFadeTransitionTime(float newTime)
	{
		// fadeSpeed is a rate, so a time of 0.25 seconds gives 4.
		fadeSpeed = 1f / newTime;
	}
	
	public Sprite[] GetSprites()
	{
		// For a mood other than normal, the path is the lowercased actor name, an underscore and
		// the lowercased mood. A result of one sprite or none falls back to the plain actor sheet.
		string path = "dialogue/newChars/" + currentActor.ToString().ToLower();
		
		if(mood != dialogueController.dialogueModifier.actorMood.normal)
		{
			path += "_" + mood.ToString().ToLower();
		}
		
		Sprite[] tmp = Resources.LoadAll<Sprite>(path);
		
		if(tmp == null || tmp.Length <= 1)
			tmp = Resources.LoadAll<Sprite>("dialogue/newChars/" + currentActor.ToString().ToLower());
		
		if(tmp == null) 
		{
			tmp = new Sprite[12];
			sr.sprite = null;
		}
		
		return tmp;
	}
}
