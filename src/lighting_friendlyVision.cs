/*
 * Keeps a vision circle on its unit, sized to the unit's vision range and visible only when the
 * unit is on the player's team.
 */
using UnityEngine;

public class lighting_friendlyVision : MonoBehaviour
{

    public unit parent;
    void Start()
    {
        transform.parent = parent.transform;
        
    }

    // Update is called once per frame
    void LateUpdate()
    {
        // Local z cancels the parent's z and adds 150, which places the circle at world z 150 when
        // the parent is unscaled.
        transform.localPosition = new Vector3(0, 0, -parent.transform.position.z + 150);
        GetComponent<MeshRenderer>().enabled = parent.team == player.inst.team;
        transform.localScale = new Vector3(parent.GetVisionRange(), parent.GetVisionRange(), 1);

    }
}
