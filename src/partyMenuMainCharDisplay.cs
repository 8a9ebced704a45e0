/*
 * Shows the selected party member in detail: level, typed-out name and job, experience, portrait,
 * equipped item icons, and five stats that count toward their new values each frame.
 * SetPartyMember stores the member together with a man built from it. Update reads that man, so
 * nothing animates before the first call. RefreshItems redraws the item icons from currentPM and
 * can reload just one slot's sprite.
 */
using UnityEngine;

public class partyMenuMainCharDisplay : MonoBehaviour {
	
	public TextMesh level;
	public TextMesh name;
	public TextMesh job;
	public SpriteRenderer[] items;
	public dialogue_speaker mainChar;
	public SpriteRenderer backColorer;

	public TextMesh hp, str, def, spd, rng;
	/// <summary>
	/// Shown stat values that move toward the man's stats and are cut to int for the text.
	/// </summary>
	float ihp, istr, idef, ispd, irng;

	man current;
	public partyMember currentPM;

	[HideInInspector]
	public string levelPrefix = "LEVEL ";

	public Color[] jobRankColors;

	public ExperienceDisplay expDisplay;

	/// <summary>
	/// Target of the background tint, taken from the man's hair colour.
	/// </summary>
	Color hColor = Color.white;



	void Start(){
		mainChar.SetFadeTransitionTime(0.08f);
	}


	flamChar prevChar = flamChar.None;
	fjob prevJob;

	public void SetPartyMember(partyMember pm){

		currentPM = pm;

		mainChar.SetFadeTransitionTime(0.06f);

		current = pm.ToMan ();

		level.text = levelPrefix + pm.level.ToString ();
		name.GetComponent<readOut> ().SetText (pm.character.ToString (), 1f, false);
		job.GetComponent<readOut>().SetText (pm.job.ToString(), 1f, false);

		if(expDisplay != null){
			expDisplay.Set(pm.experience, current.ExperienceToLevel());
		}

		mainChar.SwitchRtn (pm.character);
		hColor = (Color)current.hairColor;

		mainChar.GetComponent<menuMouseOver>().defaultText = pm.character.ToString() + "\n" + GetCharDescription(pm.character);

		// The job text colour is picked by how many previous jobs the man has, or entry 0 when
		// there are none. The array needs an entry for every count that can occur.
		if(jobRankColors != null){
			if(jobRankColors.Length > 1){
				if(current.previousJobs == null){
					job.color = jobRankColors[0];
				}else{
					job.color = jobRankColors[current.previousJobs.Length];
				}
			}
		}

		//Load mini item sprites
		if(pm.currentWeapon == null){
			// An empty slot only disables its renderer and leaves the object active; a filled slot
			// also sets its object active.
			items[0].enabled = false;
		}else{
			items[0].gameObject.SetActive(true);
			items[0].sprite = pm.currentWeapon.FindSprite();
			items[0].enabled = true;
		}
		if(pm.currentAccessory == null){
			items[1].enabled = false;
		}else{
			items[1].gameObject.SetActive(true);
			items[1].sprite = pm.currentAccessory.FindSprite();
			items[1].enabled = true;
		}
		if(pm.currentConsumable == null){
			items[2].enabled = false;
		}else{
			items[2].gameObject.SetActive(true);
			items[2].sprite = pm.currentConsumable.FindSprite();
			items[2].enabled = true;
		}
	}

	/// <summary>
	/// ind picks which slot's sprite is reloaded: -1 reloads all three, and 0 to 2 reload one slot.
	/// The other slots keep their sprite but are still enabled or disabled from currentPM.
	/// </summary>
	public void RefreshItems(int ind = -1){

		//Load mini item sprites
		partyMember pm = currentPM;
		if(pm.currentWeapon == null){
			items[0].enabled = false;
		}else{
			items[0].gameObject.SetActive(true);
			items[0].enabled = true;
			if(ind == -1 || ind == 0){
				items[0].sprite = pm.currentWeapon.FindSprite();
			}
		}
		if(pm.currentAccessory == null){
			items[1].enabled = false;
		}else{
			items[1].gameObject.SetActive(true);
			items[1].enabled = true;
			if(ind == -1 || ind == 1){
				items[1].sprite = pm.currentAccessory.FindSprite();
			}
		}
		if(pm.currentConsumable == null){
			items[2].enabled = false;
		}else{
			items[2].gameObject.SetActive(true);
			if(ind == -1 || ind == 2){
				items[2].sprite = pm.currentConsumable.FindSprite();
			}
			items[2].enabled = true;
		}
	}


	/// <summary>
	/// A character not listed here, None included, gets a single space.
	/// </summary>
	public static string GetCharDescription(flamChar fc){
		switch (fc) {
		case flamChar.Logan:
			return "Soldier from the capital. Appreciates a good hike.";
		case flamChar.Arberine:
			return "Hunter from the forest. Often found sitting in trees.";
		case flamChar.Hommel:
			return "Traveling swordsman. Often drinks on the job.";
		case flamChar.Mott:
			return "Apprentice doctor. Pacifism questionable.";
		case flamChar.Deliah:
			return "Soldier from the forest. Apprentice smith.";
		case flamChar.Bazu:
			return "Warrior from the plains. May or may not be a ram.";
		case flamChar.Roland:
			return "Sigian archer. Perpetually exhausted.";
		case flamChar.Petra:
			return "Thief and smuggler. Avoiding her family in the capital.";
		case flamChar.Senken:
			return "Scout from the forest. Overly confident.";
		}
		return " ";
	}

	void Update(){

		if(current == null){return;}


		// Lerp by deltaTime*8 closes a share of the gap each frame, about 13 percent at 60 fps, so
		// the tint eases toward the hair colour.
		backColorer.color = Color.Lerp(backColorer.color, hColor, Time.deltaTime * 8);

		// Each stat gets a step of deltaTime*70, so the movement per frame scales with frame time.
		ihp = tools.FloatMoveTo(ihp, current.vitality, Time.deltaTime*70);
		istr = tools.FloatMoveTo(istr, current.strength, Time.deltaTime*70);
		idef = tools.FloatMoveTo(idef, current.Defense(), Time.deltaTime*70);
		ispd = tools.FloatMoveTo(ispd, current.speed, Time.deltaTime*70);
		irng = tools.FloatMoveTo(irng, current.range, Time.deltaTime*70);

		string oldHp = hp.text;
		string oldStr = str.text;
		string oldDef = def.text;
		string oldSpd = spd.text;
		string oldRng = rng.text;

		hp.text = ((int)ihp).ToString();
		str.text = ((int)istr).ToString();
		def.text = ((int)idef).ToString();
		spd.text = ((int)ispd).ToString();
		rng.text = ((int)irng).ToString();

		// prevChar starts at None, so the first frame with a man records its character and job.
		if(prevChar == flamChar.None || current == null){
			prevChar = current.currentCharacter;
			prevJob = current.jobType;
			return;}

		prevChar = current.currentCharacter;
		prevJob = current.jobType;
	}
		
}
