/*
 * Draws an airship from a logical position and height, in the editor too. It bobs the deck and
 * balloon through one offset table, casts the shadow away from the sun, and fades the audio with
 * camera distance. It copies position and height from any airshipMover on the same object. During
 * play it snaps the transform to the rounded position.
 */
using UnityEngine;

[ExecuteInEditMode]
public class airshipDrawer : MonoBehaviour
{
    public GameObject deck;
    public GameObject balloon;
    public GameObject shadow;
    public GameObject deckHeightRef;

    public Vector2 truePos;
    public Vector2 sunLocation = Vector2.zero;
    public float heightToDist = 1;

    int deckAnimIndex;
    int balloonAnimIndex;
    public int[] heightAnim;

    public float height = 80;
    float timer;
    float timeBetweenFrame = .1f;

    AudioSource aud;

    void Start()
    {
        aud = GetComponent<AudioSource>();
        truePos = transform.position;
        deckAnimIndex = 0;
        // Starting two frames apart makes the balloon trail the deck through the same bob table.
        balloonAnimIndex = 2;
    }

    // Update is called once per frame
    void Update()
    {
        float dist = Vector2.Distance(truePos, Camera.main.transform.position);
        float anim = Camera.main.orthographicSize;
        timer -= Time.deltaTime;
        if (timer < 0)
        {
            timer += timeBetweenFrame;
            deckAnimIndex++;
            balloonAnimIndex++;
            if (deckAnimIndex >= heightAnim.Length)
                deckAnimIndex = 0;
            if (balloonAnimIndex >= heightAnim.Length)
                balloonAnimIndex = 0;
        }
        // Inside the camera's orthographic size the volume is a flat 0.1, and beyond it the volume
        // falls off slowly: 80 units past gives 0.1 / 81^0.2, about 0.042.
        if (dist < anim)
            aud.volume = .1f;
        else
            aud.volume = .1f / Mathf.Pow(dist - anim + 1, .2f);
        deck.transform.localPosition = new Vector3(0, height + heightAnim[deckAnimIndex], -100);
        balloon.transform.localPosition = new Vector3(0, height + heightAnim[balloonAnimIndex], -100.1f);

        float dif = height;
        // With sunLocation (0.5, 0), heightToDist 1 and height 80, the shadow sits at (-40, -90).
        Vector2 shaderMove = -sunLocation * heightToDist * dif + new Vector2(0f, -1f * 90);
		shadow.transform.localPosition = tools.RoundVector(shaderMove,-transform.localPosition.z + 50);
        if (GetComponent<airshipMover>() != null)
        {
            truePos = GetComponent<airshipMover>().truePos;
            height = GetComponent<airshipMover>().height;
        }
    }

    void LateUpdate()
    {
        if (Application.isPlaying)
            transform.position = tools.RoundVector(truePos,truePos.y * .01f);
    }
}
