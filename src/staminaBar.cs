/*
 * Shows the turn stamina of the unit on the current unit card and shakes when it drops. The
 * fraction is (5 − timeIntoTurn)/5, set to 1 if the player is not commander and to 0 when
 * spendingLeft is zero. ExperienceDisplay receives the fraction before other teams' units are
 * zeroed. The fraction maps to blip ceil(f·33) − 1, so 0.5 gives 16.
 */
using UnityEngine;

public class staminaBar : MonoBehaviour
{
	unit           current;
	int            numBlips = 33;
	SpriteRenderer sr;
	int            prev;
	unit           prevUnit;
	float          prevPercent;
	ExperienceDisplay ed;
	// Use this for initialization
	void Start()
	{
		ed = GetComponent<ExperienceDisplay>();
		sr = GetComponent<SpriteRenderer>();
	}

	void Update()
	{
		if (UnitCard.CURRENT != null && UnitCard.CURRENT is unit)
		{
			current = (unit)UnitCard.CURRENT;
		}
		else
		{
			current = null;
		}
		if (current != null)
		{
			float f = (5f - current.timeIntoTurn) / 5f;
			if (!current.PlayerIsCommander())
			{
				f = 1f;
			}
			if (current.spendingLeft == 0f)
			{
				f = 0f;
			}
			ed.Set(f);
			if (current.team != player.Team())
			{
				f = 0f;
			}
			int i = Mathf.CeilToInt(f * numBlips) - 1;

			//if stamina just ran out
			if (prevPercent > 0f && f == 0f && prevUnit == current)
			{
				soundPlayer.PlayFromResources("sounds/outOfStamina", 1f, 1f);
				GetComponent<Shaker>().mag = 1f;
				Shaker[] s = transform.parent.GetComponentsInChildren<Shaker>();
				foreach(Shaker sh in s)
				{
					sh.mag = 2f;
				}
			}
			else if (prevUnit == current && i < prev)
			{
				GetComponent<Shaker>().mag = .5f;
			}
			// prev and prevPercent update only while a unit is shown, but prevUnit updates every
			// frame, so switching units never triggers a shake.
			prev        = i;
			prevPercent = f;
		}
		prevUnit = current;
	}
}
