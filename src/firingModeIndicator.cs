/*
 * Fetches the two attack sprite arrays from abilityPrefabs in Start, then destroys its own
 * GameObject on its first Update. The other fields are not read here.
 */
using UnityEngine;

public class firingModeIndicator : MonoBehaviour {
    public Sprite[] adjusted;
    public Sprite[] manual;
    public Sprite[] auto;
    public Sprite[] manAtk;
    public Sprite[] autAtk;
    private ability.FiringMode fMode;
    public TextMesh numTex;
    public TextMesh dmgTex;
    Vector2 disp = new Vector2(0, 20);
    float z = -95;
    private bool b;

    void Start()
    {
        manAtk = abilityPrefabs.inst.ManAtk();
        autAtk = abilityPrefabs.inst.AutAtk();
    }
    void Update()
    {
        Destroy(gameObject);
    }
}
