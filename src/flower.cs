/*
 * Runs in edit mode too. Start stores the start position and applies both colours. LateUpdate, in
 * play mode only, places the flower at that position plus the shared windMover.movePos offset.
 */
using UnityEngine;

[ExecuteInEditMode]
public class flower : MonoBehaviour {
    public SpriteRenderer bud;
    private Vector2 home;
    public Color col1 = Color.white;
    public Color col2 = Color.cyan;


    void Start()
    {
        home = transform.position;
        bud.color = col2;
        GetComponent<SpriteRenderer>().color = col1;
    }
    void Update()
    {
        
    }
    void LateUpdate(){
        if (Application.isPlaying == false){ return; }
        Vector2 mover = home + windMover.movePos;
        
        transform.position = mover;
    }
}
