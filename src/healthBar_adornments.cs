/*
 * Shows a unit's ability icons. Awake caches the icon slot positions in a static list shared by
 * all instances. Update hides the holder when the unit is missing or not visible to the player's
 * team. It re-lays the icons through RefreshAbilityPositions whenever the power count changes, and
 * tints each icon dark or bright by availability. Icons grow more opaque as the mouse nears them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class healthBar_adornments: MonoBehaviour
{

	public GameObject holder;

	[HideInInspector] public unit parent;
	public Image crown;
	public Image[] abilities;
	public Image[] unavailables;
	private List<Vector3> current_positions = new List<Vector3>();

	private int num = -1;

	/// <summary>
	/// Shared by every instance: it is filled from the first instance's layout and later instances
	/// reuse those positions.
	/// </summary>
	static List<Vector3> positions;

	public Sprite melee;
	public Sprite guard;
	public Sprite range;
	public Sprite heal;
	public Sprite unavailable;

	void Awake()
	{
		holder.SetActive(false);

		if (positions == null)
		{
			positions = new List<Vector3>();
			for (int i = 0; i < abilities.Length; i++)
			{
				positions.Add(abilities[i].transform.localPosition);
			}
		}

	}

	void Update()
	{

		float m;

		float dis = ((Vector2) camScript.GetMousePos() - (Vector2) transform.position).magnitude;

		// m is 1 within 0.04 orthographic sizes of the mouse and falls linearly to 0 at 0.54
		// sizes. For example, 0.29 sizes gives (0.5 − 0.25) × 2 = 0.5, so un_scale_amount = 0.575.
		m = dis / camScript.Cam().orthographicSize;
		m -= 0.04f;
		m = 0.5f - m;
		m = Mathf.Clamp(m, 0f, 0.5f) * 2;

		float un_scale_amount = m * 0.850f + 0.15f;

		if (parent == null || !parent.VisibleToTeam(player.Team()))
		{

			if (holder.activeSelf==true)
				holder.SetActive(false);
			return;
		}

		// num starts at -1, so the first visible frame always lays out the icons.
		if (parent.powers.Length!=num)
		{
			num = parent.powers.Length;
			RefreshAbilityPositions();

			// update current positions, but don't move from there
			current_positions.Clear();
			for (int i = 0; i < abilities.Length; i++)
				current_positions.Add(abilities[i].transform.localPosition);
		}

		for (int i = 0; i < numpowers; i++)
		{
			ability myAbility = parent.powers[i];

			if (myAbility == null)
			{

				abilities[i].enabled = false;
			}
			else if (myAbility.enabled == false || parent.cooldowns[i] > 0 || parent.usedAbility)
			{

				// Unusable abilities (disabled, on cooldown, or after the unit has used an
				// ability) are tinted black at 75% of the distance-based alpha.
				Color color = abilities[i].color;
				color.r = 0;
				color.g = 0;
				color.b = 0;
				abilities[i].color = color;
				tools.MoveAlphaTo(abilities[i], 0.75f * un_scale_amount, Time.deltaTime * 8.0f);
				abilities[i].transform.localPosition = current_positions[i];
			}
			else
			{
				Color color = abilities[i].color;
				color.r = 1.0f;
				color.g = 1.0f;
				color.b = 1.0f;
				abilities[i].color = color;
				tools.MoveAlphaTo(abilities[i], 1.0f* un_scale_amount, Time.deltaTime * 8.0f);
				abilities[i].transform.localPosition = current_positions[i];
			}


		}

		if (!holder.activeSelf)
			holder.SetActive(true);

	}

	int numpowers = 0;

	void RefreshAbilityPositions()
	{
		numpowers = 0;
		for (int i = 0; i < parent.powers.Length; i++)
		{
			if (parent.powers[i] != null)
				numpowers += 1;
		}

		for (int i = 0; i < abilities.Length; i++)
			abilities[i].enabled = false;

		// player is lord, and doesn't have regular abilities
		if (parent.repMan != null && parent.repMan.special.Equals("lord"))
		{
			// The lord returns here with every ability icon still disabled by the loop above.
			crown.enabled = true;
			return;
		}

		for (int i = 0; i < numpowers; i++)
		{
			ability a = parent.powers[i];
			if (a == null)
				continue;

			if (a.guard)
				abilities[i].sprite = guard;
			else if (a.isHeal)
				abilities[i].sprite = heal;
			else if (a.firesOver)
				abilities[i].sprite = range;
			else
				abilities[i].sprite = melee;

			abilities[i].enabled = true;
			abilities[i].transform.localPosition = positions[i];

			// When the count is odd, the last icon (an even index) gets x = -1 instead of its slot
			// position. For example, with three powers, icon 2 moves.
			if (i == numpowers - 1 && (i % 2 == 0))
			{
				var pos = positions[i];
				pos.x = -1;
				abilities[i].transform.localPosition = pos;
			}

		}
	}

	public void SetColor(Color color)
	{
		crown.color = color;
		for (int i = 0; i < abilities.Length; i++)
			abilities[i].color = color;
	}
}
