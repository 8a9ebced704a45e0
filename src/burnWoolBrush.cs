/*
 * On start, finds every foliage collider within radius on the shroud mask. Each one is destroyed,
 * and a fire effect loaded from Resources is spawned ten units above it.
 */
using UnityEngine;

public class burnWoolBrush: MonoBehaviour
{
    public float radius = 18;
    // Start is called before the first frame update
    void Start()
    {
        foreach (Collider2D col in Physics2D.OverlapCircleAll(transform.position, radius, (int)abilityPrefabs.inst.shroudMask))
        {
            foliage foli;
            if ((foli = col.GetComponent<foliage>()) != null)
            {
                GameObject fire = Instantiate(Resources.Load("woolBrushFire")) as GameObject;
                fire.transform.position = col.transform.position + new Vector3(0, 10);
                Destroy(col.gameObject);
            }
        }
    }
}
