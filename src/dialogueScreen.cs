/*
 * Runs the dialogue box: a camera that renders only while either box sprite has alpha, two
 * dialogue_speaker portraits, a name line and a typed text line driven by readOut components.
 * StartDialogue picks a side, sets fgm.cutscene and doingCutscene, and starts the text. Update
 * then slides the pointer toward the speaker and lets only the speaking portrait talk while the
 * text is still typing. FadeIn and FadeOut ramp the alpha of both boxes, and a scene change
 * triggers an instant fade-out. Screen-based layout comes from FixPositions, which Update keeps
 * starting until positionsFixed is set.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class dialogueScreen : MonoBehaviour
{
	public void ResetFont()
	{
		currentText.font = baseFont;
		currentText.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// Caches the font, the text and name alpha and the name position for ResetFont and the fades,
	/// and records the camera's original enabled state in isOn.
	/// </summary>
	private void Awake()
	{
		baseFont = currentText.font;
		base_orth = DESIRED_ORTH;
		cam = GetComponent<Camera>();
		isOn = cam.enabled;
		cam.enabled = false;
		name.lineSpacing = 1f;
		currentText.lineSpacing = 0.75f;
		cam.enabled = true;
		text_a = currentText.color.a;
		name_a = name.color.a;
		name_truepos = name.transform.localPosition;
	}

	private void Start()
	{
		// The screen only runs as a child of an fgm object; otherwise it deactivates before it is
		// assigned to inst.
		if (transform == null || transform.parent == null || transform.parent.GetComponent<fgm>() == null)
		{
			gameObject.SetActive(false);
			return;
		}

		inst = this;
		confirmIcon.transform.localPosition = confirmIcon.transform.localPosition + new Vector3(0f, 12f, 0f);
	}

	private void Update()
	{
		mask.alphaCutoff = 0f;
		cam.enabled = boxSprite.color.a > 0f || box2.color.a > 0f;
		if (SceneManager.GetActiveScene() != prevScene)
		{
			prevScene = SceneManager.GetActiveScene();
			if (visible)
			{
				// With fast set, FadeOut zeroes the boxes on its first step and swaps out both
				// speakers instantly.
				StartCoroutine(FadeOut(true));
			}
		}

		if (currentText.GetComponent<readOut>().done)
		{
			currentText.GetComponent<readOut>().talkSound = null;
		}

		// positionsFixed is set only after FixPositions has yielded twice, so this call repeats
		// every frame until one of those runs reaches that point.
		if (!positionsFixed)
		{
			StartCoroutine(FixPositions());
		}

		if (currentPointerPos == -1)
		{
			dialoguePointer.SetActive(false);
		}
		else
		{
			// On first appearing, the pointer is placed 90 units out from the speaker and then
			// eases in to a 36-unit offset, so it slides into place.
			if (!dialoguePointer.activeSelf)
			{
				dialoguePointer.SetActive(true);
				if (currentPointerPos == 0)
				{
					dialoguePointer.transform.position = leftSpeaker.transform.position + new Vector3(90f, -40f, -10f);
				}
				else
				{
					dialoguePointer.transform.position = rightSpeaker.transform.position + new Vector3(-90f, -40f, -10f);
				}
			}

			if (currentPointerPos == 0)
			{
				dialoguePointer.GetComponent<SpriteRenderer>().flipX = false;
				dialoguePointer.transform.position = Vector3.Lerp(dialoguePointer.transform.position, leftSpeaker.transform.position + new Vector3(36f, -40f, -10f), 12f * Time.deltaTime);
			}
			else
			{
				dialoguePointer.GetComponent<SpriteRenderer>().flipX = true;
				dialoguePointer.transform.position = Vector3.Lerp(dialoguePointer.transform.position, rightSpeaker.transform.position + new Vector3(-36f, -40f, -10f), 12f * Time.deltaTime);
			}
		}

		// Silent lines keep both portraits still even while the text is typing.
		bool typing = !currentText.GetComponent<readOut>().done;
		if (currentText.GetComponent<readOut>().done)
		{
			leftSpeaker.talking = false;
			rightSpeaker.talking = false;
		}

		if (typing && left)
		{
			leftSpeaker.talking = !currentlySilent;
			rightSpeaker.talking = false;
		}

		if (typing && !left)
		{
			rightSpeaker.talking = !currentlySilent;
			leftSpeaker.talking = false;
		}

		// Alpha falls linearly with the name's distance from name_home: distance 0 gives 1, 12
		// gives 0.5, and 24 or more gives 0 or less.
		float a = (24f - Vector3.Distance(name.transform.localPosition, name_home)) / 24f;
		name.transform.localPosition = name_home;
		tools.MoveAlphaTo(currentText, text_a * a, 100f);
		tools.MoveAlphaTo(name, name_a * a, 100f);
	}

	/// <summary>
	/// Forces the orthographic size, waits two frames, then places the speakers at one third and
	/// two thirds of the screen width along the bottom edge, the box anchor at the bottom centre
	/// and box2 at the top centre, and derives the text home from the new layout last.
	/// </summary>
	public IEnumerator FixPositions()
	{
		cam.orthographicSize = DESIRED_ORTH;
		base_orth = cam.orthographicSize;
		yield return true;
		yield return true;
		if (isOn)
		{
			cam.enabled = true;
		}

		positionsFixed = true;
		cam.orthographicSize = base_orth;
		leftSpeaker.transform.position = tools.RoundVector((Vector2)(cam.ScreenToWorldPoint(new Vector3((Screen.width / 3f), 0f, 0f)) + new Vector3(-4f, (48f * leftSpeaker.transform.localScale.y) + 52f + 10, 0f)), cam.transform.position.z + 200f) + new Vector3(0.1f, 0.1f, 0f);
		rightSpeaker.transform.position = tools.RoundVector((Vector2)(cam.ScreenToWorldPoint(new Vector3(Screen.width * 2 / 3f, 0f, 0f)) + new Vector3(4f, (49f * leftSpeaker.transform.localScale.y) + 52f + 10, 0f)), cam.transform.position.z + 200f) + new Vector3(0.1f, 0.1f, 0f);
		leftSpeaker.SetHomeHide();
		rightSpeaker.SetHomeHide();
		leftPos = leftSpeaker.transform.localPosition;
		rightPos = rightSpeaker.transform.localPosition;
		dBoxAnchor.transform.position = tools.RoundVector((Vector2)cam.ScreenToWorldPoint(new Vector3((Screen.width / 2f), 0f, 0f)), cam.transform.position.z + 125f) + new Vector3(0f, 18f);
		box2.transform.position = tools.RoundVector((Vector2)cam.ScreenToWorldPoint(new Vector3(Screen.width / 2f, Screen.height, 0f)), cam.transform.position.z + 225f) + new Vector3(0f, -18f);
		currentText.transform.localPosition = new Vector3(leftSpeaker.transform.localPosition.x - 48f, 33f, -90f);
		SetTextHomeHide();
		yield break;
	}

	/// <summary>
	/// Each hide position sits 90 units to the right of its home position.
	/// </summary>
	public void SetTextHomeHide()
	{
		text_home = currentText.transform.localPosition;
		text_hide = text_home;
		text_hide.x += 90f;
		name_home = name.transform.localPosition;
		name_hide = name.transform.localPosition;
		name_hide.x += 90f;
	}

	public bool GetDone()
	{
		return currentText.GetComponent<readOut>().done;
	}

	public void Skip()
	{
		if (!GetDone())
		{
			currentText.GetComponent<readOut>().instantFinish = true;
		}
	}

	/// <summary>
	/// Returns true for strings made only of spaces and periods, empty ones included, so
	/// StartDialogue forces a line such as "..." to be silent.
	/// </summary>
	private bool SilentString(string s)
	{
		char[] chars = s.ToCharArray();
		for (int i = 0; i < chars.Length; i++)
		{
			switch (chars[i])
			{
			case ' ':
			case '.':
				continue;
			}

			return false;
		}

		return true;
	}

	/// <summary>
	/// Names the speaker on the chosen side, turns on misc_dancer only for Spirit, and restarts the
	/// text readOut with the sigian flag taken from IsSigian.
	/// </summary>
	public void StartDialogue(bool isLeft, string dialogue, bool silent, string overrideName = "")
	{
		if (SilentString(dialogue))
		{
			silent = true;
		}

		left = isLeft;
		cam.orthographicSize = DESIRED_ORTH;
		currentlySilent = silent;
		fgm.cutscene = true;
		doingCutscene = true;
		currentSpeaker = speakerType.Named;
		flamChar character = flamChar.None;
		if (isLeft)
		{
			currentPointerPos = 0;
			currentSpeaker = speakerType.Left;
			left = true;
			string speakerName = leftSpeaker.Name();
			character = leftSpeaker.Character();
			name.GetComponent<readOut>().SetText(speakerName, 1f, false);
		}
		else
		{
			currentPointerPos = 1;
			currentSpeaker = speakerType.Right;
			character = rightSpeaker.Character();
			left = false;
			string speakerName = rightSpeaker.Name();
			name.GetComponent<readOut>().SetText(speakerName, 1f, false);
		}

		if (currentText.GetComponent<misc_dancer>() != null)
		{
			if (character == flamChar.Spirit)
			{
				currentText.GetComponent<misc_dancer>().active = true;
			}
			else
			{
				currentText.GetComponent<misc_dancer>().active = false;
			}
		}

		if (!isLeft)
		{
			// Names for the right speaker are anchored at their right edge and set 48 units
			// outward from that speaker's home.
			name.anchor = TextAnchor.UpperRight;
			name_home = new Vector3(rightSpeaker.GetHome().x + 48f, 46f, -90f);
		}
		else
		{
			name.anchor = TextAnchor.UpperLeft;
			name_home = new Vector3(leftSpeaker.GetHome().x - 48f, 46f, -90f);
		}

		name_hide = name_home;
		name_hide.x += 90f;
		currentText.text = string.Empty;
		currentText.GetComponent<readOut>().instantFinish = false;
		currentText.GetComponent<readOut>().sigian = IsSigian(character);
		currentText.GetComponent<readOut>().SetText(dialogue, 1f, true);
	}

	/// <summary>
	/// Clears both lines and hides the pointer by setting its index to -1.
	/// </summary>
	public void SetNone()
	{
		name.text = string.Empty;
		name.GetComponent<readOut>().SetInstantText(string.Empty);
		currentText.text = string.Empty;
		currentText.GetComponent<readOut>().SetText(string.Empty, 1f, false);
		currentPointerPos = -1;
	}

	/// <summary>
	/// b is not read; every call clears both cutscene flags.
	/// </summary>
	public void SetActive(bool b)
	{
		doingCutscene = false;
		fgm.cutscene = false;
	}

	/// <summary>
	/// Hides both speakers and clears the text, then raises box alpha by 6 per second, so the box
	/// is fully opaque after about a sixth of a second.
	/// </summary>
	public IEnumerator FadeIn()
	{
		name.text = string.Empty;
		currentText.text = string.Empty;
		currentText.GetComponent<readOut>().SetInstantText(string.Empty);
		float i = 0f;
		leftSpeaker.Invis();
		rightSpeaker.Invis();
		SetNone();
		Color c = boxSprite.color;
		visible = true;
		while (i < 1f)
		{
			i += Time.deltaTime * 6f;
			if (i > 1f)
			{
				i = 1f;
			}

			boxSprite.color = new Color(c.r, c.g, c.b, i);
			box2.color = new Color(c.r, c.g, c.b, i);
			yield return true;
		}

		yield break;
	}

	/// <summary>
	/// Alpha falls by 5 per second, about 0.2 s from full; fadingOut stays true until it reaches
	/// zero.
	/// </summary>
	public IEnumerator FadeOut(bool fast = false)
	{
		fadingOut = true;
		float i = 1f;
		if (!fast)
		{
			StartCoroutine(leftSpeaker.SwitchTo(flamChar.None));
			StartCoroutine(rightSpeaker.SwitchTo(flamChar.None));
		}
		else
		{
			leftSpeaker.SwitchToInstant(flamChar.None);
			rightSpeaker.SwitchToInstant(flamChar.None);
		}

		SetNone();
		visible = false;
		Color c = boxSprite.color;
		while (i > 0f)
		{
			i -= Time.deltaTime * 5f;
			if (fast)
			{
				i = 0f;
			}

			if (i < 0f)
			{
				i = 0f;
			}

			boxSprite.color = new Color(c.r, c.g, c.b, i);
			box2.color = new Color(c.r, c.g, c.b, i);
			yield return true;
		}

		fadingOut = false;
		yield break;
	}

	/// <summary>
	/// Returns true for Gregor, Felina, Ruinnost and Roland, and false for every other character.
	/// </summary>
	public static bool IsSigian(flamChar fc)
	{
		if (fc != flamChar.Gregor)
		{
			switch (fc)
			{
			case flamChar.Felina:
			case flamChar.Ruinnost:
			case flamChar.Roland:
				break;
			default:
				return false;
			}
		}

		return true;
	}

	public static float defaultTimeBetweenSay = 90f;

	public static float defaultTimePerCharMS = 35f;

	private bool positionsFixed;

	private bool isOn;

	public dialogue_speaker leftSpeaker;

	public dialogue_speaker rightSpeaker;

	public Vector2 leftPositionOverride = Vector2.zero;

	public Vector2 rightPositionOverride = Vector2.zero;

	public Vector2 desiredLeftPosition = Vector2.zero;

	public Vector2 desiredRightPosition = Vector2.zero;

	/// <summary>
	/// -1 hides the pointer, 0 points at the left speaker and 1 at the right.
	/// </summary>
	private int currentPointerPos = -1;

	public bool left = true;

	public Vector3 leftPos;

	public Vector3 rightPos;

	public GameObject dBoxAnchor;

	public TextMesh name;

	public TextMesh currentText;

	private Vector3 name_home;

	private Vector3 name_hide;

	private Vector3 text_home;

	private Vector3 text_hide;

	public SpriteRenderer boxSprite;

	public speakerType currentSpeaker;

	public SpriteRenderer box2;

	public confirmSprite confirmIcon;

	public static bool doingCutscene;

	public GameObject dialoguePointer;

	public static dialogueScreen inst;

	public SpriteRenderer bg;

	private Font baseFont;

	private Camera cam;

	private static readonly float DESIRED_ORTH = 110f;

	private Scene prevScene;

	private Vector3 name_truepos;

	private float base_orth;

	private float text_a;

	private float name_a;

	private bool currentlySilent;

	public SpriteMask mask;

	public bool visible;

	public static bool fadingOut;

	public enum speakerType
	{
		None,
		Left,
		Right,
		Named
	}
}
