/*
 * Eases a sprite's alpha toward 0.65 while fgm.cutscene is set and toward zero otherwise, keeping
 * the RGB it started with.
 */
using UnityEngine;

public class cutsceneOverlay : MonoBehaviour
{
	private void Start()
	{
		col = GetComponent<SpriteRenderer>().color;
	}

	private void Update()
	{
		if (fgm.cutscene)
		{
			// Each frame closes about deltaTime×5 of the remaining gap, so the fade slows as it
			// nears its target.
			GetComponent<SpriteRenderer>().color = Color.Lerp(GetComponent<SpriteRenderer>().color, new Color(col.r, col.g, col.b, 0.65f), Time.deltaTime * 5f);
			return;
		}

		GetComponent<SpriteRenderer>().color = Color.Lerp(GetComponent<SpriteRenderer>().color, new Color(col.r, col.g, col.b, 0f), Time.deltaTime * 5f);
	}

	private Color col;
}
