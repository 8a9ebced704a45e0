/*
 * At start, writes three save files numbered 0 to 2, each holding a newly generated hero, 25
 * percent done and seed 50.
 */
using UnityEngine;

public class testSaveLoad : MonoBehaviour
{
    private void Start() {
        Test(0);
        Test(1);
        Test(2);
    }

    private void Test(int i) {
        save s = new save();
        s.percentDone = 25;
        s.hero = new man();
        s.hero.GenerateRandom = true;
        s.hero.KickStart();
        s.seed = 50;
        saveLoad.WriteXML(s, "assets/savegame/save" + i + ".xml");
    }
}
