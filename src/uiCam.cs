/*
 * Drives the UI camera, a single instance exposed through inst and UICam, unless deprec is set, in
 * which case the object destroys itself in Awake, OnEnable and Start. Each frame Update caches the
 * mouse position in UI world space, which other scripts read through GetMousePosition. It also
 * flags whether the mouse is over a UI collider, keeps the orthographic size fitted to the screen
 * and animates the lid sprites by game state. Rumble offsets the camera from truePos, and
 * LateUpdate puts it back at its fixed home whenever no rumble offset is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class uiCam : MonoBehaviour
{
    public static uiCam inst;

    public static readonly float desired = 128;
    public static readonly bool atLeastDesired = true;
    public bool deprec = true;
    public LayerMask uiMask;
    public static bool overlapGUI = false;
    private int prevWidth;

    private Vector2 truePos;

    public SpriteRenderer lids;
    private List<LoopAround> lid_loops;
    private Vector2 lid_loop_vec;

    private Vector2 rumbleVec;
    private Coroutine rumbleRoutine;

    private static Vector3 mousePosition;

    private void Awake()
    {
        if (deprec)
        {
            Destroy(gameObject);
            return;
        }
        inst = this;

        // Unparented so the fixed world position below is not moved by any parent.
        transform.parent = null;
        transform.position = new Vector3(-.1f, -.1f, -450);

        // Size comes from fitWithScreen.GetOrth with the desired value 128 and atLeastDesired
        // true.
        GetComponent<Camera>().orthographicSize = fitWithScreen.GetOrth(uiCam.desired, uiCam.atLeastDesired);
    }

    void OnEnable()
    {
        if (deprec)
        {
            Destroy(gameObject);
            return;
        }
        inst = this;

        transform.position = new Vector3(-.1f, -.1f, -450);
        GetComponent<Camera>().farClipPlane = 5000;

        // Home point that Rumble offsets from.
        truePos = transform.position;
        GetComponent<Camera>().depth = 6;
    }

    void Start()
    {
        if (deprec)
        {
            Destroy(gameObject);
            return;
        }
        Object.Instantiate(Resources.Load("debugSpawn"));
    }

    void Update()
    {

        // While the whole UI is hidden the camera is disabled and nothing below runs, so the
        // cached mouse position and overlapGUI keep their last values.
        if (HideUIElements.HideTotalUI())
        {
            GetComponent<Camera>().enabled = false;
            return;
        }
        else
        {
            GetComponent<Camera>().enabled = true;
        }

        mousePosition = GetComponent<Camera>().ScreenToWorldPoint(FInput.mousePosition);
        if (totalUI.inst != null)
            totalUI.inst.gameObject.SetActive(!fgm.CutsceneOrMenu());
        

        if (Screen.width != prevWidth)
        {
            prevWidth = Screen.width;
        }

        // A cast of length 0.1 from the mouse point against uiMask only; colliders tagged
        // "NoOverlapGUI" do not count as covering the GUI.
        RaycastHit2D hit = Physics2D.Raycast(GetComponent<Camera>().ScreenToWorldPoint(FInput.mousePosition), Vector2.one, 0.1f, uiMask);
        if (hit && hit.collider != null && hit.collider.gameObject.tag != "NoOverlapGUI")
        {
            overlapGUI = true;
            player.PermitClick();
        }
        else
        {
            overlapGUI = false;
        }

        // Recomputes the size whenever it differs from camScript's orthZoomMid value.
        if (camScript.inst.orthZoomMid != GetComponent<Camera>().orthographicSize)
        {
            GetComponent<Camera>().orthographicSize = fitWithScreen.GetOrth(uiCam.desired, uiCam.atLeastDesired);
        }

        // set the lid stuff
        if (lids != null)
        {
            // Cached on first use; the first LoopAround child's velocity is the base speed, so
            // lids needs at least one such child.
            if (lid_loops == null)
            {
                lid_loops = new List<LoopAround>(lids.GetComponentsInChildren<LoopAround>());
                lid_loop_vec = lid_loops[0].velocity;
            }

            float alpha = 0f;
            float scale = 3f;
            Vector2 vel = lid_loop_vec * 20f;
            float t = 0.05f;
            // In state 0 the lids fade in at normal size and base speed with a fast scale blend;
            // in any other state they fade out, grow toward 3x and speed up to 20x the base.
            if (manager.GetCurrentState() == 0)
            {
                t = 10f;
                vel = lid_loop_vec;
                alpha = 1f;
                scale = 1f;
            }

            tools.MoveAlphaTo(lids, alpha, Time.deltaTime * 2f);
            lids.transform.localScale = Vector3.Lerp(lids.transform.localScale, Vector3.one * scale, Time.deltaTime * t);

            for (int n = 0; n < lid_loops.Count; n++)
            {
                lid_loops[n].velocity = Vector2.MoveTowards(lid_loops[n].velocity, vel, Time.deltaTime * 40f);
            }
        }
    }

    void LateUpdate()
    {
        // Returns the camera home every frame unless a rumble offset is active.
        if (rumbleVec == Vector2.zero)
            transform.position = new Vector3(-.1f, -.1f, -450);
    }

    void SizeUpdate()
    {

    }

    public static Camera UICam()
    {
        if (inst == null)
        {
            return null;
        }
        return inst.GetComponent<Camera>();
    }

    public void StartRumble(float maxMagnitude, float duration, float frequency)
    {
        // Stops any running rumble so only one coroutine moves the camera.
        if (rumbleRoutine != null)
            StopCoroutine(rumbleRoutine);
        rumbleVec = Vector2.zero;
        rumbleRoutine = StartCoroutine(Rumble(maxMagnitude, duration, frequency));
    }

    public void StopRumble()
    {
        if (rumbleRoutine != null)
            StopCoroutine(rumbleRoutine);
        rumbleRoutine = null;
        rumbleVec = Vector2.zero;
    }

    public IEnumerator Rumble(float maxMagnitude, float duration, float frequency)
    {
        rumbleVec = Random.insideUnitCircle * maxMagnitude;

        float timer = duration;

        // Seconds between new random offsets; e.g. frequency 20 gives a new offset every 0.05 s.
        float fTimer = 1f / frequency;

        while (timer > 0f)
        {
            timer -= Time.deltaTime;
            fTimer -= Time.deltaTime;

            if (fTimer <= 0f)
            {
                fTimer = 1f / frequency;
                rumbleVec = Random.insideUnitCircle * maxMagnitude;
            }

            // Position is truePos plus the offset, passed through tools.RoundVector, then shifted
            // by (0.1, 0.1, -500).
            transform.position = tools.RoundVector(truePos + rumbleVec, -120) + new Vector3(0.1f, 0.1f, -500);
            yield return true;
        }

        // Cleared at the end so LateUpdate restores the home position.
        rumbleVec = Vector2.zero;
    }

    public Vector3 MousePosition()
    {
        return mousePosition;
    }

    /// <summary>
    /// Returns the value cached by the last Update, the same as MousePosition.
    /// </summary>
    public static Vector3 GetMousePosition()
    {
        return mousePosition;
    }

}
