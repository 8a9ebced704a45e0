/*
 * On Start, loads the save at index saveToLoad, then loads the level named locationToGo.
 */
using UnityEngine;

public class fgmTester : MonoBehaviour {

    public int saveToLoad;
    public string locationToGo;

	void Start () {
        fgm.LoadSave(gameSaveLoader.AllSaves()[saveToLoad]);
        loadingScreen.LoadLevel(-1, locationToGo, 0, true, false);
	}
}
