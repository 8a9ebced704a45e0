using UnityEngine;

/// <summary>
/// One card per save on the save screen. Delete and copy take two clicks each: the first arms the
/// button while hovered, and moving off the button disarms it. saveScreen acts on ReadyToDelete and
/// ReadyToCopy, and calls Copied once it has copied.
/// </summary>
public class saveCard : MonoBehaviour
{
	public SpriteRenderer highlight;
	public SpriteRenderer delete, deleteHighlight;
	public SpriteRenderer copy, copyHighlight;
	public SpriteRenderer shadow;
	public TextMesh name, lastLoc, completion, time;
	public TextMesh deleteText, copyText;
	public gameSave currentSave;

	bool deleting;
	bool copying;

	public void SetSave(gameSave g)
	{
		currentSave = g;
		Refresh();
	}

	void Refresh()
	{
		name.text = currentSave.saveName;
		lastLoc.text = currentSave.lastLocName;
		completion.text = currentSave.percent + "%";
		time.text = currentSave.timeHr + ":" + currentSave.timeMin.ToString("D2");
	}

	void Update()
	{
		Vector2 mousePos = Camera.main.ScreenToWorldPoint(FInput.mousePosition);

		// While the system menu is open, only the highlight is cleared, so nothing can be armed.
		if (systemMenu.active)
		{
			highlight.enabled = false;
			return;
		}

		highlight.enabled = GetComponent<Collider2D>().OverlapPoint(mousePos);

		if (delete.GetComponent<Collider2D>().OverlapPoint(mousePos))
		{
			deleteHighlight.enabled = true;
			if (!deleting && FInput.GetMouseButtonDown(0))
			{
				deleting = true;
				deleteText.text = "ARE YOU SURE?";
			}
		}
		else
		{
			deleteHighlight.enabled = false;
			if (deleting)
			{
				deleting = false;
				deleteText.text = "DELETE";
			}
		}

		if (copy.GetComponent<Collider2D>().OverlapPoint(mousePos))
		{
			copyHighlight.enabled = true;
			if (!copying && FInput.GetMouseButtonDown(0))
			{
				copying = true;
				copyText.text = "ARE YOU SURE?";
			}
		}
		else
		{
			copyHighlight.enabled = false;
			if (copying)
			{
				Copied();
			}
		}
	}

	public bool MouseOver()
	{
		Vector2 mousePos = Camera.main.ScreenToWorldPoint(FInput.mousePosition);
		return GetComponent<Collider2D>().OverlapPoint(mousePos);
	}

	/// <summary>
	/// True only when the pointer is on the delete button after an earlier click armed it.
	/// </summary>
	public bool ReadyToDelete()
	{
		Vector2 mousePos = Camera.main.ScreenToWorldPoint(FInput.mousePosition);
		return delete.GetComponent<Collider2D>().OverlapPoint(mousePos) && deleting;
	}

	/// <summary>
	/// True only when the pointer is on the copy button after an earlier click armed it.
	/// </summary>
	public bool ReadyToCopy()
	{
		Vector2 mousePos = Camera.main.ScreenToWorldPoint(FInput.mousePosition);
		return copy.GetComponent<Collider2D>().OverlapPoint(mousePos) && copying;
	}

	/// <summary>
	/// Disarms the copy button.
	/// </summary>
	public void Copied()
	{
		copying = false;
		copyText.text = "COPY";
	}
}
