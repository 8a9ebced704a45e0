/*
 * Toggles the knowledge menu whenever the menuButton on the same object reports ClickOff.
 */
using UnityEngine;

public class UI_KnowledgeButton : MonoBehaviour
{
    menuButton mb;

    private void Start()
    {
    }

    private void Awake()
    {
        mb = GetComponent<menuButton>();
        
    }

    private void Update()
    {
        if(mb.ClickOff())
        {
            KnowledgeMenu.inst.Toggle();
        }
    }
}
