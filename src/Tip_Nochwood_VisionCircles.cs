/*
 * In state 0, shows the vision tooltip once per save, recording a fact so it doesn't repeat, and
 * then destroys itself.
 */
using UnityEngine;

public class Tip_Nochwood_VisionCircles : MonoBehaviour
{
    private void Update()
    {
        if (manager.GetCurrentState() == 0)
        {
            if (!fgm.CurrentSave().HasFact("Helped_VisionCircles"))
            {
                fgm.CurrentSave().AddFact("Helped_VisionCircles");
                Tooltip.Set("Vision", "To check an enemy's vision/movement ranges, click on them. Click again to toggle between the two.", true);
                Destroy(gameObject);
            }
        }
    }
}
