/*
 * Drives the panel for editing the unit the TeamDrafter has selected: its name, level, chain of
 * jobs, equipped items, hairstyle, hair colour and skin colour. Update polls the panel's buttons
 * every frame and applies direct actions such as level up, undo and unequip. Choices that need a
 * list go through DoPickerRtn, an IEnumerator held in picker_cor and advanced by hand once per
 * frame in LateUpdate rather than through StartCoroutine. Only one picker exists at a time, and
 * starting another replaces it. Refresh rebuilds every display from the unit and also rebuilds the
 * shared jobs list that Update and the picker routines read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TeamDrafter_UnitInfo : MonoBehaviour {

	// -----
	public GameObject all_holder;

	// -- Picker Stuff
	[Header("Picker Stuff")]
	public GameObject picker_total;
	/// <summary>
	/// picker_class_buttons holds the job choices; picker_sprite_buttons holds colour swatches,
	/// hairstyles and items.
	/// </summary>
	public ButtonSet picker_class_buttons,picker_sprite_buttons;
	/// <summary>
	/// Captured in Awake so LateUpdate can restore the background once no picker is running.
	/// </summary>
	private Color bg_for_picker_basecolor;
	/// <summary>
	/// DoPickerRtn rotates and stretches this pointer toward the button that opened the picker, and
	/// its colour tints the background while a picker runs.
	/// </summary>
	public SpriteRenderer picker_pointer;
	public SpriteRenderer bg_for_picker;
	/// <summary>
	/// Shown only for item pickers; its lower-cased text is the filter passed to GetPickerItems.
	/// </summary>
	public menuTextField picker_item_search;

	// -- Class Setup
	[Header("Class Setup")]
	public ButtonSet class_buttons;
	/// <summary>
	/// Both buttons are homed at the slot just after the last job button, so they share one
	/// position and Refresh shows at most one of them.
	/// </summary>
	public menuButton levelUpButton,promoteButton;

	// -- Info
	[Header("Info")]
	public menuTextField name_input;
	public StatDisplay stats;
	public TextMesh level;
	public GameObject unitDisplay;

	// -- Equip
	[Header("Equip")]
	public GameObject equipment_holder;
	public menuButton weaponBtn,accessoryBtn,consumableBtn;

	// -- Customize
	[Header("Customization")]
	public menuButton hairstyleBtn,hairColorBtn,skinColorBtn;
	public GameObject customize_parent;

	// -- Statics
	public static TeamDrafter_UnitInfo inst;
	public itemDisplay item_display;
	/// <summary>
	/// Hidden at level 1 and while the picker panel is open; Update switches it between undoing a
	/// level and undoing a promotion.
	/// </summary>
	public menuButton unlevel_button;

	// Private Variables
	private man currently_selected;
	/// <summary>
	/// The unit's previousJobs followed by its current jobType, so the last index is always the
	/// current job and a count of 3 means no more promotions. It stays null until the first
	/// Refresh, and ConfigPickerForJobs refuses to run until then.
	/// </summary>
	private List<fjob> jobs;
	private IEnumerator picker_cor;
	/// <summary>
	/// Loaded from Resources on first use; hairType is used directly as an index into it.
	/// </summary>
	private Sprite[] hair32s;
	private TextAsset mp_items;

	/// <summary>
	/// When true, Refresh hides both the level-up and promote buttons at level 10 or above unless
	/// the level equals the promotion level.
	/// </summary>
	static readonly bool PREVENT_LEVELING_PAST_10 = true;

	/// <summary>
	/// Clones the class slot template into picker_class_buttons so job choices render like the
	/// class slots, then keeps that clone inactive as the template. Assumes bg_for_picker and the
	/// button sets are assigned in the inspector.
	/// </summary>
	void Awake () {
		bg_for_picker_basecolor = bg_for_picker.color;
		inst = this;
		menuButton newbutton = Instantiate(class_buttons.initialButton).GetComponent<menuButton>();
		newbutton.transform.parent = picker_class_buttons.transform;
		newbutton.gameObject.SetActive(false);
		picker_class_buttons.initialButton = newbutton;
		picker_class_buttons.numButtons = 0;
		picker_sprite_buttons.numButtons = 0;
		picker_total.SetActive(false);
		item_display.SetItem(null,null,-1);

	}

	// Update is called once per frame
	void Update () {
		man m = TeamDrafter.inst.SelectedMan();
		// With no unit selected the whole panel is hidden and nothing else runs this frame.
		if( m == null ){
			if( all_holder.activeSelf )
				all_holder.SetActive(false);
			return;
		}else{
			if( !all_holder.activeSelf )
				all_holder.SetActive(true);
		}
		// A full Refresh runs only when the selection changes; after that, each action refreshes
		// on its own.
		if( m != currently_selected )
			Refresh(m);
		// The name field is written back to the unit every frame, so typing takes effect without a
		// confirm step.
		m.name = name_input.Text();


		if( levelUpButton.ClickOff() ){
			m.LevelUp();
			// Refresh runs right after leveling so the buttons are re-evaluated, for example
			// swapping the level-up button for the promote button at the promotion level.
			Refresh(m);
			FlashClassButton(levelUpButton);
			Rumble(0.5f);
		}
		if(promoteButton.isActiveAndEnabled && promoteButton.ClickOff() ){
			// Each TryPickerRtn overwrites picker_cor, so if several clicks land in one frame, the
			// last picker started here wins.
			TryPickerRtn( DoPickerRtn("job_promote",promoteButton.transform.position) );
		}
		// Returns a negative value when no slot was clicked; the index becomes the "job_replace_"
		// suffix that DoPickerRtn matches for 0 to 2.
		int x = class_buttons.CurrentClickOff();
		if(x >= 0){
			TryPickerRtn( DoPickerRtn("job_replace_"+x, class_buttons.AllButtons()[x].transform.position) );
		}

		// Appearance options are hidden for units CheckIfJobIsMob marks as mobs.
		customize_parent.SetActive(m!=null && !m.IsMob());

		if(hairColorBtn.ClickOff())
			TryPickerRtn( DoPickerRtn("hair_color",hairColorBtn.transform.position) );
		if( hairstyleBtn.ClickOff() )
			TryPickerRtn( DoPickerRtn("hair_type",hairstyleBtn.transform.position) );
		if(skinColorBtn.ClickOff())
			TryPickerRtn( DoPickerRtn("skin_color",skinColorBtn.transform.position) );

		// Hovering an equipment slot previews its item with its cost. The display is cleared only
		// when the sprite picker shows no buttons, which leaves the picker's own hover preview
		// alone.
		if( weaponBtn.MouseOver() ){
			item_display.SetItem( currently_selected.currentWeapon, null, MultiplayerCosts.EquipableCost( currently_selected.currentWeapon ) );
		}else if( accessoryBtn.MouseOver() ){
			item_display.SetItem( currently_selected.currentAccessory, null, MultiplayerCosts.EquipableCost( currently_selected.currentAccessory ) );
		}else if( consumableBtn.MouseOver() ){
			item_display.SetItem( currently_selected.currentConsumable, null,  MultiplayerCosts.EquipableCost( currently_selected.currentConsumable ) );
		}else if( picker_sprite_buttons.numButtons <= 0 || !picker_sprite_buttons.isActiveAndEnabled ){
			item_display.SetItem(null,null,-1);
		}

		if(weaponBtn.ClickOff())
			TryPickerRtn( DoPickerRtn("weapon",weaponBtn.transform.position) );
		if(accessoryBtn.ClickOff() )
			TryPickerRtn( DoPickerRtn("accessory",accessoryBtn.transform.position) );
		if(consumableBtn.ClickOff() )
			TryPickerRtn( DoPickerRtn("consumable",consumableBtn.transform.position) );

		// Releasing the right mouse button over a slot unequips it. The change is written with
		// ReadToSerializedItems before Refresh, because Refresh reloads items through
		// ReadFromSerializedItems.
		if(weaponBtn.MouseOver() && FInput.GetMouseButtonUp(1) ){
			m.currentWeapon = null;
			camScript.inst.StartRumble(2f,0.3f,20f);
			m.ReadToSerializedItems();
			Refresh(m);
		}
		if( accessoryBtn.MouseOver() && FInput.GetMouseButtonUp(1) ){
			m.currentAccessory = null;
			camScript.inst.StartRumble(2f,0.3f,20f);
			m.ReadToSerializedItems();
			Refresh(m);
		}
		if( consumableBtn.MouseOver() && FInput.GetMouseButtonUp(1) ){
			m.currentConsumable = null;
			camScript.inst.StartRumble(2f,0.3f,20f);
			m.ReadToSerializedItems();
			Refresh(m);
		}

		// Level 10 with at least two jobs, or level 20 with three, is treated as a fresh promotion
		// and undone with Demote. For example, two jobs at level 10 shows "Undo promotion", while
		// one job at level 10 shows "Undo level".
		if( m.level > 1 && !picker_total.activeSelf ){
			if(  (m.level == 10 && jobs.Count >= 2)
			   ||(m.level == 20 && jobs.Count >= 3) ){
				unlevel_button.GetComponent<menuMouseOver>().defaultText = "Undo promotion";
			}else{
				unlevel_button.GetComponent<menuMouseOver>().defaultText = "Undo level";
			}
			unlevel_button.SetActive(true);
			if( unlevel_button.ClickOff() ){
				if(  (m.level == 10 && jobs.Count >= 2)
				   ||(m.level == 20 && jobs.Count >= 3) ){
					currently_selected.Demote();
				}else{
					currently_selected.LevelDown();
				}
				Refresh(currently_selected);
			}
		}else{
			unlevel_button.SetActive(false);
		}
	}

	/// <summary>
	/// Rebuilds every display from m and makes it the current unit. Unless from_teamDrafter is
	/// true, it ends by calling TeamDrafter.inst.RefreshAll(false), so TeamDrafter passes true when
	/// it calls this.
	/// </summary>
	public void Refresh(man m, bool from_teamDrafter = false){
		equipment_holder.SetActive(TeamDrafter.ENABLE_EQUIPABLES);
		// mobName is cleared so that CheckIfJobIsMob recomputes it from the current job.
		m.mobName = string.Empty;
		m.CheckIfJobIsMob();

		currently_selected = m;
		name_input.SetText(m.Name());
		level.text = m.level.ToString();
		this.stats.SetStats(m);
		jobs = new List<fjob>();

		if( m.previousJobs != null && m.previousJobs.Length > 0 )
			jobs.AddRange(m.previousJobs);
		jobs.Add(m.jobType);

		class_buttons.numButtons = jobs.Count;
		class_buttons.Refresh();
		int i = 0;
		// ConfigureClassButton sets each slot active, and it is then turned off here. Only the
		// first slot is re-enabled, and only at level 1, the one case where DoPickerRtn also
		// resets base stats from the new starting job.
		for(i = 0; i < class_buttons.numButtons ;i++){
			ConfigureClassButton(jobs[i],class_buttons.AllButtons()[i],false,i);
			class_buttons.AllButtons()[i].active = false;
		}
		if( m.level == 1 )
			class_buttons.AllButtons()[0].active = true;

		int promoteLevel = -1;
		// The promotion level is 10 per job held: one job gives 10, two jobs give 20, and with
		// three jobs it stays -1.
		if(jobs.Count < 3) promoteLevel = 10 * jobs.Count;
		promoteButton.SetHome( class_buttons.GetPositionFromIndex( jobs.Count ) );
		levelUpButton.SetHome( class_buttons.GetPositionFromIndex( jobs.Count ) );
		if(jobs.Count >= 3){
			promoteButton.gameObject.SetActive(false);
			levelUpButton.gameObject.SetActive(false);
		}else if(m.level == promoteLevel){ // Promo!
			// Block LevelUpButton
			levelUpButton.gameObject.SetActive(false);
			// Promote button on
		


			if (!promoteButton.isActiveAndEnabled)
				promoteButton.transform.localPosition = promoteButton.GetHome();

			promoteButton.config_texts[0].text = MultiplayerCosts.cost_promotion.ToString() ;

			promoteButton.gameObject.SetActive(true);



		}else if( PREVENT_LEVELING_PAST_10 && m.level >= 10 ){
			promoteButton.gameObject.SetActive(false);
			levelUpButton.gameObject.SetActive(false);
		}else{ // Level Up!
			promoteButton.gameObject.SetActive(false);
			// Levelup button
			if (!levelUpButton.isActiveAndEnabled)
				levelUpButton.transform.localPosition = levelUpButton.GetHome();
			levelUpButton.config_texts[0].text = MultiplayerCosts.cost_level.ToString();
			levelUpButton.gameObject.SetActive(true);

			// Previews the stat gains of the next level on the level-up button, each shown with a
			// "+" prefix.
			int[] levelBoonSum = jobStatInfo.GetLevelBoon(m.jobType,m.level+1);
			((StatDisplay)levelUpButton.config_others[0]).SetStats(
				levelBoonSum[0],levelBoonSum[1],levelBoonSum[2],levelBoonSum[3],levelBoonSum[4],"+");

			levelUpButton.SetHome( class_buttons.GetPositionFromIndex( jobs.Count ) );

		}
		// Equipment is reloaded from its serialized form and the cost recalculated before the slot
		// sprites are read from the unit.
		m.ReadFromSerializedItems();
		m.CalculateCost(false);
		if(currently_selected.currentWeapon != null){
			weaponBtn.config_sprites[0].sprite = currently_selected.currentWeapon.GetSprite();
		}else{
			weaponBtn.config_sprites[0].sprite = null;
		}
		if(currently_selected.currentAccessory != null){
			accessoryBtn.config_sprites[0].sprite = currently_selected.currentAccessory.GetSprite();
		}else{
			accessoryBtn.config_sprites[0].sprite = null;
		}
		if(currently_selected.currentConsumable != null){
			consumableBtn.config_sprites[0].sprite = currently_selected.currentConsumable.GetSprite();
		}else{
			consumableBtn.config_sprites[0].sprite = null;
		}


		// hairType must be a valid index into the loaded hair-32 sprites, or this lookup throws.
		if(hair32s == null)
			hair32s = Resources.LoadAll<Sprite>("hair-32");
		hairstyleBtn.config_sprites[0].sprite = hair32s[currently_selected.hairType];
		hairstyleBtn.config_sprites[0].color = currently_selected.hairColor;
		hairColorBtn.config_sprites[0].color = currently_selected.hairColor;
		skinColorBtn.config_sprites[0].color = currently_selected.skinColor;
		if(!from_teamDrafter){
			TeamDrafter.inst.RefreshAll(false);
		}
	}

	/// <summary>
	/// Replaces any running picker; the old routine is simply never advanced again.
	/// </summary>
	private void TryPickerRtn(IEnumerator ie){
		picker_cor = ie;
	}

	/// <summary>
	/// Advances the active picker one step per frame, after Update has read this frame's clicks,
	/// and drops it once MoveNext returns false.
	/// </summary>
	void LateUpdate(){
		if(picker_cor != null ){
			if(!picker_cor.MoveNext()){
				picker_cor = null;
			}
		}

		if(picker_cor != null ){
			// While a picker runs, the background takes the pointer's colour and the unit display
			// is hidden.
			bg_for_picker.color = picker_pointer.color;
			unitDisplay.SetActive(false);
		}else{
			bg_for_picker.color = bg_for_picker_basecolor;
			unitDisplay.SetActive(true);
		}
	}

	/// <summary>
	/// Fills a class button for a job. With no defensive ability, the job name goes in the first
	/// text and the second sprite is hidden; otherwise the name moves to the second text beside
	/// that ability's icon. job_index picks the stat display: 0 shows starting stats plus the boon
	/// sum for levels 1 to 10, such as "5+3"; 1 shows column 5 of the job array plus levels 10 to
	/// 20; higher values show column 5 alone. Stat 2 is blank in the "+" form and 0 from the array
	/// branches.
	/// </summary>
	public static void ConfigureClassButton(fjob job, menuButton mb, bool canDelete = false, int job_index = 0 ){
		mb.config_others[2].gameObject.SetActive(false);

		ability abil = abilityPrefabs.GetAbilityFromJob(job);
		ability abil2 = abilityPrefabs.GetDefensiveAbilityFromJob(job);
		string name_s = job.ToString().ToUpper();
		mb.active = true;
		if(abil != null)	{
			mb.config_sprites[0].sprite = abil.GetSprite();
			mb.config_sprites[0].transform.gameObject.SetActive(true);
			mb.config_sprites[0].transform.GetComponent<LinkToKnowledge_Ability>()._ability = abil.GetType().ToString();
			mb.config_sprites[0].transform.GetComponent<menuMouseOver>().defaultText = abil.name+"\n"+abil.description;
		}else{
			mb.config_sprites[0].sprite = null;
			mb.config_sprites[0].transform.gameObject.SetActive(false);
			mb.config_sprites[0].transform.GetComponent<LinkToKnowledge_Ability>()._ability = string.Empty;
		}
		if(abil2 == null){
			mb.config_texts[0].text = name_s;
			mb.config_texts[1].text = string.Empty;
			mb.config_sprites[1].enabled = false;
			mb.config_sprites[1].transform.gameObject.SetActive(false);
			mb.config_sprites[1].transform.GetComponent<LinkToKnowledge_Ability>()._ability = string.Empty;
		}else{
			mb.config_texts[0].text = string.Empty;
			mb.config_texts[1].text = name_s;
			mb.config_sprites[1].enabled = true;
			mb.config_sprites[1].sprite = abil2.GetSprite();
			mb.config_sprites[1].transform.gameObject.SetActive(true);
			mb.config_sprites[1].transform.GetComponent<LinkToKnowledge_Ability>()._ability = abil2.GetType().ToString();
			mb.config_sprites[1].transform.GetComponent<menuMouseOver>().defaultText = abil2.name+"\n"+abil2.description;
		}

		int[] startingStats;
		int[] someStats = null;
		if( job_index == 0 ){
			startingStats = jobStatInfo.GetStartingStats(job);
			someStats = jobStatInfo.GetLevelBoonSum( job, 1,10);
		}else if(job_index == 1){
			startingStats = new int[5];
			int[,] statline = fgm.GetJobArray(job);
			startingStats[0] = statline[0,5];
			startingStats[1] = statline[1,5];
			startingStats[3] = statline[3,5];
			startingStats[4] = statline[4,5];
			someStats = jobStatInfo.GetLevelBoonSum( job, 10,20);
		}else{
			startingStats = new int[5];
			int[,] statline = fgm.GetJobArray(job);
			startingStats[0] = statline[0,5];
			startingStats[1] = statline[1,5];
			startingStats[3] = statline[3,5];
			startingStats[4] = statline[4,5];
		}
		if(job_index < 2 )
			((StatDisplay)mb.config_others[0]).SetStats(
				""+startingStats[0]+"+"+someStats[0],
				""+startingStats[1]+"+"+someStats[1],
				"",
				""+startingStats[3]+"+"+someStats[3],
				""+startingStats[4]+"+"+someStats[4]
			);
		else
			((StatDisplay)mb.config_others[0]).SetStats(
				startingStats[0],
				startingStats[1],
				startingStats[2],
				startingStats[3],
				startingStats[4],
				string.Empty
				);
		// config_others[1] is shown only when deletion is allowed.
		mb.config_others[1].gameObject.SetActive(canDelete);

	}

	/// <summary>
	/// Opens the picker named by _type and waits for a pick or a cancel. The first step only hides
	/// the search field and yields, so setup and the mouse-up checks start on the frame after the
	/// click that opened the picker.
	/// </summary>
	public IEnumerator DoPickerRtn(string _type, Vector3 pointerPos){
		picker_item_search.gameObject.SetActive(false);
		yield return 1;
		if(hair32s == null)
			hair32s = Resources.LoadAll<Sprite>("hair-32");
		bool choosing_jobs = false;bool choosing_sprites= false;bool choosing_colors= false;
		bool choosing_items = false;
		int replacing_job = -1;
		List<string> button_configs = new List<string>();
		List<Color> button_colors = new List<Color>();
		List<string> button_texts = new List<string>();
		List<fjob> possible_jobs = new List<fjob>();

		// Holds ConfigPickerForJobs' result; false ends the routine before the panel is shown.
		bool oooblaBoo = true;

		Sprite paletteSprite = Resources.Load<Sprite>("palettediamond");
		List<Sprite> sprites = new List<Sprite>();
		Color spriteColor = Color.white;

		item_display.SetItem(null,null,-1);


		picker_class_buttons.numButtons = 0;
		picker_sprite_buttons.numButtons = 0;

		if( "job_promote" == _type ){
			// replacing_job -1 means adding a promotion rather than replacing an existing job
			// slot.
			choosing_jobs = true;	replacing_job = -1;
			oooblaBoo = ConfigPickerForJobs(replacing_job,possible_jobs);
			if(!oooblaBoo) yield break;
		}
		if( "job_replace_0" == _type ){
			choosing_jobs = true;	replacing_job = 0;
			oooblaBoo = ConfigPickerForJobs(replacing_job,possible_jobs);
			if(!oooblaBoo) yield break;
		}
		if( "job_replace_1" == _type ){
			choosing_jobs = true;	replacing_job = 1;
			oooblaBoo = ConfigPickerForJobs(replacing_job,possible_jobs);
			if(!oooblaBoo) yield break;
		}
		if( "job_replace_2" == _type ){
			choosing_jobs = true;	replacing_job = 2;
			oooblaBoo = ConfigPickerForJobs(replacing_job,possible_jobs);
			if(!oooblaBoo) yield break;
		}
		if( "hair_type" == _type ){
			choosing_sprites = true;
			sprites.AddRange(hair32s);
			spriteColor = new Color(0.75f,0.75f,0.75f,1.0f);
		}
		if( "hair_color" == _type ){
			choosing_colors = true;
			GetPickerHairColors(button_colors);
		}
		if( "skin_color" == _type ){
			choosing_colors = true;
			GetPickerSkinColors(button_colors);
		}
		if( "weapon" == _type ){
			choosing_items = true;
			// The weapon picker seeds the search with "tool", which GetPickerItems treats the same
			// as "weapon", so the search loop starts with the full weapon list.
			picker_item_search.SetText("tool");
			choosing_sprites = true;
			GetPickerItems("weapon",button_configs,sprites,button_texts);
		}
		if( "accessory" == _type ){
			choosing_items = true;
			choosing_sprites = true;
			picker_item_search.SetText("accessory");
			GetPickerItems("accessory",button_configs,sprites,button_texts);
		}
		if( "consumable" == _type ){
			choosing_items = true;
			choosing_sprites = true;
			picker_item_search.SetText("consumable");
			GetPickerItems("consumable",button_configs,sprites,button_texts);
		}
		if(camScript.inst != null)
			camScript.inst.StartRumble(2f,0.5f,20f);
		// The pointer's y scale is distance over 64, so a target 128 units away gives a scale of
		// 2.
		pointerPos += new Vector3(-40,-3);
		Vector3 to = pointerPos - picker_pointer.transform.position;
		picker_pointer.transform.up = to.normalized;
		picker_pointer.transform.localScale = new Vector3(1,to.magnitude/64.0f,1);

		if(choosing_jobs){ // If we're replacing job...

			// The loop condition is tested before the mouse-up check, so a release on a job button
			// ends the loop as a pick. A release over nothing or over a blocker, and not on the
			// page arrows, cancels the picker; the panel stays open only when the hovered button
			// is the search field.
			while(picker_class_buttons.CurrentClickOff() == -1){
				if(FInput.GetMouseButtonUp(0)){
					if(!picker_class_buttons.next_arrow.ClickOff() && !picker_class_buttons.prev_arrow.ClickOff()){
						if(menuButton.CurrentMouseOver() == null || menuButton.CurrentMouseOver().blocker ){
							if(menuButton.CurrentMouseOver() != picker_item_search){
								picker_total.SetActive(false);
							}
							if(camScript.inst != null)
								camScript.inst.StartRumble(2f,0.5f,20f);
							yield break;
						}
					}
				}
				yield return 1;
			}
			int j = picker_class_buttons.CurrentClickOff();
			menuButton mb = picker_class_buttons.AllButtons()[j];
			FlashClassButton(mb);

			Rumble(1f);

			// possible_jobs fills the buttons in the same order, so the clicked index selects the
			// matching job.
			fjob _json_ish = possible_jobs[j];

			if(replacing_job < 0){
				currently_selected.Promote( _json_ish );
				Refresh(currently_selected);
			}else{

				// Replacing the starting job at level 1 also resets the base stats to the new
				// job's starting values, skipping index 2.
				if(currently_selected.level == 1 && replacing_job == 0){
					int[] newStartingStats = jobStatInfo.GetStartingStats(_json_ish);
					currently_selected.vitality = newStartingStats[0];
					currently_selected.strength = newStartingStats[1];
					currently_selected.speed = newStartingStats[3];
					currently_selected.range = newStartingStats[4];
				}

				// The last index in jobs is the current jobType; any earlier index lives in
				// previousJobs.
				if( replacing_job == jobs.Count-1){
					currently_selected.jobType = _json_ish;
				}else{
					currently_selected.previousJobs[replacing_job] = _json_ish;
				}
				Refresh(currently_selected);
			}

			picker_class_buttons.numButtons = 0;
			picker_class_buttons.Refresh();

			picker_total.SetActive(false);
			item_display.SetItem(null,null,-1);
			if(camScript.inst != null)
				camScript.inst.StartRumble(2f,0.5f,20f);
		yield break;
		}
		if(choosing_colors){
			picker_total.SetActive(true);
			picker_sprite_buttons.numButtons = button_colors.Count;
			picker_sprite_buttons.Refresh();
			// Hair colour swatches reuse the current hairstyle sprite; skin swatches keep the
			// palettediamond sprite.
			if(_type.Equals("hair_color"))
				paletteSprite = hairstyleBtn.config_sprites[0].sprite;
			for(int i = 0; i < picker_sprite_buttons.numButtons;i++){
				menuButton mb = picker_sprite_buttons.AllButtons()[i];
				mb.config_sprites[0].sprite = paletteSprite;
				mb.config_sprites[0].color = button_colors[i];
				mb.config_texts[0].text = string.Empty;
			}

			// As with jobs, a release on a swatch ends the loop as a pick, and any other left
			// release closes the picker.
			while(picker_sprite_buttons.CurrentClickOff() == -1){
				if(FInput.GetMouseButtonUp(0)){
						picker_total.SetActive(false);
						if(camScript.inst != null)
							camScript.inst.StartRumble(2f,0.5f,20f);
						yield break;
				}
				yield return 1;
			}
			int j = picker_sprite_buttons.CurrentClickOff();

			if( _type.Equals("hair_color") ){
				Color _col = button_colors[j];
				currently_selected.hairColor = _col;
				Refresh(currently_selected);
			}else if(_type.EndsWith("skin_color")){
				Color _col = button_colors[j];
				currently_selected.skinColor = _col;
				Refresh(currently_selected);
			}

			picker_total.SetActive(false);
			item_display.SetItem(null,null,-1);
			if(camScript.inst != null)
				camScript.inst.StartRumble(2f,0.5f,20f);
			yield break;
		}
		if(choosing_sprites){
			// The starting query is remembered so the loop can tell when the user edits the search
			// field.
			string item_search = picker_item_search.Text().ToLower();
			if(choosing_items){
				picker_item_search.gameObject.SetActive(true);
				picker_item_search.Focus(false);
			}
			picker_total.SetActive(true);
			picker_sprite_buttons.numButtons = sprites.Count;
			picker_sprite_buttons.Refresh();
			for(int i = 0; i < picker_sprite_buttons.numButtons;i++){
				menuButton mb = picker_sprite_buttons.AllButtons()[i];
				// Set from Sprites
				mb.config_sprites[0].sprite = sprites[i];
				mb.config_sprites[0].color = spriteColor;
				// Set from Configs
				if(button_texts.Count > i){
					mb.config_texts[0].text = button_texts[i];
				}else{
					mb.config_texts[0].text = string.Empty;
				}
			}
			battleEquipable _be = null;
			string _itemname = string.Empty;

			while(picker_sprite_buttons.CurrentClickOff() == -1){
				// Typing into the search rebuilds the list from the query, price labels included.
				if(choosing_items && !item_search.Equals(picker_item_search.Text().ToLower())){
					item_search = picker_item_search.Text().ToLower();
					button_configs.Clear();
					sprites.Clear();
					button_texts.Clear();
					GetPickerItems(item_search,button_configs,sprites,button_texts);
					picker_sprite_buttons.numButtons = sprites.Count;
					picker_sprite_buttons.Refresh();
					for(int i = 0; i < picker_sprite_buttons.numButtons;i++){
						menuButton mb = picker_sprite_buttons.AllButtons()[i];
						// Set from Sprites
						mb.config_sprites[0].sprite = sprites[i];
						mb.config_sprites[0].color = spriteColor;
						if(button_texts.Count > i){
							mb.config_texts[0].text = button_texts[i];
						}else{
							mb.config_texts[0].text = string.Empty;
						}
					}
				}
				if(FInput.GetMouseButtonUp(0)){
					if(menuButton.CurrentMouseOver() == null || menuButton.CurrentMouseOver().blocker ){
						Debug.Log("Cancel out.");
						picker_total.SetActive(false);
						item_display.SetItem(null,null,-1);
						if(camScript.inst != null)
							camScript.inst.StartRumble(2f,0.5f,20f);
						yield break;
					}
				}
				if(picker_sprite_buttons.CurrentHighlight() >= 0 && picker_sprite_buttons.CurrentHighlight() < picker_sprite_buttons.numButtons ){
					int highlight = picker_sprite_buttons.CurrentHighlight();
					string p_name = string.Empty;
					// Pickers without config names, such as hairstyles, leave p_name empty.
					if(button_configs == null || button_configs.Count <= highlight ){

					}else{
						p_name = button_configs[highlight];
					}
					// The equipable is looked up again only when the hovered name changes.
					if(p_name.Equals(_itemname) ){

					}else{
						_itemname = p_name;
						_be = getBattleEquipable.GetBattleEquipable(p_name);
					}
					item_display.SetItem( _be,null, MultiplayerCosts.EquipableCost(_be));
				}else{
					item_display.SetItem(null,null,-1);
				}
				yield return 1;
			}
			int j = picker_sprite_buttons.CurrentClickOff();


			// hair_type stores the clicked index directly, because its sprites list was filled
			// from hair32s in the same order.
			if(_type.Equals("hair_type"))
				currently_selected.hairType = j;
			else{
				string _json_ish = button_configs[j];
				battleEquipable be = getBattleEquipable.GetBattleEquipable( _json_ish ) ;
				// A name that resolves to no equipable leaves every slot unchanged, though the
				// unit is still refreshed.
				if(be != null ){
					if( be is battleWeapon ){
						currently_selected.currentWeapon = (battleWeapon)be;
						currently_selected.ReadToSerializedItems();
					}else if( be is battleAccessory ){
						currently_selected.currentAccessory = (battleAccessory)be;
						currently_selected.ReadToSerializedItems();
					}else if( be is battleConsumable ){
						currently_selected.currentConsumable = (battleConsumable)be;
						currently_selected.ReadToSerializedItems();
					}
				}
			}
			Refresh(currently_selected);
			picker_total.SetActive(false);
			item_display.SetItem(null,null,-1);
			if(camScript.inst != null)
				camScript.inst.StartRumble(2f,0.5f,20f);
		yield break;
		}
	}
	void GetPickerHairColors( List<Color> list){
		list.AddRange(spriteRef.inst.hairColors);
	}
	/// <summary>
	/// Reorders the skin colours by index modulo 3: every first of three, then every second, then
	/// every third. Six colours a to f come out as a, d, b, e, c, f.
	/// </summary>
	void GetPickerSkinColors(List<Color> list ){
		Color[] skins = spriteRef.inst.skinColors;
		for(int i = 0; i < 3 ;i++){
			for(int j = 0; j < skins.Length; j+= 3){
				if(j+i < skins.Length){
					list.Add(skins[j+i]);
				}
			}
		}
	}

	// These are pulled from the mp item selection
	private void GetPickerItems(string _type,List<string> nameList, List<Sprite> spriteList, List<string> texts ){
		if(_type.Equals("weapon") || _type.Equals("tool")){
			foreach( Expense<battleWeapon> eb in MultiplayerCosts.weapons ){
				string txt = eb.thing.GetType().ToString();
				nameList.Add(txt);
				spriteList.Add(item.FindItemSprite(txt));
				texts.Add(eb.cost.ToString());
			}
		}else if(_type.Equals("accessory")){
			foreach( Expense<battleAccessory> eb in MultiplayerCosts.accessories ){
				string txt = eb.thing.GetType().ToString();
				nameList.Add(txt);
				spriteList.Add(item.FindItemSprite(txt));
				texts.Add(eb.cost.ToString());
			}
		}else if(_type.Equals("consumable")){
			foreach( Expense<battleConsumable> eb in MultiplayerCosts.consumables ){
				string txt = eb.thing.GetType().ToString();
				nameList.Add(txt);
				spriteList.Add(item.FindItemSprite(txt));
				texts.Add(eb.cost.ToString());
			}
		}else{
			string compSearch = _type;
			foreach( Expense<battleWeapon> eb in MultiplayerCosts.weapons ){
				if( !MatchSearch(eb.thing,compSearch) )
					continue;
				string txt = eb.thing.GetType().ToString();
				nameList.Add(txt);
				spriteList.Add(item.FindItemSprite(txt));
				texts.Add(eb.cost.ToString());
			}
			foreach( Expense<battleAccessory> eb in MultiplayerCosts.accessories ){
				if( !MatchSearch(eb.thing,compSearch) )
					continue;
				string txt = eb.thing.GetType().ToString();
				nameList.Add(txt);
				spriteList.Add(item.FindItemSprite(txt));
				texts.Add(eb.cost.ToString());
			}
			foreach( Expense<battleConsumable> eb in MultiplayerCosts.consumables ){
				if( !MatchSearch(eb.thing,compSearch) )
					continue;
				string txt = eb.thing.GetType().ToString();
				nameList.Add(txt);
				spriteList.Add(item.FindItemSprite(txt));
				texts.Add(eb.cost.ToString());
			}
		}
		// Items NetGamesClient rejects are removed from all three lists together, and i steps back
		// so the item that shifts into this index is still checked.
		for(int i = 0; i < nameList.Count ;i++){
			if( !NetGamesClient.ItemIsUsable(nameList[i]) ){
				nameList.RemoveAt(i);
				spriteList.RemoveAt(i);
				texts.RemoveAt(i);
				i--;
			}
		}
	}

	/// <summary>
	/// Matches a weapon whose type name equals the search, or any item whose name contains it,
	/// ignoring case. An empty search matches every item, since Contains of an empty string is
	/// true.
	/// </summary>
	private bool MatchSearch(battleEquipable be, string search){
		search = search.ToLower();
		if( be is battleWeapon ){
			battleWeapon b = (battleWeapon)be;
			if( b.wepType.ToString().ToLower().Equals(search) )
				return true;
		}
		if( be.name.ToLower().Contains(search) )
			return true;
		return false;
	}

	/// <summary>
	/// Fills possiblejobs and the job buttons for a promotion (-1) or a slot replacement. It
	/// returns false before jobs exists, when promoting with three jobs, or when the slot index is
	/// past the end.
	/// </summary>
	private bool ConfigPickerForJobs(int job_to_replace, List<fjob> possiblejobs){
		if(jobs == null)
			return false;
		if( jobs.Count == 3 && job_to_replace == -1 )
			return false;

		if(job_to_replace >= 0 && jobs.Count <= job_to_replace )
			return false;
		picker_sprite_buttons.numButtons = 0;
		picker_sprite_buttons.SetDesiredNumButtons(0) ;
		possiblejobs.Clear();

		if( job_to_replace == 0 ){
			// Slot 0 offers the rank 0 jobs; any other slot offers the upgrades for the current
			// unit, skipping the job value 0 and any job marked MP hidden.
			possiblejobs.AddRange( StartingJobs() );
		}else{
			List<fjob> xxxList = rankUpScreen.UpgradesForMan(currently_selected);
			for(int i = 0; i < xxxList.Count; i++ ){
				if( (int)xxxList[i] == 0 )
					continue;
				if(fgm.GetMP_Hide(xxxList[i]) )
					continue;
				possiblejobs.Add( xxxList[i] );
			}
		}
		for(int i = 0; i < possiblejobs.Count ;i++){
			if( NetGamesClient.JobIsBanned(possiblejobs[i]) ){
				possiblejobs.RemoveAt(i);
				i--;
			}
		}
		// When a later job sits above the slot, only candidates that can upgrade into it are kept.
		// For example, replacing slot 0 of a two-job unit keeps only starting jobs whose upgrades
		// include jobs[1].
		if(job_to_replace >= 0 && job_to_replace < jobs.Count-1 ){
			fjob job_above = jobs[ job_to_replace+1 ];
			if((int)job_above != 0 ){
				for(int i = 0; i < possiblejobs.Count ;i++){
					List<fjob> _list = new List<fjob>(rankUpScreen.UpgradesForClass(possiblejobs[i]));
					if( !_list.Contains(job_above) ){
						possiblejobs.RemoveAt(i);
						i--;
					}
				}
			}
		}
		picker_class_buttons.numButtons = possiblejobs.Count;
		picker_class_buttons.Refresh();
		// A promotion configures its buttons at tier jobs.Count, so their stat displays match the
		// tier they would fill.
		int job_ind = job_to_replace;
		if(job_ind == -1) // Promote!
			job_ind = jobs.Count;
		for(int i = 0;i < possiblejobs.Count;i++){
			ConfigureClassButton( possiblejobs[i] ,picker_class_buttons.AllButtons()[i], false, job_ind );
		}
		// The buttons are configured while they exist, then the count is zeroed and the real count
		// passed to SetDesiredNumButtons.
		picker_class_buttons.numButtons = 0;
		picker_class_buttons.Refresh();
		picker_class_buttons.SetDesiredNumButtons(possiblejobs.Count,10f) ;
		picker_total.SetActive(true);
		return true;
	}

	/// <summary>
	/// Built once on first use and never reset.
	/// </summary>
	private static fjob[] _startingJobs;
	/// <summary>
	/// Lists the rank 0 jobs from the raw job arrays, skipping null entries and MP-hidden jobs.
	/// </summary>
	public static fjob[] StartingJobs(){
		if(TeamDrafter_UnitInfo._startingJobs == null){
			List<fjob> list = new List<fjob>();
			fgm.jobArray[] _array = fgm.GetJobArraysRaw();
			for(int i = 0; i < _array.Length ;i++){
				if(_array[i] == null)
					continue;
				if(_array[i].rank != 0)
					continue;
				if(_array[i].mp_hide)
					continue;
				list.Add( _array[i].jobType );
			}
			TeamDrafter_UnitInfo._startingJobs = list.ToArray();
		}
		return TeamDrafter_UnitInfo._startingJobs ;
	}

	/// <summary>
	/// The flash is shifted by (12, -10) and doubled in size relative to the button it copies.
	/// </summary>
	public static void FlashClassButton(menuButton mb){
		GameObject go = TotemMenu.Flash(mb.gameObject, false, 40f);
		go.transform.position += new Vector3(12, -10, 0);
		go.transform.localScale *= 2f;
	}

	/// <summary>
	/// Scales both rumble values by amt: 1 gives 2.2 and 0.4, and 0.5 gives 1.1 and 0.2, with the
	/// last value fixed at 30.
	/// </summary>
	private void Rumble(float amt = 1f){
		camScript.inst.StartRumble(2.2f*amt,0.4f*amt,30);
	}
}
