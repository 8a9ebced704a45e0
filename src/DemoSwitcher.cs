/*
 * Keeps its object only when fgm.DEMO equals onlyForDemo. On a mismatch in Awake, it destroys the
 * object if destroyIfFalse is set and otherwise deactivates it.
 */
using UnityEngine;

public class DemoSwitcher : MonoBehaviour
{
    public bool destroyIfFalse;
    public bool onlyForDemo = true;

    void Awake()
    {
        if(fgm.DEMO == onlyForDemo)
        {
            return;
        }
        else
        {
            if(destroyIfFalse)
            {
                Destroy(gameObject);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
    }
}
