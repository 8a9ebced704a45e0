/*
 * Accessory whose unstealth effect clears foliage around the wearer, scaled by unstealthPower.
 * Power selects two radii and a camera rumble. Foliage within the dirt radius is destroyed with a
 * burst effect, and foliage within the burn radius is replaced by brush fire. Power 0 does
 * nothing.
 */
using UnityEngine;

[System.Serializable]
public class firecloak : battleAccessory
{
    /// <summary>
    /// Starts at 0, which makes OnUnstealth return before any effect.
    /// </summary>
    public int unstealthPower = 0;
    public firecloak()
    {
        name = "Fire Cloak";
        description = "User is resistant to fire damage.";
        longDescription = "User is resistant to fire damage.";
    }

    public override void Refresh()
	{
		
	}

	public override void OnUnstealth()
    {
        // These defaults apply when power is outside 0 to 3: dirt 32 and burn 64.
        float radDirt = 32;
        float radBurn = 32 * 2;

        int upper = unstealthPower;
        switch (upper)
        {
            case 0:
                return;
            case 1:
                radDirt = 16;
                // Power 1 uses only the dirt pass, with a burn radius of 0.
                radBurn = 0;
                camScript.inst.StartRumble(2, 0.25f, 30);
                break;
            case 2:
                radDirt = 16;
                radBurn = 16 * 2;
                camScript.inst.StartRumble(3, 0.55f, 30);
                break;
            case 3:
                radDirt = 16 * 2;
                radBurn = radBurn = 16 * 4;
                camScript.inst.StartRumble(4, 0.75f, 30);
                break;
        }


        // Only colliders on the shroud mask that carry foliage are affected.
        Collider2D[] cols = Physics2D.OverlapCircleAll(self.truePos, radDirt, abilityPrefabs.inst.shroudMask);
        foreach (Collider2D col in cols)
        {
            if (col.GetComponent<foliage>() != null)
            {
                GameObject go = Object.Instantiate(Resources.Load("woolSplode")) as GameObject;
                go.transform.position = col.transform.position;
                Object.Destroy(col.gameObject);
            }
        }
        // The second pass over the burn radius spawns brush fire at each foliage hit.
        cols = Physics2D.OverlapCircleAll(self.truePos, radBurn, abilityPrefabs.inst.shroudMask);
        foreach (Collider2D col in cols)
        {
            if (col.GetComponent<foliage>() != null)
            {
                GameObject go = Object.Instantiate(Resources.Load("woolBrushFire")) as GameObject;
                go.transform.position = col.transform.position;
                Object.Destroy(col.gameObject);
            }
        }
    }
}
