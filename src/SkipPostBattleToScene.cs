/*
 * Holds a target scene name on a static instance that destroys itself once a TitleMenu instance
 * exists.
 */
using UnityEngine;

public class SkipPostBattleToScene : MonoBehaviour {

    public static SkipPostBattleToScene inst;
    public string toScene;

    void Awake()
    {
        inst = this;
    }

    private void Update()
    {
        if (TitleMenu.inst != null)
            Destroy(gameObject);
    }
}
