/*
 * Shows a status sprite under a health bar, only during planning and after a half second delay. It
 * appears only when the parent unit has at least one power and every power it has still has a
 * cooldown above 0. The parent is taken from the healthBar on the transform's parent while it is
 * null.
 */
using UnityEngine;

public class statusIcon : MonoBehaviour {

    public effect type;
    public unit parent;
    bool showing;
    bool prev;
    SpriteRenderer sr;
    float timer = 1;
    float tt = .5f;
    // Use this for initialization
    void Start () {
        sr = GetComponent<SpriteRenderer>();
    showing = false;
    }

    // Update is called once per frame
    void Update()
    {

        if (tt > 0)
        {
            // The method returns before touching the renderer until tt counts half a second down
            // using unit.dt().
            tt -= unit.dt();
            showing = false;
            return;
        }
        showing = true;

        if (manager.GetCurrentState() != manager.gameState.PLANNING)
        {
            showing = false;
        }
        if(parent == null)
        {
            // The sprite stays hidden on the frame the parent is found.
            parent = transform.parent.GetComponent<healthBar>().parent;
            showing = false;
        }
        else
        {
            bool hasPower = false;
            for(int i = 0; i < parent.powers.Length; i++)
            {
                if(parent.powers[i] != null)
                {
                    hasPower = true;
                    break;
                }
            }
            if(hasPower == false)
            {
                showing = false;
            }
            else
            {
                for (int i = 0; i < parent.powers.Length; i++)
                {
                    // Any single ready power, with a cooldown at or below 0, hides the sprite.
                    if (parent.powers[i] != null && parent.cooldowns[i] <= 0)
                    {
                        showing = false;
                        break;
                    }
                }
            }
        }
        
        
        sr.enabled = showing;
    } 

    public enum effect
    {
        disarmed, stunned 
    }

}
