/*
 * Runs the title screen's challenge list, loading saved challenges through flamChallengeLoader,
 * keeping them in an ordered list and showing them one page at a time across the slot buttons in
 * regButtons. Awake wraps each slot button in a CButton and shows the first page. Update then
 * handles play, edit, paging, creation and the folder button every frame. A coroutine runs delete
 * mode, and its deleting flag is read by Update, Display and the flicker coroutine, so slot clicks
 * mean delete instead of play while it is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TitleMenu_ChallengeMenu : MonoBehaviour
{
	/// <summary>
	/// Reloads the list and goes back to page one, because after a create or delete the old page
	/// index may no longer hold entries.
	/// </summary>
	public void FullRefresh()
	{
		this.Refresh();
		this.currentPage = 0;
		this.DisplayPage();
	}

	private void Start()
	{
		// The delete button needs a child named X, the icon that FlickerDelBtnRtn blinks.
		this.delX = this.deleteBtn.transform.Find("X").gameObject;
		base.StartCoroutine(this.DeleteRtn());
	}

	/// <summary>
	/// Runs for the menu's lifetime. A delete-button click enters delete mode and relabels the
	/// filled slots. A second delete click cancels, and a slot click opens a confirmation that
	/// another click on that slot accepts. A mouse release that is not followed by a slot click on
	/// the next frame rejects it.
	/// </summary>
	private IEnumerator DeleteRtn()
	{
		base.StartCoroutine(this.FlickerDelBtnRtn());
		for (;;)
		{
			if (this.deleteBtn.ClickOff())
			{
				this.deleting = true;
			}
			yield return 1;
			if (this.deleting)
			{
				// Only the first three slots are relabelled, and the Length check keeps a smaller
				// regs array from being overrun.
				for (int i = 0; i < 3; i++)
				{
					if (this.regs.Length > i && this.regs[i].current != null)
					{
						this.regs[i].lastLoc.text = "Delete?";
						// Turning mb on lets unplayable challenges be picked for deletion too.
						this.regs[i].mb.active = true;
						this.regs[i].editButton.active = false;
						this.regs[i].editButton.gameObject.SetActive(false);
					}
				}
				while (this.deleting)
				{
					yield return 1;
					if (this.deleteBtn.ClickOff())
					{
						yield return 1;
						this.deleting = false;
					}
					else
					{
						int j = 0;
						while (j < 3)
						{
							TitleMenu_ChallengeMenu.CButton ms = null;
							if (this.regs.Length > j && this.regs[j].mb.ClickOff())
							{
								ms = this.regs[j];
							}
							if (ms != null)
							{
								soundPlayer.PlayFromResources("sounds/jump", 1f, 1f);
								this.deleteConfirmation.SetActive(true);
								// Places the prompt at the chosen slot, 80 units lower on z, and
								// parents it there.
								this.deleteConfirmation.transform.position = ms.mb.transform.position + new Vector3(0f, 0f, -80f);
								this.deleteConfirmation.transform.parent = ms.mb.transform;
								bool ex = false;
								for (;;)
								{
									yield return 1;
									if (ms.mb.ClickOff())
									{
										flamChallengeLoader.Delete(ms.current);
										soundPlayer.PlayFromResources("sounds/cannonhit", 1f, 1f);
										this.deleteConfirmation.SetActive(false);
										base.GetComponent<Shaker>().mag = 2f;
										yield return 1;
										this.FullRefresh();
										ms.mb.ResetState();
										break;
									}
									if (ex)
									{
										soundPlayer.PlayFromResources("sounds/deny", 1f, 1f);
										this.deleteConfirmation.SetActive(false);
										break;
									}
									if (FInput.GetMouseButtonUp(0))
									{
										ex = true;
									}
								}
								// Keeps deleting set for one more frame, so Update, which ignores
								// slot clicks while it is set, does not read the same click as a
								// request to play.
								yield return 1;
								this.deleting = false;
							}
							j++;
						}
					}
				}
				// Restores the normal labels and edit buttons, and leaves unplayable entries
				// unclickable as Display does.
				for (int k = 0; k < 3; k++)
				{
					if (this.regs.Length > k && this.regs[k].current != null)
					{
						this.regs[k].lastLoc.text = this.regs[k].current.unplayable ? "Unplayable" : this.regs[k].current.mapName;
						this.regs[k].editButton.active = true;
						this.regs[k].editButton.gameObject.SetActive(true);
						this.regs[k].mb.active = !this.regs[k].current.unplayable;
					}
				}
			}
		}
	}

	/// <summary>
	/// While deleting is set, the X icon blinks 0.2 s on and 0.2 s off and the delete button's
	/// state is reset each cycle. Once deleting clears, the icon is left shown.
	/// </summary>
	private IEnumerator FlickerDelBtnRtn()
	{
		for (;;)
		{
			yield return 1;
			while (this.deleting)
			{
				this.delX.SetActive(true);
				yield return new WaitForSeconds(0.2f);
				this.delX.SetActive(false);
				this.deleteBtn.ResetState();
				yield return new WaitForSeconds(0.2f);
			}
			this.delX.SetActive(true);
		}
	}

	/// <summary>
	/// Exact-match linear search on challengeName, which returns true when the list is empty.
	/// </summary>
	public bool NoChallengeByThisName(string name)
	{
		foreach (flamChallenge challenge in this.availableChallenges)
		{
			if (challenge.challengeName == name)
			{
				return false;
			}
		}
		return true;
	}

	private void Awake()
	{
		TitleMenu_ChallengeMenu.inst = this;
		// Keeps one CButton per entry of regButtons, in the same order.
		this.regs = new TitleMenu_ChallengeMenu.CButton[this.regButtons.Length];
		for (int i = 0; i < this.regs.Length; i++)
		{
			this.regs[i] = this.MBToCB(this.regButtons[i]);
		}
		this.availableChallenges = new List<flamChallenge>();
		this.currentPage = 0;
		// Refresh must come first because DisplayPage reads availableChallenges.
		this.Refresh();
		this.DisplayPage();
	}

	private void Update()
	{
		if (!this.deleting)
		{
			// Clears any prompt left over after delete mode ends.
			this.deleteConfirmation.SetActive(false);
		}
		for (int i = 0; i < this.regs.Length; i++)
		{
			// A slot click plays only outside delete mode and only a playable challenge, and it
			// returns at once so no other input is handled that frame.
			if (this.regs[i].mb.ClickOff() && !this.deleting)
			{
				if (this.regs[i].current != null && !this.regs[i].current.unplayable)
				{
					this.LoadChallengePlay(this.regs[i].current);
					return;
				}
				continue;
			}
			else if (this.regs[i].editButton.ClickOff())
			{
				this.LoadChallengeEdit(this.regs[i].current);
			}
		}
		// The page buttons are ignored on the frame after a page change.
		if (this.justDisplayed)
		{
			this.justDisplayed = false;
		}
		else if (this.upBtn.ClickOff() && this.upBtn.gameObject.activeInHierarchy)
		{
			this.currentPage--;
			if (this.currentPage < 0)
			{
				this.currentPage = 0;
			}
			this.DisplayPage();
			this.justDisplayed = true;
		}
		else if (this.downBtn.ClickOff() && this.downBtn.gameObject.activeInHierarchy)
		{
			// There is no upper bound here, because DisplayPage steps back if the page starts past
			// the list.
			this.currentPage++;
			this.DisplayPage();
			this.justDisplayed = true;
		}
		if (this.deleting)
		{
			this.createBtn.gameObject.SetActive(false);
			this.createTextField.gameObject.SetActive(false);
		}
		else
		{
			this.createTextField.gameObject.SetActive(true);
			// A new name needs more than two characters and must not match an existing .flch file.
			bool canCreate = this.createTextField.Text().Length > 2;
			if (flamChallengeLoader.Exists(this.createTextField.Text() + ".flch"))
			{
				canCreate = false;
			}
			// The button stays visible while flickering even when creation is blocked, and its
			// active flag follows canCreate.
			this.createBtn.gameObject.SetActive(canCreate || this.createBtn.flickering);
			this.createBtn.active = canCreate;
			if (!this.createBtn.gameObject.activeSelf)
			{
				this.createBtn.ResetState();
			}
			if (this.createBtn.ClickOff() && canCreate)
			{
				flamChallenge challenge = new flamChallenge(this.createTextField.Text());
				flamChallengeLoader.Save(challenge, challenge.challengeName);
				this.createTextField.Reset();
				this.FullRefresh();
			}
		}
		if (this.folderButton.ClickOff())
		{
			tools.OpenInFileExplorer(flamChallengeLoader.dataPath);
		}
	}

	private void Refresh()
	{
		flamChallenge[] challenges = flamChallengeLoader.AllChallenges(false);
		this.availableChallenges.Clear();
		for (int i = 0; i < challenges.Length; i++)
		{
			this.InsertChallenge(challenges[i]);
		}
	}

	/// <summary>
	/// Inserts ms before the first entry with an older dateSaved, or whose mapName sorts after ms's
	/// challengeName. If no entry qualifies, or the list is empty, ms goes at the end.
	/// </summary>
	private void InsertChallenge(flamChallenge ms)
	{
		int i = 0;
		while (i < this.availableChallenges.Count)
		{
			flamChallenge existing = this.availableChallenges[i];
			bool newer = DateTime.Compare(ms.dateSaved, existing.dateSaved) > 0;
			bool sortsBefore = string.Compare(ms.challengeName, existing.mapName) < 0;
			if (newer || sortsBefore)
			{
				this.availableChallenges.Insert(i, ms);
				return;
			}
			i++;
		}
		this.availableChallenges.Insert(i, ms);
	}

	/// <summary>
	/// Shows the slice that starts at currentPage times the slot count. With 3 slots, page index 1
	/// shows entries 3 to 5. Slots past the end are hidden and their current is cleared.
	/// </summary>
	private void DisplayPage()
	{
		int firstIndex = this.currentPage * this.regs.Length;
		// Steps back when the page starts past the list, as after deleting the only entry on the
		// last page.
		while (this.currentPage > 0 && this.availableChallenges.Count <= firstIndex)
		{
			this.currentPage--;
			this.DisplayPage();
		}
		for (int i = 0; i < this.regs.Length; i++)
		{
			if (this.availableChallenges.Count > firstIndex + i)
			{
				this.Display(this.availableChallenges[firstIndex + i], i);
			}
			else
			{
				this.regs[i].mb.gameObject.SetActive(false);
				this.regs[i].current = null;
			}
		}
		this.upBtn.gameObject.SetActive(this.currentPage > 0);
		// With 7 challenges and 3 slots, 7/3 gives 2 and the remainder is 1, so the display runs
		// to 3. With 6, the zero remainder makes 2 into 1. With 0, the value -1 is clamped to 0,
		// which shows as 1/1.
		int lastPage = this.availableChallenges.Count / this.regs.Length;
		if (this.availableChallenges.Count % this.regs.Length == 0)
		{
			lastPage--;
		}
		if (lastPage < 0)
		{
			lastPage = 0;
		}
		this.downBtn.gameObject.SetActive(this.currentPage < lastPage);
		this.pageDisplay.text = string.Empty + (this.currentPage + 1).ToString() + "/" + (lastPage + 1).ToString();
	}

	/// <summary>
	/// Fills slot i with fc, and sets the label, tooltip and clickability from the challenge's
	/// state and from delete mode.
	/// </summary>
	private void Display(flamChallenge fc, int i)
	{
		this.regs[i].mb.gameObject.SetActive(true);
		TitleMenu_ChallengeMenu.CButton slot = this.regs[i];
		slot.current = fc;
		slot.saveName.text = fc.challengeName;
		slot.lastLoc.text = fc.mapName;
		menuMouseOver mouseOver = this.regs[i].mb.GetComponent<menuMouseOver>();
		if (fc.unplayable)
		{
			slot.lastLoc.text = "Unplayable";
			mouseOver.defaultText = "This challenge is unfinished!\nClick the edit button to edit it.";
			mouseOver.enabled = true;
			// An unplayable challenge keeps its tooltip but its slot cannot be clicked to play.
			slot.mb.active = false;
		}
		else
		{
			mouseOver.defaultText = "Play this challenge.";
			slot.mb.active = true;
		}
		// Delete mode overrides the settings above, making the slot clickable and hiding its edit
		// button.
		if (this.deleting)
		{
			slot.mb.active = true;
			slot.lastLoc.text = "Delete?";
			this.regs[i].editButton.gameObject.SetActive(false);
		}
		else
		{
			this.regs[i].editButton.gameObject.SetActive(true);
		}
		slot.time.text = string.Empty;
	}

	/// <summary>
	/// The slot button must have children named Save Name, Last Location, Time and EditBtn.
	/// </summary>
	private TitleMenu_ChallengeMenu.CButton MBToCB(menuButton mb)
	{
		return new TitleMenu_ChallengeMenu.CButton
		{
			mb = mb,
			saveName = mb.transform.Find("Save Name").GetComponent<TextMesh>(),
			lastLoc = mb.transform.Find("Last Location").GetComponent<TextMesh>(),
			time = mb.transform.Find("Time").GetComponent<TextMesh>(),
			editButton = mb.transform.Find("EditBtn").GetComponent<menuButton>()
		};
	}

	/// <summary>
	/// Both loaders play the two load sounds, hand the challenge to fgm.LoadChallenge and then load
	/// a scene by name, which is the editor here and the player in LoadChallengePlay.
	/// </summary>
	public void LoadChallengeEdit(flamChallenge gs)
	{
		soundPlayer.PlayFromResources(this.loadSound, 0.7f, 1f);
		soundPlayer.PlayFromResources(this.loadSound2, 0.7f, 1f);
		fgm.LoadChallenge(gs);
		loadingScreen.LoadLevel(-1, "challengeEditor", 0, false, true);
	}

	public void LoadChallengePlay(flamChallenge gs)
	{
		soundPlayer.PlayFromResources(this.loadSound, 0.7f, 1f);
		soundPlayer.PlayFromResources(this.loadSound2, 0.7f, 1f);
		fgm.LoadChallenge(gs);
		loadingScreen.LoadLevel(-1, "challengePlayer", 0, false, true);
	}

	public menuButton[] regButtons;

	private TitleMenu_ChallengeMenu.CButton[] regs;

	/// <summary>
	/// Ordered by InsertChallenge and rebuilt by Refresh.
	/// </summary>
	private List<flamChallenge> availableChallenges;

	/// <summary>
	/// Zero-based, and shown one higher in pageDisplay.
	/// </summary>
	private int currentPage;

	public menuButton upBtn;

	public menuButton downBtn;

	public TextMesh pageDisplay;

	public menuButton deleteBtn;

	public GameObject deleteConfirmation;

	public menuButton createBtn;

	public menuTextField createTextField;

	public menuButton folderButton;

	public string loadSound;

	public string loadSound2;

	private GameObject delX;

	public static TitleMenu_ChallengeMenu inst;

	/// <summary>
	/// Set and cleared by DeleteRtn, and read by Update, Display and FlickerDelBtnRtn.
	/// </summary>
	private bool deleting;

	private bool justDisplayed;

	[Serializable]
	public class CButton
	{
		public menuButton mb;

		public menuButton editButton;

		public TextMesh saveName;

		public TextMesh lastLoc;

		public TextMesh time;

		/// <summary>
		/// Null when the slot shows no challenge.
		/// </summary>
		public flamChallenge current;
	}
}
