/*
 * Keeps one instance across scene loads, destroying any later duplicate's GameObject in Awake.
 */
using UnityEngine;

public class fullGameManager : MonoBehaviour
{
    public static fullGameManager inst = null;

    void Awake()
    {

        if (inst == null || inst == this)
        {
            inst = this;
        }
        else
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);
    }
}
