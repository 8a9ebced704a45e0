/*
 * Draws a party member's post-battle card and animates experience gain. SetMan snapshots the stats
 * and fills the labels. Update redraws the experience bar from displayExp, and whenever the level
 * differs from the snapshot it flashes the card and refreshes the stats. AddExperience is a
 * coroutine that feeds experience into displayExp at an accelerating rate with a repeating boop,
 * levels the man up each time the bar overflows, and writes the rounded result back to experience
 * when done.
 */
using UnityEngine;
using System.Collections;

public class charCard_postBattle:MonoBehaviour
{
	public man current;
	public manDrawer drawer;
	public anim2D flashUpdate;
	public TextMesh vit, str, def, spd, rng, lvl, ex;
	public TextMesh name;

	public SpriteRenderer bottomHalf;
	public SpriteRenderer expBar;
	public SpriteRenderer expBorder;
	public AudioClip boopSound;
	Color expCol;

	int prevVit, prevStr, prevDef, prevSpd, prevRng;
	int prevLvl, prevEx;

	/// <summary>
	/// Experience shown on the bar, kept as a float so the bar can fill smoothly; it is committed
	/// to current.experience only at the end of AddExperience.
	/// </summary>
	float displayExp = 0f;

	public bool previewDebug = false;

	public void SetMan(man m, Color c)
	{
		expCol = expBar.color;
		current = m;
		prevVit = m.vitality;
		prevStr = m.strength;
		prevDef = m.Defense();
		prevSpd = m.speed;
		prevRng = m.range;
		prevLvl = m.level;
		prevEx = m.experience;

		drawer.SetMan(m);
		drawer.SetColor(c);

		displayExp = current.experience;

		float powFac = 0.1f;
		Color factorized = new Color(Mathf.Pow(c.r, powFac)/5f,Mathf.Pow(c.g, powFac)/5f,Mathf.Pow(c.b, powFac)/5f, 1f);

		vit.text = prevVit.ToString();
		str.text = prevStr.ToString();
		def.text = prevDef.ToString();
		spd.text = prevSpd.ToString();
		rng.text = prevRng.ToString();
		lvl.text = prevLvl.ToString();
		ex.text = prevEx.ToString() + "/100";
		name.text = current.name.ToUpper();

		// Boops play a quarter louder than the global sound volume.
		GetComponent<AudioSource>().volume = soundPlayer.GetVolume() + 0.25f;
	}

	void Update()
	{
		if(previewDebug)
		{
			previewDebug = false;

			man m = new man();
			m.level = 7;
			m.jobType = fjob.Soldier;
			m.GenerateRandom = true;
			m.KickStart();
			SetMan(m, manager.GetTeamColor(0,true));

		}
		lvl.text = current.level.ToString();

		if(current.level != prevLvl)
		{
			prevLvl = current.level;
			flashUpdate.currentFrame = 0;
			flashUpdate.animating = true;

			prevVit = current.vitality;
			prevStr = current.strength;
			prevDef = current.Defense();
			prevSpd = current.speed;
			prevRng = current.range;
			prevLvl = current.level;
			prevEx = current.experience;

			vit.text = prevVit.ToString();
			str.text = prevStr.ToString();
			def.text = prevDef.ToString();
			spd.text = prevSpd.ToString();
			rng.text = prevRng.ToString();
			lvl.text = prevLvl.ToString();
			ex.text = prevEx.ToString();

		}

		ex.text = string.Empty;
		// Bar height is 29 times the fill fraction, floored and then halved, so 50 of 100 gives 14
		// / 2 = 7. Its centre rises 15 units across a full bar.
		expBar.transform.localScale = new Vector3(5,Mathf.FloorToInt(29 * (displayExp/current.ExperienceToLevel()))/2f,1);
		expBar.transform.localPosition = new Vector3(-9f,-24f + 15f*(displayExp/current.ExperienceToLevel()), -10);

	}

	public IEnumerator AddExperience(int exp, Vector3 drawerPosition)
	{

		float expLeft = exp;
		// The first boop comes after 0.07 s and then one every 0.14 s, with pitch rising from 1 to
		// 4 as the bar fills.
		float t = 0.07f;
		float change = 10f;

		bool boop = false;
		while(expLeft > 0f)
		{
			t -= Time.deltaTime;
			if(t < 0f)
			{
				t += 0.14f;
				boop = true;
			}

			if(boop)
			{
				GetComponent<AudioSource>().pitch = 1f + 3f * (displayExp/current.ExperienceToLevel());
				GetComponent<AudioSource>().PlayOneShot(boopSound);

				boop = false;
			}
			yield return true;

			// The fill rate starts at 10 per second and grows by 100 each second; once it passes
			// the amount needed for a level, it jumps to 1.5 times that amount.
			change += Time.deltaTime * 100;
			if(change > current.ExperienceToLevel())
			{
				change = current.ExperienceToLevel() * 1.5f;
			}

			// The final step adds exactly what is left, so the total added equals exp.
			if(expLeft > change * Time.deltaTime)
			{
				displayExp += change * Time.deltaTime;
				expLeft -= change * Time.deltaTime;
			}
			else
			{
				displayExp += expLeft;
				expLeft = 0f;
			}
			// The overflow carries into the next level: 105 shown against 100 needed leaves 5
			// after LevelUp.
			if(displayExp > current.ExperienceToLevel())
			{
				yield return true;

				displayExp -= current.ExperienceToLevel();
				current.LevelUp();
				soundPlayer.PlaySound(26);

			}

		}

		current.experience = Mathf.RoundToInt(displayExp);
		expBar.color = expCol;
		expBorder.color = expCol;

		yield break;
	}
}
