/*
 * Shows g and doubles the parent menu button's wobble speed while any party member can upgrade.
 * Otherwise it hides g and restores the speed read in Awake. Nothing changes on the title menu or
 * when neither peacefulAvatar nor manager exists.
 */
using UnityEngine;

public class DisplayIfPromotionAvailable : MonoBehaviour
{
    public GameObject g;

    menuButton mb;
    float regSwaySpeed;

    void Awake()
    {
        mb = transform.parent.GetComponent<menuButton>();
        // Captured once, so the doubled speed is always derived from the original value rather
        // than compounding frame after frame.
        regSwaySpeed = mb.wobbleSpeed;
    }

    void Update()
    {
        bool success = false;


        // Returning here leaves g and the wobble speed exactly as they were last set.
        if (peacefulAvatar.inst == null && manager.inst == null)
        {
            return;
        }

        if (TitleMenu.inst != null)
        {
            return;
        }

        if (fgm.inst != null)
        {
            partyMember[] party = fgm.GetParty();

            for (int q = 0; q < party.Length; q++)
            {
                if (party[q].CanUpgrade())
                {
                    success = true;
                }
            }
        }

        g.SetActive(success);

        if (success)
        {
            mb.wobbleSpeed = regSwaySpeed * 2f;
        }
        else
        {
            mb.wobbleSpeed = regSwaySpeed;
        }
    }
}
