/*
 * After delay seconds, adds the four configured amounts to the caravan's silver, blood, light and
 * shadow; negative values subtract.
 */
using UnityEngine;

public class GiveCurrency : MonoBehaviour
{
    public int silver;
    public int blood;
    public int light;
    public int shadow;
    public float delay;

    private void Start()
    {
        Invoke("Do", delay);
    }

    public void Do()
    {
        fgm.GetCaravan().silver += silver;
        fgm.GetCaravan().blood += blood;
        fgm.GetCaravan().light += light;
        fgm.GetCaravan().shadow += shadow;
    }
}
