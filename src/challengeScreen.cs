/*
 * Runs a challenge selection menu. challengeCard shows one saved challenge, handles its hover
 * highlights, and arms a delete confirmation. challengeScreen lays the cards out in a row and
 * scrolls the row when it is wider than the view. It routes clicks to play, edit, delete or
 * new-challenge actions, with flamChallengeLoader doing the file work. Refresh reloads the saved
 * list, reuses cards whose names still match, and slides cards and the new-challenge button toward
 * their slots frame by frame. Deleting or creating a challenge stops every running coroutine
 * before starting a new Refresh.
 */
using System.Collections;

using System.Collections.Generic;
using UnityEngine;

public class challengeCard : MonoBehaviour
{
	public SpriteRenderer portrait, highlight;
	public SpriteRenderer delete, deleteHighlight;
	public SpriteRenderer shadow, edit, editHighlight;
	public TextMesh name, lastLoc, completion, time;
	public TextMesh deleteText, editText;
	public flamChallenge currentChallenge;

	/// <summary>
	/// Armed by a click on the delete button and cleared when the pointer leaves that button.
	/// ReadyToDelete needs this flag and the pointer still over the button.
	/// </summary>
	bool deleting;

	/// <summary>
	/// Stores the challenge and immediately rewrites all the card's texts from it.
	/// </summary>
	public void SetSave(flamChallenge g)
	{
		currentChallenge = g;
		Refresh();
	}

	public void Refresh()
    {
		name.text = currentChallenge.challengeName;
		lastLoc.text = currentChallenge.mapName;
		completion.text = string.Empty;
		if(currentChallenge.unplayable)
        {
			// Unplayable challenges show this warning and are excluded from play hover in Update
			// and MouseOver.
			completion.text = "UNPLAYABLE\nPLEASE EDIT";
        }
		time.text = currentChallenge.musicName;

		portrait.sprite = null;
	}

	void Update()
	{
		Vector2 mousePos = Camera.main.ScreenToWorldPoint(FInput.mousePosition);
		
		// While the system menu is open, the card shows no highlight and skips all delete and edit
		// handling for the frame.
		if (systemMenu.active)
		{
			highlight.enabled = false;
			return;
		}
		
		if (GetComponent<Collider2D>().OverlapPoint(mousePos) && !currentChallenge.unplayable)
		{
			highlight.enabled = true;
			// Hovering a playable card writes its map name into mapSwitcher.inst.nextMap every
			// frame.
			mapSwitcher.inst.nextMap = this.currentChallenge.mapName;
		}
		else
		{
			highlight.enabled = false;
		}

		if(delete.GetComponent<Collider2D>().OverlapPoint(mousePos))
        {
			deleteHighlight.enabled = true;
			if(!deleting)
            {
				if(FInput.GetMouseButtonDown(0))
                {
					deleting = true;
					deleteText.text = "ARE YOU SURE?";
				}
            }
        }
        else
        {
			deleteHighlight.enabled = false;
			// Moving off the delete button disarms the confirmation and restores the label, so a
			// later delete needs a fresh click.
			if(deleting)
            {
				deleting = false;
				deleteText.text = "DELETE";
            }
        }

		if (edit.GetComponent<Collider2D>().OverlapPoint(mousePos))
        {
			editHighlight.enabled = true;
        }
		else
        {
			editHighlight.enabled = false;
		}
	}

	/// <summary>
	/// Unplayable cards never report hover, so challengeScreen never launches them for play.
	/// </summary>
	public bool MouseOver()
	{
		if (currentChallenge.unplayable)
			return false;

		Vector2 mousePos = Camera.main.ScreenToWorldPoint(FInput.mousePosition);
		return GetComponent<Collider2D>().OverlapPoint(mousePos);
	}

	public bool ReadyToDelete()
    {
		Vector2 mousePos = Camera.main.ScreenToWorldPoint(FInput.mousePosition);
		return delete.GetComponent<Collider2D>().OverlapPoint(mousePos) && deleting;
    }
}

public class challengeScreen : MonoBehaviour {
	
	public GameObject newChallengeButton;
	TextMesh newGameName;
	SpriteRenderer newGameHighlight;
	
	public GameObject challengeCardPrefab;
	public AudioClip deleteSound, newGameSound;
	public AudioClip loadSound, loadSound2;
	/// <summary>
	/// Assigned by Refresh before its first yield, so it is already set when Start returns and
	/// before Update indexes it.
	/// </summary>
	challengeCard[] cards;
	
	bool makingNewGame;
	
	/// <summary>
	/// Name of the challenge created most recently. It is reset in Awake, and Refresh passes
	/// whether it is empty to AllChallenges as firstLoad.
	/// </summary>
	public static string lastMade = string.Empty;

	/// <summary>
	/// Half the width of the card row, set by Refresh and used to bound horizontal scrolling.
	/// </summary>
	float edge;
	/// <summary>
	/// Unrounded scroll position. LateUpdate writes it to the transform, so rounding never feeds
	/// back into the scroll.
	/// </summary>
	Vector2 truePos;
	public menuButton challengePath;
	/// <summary>
	/// Distance between adjacent card slots.
	/// </summary>
	private Vector2 disp = new Vector2(128, 0);
	float overrideZ;

	string[] mapNames = new string[6] { "nochwood", "cottage", "boulder", "hilt", "underforest 01", "underforest 02" };

	void Awake()
	{
		lastMade = string.Empty;
	}

	// Use this for initialization
	void Start () 
	{
		challengePath.texts[0].text = flamChallengeLoader.dataPath;

		newGameName = newChallengeButton.GetComponentInChildren<TextMesh>();
		newGameHighlight = newChallengeButton.transform.Find("highlight").GetComponent<SpriteRenderer>();

		truePos = transform.position;
		overrideZ = transform.position.z;

		StartCoroutine(Refresh());
	}

    private void Update()
    {
		Vector2 mousePos = Camera.main.ScreenToWorldPoint(FInput.mousePosition);
		
		// Clicking the path label opens the challenge data folder.
		if(challengePath.ClickOff())
        {
			tools.OpenInFileExplorer(flamChallengeLoader.dataPath);
        }

		if (!makingNewGame)
		{
			newGameName.text = "NEW CHALLENGE";
			newGameHighlight.enabled = false;
			if (newChallengeButton.GetComponent<Collider2D>().OverlapPoint(mousePos))
			{
				newGameHighlight.enabled = true;
				if (FInput.GetMouseButtonDown(0))
				{
					makingNewGame = true;
					StartCoroutine(WriteNewGameName());
				}
			}
			else
				newGameHighlight.enabled = false;

		}
		// Each click is tested against every card: first the edit button, then the card body for
		// play, and otherwise the delete confirmation.
		if (FInput.GetMouseButtonDown(0))
		{
			for (int i = 0; i < cards.Length; i++)
			{
				if(cards[i].edit.GetComponent<Collider2D>().OverlapPoint(mousePos))
                {
					StartCoroutine(Flicker(cards[i]));
					LoadChallengeEdit(cards[i].currentChallenge);

				}
				if (cards[i].MouseOver()){
					
					StartCoroutine(Flicker(cards[i]));
					LoadChallengePlay(cards[i].currentChallenge);
				}
				else if(cards[i].ReadyToDelete())
                {
					Delete(cards[i]);
                }
			}
		}

		// World X of the screen's right edge. The 0.7 factor marks a margin at 70% of it on each
		// side.
		float cameraScreenWidth = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, 0, 0)).x;

		// Scrolls only when the row reaches past the margin. Example with width 10 and edge 12:
		// the margin is 7, so a pointer at x=9 moves the row left by (9-7)*7*dt. The clamp below
		// then stops at truePos.x = 7-12 = -5, which keeps the row's right end at the margin.
		if (-edge < -cameraScreenWidth * 0.7f || edge > cameraScreenWidth * 0.7f)
		{
			Debug.Log("o");
			if (mousePos.x > cameraScreenWidth * 0.7f)
				truePos += new Vector2(-Mathf.Abs(mousePos.x - cameraScreenWidth * 0.7f) , 0) * Time.deltaTime * 7;
			else if (mousePos.x < -cameraScreenWidth * 0.7f)
				truePos += new Vector2(Mathf.Abs(mousePos.x + cameraScreenWidth * 0.7f), 0) * Time.deltaTime * 7;


			if(truePos.x + edge < cameraScreenWidth * 0.7f)
            {
				truePos = new Vector2(-edge + cameraScreenWidth * 0.7f, truePos.y);
            }
			else if (truePos.x - edge > -cameraScreenWidth * 0.7f)
			{
				truePos = new Vector2(edge - cameraScreenWidth*0.7f, truePos.y);
			}
		}
	}
	/// <summary>
	/// Runs after Update's scrolling, writing truePos through tools.RoundVector with the Z captured
	/// in Start.
	/// </summary>
	private void LateUpdate()
	{
		transform.position = tools.RoundVector(truePos, overrideZ);
	}

	/// <summary>
	/// Edit and play differ only in the scene name given to loadingScreen.LoadLevel. Both play two
	/// clips, hand the challenge to fgm, and fade this AudioSource over 0.65 seconds.
	/// </summary>
	public void LoadChallengeEdit(flamChallenge gs)
	{
		GetComponent<AudioSource>().PlayOneShot(loadSound);
		GetComponent<AudioSource>().PlayOneShot(loadSound2);
		
		fgm.LoadChallenge(gs);
		StartCoroutine(tools.FadeOutAudio(GetComponent<AudioSource>(), 0.65f));
		loadingScreen.LoadLevel(-1, "challengeEditor", 0, false, true);
	}

	public void LoadChallengePlay(flamChallenge gs)
	{
		GetComponent<AudioSource>().PlayOneShot(loadSound);
		GetComponent<AudioSource>().PlayOneShot(loadSound2);
		
		fgm.LoadChallenge(gs);
		StartCoroutine(tools.FadeOutAudio(GetComponent<AudioSource>(), 0.65f));
		loadingScreen.LoadLevel(-1, "challengePlayer", 0, false, true);
	}
	
	/// <summary>
	/// Removes the file and the card first, then rebuilds the row from disk.
	/// </summary>
	public void Delete(challengeCard sc)
	{
		soundPlayer.PlayClip(deleteSound);
		makingNewGame = false;
		newGameName.text = "NEW GAME";
		
		flamChallengeLoader.Delete(sc.currentChallenge);
		Destroy(sc.gameObject);
		
		// Stops any Flicker, text-entry or earlier Refresh coroutine, so only the new Refresh
		// moves the cards.
		StopAllCoroutines();
		StartCoroutine(Refresh());
	}
	
	IEnumerator WriteNewGameName(bool chapter2 = false)
	{
		// Waits one frame before reading typed text.
		yield return false;
		string s = string.Empty;
		float t = 1;
		bool enter = false;
		char[] charInput;
		while (makingNewGame)
		{
			newGameName.text = s;
			if (FInput.GetButtonDown("Menu"))
			{
				makingNewGame = false;
				newGameName.text = "NEW GAME";
				break;
			}
			// Input.inputString holds only the characters typed during this frame.
			charInput = Input.inputString.ToCharArray();

			for (int i = 0; i < charInput.Length; i++)
			{
				// Character code 8 is backspace, which removes the last character if there is one.
				if (charInput[i] == System.Convert.ToChar(8))
				{
					if (s.Length > 0)
					{
						s = s.Substring(0, s.Length - 1);
					}
				}
				else if (char.IsLetter(charInput[i]) || charInput[i] == ' ' || char.IsNumber(charInput[i]))
                {
					// Caps names at 20 characters. The break leaves the character loop, so the
					// rest of this frame's input, Enter included, is dropped.
					if(s.Length > 19)
                    {
						break;
                    }
					s += charInput[i];
					
				}
				// Enter or return accepts the name only if it is non-empty and no existing card
				// has the same name ignoring case; otherwise typing continues.
				if (charInput[i] == "\n"[0] || charInput[i] == "\r"[0] || enter)
				{
					bool nameIsOK = true;
					if(cards != null)
                    {
						for(int j = 0; j < cards.Length; j++)
                        {
							if (cards[j].currentChallenge.challengeName.ToLower() == s.ToLower())
								nameIsOK = false;
						}
                    }
					if (nameIsOK && s.Length > 0)
					{
						makingNewGame = false;
						newGameName.text = "NEW GAME";
						MakeNewChallenge(s);
					}
				}
			}

			// t counts down from 1 and wraps, so the "|" cursor shows during the lower half of
			// each one-second cycle.
			t -= Time.deltaTime;
			if (t < 0)
				t = 1;

			if (t < 0.5f)
				newGameName.text = s + "|";

			yield return true;
		}
		yield break;
	}
	
	public void MakeNewChallenge(string s)
	{
		soundPlayer.PlayClip(newGameSound);
		makingNewGame = false;
		newGameName.text = "NEW GAME";
		
		flamChallenge gs = new flamChallenge(s);
		
		Random.InitState(System.DateTime.Now.Millisecond);
		// Integer Random.Range excludes its upper bound, so with six names the index runs from 0
		// to 4.
		gs.mapName = mapNames[Random.Range(0, mapNames.Length - 1)];
		
		// Saved under its own name, which becomes the file name.
		flamChallengeLoader.Save(gs, gs.challengeName);

		lastMade = s;

		StopAllCoroutines();
		StartCoroutine(Refresh());
	}
	/// <summary>
	/// Loops for as long as the coroutine lives. In each 0.15-second cycle the card is visible for
	/// 0.08 seconds and hidden for 0.07. Only StopAllCoroutines or the scene load ends it.
	/// </summary>
	IEnumerator Flicker(challengeCard sc)
	{
		float flicker = 0.15f;
		while (true)
		{
			flicker -= Time.deltaTime;
			if (flicker < 0.07f)
			{
				sc.gameObject.SetActive(false);
			}
			else
				sc.gameObject.SetActive(true);

			if (flicker < 0)
				flicker = 0.15f;
			yield return true;
		}
	}
	public IEnumerator Refresh()
	{
		flamChallenge[] allgames = flamChallengeLoader.AllChallenges(lastMade == string.Empty);

		Vector2 ngTruePos;
		// On the first build the button enters from x=600; on later builds it starts from wherever
		// it stands.
		if (cards == null)
			ngTruePos = new Vector2(600, 0);
		else
			ngTruePos = newChallengeButton.transform.localPosition;

		challengeCard[] oldCards = cards;
		cards = new challengeCard[allgames.Length];

		// The row is centred on the origin. With 4 challenges, left is -256 and edge is 256. The
		// cards target x = -128, 0, 128 and 256, and the button targets left, one slot before the
		// first card.
		Vector2 left = Vector2.zero - disp * allgames.Length / 2;
		edge = -left.x;

		Vector2[] truePoses = new Vector2[allgames.Length], targs = new Vector2[allgames.Length];


		for (int i = 0; i < allgames.Length; i++)
		{
			Debug.Log("wqew " + i);
			challengeCard c = null;
			// Cards are reused by exact name match, so an existing card slides from its current
			// position instead of being recreated.
			if (oldCards != null)
			{
				for (int j = 0; j < oldCards.Length; j++)
				{
					if (oldCards[j] != null)
					{
						if (oldCards[j].currentChallenge.challengeName == allgames[i].challengeName)
						{
							c = oldCards[j];
							break;
						}
					}
				}
			}
			if (c != null)
			{
				truePoses[i] = c.transform.localPosition;
				targs[i] = left + disp * (1 + i);
				
				cards[i] = c;
				cards[i].transform.parent = transform;
				cards[i].SetSave(allgames[i]);
			}
			else
			{
				// New cards start to the right of the button, 384 apart, and slide in.
				truePoses[i] = ngTruePos + disp*3*(1+i);
				targs[i] = left + disp * (1 + i);
				
				cards[i] = (GameObject.Instantiate(challengeCardPrefab).GetComponent<challengeCard>());
				cards[i].transform.parent = transform;
				cards[i].SetSave(allgames[i]);
			}
		}
		float moveSpeed = 5f;
		bool finished = false;
		

		// Each frame moves everything a moveSpeed*deltaTime fraction of the remaining distance.
		// The loop ends only when every written local position equals its target exactly.
		while (!finished)
		{
			finished = true;
			ngTruePos = Vector2.Lerp(ngTruePos, left, moveSpeed * Time.deltaTime);
			newChallengeButton.transform.localPosition = tools.RoundVector(ngTruePos, -49);

			if ((Vector2)newChallengeButton.transform.localPosition != left)
				finished = false;

			for (int i = 0; i < allgames.Length; i++)
			{
				truePoses[i] = Vector2.Lerp(truePoses[i], targs[i], moveSpeed * Time.deltaTime);
				if (i < cards.Length && i < truePoses.Length)
				{
					// Each card gets its own depth, -80 + 3i, and the button sits at -49.
					cards[i].transform.localPosition = tools.RoundVector(truePoses[i], -80 + (i * 3));
					if ((Vector2)cards[i].transform.localPosition != targs[i])
						finished = false;
				}
			}

			yield return true;
		}
		yield break;
	}
}
