/*
 * At start, builds a man from the inspector's job, level and seed, without a name and with random
 * generation, then hands it to the manDrawer on this object.
 */
using System;
using UnityEngine;

public class testManDrawer : MonoBehaviour
{
    public int team;
    public fjob job;
    public int level;
    public int seed;

    private void Start() {
        man newMan = new man();
        newMan.level = level;
        DateTime time = DateTime.Now;
        UnityEngine.Random.InitState(time.Millisecond + 1000 * DateTime.Now.Second);
        newMan.jobType = job;
        newMan.seed = seed;
        newMan.noName = true;
        newMan.GenerateRandom = true;
        newMan.KickStart();
        GetComponent<manDrawer>().SetMan(newMan);
    }
}
