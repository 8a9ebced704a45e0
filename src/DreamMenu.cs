/*
 * Shows a toggleable menu of visions. A button click switches it open or closed, and a sprite mask
 * cutoff and the audio volume ease toward the open or closed values each frame. While the menu is
 * open, hovering a vision button moves a selector line and name labels to it, and clicking it
 * loads that vision's level. Start hides each vision whose unlock fact is missing from the current
 * save and puts a placeholder clone where its button was. Opening the menu also turns off the
 * party and totem menus through their static flags.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DreamMenu : MonoBehaviour
{
	private void Start()
	{
		this.aud = base.GetComponent<AudioSource>();
		for (int i = 0; i < this.visions.Count; i++)
		{
			DreamMenu.Vision vision = this.visions[i];
			// The save fact key is "VisionUnlocked_" followed by the vision's name.
			bool unlocked = fgm.CurrentSave().HasFact("VisionUnlocked_" + vision.name);
			if (unlocked)
			{
				vision.button.gameObject.SetActive(true);
			}
			else
			{
				vision.button.gameObject.SetActive(false);
				GameObject placeholder = UnityEngine.Object.Instantiate<GameObject>(this.unavailableVisionObj);
				placeholder.transform.position = vision.button.gameObject.transform.position;
				placeholder.SetActive(true);
			}
		}
		// Only the template is hidden here; the clones were activated above, so they stay visible.
		this.unavailableVisionObj.SetActive(false);
	}

	private void Update()
	{
		// The toggle is ignored while the system menu is active.
		if (this.button.ClickOn() && !systemMenu.active)
		{
			soundPlayer.PlayFromResources("sounds/equipKey", 1f, 1f);
			base.StartCoroutine(tools.FlickerButton(this.button));
			DreamMenu.active = !DreamMenu.active;
			if (DreamMenu.active)
			{
				partyMenu.enabled = false;
				TotemMenu.active = false;
			}
		}
		if (DreamMenu.active)
		{
			// Lerp by deltaTime × 2 closes a fraction of the remaining gap each frame; at 60 fps
			// that is about 3.3% per frame, while closing uses × 5 and so fades out faster.
			this.mask.alphaCutoff = Mathf.Lerp(this.mask.alphaCutoff, 0f, Time.deltaTime * 2f);
			this.aud.volume = Mathf.Lerp(this.aud.volume, 0.35f, Time.deltaTime);
		}
		else
		{
			this.mask.alphaCutoff = Mathf.Lerp(this.mask.alphaCutoff, 1f, Time.deltaTime * 5f);
			this.aud.volume = Mathf.Lerp(this.aud.volume, 0f, Time.deltaTime);
		}
		// hovering stays false whenever the menu is closed, so the block below also clears the
		// labels after closing.
		bool hovering = false;
		if (DreamMenu.active)
		{
			for (int i = 0; i < this.visions.Count; i++)
			{
				if (this.visions[i].button.MouseOver())
				{
					this.SetVision(this.visions[i]);
					hovering = true;
					if (this.visions[i].button.ClickOn())
					{
						soundPlayer.PlayFromResources("sounds/goToBattle", 1f, 1f);
						base.StartCoroutine(tools.FlickerObject(this.visions[i].button.gameObject, false));
						loadingScreen.LoadLevel(-1, this.visions[i].levelString, 0, true, false);
					}
				}
			}
		}
		if (!hovering)
		{
			this.selectorText.SetInstantText(string.Empty);
			this.selectorTextAbb.SetInstantText(string.Empty);
			this.selector.gameObject.SetActive(false);
		}
	}

	private void SetVision(DreamMenu.Vision v)
	{
		Vector3 selectorPos = this.selector.transform.localPosition;
		Vector3 buttonPos = v.button.transform.localPosition;
		// The selector sits 90 units to the right of the hovered button and keeps its own y and z.
		selectorPos.x = buttonPos.x + 90f;
		this.selector.transform.localPosition = selectorPos;
		// The labels are retyped only when the selector was hidden or a different vision is
		// hovered, so hovering one button steadily does not restart the text every frame.
		bool alreadyShown = this.selector.gameObject.activeSelf && v == this.lastSet;
		this.selector.gameObject.SetActive(true);
		// The line's first point is the button position relative to the selector, which draws the
		// line back to the button.
		this.selector.SetPosition(0, v.button.transform.localPosition - selectorPos);
		if (!alreadyShown)
		{
			this.selectorText.SetText(v.name, 1f, false);
			this.selectorTextAbb.SetText(v.abName, 1f, false);
		}
		this.lastSet = v;
	}

	public static bool available = true;

	public static bool active;

	public menuButton button;

	public Camera cam;

	public SpriteMask mask;

	private AudioSource aud;

	public LineRenderer selector;

	public readOut selectorText;

	public readOut selectorTextAbb;

	public List<DreamMenu.Vision> visions;

	public GameObject unavailableVisionObj;

	private DreamMenu.Vision lastSet;

	[Serializable]
	public class Vision
	{
		public menuButton button;

		public string name;

		public string abName;

		public string levelString;
	}
}
