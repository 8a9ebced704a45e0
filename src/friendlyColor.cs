/*
 * Each frame tints whichever of this object's TextMesh and SpriteRenderer exist with the local
 * player's team color.
 */
using UnityEngine;

public class friendlyColor : MonoBehaviour {
	void Update () {

        if(GetComponent<TextMesh>()!=null)
        {
            GetComponent<TextMesh>().color = manager.GetTeamColor(player.inst.team);
        }
        if (GetComponent<SpriteRenderer>() != null)
        {
            GetComponent<SpriteRenderer>().color = manager.GetTeamColor(player.inst.team);
        }
    }
}
