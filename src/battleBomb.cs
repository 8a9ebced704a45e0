/*
 * Grows the circle marker from 0 to full size over a quarter second. On the first frame that the
 * manager reports state 0, it launches the shell once, with initial height -initialHV·timeToImpact
 * and this object's position as the impact spot, and shows the countdown.
 */
using UnityEngine;

public class battleBomb : MonoBehaviour
{
	public Vector2 velocity;
	public float timeToImpact = 0;
	public battleShell shell;
	public GameObject countDown;
	public SpriteRenderer circle;
	bool b=false;
	float ss=0;
	// Use this for initialization
	void Start ()
	{
		ss = 0;
	}
	
	// Update is called once per frame
	void Update ()
	{
		ss += Time.deltaTime * 4;
		if (ss > 1) {
			ss = 1;
		}
		circle.transform.localScale = new Vector3 (ss, ss, ss);

		if (b == false && manager.GetCurrentState () == 0) {
			b = true;
			shell.initialVelocity = velocity;
			shell.initialH = -shell.initialHV * timeToImpact;
			shell.gameObject.SetActive (true);
			shell.overrideDamageSpot = (Vector2)transform.position;
			countDown.SetActive (true);

		}
	}
}
