/*
 * Turns clicks on TextMeshPro link regions into navigation. A left mouse press finds the link
 * under the cursor, passes its ID to the knowledge viewport and plays a page-turn sound.
 */
using UnityEngine;
using TMPro;

public class OpenHyperlink : MonoBehaviour {

    public TextMeshPro pTextMeshPro;
    public Camera pCamera;
    public KnowledgeViewport viewport;

	void Start () {
	           
	}

	void Update () {
	
        if (FInput.GetMouseButtonDown(0))
        {
            PointerClick();
        }

        // Runs every frame, click or not, so the replacement cursor shows its hover state whenever
        // it is over any link.
        int ii = TMP_TextUtilities.FindIntersectingLink(pTextMeshPro, Input.mousePosition, pCamera);
        if (ii != -1)
        {
            replacementMouse.hovering = true;
        }

    }

    public void PointerClick()
    {
        Debug.Log("Click though");
        int index = TMP_TextUtilities.FindIntersectingLink(pTextMeshPro, Input.mousePosition, pCamera);

        if (index != -1)
        {
            TMP_LinkInfo linkInfo = pTextMeshPro.textInfo.linkInfo[index];
            Debug.Log(linkInfo.GetLinkID() as string);
            Debug.Log(linkInfo.GetLinkText());

            viewport.LinkTo(linkInfo.GetLinkID() as string);
            soundPlayer.PlayFromResources("sounds/Knowledge_PageTurn", 1, 1);
        }
    }

}
