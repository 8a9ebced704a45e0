/*
 * One-shot interactable that re-registers with the avatar's interactables whenever it is enabled.
 * Activate enables toEnable, deactivates toRemove and destroys its own object, so it works once.
 */
using UnityEngine;

public class peacefulInteractable : MonoBehaviour
{
    public GameObject toEnable;
    public GameObject toRemove;
    

    public SpriteRenderer sr;
    
    private Collider2D col;

    void Start()
    {
        col = GetComponent<Collider2D>();
    }

    private void OnEnable() {
        if (peacefulAvatar.inst != null) {
            peacefulAvatar.inst.RefreshInteractables();
        }
    }

    void Update()
    {

    }

    public void Activate() {
        if (toEnable != null) {
            toEnable.SetActive(true);
        }
        if (toRemove != null) {
            toRemove.SetActive(false);
        }
        Destroy(gameObject);        
    }
}
