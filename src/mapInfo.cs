/*
 * Holds per-map inspector settings and exposes some through static accessors that fall back to
 * defaults when no mapInfo exists. On Start it sets the camera background and adds a lighting
 * engine for poor visibility. It also schedules the location title card so it shows once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class mapInfo : MonoBehaviour
{
	public static mapInfo inst;
	
	public string name;
	public string tip = string.Empty;
	public bool skipPreparation;
	public bool quietPreparation;
	public bool showEngageAfterSkip;
	public bool makeAlliesUnkillable;
	public Color bgColor = Color.white;
	
	public int goalTurns = -1;
	public int goalDamage = -1;
	public int goalAggroTurns = -1;
	public int goalTurnsBalancer;
	public int goalDamageBalancer;
	public int goalAggroTurnsBalancer;
	
	public bool poorVisibility;
	public Color foliageColor = Color.clear;
	
	public bool noForfeit;
	public bool noTotems;
	
	public bool waterDeath;
	[SerializeField]
	private float deathHeight = -120;
	/// <summary>
	/// With no mapInfo the death height is -60, not the field's default of -120.
	/// </summary>
	public static float DeathHeight()
	{
		if(inst == null)
		{return -60;}
		return inst.deathHeight;
	}
	public static bool WaterDeath()
	{
		if(inst == null)
		{return true;}
		return inst.waterDeath;
	}
	
	public bool noTitleCard;
	public static bool showedEntranceCard;
	
	public bool noBorder;
	public bool isBoss;
	
	private void Awake () 
	{
		// inst compares equal to null before any mapInfo has woken or after the last one is
		// destroyed, and then the title-card flag resets.
		if(inst == null)
		{showedEntranceCard = false;}
		if(challengePlayer.inst != null)
		{skipPreparation = true;}
		
		inst = this;
	}
	
	private void Start () 
	{
		if(poorVisibility && lightingEngine.inst == null)
		{GameObject.Instantiate(Resources.Load("lightingEngine/lightingEngine"));}
		Camera.main.backgroundColor = bgColor;
		// Only the newest mapInfo schedules the card, and only when a peaceful avatar exists.
		if(!showedEntranceCard && peacefulAvatar.inst != null && inst == this && !noTitleCard)
		{Invoke("ShowLocation",0.7f);}
		
		if(fgm.GetPref("Analytics") && fgm.GetPref("ShowcaseMode") && fgm.CurrentSave() != null)
		{ShowcaseMoveLogger.Initialize(fgm.CurrentSave().saveName,name);}
	}
	
	private void ShowLocation()
	{
		// While a cutscene runs, the card retries every 0.7 seconds.
		if(fgm.cutscene && !showedEntranceCard)
		{Invoke("ShowLocation",0.7f); return;}
		
		showedEntranceCard = true;
		EntranceCard card = EntranceCard.GetEntranceCard();
		IEnumerator calmDisplay = card.CalmDisplay(name.ToUpper(),1.0f);
		StartCoroutine(calmDisplay);
	}
	
	private void Update () 
	{
		
		if(skipPreparation)
		{
			// Setting this every frame keeps preparation off even if something turns it back on.
			preparationsMenu.preparing = false;
		}
	}
	
	public static bool PoorVisibility()
	{
		if(inst == null)
		{return false;}
		else
		{return inst.poorVisibility;}
	}
	
}
