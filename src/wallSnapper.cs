/*
 * In the editor only, snaps a wall piece to the snapSize grid whenever it moves and picks its top
 * sprite from the oldcitywalls sheet by the object's name.
 */
using UnityEngine;

[ExecuteInEditMode]
public class wallSnapper : MonoBehaviour {
	public Vector2 snapSize = new Vector2(24, 21);
	public static Sprite[] topSprites;
	public SpriteRenderer top;
	private Vector2 prevPos;
	void Update () {
		if (Application.isPlaying)
			return;
		float xPos;
		if (prevPos != (Vector2)transform.position){
			// Each axis is rounded to the nearest grid step: x 37 with step 24 gives 1.54, which
			// rounds to 2 and becomes 48.
			xPos = transform.position.x / snapSize.x;
			xPos = Mathf.Round(xPos);
			xPos *= snapSize.x;
			float yPos;
			yPos = transform.position.y / snapSize.y;
			yPos = Mathf.Round(yPos);
			yPos *= snapSize.y;
			transform.position = tools.RoundVector(new Vector2(xPos, yPos), 0.01f * yPos);
			prevPos = transform.position;
		}
		if (topSprites == null)
			topSprites = Resources.LoadAll<Sprite>("oldcitywalls");
		switch (name) {
			case "HOR":
				top.sprite = topSprites[13];
				break;
			case "VER":
				top.sprite = topSprites[5];
				break;
			case "DR":
				top.sprite = topSprites[14];
				break;
			case "DL":
				top.sprite = topSprites[12];
				break;
			case "UR":
				top.sprite = topSprites[7];
				break;
			case "UL":
				top.sprite = topSprites[6];
				break;
			case "L":
				top.sprite = topSprites[0];
				break;
			case "R":
				top.sprite = topSprites[1];
				break;
			case "U":
				top.sprite = topSprites[2];
				break;
			case "D":
				top.sprite = topSprites[3];
				break;
		}
	}
}
