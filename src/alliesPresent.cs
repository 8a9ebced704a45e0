using UnityEngine;

/// <summary>
/// Puts the player's allies on the battlefield, on the player's team.
/// </summary>
public static class alliesPresent
{
	/// <summary>
	/// Spawns the character as a party member brings it, or, if it is not in the party, made anew
	/// at the given level; addToList then adds it to the party. existing, if given, becomes the
	/// unit instead of a new one.
	/// </summary>
	public static unit SpawnAlly(flamChar fc, Vector2 point, int level, bool facingUp, bool facingLeft, bool addToList = true, unit existing = null)
	{
		caravan c = fgm.GetCaravan();
		man m;
		if (c != null && c.HasPartyMember(fc))
		{
			return SpawnPartyMember(c.CallPartyMember(fc), point, facingUp, facingLeft, existing);
		}
		else
		{
			m = new man();
			m.level = 1;
			m.currentCharacter = fc;
			m.GenerateRandom = true;
			m.KickStart();
			m.InstaLevelTo(level);
			if (addToList && c != null)
			{
				c.AddPartyMember(m);
			}
		}
		return Place(m, point, facingUp, facingLeft, existing);
	}

	public static unit SpawnPartyMember(partyMember pm, Vector2 point, bool facingUp, bool facingLeft, unit existing = null)
	{
		man m = pm.ToMan();
		m.currentWeapon = pm.currentWeapon;
		m.currentAccessory = pm.currentAccessory;
		m.currentConsumable = pm.currentConsumable;
		return Place(m, point, facingUp, facingLeft, existing);
	}

	static unit Place(man m, Vector2 point, bool facingUp, bool facingLeft, unit existing)
	{
		unit u = spawnTool.SpawnUnit(point, m, player.Team(), existing);
		u.facingUp = facingUp;
		u.facingLeft = facingLeft;
		return u;
	}
}
