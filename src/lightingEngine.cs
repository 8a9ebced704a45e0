/*
 * Tints the two lighting sprites and spawns vision and lamp circles when the map has poor
 * visibility. ExecuteInEditMode makes Update run in the editor too, so colour edits show without
 * playing.
 */
using UnityEngine;

[ExecuteInEditMode]
public class lightingEngine : MonoBehaviour
{
    public SpriteRenderer upper;
    public SpriteRenderer lower;
    public static lightingEngine inst;
    public Color setColor = Color.black;

    Color prevColor = Color.white;

    void Awake()
    {
        // Resetting the light count here makes lights in the newly loaded scene fill the static
        // array from the start.
        lightCollider.numLights = 0;
        inst = this; 
    }

    void Update()
    { if (prevColor != setColor)
        {
            prevColor = setColor;
            upper.color = new Color(setColor.r, setColor.g, setColor.b, upper.color.a);
            lower.color = new Color(setColor.r, setColor.g, setColor.b, lower.color.a);
        }
    }

    public static void RequestVisionCircle (unit u)
    {
        // No vision circle is spawned unless the map has poor visibility.
        if (!mapInfo.inst.poorVisibility) { return; }
        GameObject g = Instantiate(Resources.Load("lightingEngine/visionCircle")) as GameObject;
        g.GetComponent<lighting_friendlyVision>().parent = u;
    }

    public static void RequestLampCircle(lightCollider l)
    {
        // Lamps can register before a mapInfo exists, so a missing mapInfo also means no lamp
        // circle.
        if (mapInfo.inst == null || !mapInfo.inst.poorVisibility) { return; }
        GameObject g = Instantiate(Resources.Load("lightingEngine/lampCircle")) as GameObject;
        // z is set to 50 while x and y follow the light. The circle is parented so it moves with
        // the light.
        g.transform.position = new Vector3(l.transform.position.x, l.transform.position.y, 50);
        g.transform.parent = l.transform;
        // The lamp circle's scale animation runs between the collider radius and that radius plus
        // 1.
        g.GetComponent<scaleAnim>().scales[0] = new Vector3(l.GetComponent<CircleCollider2D>().radius, l.GetComponent<CircleCollider2D>().radius, 1);
        g.GetComponent<scaleAnim>().scales[1] = new Vector3(l.GetComponent<CircleCollider2D>().radius + 1, l.GetComponent<CircleCollider2D>().radius + 1, 1);
    }
}
