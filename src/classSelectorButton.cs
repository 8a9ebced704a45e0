/*
 * Fills in a job button on the class select screen: its sprite, name, job and cost, with one
 * visible pip per point. With points 2 and five pips, pips 0 and 1 are shown and 2 to 4 are
 * hidden.
 */
using UnityEngine;

public class classSelectorButton : MonoBehaviour {

	public SpriteRenderer[] pointSprites;
	public SpriteRenderer charSprite;
	public SpriteRenderer box;
	public TextMesh jobName;
	public int points;
	public fjob jobIndex;
	public void Set(Sprite jobSprite, string job, int pnts, fjob jobNum){
		charSprite.sprite = jobSprite;
		jobName.text = job;
		jobIndex = jobNum;
		points = pnts;
		for (int b = 0; b < pointSprites.Length; b++) {
			if (b < points) {
				pointSprites [b].enabled = true;
			} else {
				pointSprites [b].enabled = false;
			}
		}
	}
}
