/*
 * Interactable door, re-registered with the avatar's interactables whenever it is enabled.
 * Activate plays a sound and stops the avatar. A target scene ends Activate in a level load.
 * Otherwise it enables toEnable, and if toPosition is set it teleports the avatar, applies the
 * chosen facing and moves the camera so it keeps the same offset from the avatar. toDisable is
 * turned off at the end.
 */
using UnityEngine;

public class peacefulDoor : MonoBehaviour
{
    private void OnEnable() {
        // Only when an avatar instance already exists.
        if (peacefulAvatar.inst != null) {
            peacefulAvatar.inst.RefreshInteractables();
        }
    }

    public enum makeTurn {none, leftDown, rightDown, leftUp, rightUp};

    public Transform toPosition;
    public GameObject toEnable;
    public GameObject toDisable;

    public SpriteRenderer sr;
    
    public string toScene = "";

    public string overrideButtonText = "";
    
    private Collider2D col;

    public Vector3 displace;

    public makeTurn turn;

    void Start()
    {
        col = GetComponent<Collider2D>();   
    }

    void Update()
    {

    }

    public void Activate() {
        soundPlayer.PlayFromResources("opendoor");
        peacefulAvatar.inst.Stop();
        if (toScene.Length > 0) {
            loadingScreen.LoadLevel(-1, toScene, 0);
            return;
        }

        if (toEnable != null) {
            toEnable.SetActive(true);
        }
        // Without a destination the door only switches objects on and off.
        if (toPosition == null) {
            if (toDisable != null) {
                toDisable.SetActive(false);
            }
            return;
        }
        // The offset is taken before the avatar moves. With the camera at (10,5) and the avatar at
        // (8,5) it is (2,0), so a door to (100,40) puts the camera at (102,40).
        Vector2 difference = camSnapper.inst.truePos - peacefulAvatar.inst.TruePos();
        peacefulAvatar.inst.SetTruePos(toPosition.position);

        peacefulAvatar.inst.transform.position = toPosition.position;
        peaceDrawer pd = peacefulAvatar.inst.GetComponent<peaceDrawer>();
        // makeTurn.none leaves the facing unchanged.
        switch (turn) {
            case makeTurn.leftDown:
                pd.facingLeft = true;
                pd.facingUp = false;
                break;
            case makeTurn.leftUp:
                pd.facingLeft = true;
                pd.facingUp = true;
                break;
            case makeTurn.rightDown:
                pd.facingLeft = false;
                pd.facingUp = false;
                break;
            case makeTurn.rightUp:
                pd.facingLeft = false;
                pd.facingUp = true;
                break;
        }
        // The camera's truePos and its transform are set together so both agree at once.
        camSnapper.inst.truePos = toPosition.position + (Vector3) difference;
        camSnapper.inst.transform.position = (Vector2) toPosition.position + difference;
        if (toDisable != null) {
            toDisable.SetActive(false);
        }
    }
}
