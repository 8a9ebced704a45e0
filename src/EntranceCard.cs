/*
 * Shows a single title card that fades in, holds and fades out, hiding the main UI while it is up.
 * GetEntranceCard keeps one shared instance, creating it from Resources when needed. CalmDisplay
 * runs the fade and sets the running flag that IsActiveAndRunning reports. ImpactDisplay adds
 * sounds, camera shake and particles before running CalmDisplay.
 */
using UnityEngine;
using System.Collections;

public class EntranceCard : MonoBehaviour {
    public SpriteRenderer card;
    public TextMesh text;

    public TextMesh outline;

    public Camera cam;

    public ParticleSystem hitParticles;
    public ParticleSystem dangerParticles;
    static EntranceCard currentEntranceCard;

    Vector3 textHome;


    public static EntranceCard GetEntranceCard() {
        // Unity's null check also catches a destroyed instance, so a new card is created from the
        // "Entrance Card" resource; otherwise the cached one is reactivated.
        if (currentEntranceCard == null || currentEntranceCard.gameObject == null) {

            currentEntranceCard = tools.CreateFromResources("Entrance Card").GetComponent<EntranceCard>();
            return currentEntranceCard;
        } else {
            currentEntranceCard.gameObject.SetActive(true);
            return currentEntranceCard;

        }

    }

    void Awake() {
        textHome = text.transform.localPosition;
        Reset();

    }

    /// <summary>
    /// Leaves the card hidden: card and text fully transparent, and the card flattened to zero
    /// height.
    /// </summary>
    public void Reset() {
        tools.SetAlpha(card, 0);
        tools.SetAlpha(text, 0);
        card.transform.localScale = new Vector3(1, 0, 1);

    }

    bool running = false;

    void OnDisable() {
        // Disabling an object stops its coroutines, so the flag is cleared here; otherwise it
        // could stay true with no display running.
        running = false;


    }

    void OnEnable() {
        running = false;

    }

    public IEnumerator CalmDisplay(string tex, float speed = 1f) {
        running = true;
        if (totalUI.inst != null) {
            totalUI.inst.Hide();
        }
        tools.SetAlpha(text, 0);
        tools.SetAlpha(card, 0);

        tools.SetAlpha(outline, 0);
        text.transform.localScale = Vector3.one;
        card.transform.localScale = Vector3.one;

        yield return 1;
        text.text = tex;
        // The loop ends on the card's alpha alone; text and outline fade on the same frames at a
        // slightly faster rate.
        while (card.color.a < 1) {                

            yield return 1;
            tools.MoveAlphaTo(card, 1f, Time.deltaTime * speed * 5);
            tools.MoveAlphaTo(text, 1, Time.deltaTime * speed * 6);
            tools.MoveAlphaTo(outline, 1, Time.deltaTime * speed * 6);
        }

        float tt = 0f;
        // The hold lasts 1.5 seconds divided by speed, e.g. 0.375 seconds at speed 4.
        while (tt < 1.5f) {
            yield return 1;
            tt += Time.deltaTime*speed;
        }
        while (card.color.a >0) {
            yield return 1;
            tools.MoveAlphaTo(card, 0f, Time.deltaTime * speed * 3);
            tools.MoveAlphaTo(text, 0, Time.deltaTime * speed * 3);
            tools.MoveAlphaTo(outline, 0, Time.deltaTime * speed * 3);

        }


        if (totalUI.inst != null) {
            totalUI.inst.Show();
        }
        yield return 1;

        // Cleared only after the UI is shown again, so callers polling IsActiveAndRunning wait
        // through the whole sequence.
        running = false;
    }

    public static bool IsActiveAndRunning() {
        if (currentEntranceCard == null || !currentEntranceCard.isActiveAndEnabled) {
            return false;
        }
        return (currentEntranceCard.running == true);

    }

    public IEnumerator ImpactDisplay(string tex, float speed = 1f, bool hitEffect = true, bool sound = true) {
        
        if (sound) {
            soundPlayer.PlayFromResources("sounds/equipWeapon");
            soundPlayer.PlayFromResources("sounds/lowhit");
            soundPlayer.PlayFromResources("sounds/totemUnlock");
        }
        cam.GetComponent<camShaker>().StartRumble(2, 0.3f, 20);

        if (hitEffect) {
            hitParticles.Play();
        }
        // Runs the shared fade with speed 4, so the hold after the fade-in lasts 0.375 seconds.
        yield return StartCoroutine(CalmDisplay(tex, 4));
        text.text = tex;
        yield return 1;
    }
}
