using UnityEngine;

/// <summary>
/// An ability icon that opens the knowledge menu on that ability (the ability's class name) when
/// it is right-clicked. It is seen through the camera of the button it sits on.
/// </summary>
public class LinkToKnowledge_Ability : MonoBehaviour {
	public string _ability = string.Empty;

	Collider2D col;

	void Awake() {
		col = GetComponent<Collider2D>();
	}

	void Update() {
		if (_ability.Length == 0 || !FInput.GetMouseButtonDown(1)) {
			return;
		}
		Camera c = GetComponentInParent<menuButton>().Cam();
		if (col.OverlapPoint(c.ScreenToWorldPoint(FInput.mousePosition))) {
			KnowledgeMenu.OpenFromInspect(_ability);
		}
	}
}
