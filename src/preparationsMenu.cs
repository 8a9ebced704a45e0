/*
 * Runs the pre-battle preparation phase. Start either skips it or launches Preparations, which
 * waits out loading and cutscenes, shows the map-name card, waits for Ready and then hands over to
 * the planning phase. Ready saves the chosen draft as party indices. When no instance exists,
 * GetDraft rebuilds a draft from that record. Static flags carry this progress to other scripts.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class preparationsMenu : MonoBehaviour {
	public static bool preparing;
	public static bool onscreen;

	static bool readyUp;
	public partyMenu pm;

	public static preparationsMenu inst;

	public musicPlayer preparationsMusic;

	public GameObject topLeftCorner;
	
	static partyMember[] tempDraft;
	public static bool aboutDone;
	void Awake() {
		aboutDone = false;
	}
	void Start () {
		
		pm = partyMenu.inst;
		// Only the copy under the main totalUI becomes the static instance, and it is then
		// detached from that parent.
		if ( totalUI.inst == transform.parent.GetComponent<totalUI>() ) {
			inst = this;
			transform.parent = null;
		}
		// Skipping still sets readyUp, so anything waiting on readiness proceeds at once.
		if ( mapInfo.inst.skipPreparation ) {
			gameObject.SetActive(false);
			preparing = false;
			readyUp = true;
			return;
		}
		
		manager.STAYONNOPHASE = true;
		readyUp = false;
		preparing = true;
		StartCoroutine( Preparations() );
	}

	static bool Contains( partyMember a, partyMember[] total ) {
		for ( int i = 0; i < total.Length; i++ ) {
			if ( total[i] == a ) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Fills at most NumAlliesAllowed slots, first from the saved indices and then from the party
	/// in order, skipping members already drafted. For example, party A,B,C,D with saved order 2,0
	/// and three slots gives C,A,B.
	/// </summary>
	static void GetTempDraft() {
		if ( spawnAllies.inst == null ) {
			return;
		}
		tempDraft = new partyMember[spawnAllies.inst.NumAlliesAllowed()];
		int index = 0;
		if ( fgm.CurrentSave().lastDraftOrder != null ) {
			for ( int i = 0; i < fgm.CurrentSave().lastDraftOrder.Length; i++ ) {
				if ( index >= spawnAllies.inst.NumAlliesAllowed() ) {
					break;
				}
				if ( !Contains(fgm.GetParty()[fgm.CurrentSave().lastDraftOrder[i]],tempDraft) ) {
					tempDraft[index] = fgm.GetParty()[fgm.CurrentSave().lastDraftOrder[i]];
					index++;	
				}
			}
		}
		for ( int i = 0; i < fgm.GetParty().Length; i++ ) {
			if ( index >= spawnAllies.inst.NumAlliesAllowed() ) {
				break;
			}
			if ( i > fgm.GetParty().Length ) {
				break;
			}
			if ( !Contains(fgm.GetParty()[i],tempDraft) ) {
				tempDraft[index] = fgm.GetParty()[i];
				index++;	
			}
		}
	}

	public static partyMember[] GetDraft() {
		if ( inst == null ) {
			// The temporary draft is built once and then reused while it stays non-null.
			if ( tempDraft == null ) {
				GetTempDraft();
			}
			return tempDraft;
		}
		return inst.pm.GetDraft();
	}

	IEnumerator Preparations() {
		onscreen = false;
		uiTimeline.disableTimeline = true;
		yield return true;
		bool wasCutscene = fgm.cutscene;
		yield return new WaitForSeconds(0.1f);
		while (loadingScreen.LoadingScreenStillUp() || fgm.cutscene || dialogueScreen.doingCutscene ) {
			if ( fgm.cutscene ) {
				wasCutscene = true;
			}
			yield return true;
		}
		yield return true;
		yield return new WaitForSeconds(0.1f);
		yield return true;
		while ( fgm.cutscene ) {
			wasCutscene = true;
			yield return true;
		}
		soundPlayer.PlayFromResources("sounds/planningph",1,1);
		if ( !mapInfo.inst.quietPreparation ) {
			preparationsMusic.Play();
		}
		EntranceCard ec = EntranceCard.GetEntranceCard();
		// The card routine is stepped here one frame per step, so the name card finishes before
		// the transition.
		IEnumerator e = ec.CalmDisplay(mapInfo.inst.name.ToUpper(),1);
		while ( e.MoveNext() ) {
			yield return true;
		}
		yield return true;
		transition.TransitionTo(3);
		while ( !readyUp ) {
			yield return true;
		}
		partyMenu.enabled = false;
		preparationsMusic.FadeOut(100);
		yield return 1;
		aboutDone = true;
		fgm.cutscene = true;
		onscreen = false;
		preparing = false;
		yield return 1;
		yield return 1;
		musicPlayer.noStartYet = true;
		yield return 1;
		// The state is set to 4, the ENGAGE hit plays, and after 0.35 s the state becomes 3 before
		// the planning phase is requested.
		fgm.cutscene = false;
		manager.inst.currentState = 4;
		manager.STAYONNOPHASE = false;
		DoImpactHit(ec);
		uiTimeline.disableTimeline = false;
        yield return new WaitForSeconds(0.35f);
		musicPlayer.noStartYet = false;
		manager.inst.currentState = 3;
		manager.inst.TryPlanningPhase(false);
	}

	public static void DoImpactHit( EntranceCard ec = null ) {
		if ( ec == null ) ec = EntranceCard.GetEntranceCard();
		ec.StartCoroutine(ec.ImpactDisplay("ENGAGE",1,true,true));
	}

	void Update () {
		
	}

	public static void Ready() {
		// Each drafted member maps to the first party index with the same character. A member with
		// no match stays at 0.
		int[] draftOrder = new int[partyMenu.inst.GetDraft().Length];
		for ( int i = 0; i < draftOrder.Length; i++ ) {
			partyMember m = partyMenu.inst.GetDraft()[i];
			for ( int j = 0; j < fgm.GetParty().Length; j++ ) {
				if ( fgm.GetParty()[j].character == m.character ) {
					draftOrder[i] = j;
					break;
				}
			}
		}
		fgm.CurrentSave().lastDraftOrder = draftOrder;
		readyUp = true;
	}
}
