/*
 * Runs the victory sequence. Start keeps the object only under a totalUI parent and records it as
 * inst, which the static Win and DoWin depend on. DoWin marks the game won, then on the first win
 * hides the UI and plays an optional pre-victory routine, the victory music, a sound and
 * particles. Finally it hands off to a network flag, to a challenge scene or named scene after a
 * key press, or to the post-battle screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class winner : MonoBehaviour {
	public GameObject particles;
	public static winner inst;
	public musicPlayer loopMusic;
	public postBattleScreen postBat;
	public bool alreadyWon = false;
	public bool winOnStart = false;
	public TextMesh text;
	public bool playMusic = true;
	private float timer = 4f;
	public static routine post;
	public static preVictory pre;
	public bool net_done = false;

	void Awake()
	{
	}
	
	void Start () {
		if (transform.parent.GetComponent<totalUI>() == null)
		{
			gameObject.SetActive(false);
			return;
		}
		inst = this;
		if (winOnStart)
			Win();
	}
	
	void Update ()
	{
		// Holding Win while pressing Confirm forces a win; adding Alt instead deals each unit not
		// on the player's team its health plus defense plus one in damage.
		if (FInput.GetButton("Win") && FInput.GetButtonDown("Confirm") && !alreadyWon)
		{
			if (FInput.GetButton("Alt"))
			{
				for (int i = 0; i < manager.numUnits; i++)
				{
					unit m = manager.allUnits[i];
					if (m.team != player.Team())
					{
						m.Damage(this, m.health + 1 + m.repMan.Defense(), null, default(Vector2), false, false);
					}
				}
            }
			else
			{
				Win();
			}
		}
	}

	void LateUpdate()
	{
		// DoWin detaches the object from its parent, so its world position is pinned here each
		// frame.
		transform.position = new Vector3(0, 0, 100);
	}
	
	public static void Win(string overrideString = "")
    {
		if (fgm.GetPref("Analytics") && fgm.GetPref("ShowcaseMode"))
		{
			ShowcaseMoveLogger.CloseUpAndSave();
		}
		inst.StartCoroutine(DoWin(overrideString));
	}

	public static IEnumerator DoWin(string overrideString = "")
	{
		if (overrideString != "")
			inst.text.text = overrideString;
		bool noEffect = false;
		manager.Won();
		inst.transform.parent = null;
		if(!inst.alreadyWon)
		{
			assureCharacterJoin.OnWin();
			totalUI.inst.Hide();
			musicPlayer.StopAllPlayers();
			if(pre != null)
            {
				// The pre-victory routine runs to completion first and may turn off the effects
				// below.
				yield return inst.StartCoroutine(pre.RunRoutine());
				noEffect = pre.noVictoryEffect;
			}
			if (!noEffect)
			{
				if (inst.playMusic)
				{
					inst.loopMusic.Play();
					inst.loopMusic.ignoreVictory = true;
				}
				soundPlayer.PlaySound(24);
				inst.timer = 3.9f;
				inst.particles.SetActive(true);
				inst.alreadyWon = true;
			}
			if (NetGamesClient.inst != null)
			{
				yield return new WaitForSeconds(1f);
				inst.net_done = true;
			}
			else if (challengePlayer.inst != null)
			{
				yield return new WaitForSeconds(1f);
				// Waits for any key before leaving for the challenge scene.
				while (!Input.anyKeyDown)
				{
					yield return 1;
				}
				if (fgm.inst.returnToChallenge)
				{
					loadingScreen.LoadLevel(-1, "challengeEditor", 0, false, true);
				}
				else
				{
					loadingScreen.LoadLevel(-1, "challengeScreen", 0, false, true);
				}
			}
			else if (SkipPostBattleToScene.inst != null)
			{
				yield return new WaitForSeconds(1f);
				while (!Input.anyKeyDown)
				{
					yield return 1;
				}
				loadingScreen.LoadLevel(-1, SkipPostBattleToScene.inst.toScene, 0, false, false);
			}
			else
			{
				if (post != null)
				{
					yield return inst.StartCoroutine(post.RunRoutine());
					yield return new WaitForSeconds(0.3f);
				}
				else
				{
					yield return new WaitForSeconds(1f);
				}
				NewPostBattleScreen.Go();
			}
		}
	}
	
}
