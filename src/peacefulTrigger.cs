/*
 * Activates toEnable once the avatar's true position lies inside this collider. The check is
 * skipped while toEnable is active, so it fires again if toEnable is later switched off.
 */
using UnityEngine;

public class peacefulTrigger : MonoBehaviour
{
    public GameObject toEnable;
    private Collider2D col;

    void Start()
    {
        col = GetComponent<Collider2D>();
    }

    void Update()
    {
        if (toEnable.activeSelf) {
            return;
        }
        if (col.OverlapPoint(peacefulAvatar.inst.TruePos())) {
            toEnable.SetActive(true);
        }
    }
}
