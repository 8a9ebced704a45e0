/*
 * Turns holding a menuButton into repeated clicks. Start builds an iterator that Update advances
 * once per frame; it fires a click after initial_delay of holding, then one every
 * time_between_clicks while the hold lasts.
 */
using UnityEngine;
using System.Collections;

public class HoldToClick : MonoBehaviour
{

	public float initial_delay = 0.3f;
	public float time_between_clicks = 0.15f;

	IEnumerator rtn;
	void Start()
	{
		rtn = Rtn(GetComponent<menuButton>());
	}
	void Update()
	{
		rtn.MoveNext();
	}

	public IEnumerator Rtn(menuButton mb)
	{

		while (true)
		{
			yield return 1;
			
			float t = initial_delay;

			if (mb.Click())
			{

				while (mb.Click() && t > 0)
				{
					t -= Time.deltaTime;
					yield return 1;
				}

				// Releasing before the delay runs out fires nothing.
				if (t <= 0)
				{
					mb.SetClickOn(true);
					mb.SetClickOff(true);
				}

				while (mb.Click())
				{
					t = time_between_clicks;
					while (mb.Click() && t > 0)
					{
						t -= Time.deltaTime;
						yield return 1;
					}
					if (t <= 0)
					{
						mb.SetClickOn(true);
						mb.SetClickOff(true);
					}

				}

			}

		}

	}

}
