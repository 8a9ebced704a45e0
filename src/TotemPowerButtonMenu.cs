/*
 * Labels a menu button with its own object name in lowercase and shows the matching totem power
 * sprite on its "Power" and "Power2" children, once at start and again on each Refresh call.
 */
using UnityEngine;

public class TotemPowerButtonMenu : MonoBehaviour {

    TextMesh tex;

	// Use this for initialization
	void Start () {
        Refresh();
	}

    public void Refresh() {
        Transform t = transform.Find("Text");
        if (t!=null) {
            TextMesh tex = t.GetComponent<TextMesh>();
            tex.text = gameObject.name.ToLower();
        }
        // This is the same lowercase resource path used for power prefabs, so a button's object
        // name selects both its label and its icon.
        Sprite sp = Resources.Load<Sprite>("Totem Powers/" + gameObject.name.ToLower());
        transform.Find("Power").GetComponent<SpriteRenderer>().sprite = sp;
        transform.Find("Power2").GetComponent<SpriteRenderer>().sprite = sp;
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
