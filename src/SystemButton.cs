/*
 * Sets the shared static clicked flag when this object's menuButton reports ClickOff; nothing here
 * clears it.
 */
using UnityEngine;

public class SystemButton : MonoBehaviour
{
    public static bool clicked;
    void Start()
    {
    }

    void Update()
    {
        if (GetComponent<menuButton>().ClickOff())
        {
            clicked = true;
        }
    }
    
}
