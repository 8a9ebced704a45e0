/*
 * Plays a half-second aiming flash when enabled and then destroys its object. Two sprites keep
 * length startingLength while their width shrinks from 2 toward 0 and alpha falls from 1 to 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class felinaAim : MonoBehaviour
{
    public SpriteRenderer sr1;
    public SpriteRenderer sr2;

    public float startingLength = 1000;

    public bool playSound = true;

    private void OnEnable()
    {
        StartCoroutine(Effect());
    }

    IEnumerator Effect()
    {
        if(playSound)
            soundPlayer.PlayFromResources("sounds/felinaAim", 1f, 1f);
        float t = 0;
        // t rises at two per second; at t = 0.5 the width is 1 and alpha 0.5, and on the last
        // pass, past 1, width and alpha fall slightly below zero.
        while (t <= 1)
        {
            t += Time.deltaTime * 2;
            float l = startingLength;
            Color c = new Color(1, 1, 1, 1 - (t));

            float w = (2f - 2f * t);

            sr1.transform.localScale = new Vector3(l, w, 1);
            sr2.transform.localScale = new Vector3(l, w, 1);

            sr1.color = c;
            sr2.color = c;
            yield return 1;
        }

        Destroy(gameObject);
    }
}
