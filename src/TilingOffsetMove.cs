/*
 * Scrolls this mesh's main texture. Awake gives the renderer its own material copy, so the offset
 * changes no other object, and picks a random start offset within the set ranges. Update then
 * shifts the offset by velocity per scaled second.
 */
using UnityEngine;

public class TilingOffsetMove : MonoBehaviour
{
    public float starting_x_min;
    public float starting_x_max = 1f;
    public float starting_y_min;
    public float starting_y_max;
    public Vector2 velocity;

    Material m;
    MeshRenderer mr;

    void Awake()
    {
        mr = GetComponent<MeshRenderer>();
        m = new Material(mr.material);
        mr.sharedMaterial = m;
        mr.material = m;
        m.SetTextureOffset("_MainTex", new Vector2(Random.Range(starting_x_min, starting_x_max), Random.Range(starting_y_min, starting_y_max)));
    }

    private void Update() {
        Vector2 v = m.GetTextureOffset("_MainTex");
        v += velocity * Time.deltaTime;
        m.SetTextureOffset("_MainTex",v);
    } 
}
