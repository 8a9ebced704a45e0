/*
 * Lays out a scrolling list of menu buttons cloned from a template and places each one by its
 * index in groups. Only a window of buttons starting at starting_index is shown. Awake takes the
 * layout origin from the template or from override_home, and Start builds the list through
 * Refresh. Update moves the count toward a requested target, applies arrow clicks and mouse-wheel
 * scrolling, clamps the start index and toggles the arrows. It calls Refresh again whenever the
 * count or the start index changed. The Current* queries return the allButtons index of the first
 * button in a given state, or -1.
 */
using System.Collections.Generic;
using UnityEngine;

public class ButtonSet : MonoBehaviour {
    public int numButtons;
    /// <summary>
    /// Page size for CurrentPage and NumPages, and the number of buttons shown from starting_index.
    /// </summary>
    public int max_visible = 10000000;
    public Vector3 item_offset;
    public int numPerGroup;
    public Vector3 group_offset;
    public Vector3[] displaceCycle;
    public menuButton initialButton;
    /// <summary>
    /// Index of the first shown button; Update clamps it to the range 0 to numButtons-1.
    /// </summary>
    private int starting_index;
    public menuButton next_arrow;
    public menuButton prev_arrow;
    public Vector3 override_home;
    public int delta_per_arrow_click = 1;
    public bool can_scroll_with_mouse_wheel = true;
    List<menuButton> allButtons;
    private Vector3 home;
    /// <summary>
    /// numButtons as of the last Refresh; when it differs in Update, Refresh runs again.
    /// </summary>
    private int prevNumber = -1;
    /// <summary>
    /// Target count for an animated change; -1 means no animation is running.
    /// </summary>
    int desired_num_buttons = -1;
    float speed_to_move_to_desired = 10f;
    /// <summary>
    /// Fractional count that moves toward desired_num_buttons and is rounded into numButtons.
    /// </summary>
    float num_buttons_float = -1f;

    bool can_next = false;
    bool can_prev = false;

    /// <summary>
    /// One-based page number; for example, starting_index 25 with max_visible 10 gives 25/10 + 1 =
    /// 3.
    /// </summary>
    public int CurrentPage()
    {
        return (starting_index / max_visible) + 1;
    }

    public int NumPages()
    {
        // Uses the same page size as CurrentPage; an empty list still counts as one page.
        return ((numButtons - 1) / max_visible) + 1;
    }

    /// <summary>
    /// Places a button relative to the visible window. With numPerGroup 3 and starting_index 0, i =
    /// 7 gives home + 1·item_offset + 2·group_offset.
    /// </summary>
    public Vector3 GetPositionFromIndex(int i)
    {
        i -= starting_index;
        Vector3 newPos = home + (float)(i % numPerGroup) * item_offset + (float)(i / numPerGroup) * group_offset;
        // The displaceCycle entry is chosen from the absolute offset so that buttons before the
        // window still get a non-negative array index.
        i = Mathf.Abs(i);
        if (displaceCycle != null && displaceCycle.Length > 0)
        {
            newPos += displaceCycle[(i % numPerGroup) % displaceCycle.Length];
        }
        return newPos;
    }

    Collider2D col;
    public List<menuButton> AllButtons()
    {
        return allButtons;
    }
    void Awake()
    {
        col = GetComponent<Collider2D>();

        // A negative value means unlimited; a huge value keeps every button inside the window.
        if (max_visible < 0)
        {
            max_visible = 100000000;
        }

        if (initialButton != null)
        {
            // The template's local position becomes the layout origin before the template is moved
            // under this set.
            home = initialButton.transform.localPosition;
            initialButton.transform.parent = transform;
        }
        // An override farther than 0.1 from the origin replaces the template-derived home.
        if (override_home.magnitude > 0.1f)
        {
            home = override_home;
        }
    }
    void Start()
    {
        Refresh();
    }

    private void Update()
    {
        // Once the rounded animated count reaches the target, the animation stops.
        if (desired_num_buttons >= 0)
        {
            num_buttons_float = tools.FloatMoveTo(num_buttons_float, desired_num_buttons, Time.deltaTime * speed_to_move_to_desired);

            numButtons = Mathf.RoundToInt(num_buttons_float);
            if (numButtons == desired_num_buttons)
                desired_num_buttons = -1;
        }

        int oldStartingIndex = starting_index;
        // At most one arrow click applies per frame, and prev takes precedence.
        if (prev_arrow != null && prev_arrow.ClickOff())
        {
            starting_index -= delta_per_arrow_click;
        }
        else if (next_arrow != null && next_arrow.ClickOff())
        {
            starting_index += delta_per_arrow_click;
        }

        // The wheel scrolls only past a ±0.3 dead zone and only while the pointer is over a button
        // or over this set's collider. can_next and can_prev still hold the previous frame's
        // values here.
        float scroll = Input.GetAxis("Scroll");
        if (scroll > 0.3f || scroll < -0.3f)
        {
            if (can_scroll_with_mouse_wheel)
            {

                if (CurrentHighlight() >= 0 || GeneralMouseOver())
                {
                    if (scroll > 0.3f && can_next)
                    {
                        starting_index += delta_per_arrow_click;
                    }
                    else if (scroll < -0.3f && can_prev)
                    {
                        starting_index -= delta_per_arrow_click;
                    }
                }
            }
        }

        // An empty list pins the start index to 0.
        if (numButtons == 0)
            starting_index = 0;
        else
            starting_index = Mathf.Clamp(starting_index, 0, numButtons - 1);

        can_prev = starting_index > 0;
        // Next stays available while a full step still fits; with 12 buttons and a step of 5,
        // start 6 can go next but start 7 cannot.
        can_next = starting_index < numButtons - delta_per_arrow_click;

        if (prev_arrow != null)
            prev_arrow.SetActive(can_prev);

        if (next_arrow != null)
            next_arrow.SetActive(can_next);

        if (numButtons != prevNumber || oldStartingIndex != starting_index)
            Refresh();
    }

    public int CurrentClickOn()
    {
        for (int n = 0; n < allButtons.Count; n++)
        {
            if (allButtons[n].ClickOn())
                return n;
        }
        return -1;
    }

    public int CurrentClick()
    {
        for (int n = 0; n < allButtons.Count; n++)
        {
            if (allButtons[n].Click())
                return n;
        }
        return -1;
    }

    public int CurrentClickOff()
    {
        for (int n = 0; n < allButtons.Count; n++)
        {
            if (allButtons[n].ClickOff())
                return n;
        }
        return -1;
    }

    public int CurrentHighlight()
    {
        for (int n = 0; n < allButtons.Count; n++)
        {
            if (allButtons[n].MouseOver())
                return n;
        }
        return -1;
    }

    /// <summary>
    /// Rebuilds visibility and placement. It clones the template until the list covers numButtons,
    /// then shows only buttons below numButtons that fall inside the window. Each button is moved
    /// to its slot.
    /// </summary>
    public void Refresh()
    {
        prevNumber = numButtons;
        // The first call creates the list and hides the template, which stays as the clone source.
        if (allButtons == null || allButtons.Count == 0)
        {
            allButtons = new List<menuButton>();
            initialButton.gameObject.SetActive(false);
        }

        // Looping over the larger of the count and the list size hides surplus buttons when the
        // count shrinks; they are not destroyed.
        int maxNum = numButtons;
        if (allButtons.Count > maxNum)
            maxNum = allButtons.Count;

        for (int n = 0; n < maxNum; n++)
        {
            if (n < starting_index)
                allButtons[n].SetActive(false);

            if (n >= allButtons.Count)
                AddButton();

            allButtons[n].transform.parent = transform;

            int vis_index = n - starting_index;
            if (n < numButtons && vis_index < max_visible && vis_index >= 0)
                allButtons[n].SetActive(true);
            else
                allButtons[n].SetActive(false);

            Vector3 newPos = GetPositionFromIndex(n);
            // The transform is snapped only when the slot changed; SetHome records the slot either
            // way.
            if (allButtons[n].GetHome() != newPos)
                allButtons[n].transform.localPosition = newPos;
            allButtons[n].SetHome(newPos);
        }
    }

    /// <summary>
    /// Instantiate copies the hidden template's inactive state, so the clone is activated
    /// explicitly; Refresh then reparents it to this set.
    /// </summary>
    void AddButton()
    {
        menuButton m = Instantiate(initialButton).GetComponent<menuButton>();
        allButtons.Add(m);
        m.transform.localPosition = initialButton.transform.localPosition;
        m.gameObject.SetActive(true);
        m.transform.parent = initialButton.transform.parent;
    }

    /// <summary>
    /// The float is seeded from numButtons only when no animation is running, so retargeting
    /// mid-animation continues from the current fractional value.
    /// </summary>
    public void SetDesiredNumButtons(int num, float speed = 10f)
    {
        if(desired_num_buttons < 0)
        {
            num_buttons_float = numButtons;
        }
        desired_num_buttons = num;
        speed_to_move_to_desired = speed;
    }

    /// <summary>
    /// Clears click and state flags on every button so nothing from before disabling lingers on
    /// re-enable.
    /// </summary>
    private void OnDisable()
    {
        if (allButtons == null)
            return;
        for (int n = 0; n < allButtons.Count; n++)
        {
            allButtons[n].ResetClicks();
            allButtons[n].ResetState();
        }
    }

    /// <summary>
    /// Converts the mouse position through the template button's camera and tests it against this
    /// set's own collider; without a collider the result is false.
    /// </summary>
    bool GeneralMouseOver()
    {
        if (col == null)
            return false;
        return col.OverlapPoint(initialButton.Cam().ScreenToWorldPoint(FInput.mousePosition));
    }
}
