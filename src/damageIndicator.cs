/*
 * Shows a floating damage number that pops in, drifts, shrinks away and destroys itself, scaled by
 * the damage value. Start registers the instance in a static list shared by all indicators, sets
 * the text, starts a camera rumble and emits particles. Update moves it and animates the text. It
 * also pushes the indicator away from any other registered indicator closer than
 * SPACE_BETWEEN_INDICATORS.
 */
using UnityEngine;
using System.Collections.Generic;

public class damageIndicator : MonoBehaviour
{

    private static List<damageIndicator> allIndicators = new List<damageIndicator>();
    private static float SPACE_BETWEEN_INDICATORS = 6;
    public TextMesh text;
    public int damage = 5;

    public Vector2 velocity;
    public ParticleSystem[] blasts;
    private float timer;
    private Vector3 textHome;
    private float ttt = 0.4f;
    private Vector3 bb;
    private float s;


	// Use this for initialization
	void Start ()
    {
        if (allIndicators == null)
        {
            allIndicators = new List<damageIndicator>();
        }
        // Destroyed indicators compare equal to null under Unity's equality and are removed here.
        // Stepping i back keeps the entry after a removed one from being skipped.
        for (int i = 0; i < allIndicators.Count; i++)
        {
            if (allIndicators[i] == null)
            {
                allIndicators.RemoveAt(i);
                i--;
            }
        }
        allIndicators.Add(this);

        text.text = damage.ToString();

        timer = 1.2f;

        text.transform.localScale = new Vector3(0, 0, 0);

        textHome = text.transform.localPosition;

        camScript.inst.StartRumble( 1f + (damage * 2f / 3f), 0.2f + (damage * 0.1f), 30);

        // Object scale grows 10% per damage point, so damage 5 gives 1.5. s = 1/1.5 becomes the
        // text's target local scale, so the number keeps the same size on screen.
        transform.localScale = Vector3.one * (1 + (damage * 0.1f));
        s = 1f / transform.localScale.x;
        text.transform.localScale = new Vector3(s, s, s);


        // Float division keeps fractions here: damage 5 doubles the starting velocity, and damage
        // 3 multiplies it by 1.6.
        velocity *= 1 + ((float)damage / 5);

        for (int i = 0; i < blasts.Length; i ++) {
            // Blast i fires only when damage exceeds 3*i, emitting damage - 3*i particles. Damage
            // 5 emits 5 from the first system, 2 from the second and none from the third.
            int blasty = i * 3;
            int damagy = damage - blasty;
            if (damagy > 0) {
                blasts[i].Emit(damagy);
            }
        }

    }
	
	// Update is called once per frame
	void Update ()
    {
        timer -= Time.deltaTime;
        transform.position = transform.position + ((Vector3)velocity * Time.deltaTime);
        // damage/2 is integer division, so damage 5 damps the velocity at rate 8 per second.
        velocity = Vector2.Lerp(velocity, Vector2.zero, Time.deltaTime * (6 + (damage/2)));

        ttt -= Time.deltaTime;

        // Z follows the timer, so indicators of different ages sit at different depths.
        transform.position = new Vector3(transform.position.x, transform.position.y, timer);

        if (ttt < 0)
        {
            ttt = 0.4f;
            bb = Random.insideUnitCircle * 1.5f;
        }

        // While timer is above 0.5, the text grows toward scale s and drifts toward a random
        // offset that is picked again every 0.4 s. After that it shrinks to zero. Once timer
        // passes -1, 2.2 s after Start, the object is destroyed.
        if (timer > 0.5f)
        {
            text.transform.localScale = Vector3.Lerp(text.transform.localScale, Vector3.one * s, Time.deltaTime * 8);
            text.transform.localPosition = Vector3.Lerp(text.transform.localPosition, textHome + bb, 5 * Time.deltaTime);
        }
        else
        {
            text.transform.localScale = Vector3.Lerp(text.transform.localScale, Vector3.zero, Time.deltaTime * 8);
        }

        if (timer < -1)
        {
            allIndicators.Remove(this);
            Destroy(gameObject);
        }

        for (int i = 0; i < allIndicators.Count; i++)
        {
            if (allIndicators[i] == null || allIndicators[i] == this) continue;
            Vector2 vvv = allIndicators[i].transform.position - transform.position;
            if (vvv.magnitude <= SPACE_BETWEEN_INDICATORS)
            {
                // Push strength falls off linearly with distance. At 3 units apart it is 0.5,
                // which moves the indicator 16 units per second away from its neighbour.
                float pp = vvv.magnitude / SPACE_BETWEEN_INDICATORS;
                pp = 1 - pp;
                pp = Mathf.Clamp(pp, 0, 1);
                transform.position -= (Vector3)(vvv.normalized * Time.deltaTime * 32 * pp);
            }
        }

	}
}
