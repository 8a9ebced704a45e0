/*
 * Keeps the camSnapper's truePos on the world-map avatar. It jumps straight to it in Start and
 * again on the first Update, then eases each frame by 5 times the frame time of the remaining gap.
 */
using UnityEngine;

public class FollowMapAvatar : MonoBehaviour {
    camSnapper cs;
    bool firstUpdate = true;

    void Start()
    {
        cs = GetComponent<camSnapper>();
        if(worldMapAvatar.inst != null)
        {
            cs.truePos = worldMapAvatar.inst.transform.position;
        }
    }
    void Update()
    {
        if (firstUpdate)
        {
            firstUpdate = false;
            if (worldMapAvatar.inst != null)
            {
                cs.truePos = worldMapAvatar.inst.transform.position;
            }
        }

        if (worldMapAvatar.inst != null)
        {
            cs.truePos = Vector3.Lerp(cs.truePos, worldMapAvatar.inst.transform.position, Time.deltaTime * 5);
        }
    }
}
