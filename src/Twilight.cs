/*
 * Totem power effect that spawns the TwilightFog prefab from Resources at the world origin.
 */
using UnityEngine;

public class Twilight : MonoBehaviour, TotemPowerEffect
{
    public void DoEffect()
    {
        Instantiate(Resources.Load<GameObject>("Totem Powers/TwilightFog"), Vector3.zero, Quaternion.identity);
    }
}
