/*
 * Animates a dialogue portrait: mouth sprites loaded from Resources for each character and mood,
 * plus a separate eyes renderer that blinks on a timer. Update shows the closed mouth when the
 * portrait is not talking and cycles random talking frames when it is. SwitchActorCoroutine fades
 * the eyes out, swaps the actor and its sprite sets, and fades back in. The fading flag keeps
 * Update from reloading sprites during a swap, and a currentActor of None blanks both renderers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class dialogue_speakerOLD : MonoBehaviour
{
	public bool Transitioning()
	{
		return transitioning;
	}

	private void Start()
	{
		// Random.Range(10, 20) excludes 20, so the first blink countdown is an even number of eye
		// frames from 20 to 38.
		eyeFrame = UnityEngine.Random.Range(10, 20) * 2;
	}

	public void SetFadeTransitionTime(float newTime)
	{
		fadeTransitionTime = newTime;
	}

	private void Update()
	{
		SpriteRenderer component = GetComponent<SpriteRenderer>();
		if (prevTalking != talking)
		{
			// Any change to talking sets a tiny timer, so the mouth updates almost at once.
			talkTimer = 0.01f;
		}

		if (currentActor == flamChar.None)
		{
			component.sprite = null;
			eyes.sprite = null;
			return;
		}

		if (currentSpriteSet == null)
		{
			currentSpriteSet = Resources.LoadAll<Sprite>("dialogue/chars/mouth_" + currentActor.ToString().ToLower());
		}

		// Sprite sets reload on a mood change but not during a fade, so they never replace what
		// the swap coroutine loads midway.
		if (!fading && (eyeSprites == null || prevMood != mood))
		{
			eyeSprites = GetEyes();
			currentSpriteSet = GetMouths();
			prevMood = mood;
		}

		if (!talking)
		{
			component.sprite = currentSpriteSet[0];
		}
		else
		{
			talkTimer -= Time.deltaTime;
			if (talkTimer <= 0f)
			{
				talkTimer += talkFrameTime;
				// Stepping by 1 or 2 modulo 3 never repeats the previous talking frame; talking
				// sprites sit at indexes 1–3, and index 0 is the closed mouth.
				currentFrame += UnityEngine.Random.Range(1, 3);
				if (currentFrame >= 3)
				{
					currentFrame -= 3;
				}

				component.sprite = currentSpriteSet[1 + currentFrame];
			}
		}

		eyeTimer -= Time.deltaTime;
		if (eyeTimer <= 0f)
		{
			eyeTimer += eyeFrameTime;
			eyeFrame--;
			if (eyeFrame < 0)
			{
				eyeFrame = UnityEngine.Random.Range(30, 40) * 2;
			}

			// Counting down, frames 4, 3, 2, 1 and 0 show eye sprites 1, 2, 3, 2 and 1, which
			// closes and reopens the eyes; all other frames show the open eyes at index 0, and
			// after -1 the countdown restarts at 60–78.
			if (eyeFrame == 0 || eyeFrame == 4)
			{
				eyes.sprite = eyeSprites[1];
			}
			else if (eyeFrame == 1 || eyeFrame == 3)
			{
				eyes.sprite = eyeSprites[2];
			}
			else if (eyeFrame == 2)
			{
				eyes.sprite = eyeSprites[3];
			}
			else
			{
				eyes.sprite = eyeSprites[0];
			}
		}

		prevTalking = talking;
	}

	public void SwitchTo(flamChar newActor)
	{
		StartCoroutine(SwitchActorCoroutine(newActor));
	}

	public void Invis()
	{
		SpriteRenderer component = GetComponent<SpriteRenderer>();
		component.color = new Color(component.color.r, component.color.g, component.color.b, 0f);
		eyes.color = new Color(component.color.r, component.color.g, component.color.b, 0f);
	}

	public IEnumerator SwitchActorCoroutine(flamChar newActor)
	{
		// Switching to the current actor returns without fading; otherwise talking is saved, muted
		// during the swap and restored afterwards.
		if (currentActor == newActor)
		{
			yield break;
		}

		fading = true;
		bool temp = talking;
		talking = false;
		Color color = GetComponent<SpriteRenderer>().color;
		float a = color.a;
		SpriteRenderer sr = GetComponent<SpriteRenderer>();
		sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, 0f);
		while (a > 0f)
		{
			a -= Time.deltaTime / fadeTransitionTime;
			sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, 0f);
			eyes.color = new Color(sr.color.r, sr.color.g, sr.color.b, a);
			yield return true;
		}

		eyes.color = new Color(sr.color.r, sr.color.g, sr.color.b, 0f);
		sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, 0f);
		// Switching to None leaves both renderers transparent and loads no sprites.
		if (newActor == flamChar.None)
		{
			currentActor = newActor;
			talking = temp;
			fading = false;
			yield break;
		}

		yield return true;
		currentActor = newActor;
		currentSpriteSet = GetMouths();
		eyeSprites = GetEyes();
		sr.sprite = currentSpriteSet[0];
		eyes.sprite = eyeSprites[0];
		talking = temp;
		yield return true;
		yield return true;
		while (a < 1f)
		{
			a += Time.deltaTime / fadeTransitionTime;
			sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, 0f);
			eyes.color = new Color(sr.color.r, sr.color.g, sr.color.b, a);
			yield return true;
		}

		sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, 1f);
		fading = false;
		yield break;
	}

	public Sprite[] GetEyes()
	{
		// Loads eyes_<actor>, adding _<mood> for moods other than normal, and falls back to the
		// plain set when the mood set has one sprite or none.
		string text = "dialogue/chars/eyes_" + currentActor.ToString().ToLower();
		if (mood != dialogueController.dialogueModifier.actorMood.normal)
		{
			text = text + "_" + mood.ToString().ToLower();
		}

		Sprite[] array = Resources.LoadAll<Sprite>(text);
		if (array == null || array.Length <= 1)
		{
			array = Resources.LoadAll<Sprite>("dialogue/chars/eyes_" + currentActor.ToString().ToLower());
		}

		return array;
	}

	public Sprite[] GetMouths()
	{
		string text = "dialogue/chars/mouth_" + currentActor.ToString().ToLower();
		if (mood != dialogueController.dialogueModifier.actorMood.normal)
		{
			text = text + "_" + mood.ToString().ToLower();
		}

		Sprite[] array = Resources.LoadAll<Sprite>(text);
		if (array == null || array.Length <= 1)
		{
			array = Resources.LoadAll<Sprite>("dialogue/chars/mouth_" + currentActor.ToString().ToLower());
		}

		return array;
	}

	public flamChar currentActor;

	private Sprite[] currentSpriteSet;

	private Sprite[] eyeSprites;

	public SpriteRenderer eyes;

	public dialogueController.dialogueModifier.actorMood mood;

	private dialogueController.dialogueModifier.actorMood prevMood;

	private float eyeTimer;

	public bool talking;

	private flamChar prevActor = flamChar.None;

	private int currentFrame;

	private float talkTimer;

	private bool prevTalking;

	private float fadeTransitionTime = 0.15f;

	private bool transitioning;

	private bool fading;

	public float talkFrameTime = 0.2f;

	private float eyeFrameTime = 0.07f;

	private int eyeFrame = 24;
}
