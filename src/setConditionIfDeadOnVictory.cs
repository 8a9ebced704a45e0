/*
 * Once the manager reports a win, checks the watched object a single time and writes key=value to
 * the save if it has no unit or that unit is dead or out of health.
 */
using UnityEngine;

public class setConditionIfDeadOnVictory : MonoBehaviour {
    public GameObject checkIfActive;
    public string key;
    public string value;
    bool done = false;
    void Update()
    {
        if (done)
            return;
    	if(manager.HasWon())
    	{
            unit u = checkIfActive.GetComponent<unit>();
            // done is set before the check, so the check runs once even when the unit survived.
            done = true;
            if (u == null || u.health <= 0 || u.Dead())
            {
                gameSave.SetString(key, value);
            }
    	} 
    }
}
