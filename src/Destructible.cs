/*
 * A damageable object with hit points. Each hit subtracts damage, shakes the camera and plays a
 * sound. At zero or below, Die releases the listed objects and destroys this one.
 */
using UnityEngine;

public class Destructible : damageable
{
    public int health;
    public GameObject[] setActiveOnDie;
    public float rumbleScale = 1f;

    public override void Hit(int dmg)
    {
        health -= dmg;
        // Shake strength grows linearly with rumbleScale but duration only with its square root: a
        // scale of 4 gives strength 8 and duration 0.4.
        camScript.inst.StartRumble(2f * rumbleScale, 0.2f * Mathf.Sqrt(rumbleScale), 30f);
        soundPlayer.PlaySound(1);

        if (health <= 0)
        {
            Die();
        }
    }

    public void Die()
    {
        foreach (GameObject g in setActiveOnDie)
        {
            // Detaching first keeps these objects alive when this object is destroyed.
            g.transform.parent = null;
            g.SetActive(true);
        }

        Destroy(gameObject);
    }
}
