/*
 * Floating damage text that rises at upSpeed, using unit.dt() as its clock, and removes itself
 * when timer runs out. The unrounded position is kept in truePos and rounded only for display.
 */
using UnityEngine;

public class damageNumber : MonoBehaviour
{

    public int damage;
    public Vector2 truePos;
    public float timer = 1f;

    public float upSpeed = 40;

    // Use this for initialization
    void Start()
    {
        truePos = transform.position;
        this.GetComponent<TextMesh>().text = damage.ToString();
    }

    // Update is called once per frame
    void Update()
    {
        truePos.y += unit.dt() * upSpeed;

        timer -= unit.dt();
        if (timer < 0)
        {
            Destroy(gameObject);
        }

        transform.position = tools.RoundVector(truePos, -90f);
    }
}
