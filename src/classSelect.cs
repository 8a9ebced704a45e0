/*
 * Point-buy screen for choosing a party. Start lays out one button per job in rows and a lineup of
 * totalPoints slots. Each frame DoUpdate handles hover and clicks: clicking an affordable job puts
 * it into the first free slot, Done calls Finish and Reset empties the lineup. Finish turns the
 * filled slots into units in finishedManArray and sets finished, which stops further updates.
 */
using System.Xml.Serialization;
using System;
using UnityEngine;

public class classSelect : MonoBehaviour {

	public fjob[] jobs;
	public int[] points;
	public int totalPoints = 10;
	public int currentPoints;
	public LineUpClass[] lineUp;
	public SpriteRenderer[] lineUpSprites;
	public classSelectorButton[] buttons;
	public int rowWidth;
	public Vector2 boundsOfEach;
	public Vector2 origin;
	public Vector2 lineUpOrigin;
	public GameObject selectButton;
	public Sprite[] jobSprites;
	public Color regularBoxColor;
	public Color highlightBoxColor;
	public Color clickBoxColor;
	public Sprite pointSprite;
	public SpriteRenderer done;
	public SpriteRenderer reset;
	public bool finished;
	public man[] finishedManArray;

	void Start () {
		currentPoints = totalPoints;
		int i = 0;
		Vector2 movingOrigin = origin;
		buttons = new classSelectorButton[jobs.Length];
		for (int b = 0; b < jobs.Length; b++) {
			// Starts a new row after rowWidth buttons; with rowWidth 3, the fourth button goes
			// back to origin.x, one boundsOfEach.y lower.
			if (i >= rowWidth) {
				movingOrigin = new Vector2(origin.x, movingOrigin.y - boundsOfEach.y);
				i = 0;
			}
			buttons [b] = Instantiate (selectButton).GetComponent<classSelectorButton> ();
			buttons [b].transform.parent = transform;
			buttons [b].transform.localPosition = movingOrigin;
			// Job sprites are indexed by the job value minus one, so the job enum value 1 uses
			// jobSprites[0].
			buttons [b].Set (jobSprites [(int)jobs[b]-1], jobNames.JobName(jobs [b]), points [b], jobs [b]);
			i++;
			movingOrigin += new Vector2 (boundsOfEach.x, 0);
		}

		lineUpSprites = new SpriteRenderer[totalPoints];
		lineUp = new LineUpClass[totalPoints];
		for (int j = 0; j < totalPoints; j++) {
			lineUpSprites [j] = spriteRef.GetSpriteObject ("classSelectSR").GetComponent<SpriteRenderer> ();
			lineUpSprites [j].gameObject.layer = gameObject.layer;

			lineUpSprites [j].transform.parent = transform;
			// Lineup slots are spaced 20 units apart in a row to the right of lineUpOrigin.
			lineUpSprites [j].transform.localPosition = lineUpOrigin + new Vector2 (20, 0) * j;
			lineUpSprites [j].sprite = pointSprite;
			lineUp [j] = new LineUpClass ();
		}
	}

	public void AddToLineUp(classSelectorButton csb){
		Debug.Log ("adding");
		// Slots fill in order and a slot counts as empty while its jobIndex is 0 or less. When
		// every slot is full, nothing is added and no points are spent.
		for(int c = 0; c < totalPoints; c++){
			if(lineUp[c].jobIndex <= 0){
				lineUp [c].jobIndex = csb.jobIndex;
				lineUp [c].pointValue = csb.points;
				currentPoints -= csb.points;
				Debug.Log (csb.points);
				return;
			}
		}
	}

	void Update () {
		if (finished == false) {
			DoUpdate ();
		}
	}

	void DoUpdate(){
		Vector2 mousePosition = uiCam.UICam().ScreenToWorldPoint(FInput.mousePosition);
		for (int b = 0; b < buttons.Length; b++) {
			classSelectorButton csb = buttons [b];
			// A job can only be hovered or picked while its cost fits the points left.
			if (csb.points <= currentPoints && csb.GetComponent<Collider2D> ().OverlapPoint (mousePosition)) {
				csb.box.color = highlightBoxColor;
				if (FInput.GetMouseButton (0)) {
					csb.box.color = clickBoxColor;
				}
				if (FInput.GetMouseButtonDown (0)) {
					AddToLineUp (csb);
				}
			} else {
				csb.box.color = regularBoxColor;
			}
		}

		// True once any points have been spent; Done and Reset respond only then.
		bool anyLeft = currentPoints < totalPoints;

		if (done.GetComponent<Collider2D> ().OverlapPoint (mousePosition) && anyLeft != false) {
			done.color = highlightBoxColor;
			if (FInput.GetMouseButton (0)) {
				done.color = clickBoxColor;
			}
			if (FInput.GetMouseButtonDown (0)) {
				Finish ();
			}
		} else {
			done.color = regularBoxColor;
		}

		if (reset.GetComponent<Collider2D> ().OverlapPoint (mousePosition) && anyLeft != false) {
			reset.color = highlightBoxColor;
			if (FInput.GetMouseButton (0)) {
				reset.color = clickBoxColor;
			}
			if (FInput.GetMouseButtonDown (0)) {
				Reset ();
			}
		} else {
			reset.color = regularBoxColor;
		}

		// c tracks the budget the drawn icons still cover. A filled slot uses its pointValue and
		// shows its job, an empty slot uses 1 and shows a point pip, and slots past the budget go
		// blank. With 10 points and jobs costing 3 and 2, slots 0 and 1 show jobs, slots 2 to 6
		// show pips, and slots 7 to 9 are blank.
		int c = totalPoints;
		for (int b = 0; b < totalPoints; b++) {
			LineUpClass lr = lineUp [b];
			if (c <= 0) {
				lineUpSprites [b].sprite = null;
			} else if (lr.jobIndex <= 0) {
				c--;
				lineUpSprites [b].sprite = pointSprite;
			} else {
				c-= lr.pointValue;
				lineUpSprites [b].sprite = jobSprites [(int)lr.jobIndex - 1];
			}

		}
	}

	public void Reset(){
		lineUp = new LineUpClass[totalPoints];
		for (int b = 0; b < totalPoints; b++) {
			lineUp [b] = new LineUpClass ();
		}
		currentPoints = totalPoints;
		finished = false;
	}

	public void Finish(){
		// AddToLineUp fills from the front, so the first empty slot gives the party size; with no
		// empty slot it stays totalPoints.
		int j = totalPoints;
		for (int b = 0; b < totalPoints; b++) {
			if (lineUp [b].jobIndex <= 0) {
				j = b;
				break;
			}
		}
		finishedManArray = new man[j];
		for (int b = 0; b < j; b++) {
			finishedManArray [b] = basicMen.GetManFromJob (lineUp [b].jobIndex);
			Debug.Log (finishedManArray[b].jobType);
		}
		finished = true;

	}

	[Serializable]
	public class LineUpClass{
		public fjob jobIndex;
		public int pointValue = 1;
		public LineUpClass(){
			jobIndex = fjob.NONE;
			pointValue = 1;
		}

	}

}
