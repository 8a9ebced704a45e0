using UnityEngine;

public class fadedUnitSprite : MonoBehaviour
{
    public SpriteRenderer parent;
    private SpriteRenderer sr;

    void Awake()
    {
        sr = GetComponent<SpriteRenderer>();
    }
    void Start()
    {
        // Starts at the same 0.2 alpha that Update uses as its threshold.
        sr.color = new Color(parent.color.r, parent.color.g, parent.color.b, 0.2f);
    }
    // Update is called once per frame
    void Update()
    {
        if(parent != null)
        {
            if (sr.sprite != parent.sprite)//if the shown sprite is the same as the parents it won't allocate memory for unecessary setting
            {
                sr.sprite = parent.sprite;
            }
            sr.enabled = parent.enabled;
            //switches off the ghost sprite if the alpha of the underlying sprite changes
            if (parent.color.a > 0.2f)//means the parent is not transparnt
            {
                if(!(parent.color.r == sr.color.r && parent.color.g == sr.color.g && parent.color.b == sr.color.b))//if the color of the parent is different from the ghost it won't allocate memory for unecessary setting
                {
                    sr.color = new Color(parent.color.r, parent.color.g, parent.color.b, 0.2f);
                }  
            }
            else//if the parent is transparent the ghost transparency matches it
            {
                // At or below 0.2 the parent's own alpha is copied, e.g. 0.1 gives a 0.1 ghost, so
                // the ghost is never more opaque than the parent.
                sr.color = new Color(parent.color.r, parent.color.g, parent.color.b, parent.color.a);
            }
        }

    }
}
