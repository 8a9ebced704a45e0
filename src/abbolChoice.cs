/*
 * Shows a question with clickable text options when enabled. Colors fade in from clear, the
 * hovered option fades to its full color and the others to half alpha, and a click saves that
 * option's value under keyToSet. After the choice everything fades out, and once timeToLoadLevel
 * has run down, levelToLoad is loaded through the loading screen.
 */
using UnityEngine;

public class abbolChoice : MonoBehaviour {

	public string keyToSet;
	public TextMesh[] choices;
	public string[] values;
	public TextMesh question;
	

	// Use this for initialization
	void OnEnable () {
		Cursor.visible = false;

		// The authored colors are saved before everything is cleared, because they are the targets
		// of the fade-ins.
		baseCols = new Color[choices.Length];
		for (int i = 0; i < choices.Length; i++){
			baseCols[i] = choices[i].color;
			choices[i].color = Color.clear;
		}

		questionBaseCol = question.color;
		question.color = Color.clear;


		soundPlayer.PlayFromResources("sounds/examine", 1f, 1f);
	}
	
	// Update is called once per frame
	void Update () {
		if (chosen == -1) ChoiceUpdate();
		else ChoseUpdate();
	}

	void ChoiceUpdate(){
		question.color = Color.Lerp(question.color, questionBaseCol, Time.deltaTime * 10);

		Vector2 mpos = Camera.main.ScreenToWorldPoint(FInput.mousePosition);

		for (int i = 0; i < choices.Length; i++){
			if (choices[i].GetComponent<Collider2D>().OverlapPoint(mpos)){
				CursorControl.hovering = true;
				choices[i].color = Color.Lerp(choices[i].color, baseCols[i], Time.deltaTime * 10);
				if (FInput.GetMouseButtonDown(0)){
					chosen = i;
					soundPlayer.PlayFromResources("sounds/greyknightstep", 1f, 1f);
					
					// values is indexed by choice, so it needs at least as many entries as
					// choices.
					gameSave.SetString(keyToSet, values[chosen]);
				}
			}
			else {
				choices[i].color = Color.Lerp(choices[i].color, new Color(baseCols[i].r, baseCols[i].g, baseCols[i].b, baseCols[i].a/2), Time.deltaTime * 10);

			}
		}
	}

	Color[] baseCols;
	Color questionBaseCol;

	/// <summary>
	/// -1 means no choice yet; any other value selects ChoseUpdate.
	/// </summary>
	int chosen = -1;

	public string levelToLoad;
	 public float timeToLoadLevel = 4f;
	void ChoseUpdate(){
		question.color = Color.Lerp(question.color, Color.clear, Time.deltaTime * 10);
		for (int i = 0; i < choices.Length; i++){
			choices[i].color = Color.Lerp(choices[i].color, Color.clear, Time.deltaTime * 5);
		}

		timeToLoadLevel -= Time.deltaTime;

		// The isLoading check stops the load from being requested again on later frames while the
		// timer stays below the threshold.
		if (timeToLoadLevel <= 0.05f && !loadingScreen.isLoading){
			loadingScreen.LoadLevel(-1, levelToLoad, 0);

		}
	}



}
