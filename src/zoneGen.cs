using UnityEngine;

/// <summary>
/// The legacy world map's zone: the area it covers (from localOrigin, size wide and high) and its
/// locations, the mapLocationOLD objects under it. Locations marked gen are named and seeded from
/// the current game's seed, each with its own seed, so the same game gives the same map.
/// </summary>
public class zoneGen : MonoBehaviour
{
	public Vector2 localOrigin;
	public Vector2 size;

	public mapLocationOLD[] mLocs;

	void Awake()
	{
		mLocs = GetComponentsInChildren<mapLocationOLD>();

		int seed = 0;
		if (currentGame.IsPresent())
		{
			seed = currentGame.inst.currentSeed;
		}

		for (int i = 0; i < mLocs.Length; i++)
		{
			if (mLocs[i].gen)
			{
				mLocs[i].Randomize(seed + i);
			}
		}
	}
}
