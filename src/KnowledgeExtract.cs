/*
 * Floats a pickup around its spawn point and removes it when the peaceful-mode avatar comes within
 * 20 units, leaving a collect effect in its place. Awake rolls random phases and speeds.
 * LateUpdate advances the timer that SetPos turns into a wobbling position and a bobbing body
 * height.
 */
using UnityEngine;

public class KnowledgeExtract : MonoBehaviour {

	public string knowledge;
	public string notification;

	public SpriteRenderer body;
	public SpriteRenderer shadow;

	private float[] displaces;
	private float[] speeds;
	private float timer;
	[HideInInspector]
	public Vector2 home;
	private Vector2 displace;

	void Awake () {
		displaces = new float[6];
		speeds = new float[6];
		for (int x = 0; x < 6; x++) {
			displaces[x] = Random.Range(-50f, 50f);
			speeds[x] = Random.Range(1f, 2.5f);
		}
		timer = 0;
		home = transform.position;
		displace = Vector2.zero;
		SetPos();
	}
	
	void Update () {
		CheckIfCollect();
	}

	private void CheckIfCollect() {
		if (peacefulAvatar.inst != null) {	
			if (Vector2.Distance(peacefulAvatar.inst.transform.position, transform.position) < 20) {
				Collect();
			}
		}
	}

	private void Collect() {
		GameObject go = tools.CreateFromResources("ExtractCollect");
		go.transform.position = transform.position;
		foreach (Transform t in go.transform) {
            // Children whose names start with 'O' take the body's current local position, so the
            // effect begins where the pickup was drawn.
            if (t.gameObject.name[0].Equals('O')) {
				t.transform.localPosition = body.transform.localPosition;
			}
		}
        
		Destroy(gameObject);
	}

	void LateUpdate () {
		timer += Time.deltaTime * 1.2f;
		SetPos();
	}

	private void SetPos() {
		float x = Mathf.Sin(speeds[0] * timer + displaces[0]) * 1.5f + Mathf.Sin(speeds[1] * timer + displaces[1]) * 0.5f;
		float y = Mathf.Cos(speeds[0] * timer + displaces[0]) * 1.5f + Mathf.Sin(speeds[3]  * timer + displaces[3]) * 1f;
		// Height is 8 plus a wave whose amplitude swings between 1 and 3, so it stays within 5 to
		// 11 before being rounded to whole units.
		float h = 8 + Mathf.Sin(speeds[4] * timer * 2 + displaces[4]) * (2 + Mathf.Sin(timer * 0.5f) * 1);
		displace = new Vector2(x, y);
		transform.position = tools.RoundVector(home + displace, 0.01f * (home + displace).y);
		h = Mathf.Round(h);
		body.transform.localPosition = new Vector3(0, h, 0);
	}

}
