/*
 * A small speech box. Say passes text to a readOut. Each LateUpdate fades the text and its dark
 * backing in or out, sizes the backing to the text bounds and lowers the speech sound as the box
 * moves away from the camera. It also snaps the box to whole units, offset by the camera's
 * fractional position.
 */
using UnityEngine;

public class smallDialogueBox : MonoBehaviour {
    public SpriteRenderer darkBox;
    public readOut textReader;

    AudioSource speakSound;

    public bool reading;

    float startingV;
    float nameAlpha;

    Vector2 prevExtents = Vector2.zero;

    void Awake()
    {
        speakSound = textReader.GetComponent<AudioSource>();
        if(speakSound != null)
            startingV = speakSound.volume;
    }

    void LateUpdate()
    {
        // The distance is measured in multiples of orthographicSize beyond the first. With size
        // 100 and a distance of 150, (150-100)/100 = 0.5, so the volume eases toward half of
        // startingV. Anything within one size targets full volume.
        float dist = Vector2.Distance(transform.position, Camera.main.transform.position);
        dist -= Camera.main.orthographicSize;
        float distance = (dist) / Camera.main.orthographicSize;
        if (distance < 0)
            distance = 0;

        if (speakSound != null)
        {
            speakSound.volume = Mathf.Lerp(speakSound.volume, (startingV - distance * startingV), Time.deltaTime * 6);
        }

        // When the text bounds change, the backing collapses for that frame and the new extents
        // are stored. It regrows on a later frame once the bounds hold steady.
        if(prevExtents != (Vector2) textReader.GetComponent<Renderer>().bounds.extents)
        {
            prevExtents = textReader.GetComponent<Renderer>().bounds.extents;
            UpdateDarkBox(Vector2.zero, Vector2.zero);
        }
        else if(reading && textReader.text.Length > 1)
        {
            Vector2 TL = Vector2.zero;
            // Scales the backing to the text extents plus (4,2), anchored at the local origin.
            UpdateDarkBox(TL, (Vector2)textReader.GetComponent<Renderer>().bounds.extents + new Vector2(4, 2));
        }
        else
            UpdateDarkBox(Vector2.zero, Vector2.zero);

        // Updated after the box is sized, so the box checks above use the previous frame's value.
        reading = textReader.text.Length > 1;
        if (reading)
        {
            // Fades from 0 to 1 in about 1/6 s. The backing follows at 0.55 of this alpha.
            nameAlpha += Time.deltaTime * 6f;
            if (nameAlpha > 1)
                nameAlpha = 1;

        }
        else
        {
            nameAlpha -= Time.deltaTime * 6f;
            if (nameAlpha < 0)
                nameAlpha = 0;
        }

        textReader.GetComponent<TextMesh>().color = new Color(1, 1, 1, nameAlpha);
        darkBox.color = new Color(0, 0, 0, nameAlpha * 0.55f);

        // Snaps to whole units and then adds the camera's fractional offset, so the box keeps pace
        // with the camera's sub-unit movement.
        Vector3 newPos = tools.RoundVector(transform.position, transform.position.z);
        Vector3 camDiff = Camera.main.transform.position - tools.RoundVector(Camera.main.transform.position, Camera.main.transform.position.z);
        transform.position = newPos + camDiff;
    }

    public void Say(string s)
    {
        textReader.SetText(s);
    }

    public void Clear()
    {
        textReader.SetInstantText(string.Empty);
    }

    /// <summary>
    /// Updates the rectangle which surrounds the dark box to be some amount of local units.
    /// Top left corner is (TLx,-TLy) and scale is (Sx,Sy).
    /// </summary>
    public void UpdateDarkBox(Vector2 topLeft, Vector2 scale)
    {
        topLeft = tools.RoundVector(topLeft, 0);
        scale = tools.RoundVector(scale, 0);

        // For example, topLeft (0,0) and scale (20,6) give a local position of (20,-6) and a local
        // scale of (20,6).
        darkBox.transform.localPosition = tools.RoundVector(topLeft + new Vector2(scale.x, -scale.y), 0);
        darkBox.transform.localScale = scale;
    }
}
