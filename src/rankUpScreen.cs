/*
 * Promotion screen for one party member. SetCharacter fills the choice buttons with preview
 * characters, one for each job the member's class can upgrade to, and keeps the member's hair and
 * skin. Update tracks which choice is hovered or selected, shows that job's stats and ability, and
 * shows the promote button while a choice is selected. Clicking the button runs IEPromote, which
 * animates a large job title and then applies the promotion and refreshes the party menu. The
 * static helpers read upgrade jobs from the job data table, optionally filtered by rank.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class rankUpScreen : MonoBehaviour
{
	public partyMenu parent;
	
	public manDrawer current;
	
	List<fjob> currentUpgrades = new List<fjob>();

	public manButton[] choices;
	/// <summary>
	/// Set by SetCharacter and not cleared here. Together with lastSet, it turns a repeat call for
	/// the same member into a no-op.
	/// </summary>
	public static bool active = false;

	/// <summary>
	/// Member whose upgrades are shown; Update reads it to give the previewed ability its stats, so
	/// SetCharacter must run before any choice is hovered or selected.
	/// </summary>
	partyMember lastSet = null;

	public SpriteRenderer newAbility;

	public readOut jobTitle;
	public readOut abilityName;
	public readOut abilityDescription;
	
	public Camera overrideCam;
	
	/// <summary>
	/// Rises by 4 per second while an ability is previewed and falls otherwise, with no clamp.
	/// </summary>
	float a;
	ability currentAbility;
	
	/// <summary>
	/// Choice picked by click, reset to the first choice on enable; the promote button is shown
	/// only while this is set.
	/// </summary>
	manButton selected;
	
	public menuButton clickToPromote;
	
	/// <summary>
	/// Records where the first and last choices sit and where the title rests and hides, then makes
	/// the title fully transparent.
	/// </summary>
	void Awake(){
		firstPos = choices[0].transform.localPosition;
		lastPos = choices[choices.Length - 1].transform.localPosition;
		
		bigPromotion.gameObject.SetActive(true);
		bigHome = bigPromotion.transform.localPosition;
		bigHide = bigPromotionHome + new Vector3(-30, 0, 0);
		bigPromotion.SetAlpha(0);
	}

	/// <summary>
	/// Each enable hides the promote button, preselects the first choice and clears the button's
	/// click state.
	/// </summary>
	void OnEnable(){
		clickToPromote.gameObject.SetActive(false);
		if(choices != null && choices.Length > 0)
			selected = choices[0];
		else 
			selected = null;
		
		clickToPromote.ResetClicks();
	}

    Vector3 firstPos;
    Vector3 lastPos;
	public TextMesh newAbilityText;
	
	public manDrawer classUpDrawer;
	
	public abilityDisplay abDisplay;
	
	public levelUpValueViewer statViewer;
			
	/// <summary>
	/// Scans the active choices in order. The first hovered choice supplies the preview and becomes
	/// selected on a click; otherwise the selected choice supplies it. The previewed ability is
	/// named after its type and gets the member's stats.
	/// </summary>
	void Update(){
		var prevSelected = selected;
		ability newAb = null;
		if(selected != null)
			selected.LightUp();
		
		for(int i = 0; i < choices.Length; i++){
			if(choices[i] == null)
				continue;
			if(!choices[i].gameObject.activeSelf)
				continue;
			// A visible choice with no character ends the whole frame early, skipping the promote
			// button and preview updates.
			if(choices[i].current == null)
				return;
			choices[i].selected = selected == choices[i];
			if(choices[i].Highlighting()){
				prevSelected = choices[i];
				var fj = choices[i].current.jobType;
				statViewer.SetJob(fj);
				newAb = abilityPrefabs.GetAbilityFromJob(fj);
				if(newAb != null){
					newAb.name = newAb.GetType().ToString();
					// Capitalises only the first letter, so a type named fireball becomes
					// Fireball.
					newAb.name = newAb.name.Substring(0, 1).ToUpper() + newAb.name.Substring(1);
				}
				if(FInput.GetMouseButtonDown(0))
					selected = choices[i];
				if(newAb != null){
					newAb.overrideParentMan = lastSet.ToMan();
					newAb.SetStats(newAb.overrideParentMan);
				}
				// The break comes after any earlier selected choice has already set the preview,
				// so a hovered choice always overrides it.
				break;
			}else if(selected == choices[i]){
				prevSelected = choices[i];
				var fj = choices[i].current.jobType;
				statViewer.SetJob(fj);
				newAb = abilityPrefabs.GetAbilityFromJob(fj);
				if(newAb != null){
					newAb.name = newAb.GetType().ToString();
					newAb.name = newAb.name.Substring(0, 1).ToUpper() + newAb.name.Substring(1);
				}
				
				if(newAb != null){
					newAb.overrideParentMan = lastSet.ToMan();
					newAb.SetStats(newAb.overrideParentMan);
				}
			}
		}
		
		clickToPromote.gameObject.SetActive(selected != null);
		if(clickToPromote.gameObject.activeSelf)
			if(clickToPromote.ClickOn())
				Promote();
		
		if(newAb != null){
			statViewer.gameObject.SetActive(true);
			
			a += Time.deltaTime * 4;
			// Widgets refresh only when the returned ability differs from the last one shown, so
			// unchanged frames leave them alone.
			if(newAb != currentAbility){
					
				currentAbility = newAb;
				if(newAb == null){
					abDisplay.SetAbility(null);
					jobTitle.SetText(string.Empty);
					classUpDrawer.SetMan(null);
				}else{
					jobTitle.SetText(prevSelected.current.jobType.ToString());
					classUpDrawer.SetMan(prevSelected.current);
					abDisplay.SetAbility(newAb);
				}
			}
		}else{
			a -= Time.deltaTime * 4;
			statViewer.gameObject.SetActive(false);
		}
		
		
	}
	
	public readOut nameDescription;
	
	public ParticleSystem promoteFire;
	
	/// <summary>
	/// Music is lowered here and restored by IEPromote after the title has faded in.
	/// </summary>
	void Promote(){
		
		musicPlayer.quieter = true;
		StartCoroutine(IEPromote());
	}
	
	/// <summary>
	/// Each preview is a freshly generated character at the member's level with the upgrade job.
	/// Slots whose upgrade is NONE are hidden, and so are slots past the end of the list.
	/// </summary>
	public void SetCharacter(partyMember pm){
		if(active && pm == lastSet)
			return;
		
		newAbility.sprite = null;
		abilityName.SetText(string.Empty);
		jobTitle.SetText(string.Empty);
		abilityDescription.SetText(string.Empty);
		
		
		lastSet = pm;
		var m = pm.ToMan();
		active = true;
		current.SetMan(m);
		
		// Uses the unfiltered class list, so jobs of any rank and jobs without abilities appear
		// here, unlike in UpgradesForMan.
		currentUpgrades = UpgradesForClass(m.jobType);
		
		var currentPos = firstPos;
		for(int i = 0; i < currentUpgrades.Count; i++){
			if(currentUpgrades[i] == fjob.NONE)
				choices[i].gameObject.SetActive(false);
			else{
				choices[i].gameObject.SetActive(true);
				choices[i].overrideCam = overrideCam;
				
				var man = new global::man();
				man.level = pm.level;
				man.jobType = currentUpgrades[i];
				man.noName = true;
				man.GenerateRandom = true;
				man.KickStart();
				
				// Appearance is copied after KickStart, so the member's look replaces the
				// generated one.
				man.hairType = m.hairType;
				man.hairColor = m.hairColor;
				man.skinColor = m.skinColor;
				
				choices[i].SetMan(man);
			}
		}
		for(int i = currentUpgrades.Count; i < choices.Length; i++)
			choices[i].gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Members with two or more previous jobs get nothing. Otherwise the target rank is the number
	/// of previous jobs plus one, and the upgrades of the current job and every previous job at
	/// that rank are gathered without removing duplicates; for example, one previous job gives rank
	/// 2.
	/// </summary>
	public static List<fjob> UpgradesForMan(man m, bool accept_no_abilities = false){
		if(m.previousJobs.Length >= 2)
			return new List<fjob>();
		
		List<fjob> l = new List<fjob>();
		
		var rank = m.previousJobs.Length + 1;
		
		l.AddRange( UpgradesForClass(m.jobType, rank) );
		for(int i = 0; i < m.previousJobs.Length; i++)
			l.AddRange( UpgradesForClass(m.previousJobs[i], rank) );
		
		if(!accept_no_abilities)
			for(int i = 0; i < l.Count; i++){
				var abl = abilityPrefabs.GetAbilityFromJob(l[i]);
				if(abl == null){
					l.RemoveAt(i);
					i--;
				}
			}
		
		return l;
	}
	
	/// <summary>
	/// Reads column 8 of the first five rows of the job's string table and parses each non-empty
	/// cell as a job name. Unknown names are logged and skipped, and NONE is ignored. A rank of
	/// zero or more keeps only jobs of that rank; the default -1 keeps every rank.
	/// </summary>
	public static List<fjob> UpgradesForClass(fjob jobType, int rank = -1){
		if(jobType == fjob.NONE)
			return new List<fjob>();
		var classData = fgm.GetJobStringArray(jobType);
		var l = new List<fjob>();
		
		
		for(int i = 0; i < 5; i++){
			var v = classData[i, 8];
			if(v == null || v.Equals(string.Empty))
				continue;
			
			try{
				var fjv = (fjob)System.Enum.Parse(typeof(fjob), v);
				if(fjv != fjob.NONE){
					if(rank >= 0 && fgm.GetJobRank(fjv) != rank)
						continue;
					l.Add(fjv);
				}
			}catch(System.ArgumentException){
				Debug.Log("Could not find job " + v);
			}
		}
		
		return l;
	}
	
	public TextMesh bigPromotion;
	
	Vector3 bigHome;
	Vector3 bigHide;
	
	Vector3 bigPromotionHome;
	
	
	/// <summary>
	/// Slides the job title in while fading it in at 7 alpha per second, starting the fire once
	/// alpha passes 0.6. It then rumbles, waits, and fades the title out toward the far side before
	/// applying the promotion.
	/// </summary>
	IEnumerator IEPromote(){
		soundPlayer.PlayFromResources("sounds/Promotion Get!", 1, 1);
		soundPlayer.PlayFromResources("sounds/bassHit", 1, 1);
		
		bigPromotion.text = selected.current.jobType.ToString().ToUpper();
		
		bigPromotion.transform.localPosition = bigHide;
		
		var speed = 20f;
		
		
		float a = 0;
		
		var firstShake = false;
		
		while(a < 1){
			bigPromotion.transform.localPosition = Vector3.Lerp(bigPromotion.transform.localPosition, bigHome, Time.deltaTime * 5);
			a += Time.deltaTime * 7;
			if(a > 0.6f && !firstShake){
				firstShake = true;
				promoteFire.Play();
			}
			
			bigPromotion.SetAlpha(a);
			yield return 1;
		}
		overrideCam.GetComponent<CamCanRumble>().doRumble(5, 0.4f);
		yield return new WaitForSeconds(0.25f);
		
		musicPlayer.quieter = false;
		
		// Mirrors bigHide about bigHome so the title leaves on the opposite side; a home of
		// (0,0,0) and a hide of (-30,0,0) give (30,0,0).
		var outPos = bigHome + (bigHome - bigHide);
		while(a > 0){
			bigPromotion.transform.localPosition = Vector3.Lerp(bigPromotion.transform.localPosition, outPos, Time.deltaTime * 5);
			a -= Time.deltaTime * 5;
			
			bigPromotion.SetAlpha(a);
			yield return 1;
		}
		
		yield return new WaitForSeconds(0.1f);
		
		
		// The promotion is applied only after the animation and reads the job from selected, so
		// selected must still be set here.
		lastSet.Promote(selected.current.jobType);
		if(parent != null){
			parent.mainChar.SetPartyMember(lastSet);
			parent.RefreshChars();
		}
		selected = null;
		clickToPromote.ResetClicks();
		clickToPromote.gameObject.SetActive(false);
		
		// Waits two frames before the world map avatar refreshes its look.
		yield return true;
		yield return true;
		
		if(worldMapAvatar.inst != null)
			worldMapAvatar.inst.RefreshLook();
	}
}
