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
		if (string.IsNullOrEmpty(_ability) || col == null || !FInput.GetMouseButtonDown(1)) {
			return;
		}
		menuButton mb = GetComponentInParent<menuButton>();
		Camera c = mb != null ? mb.Cam() : Camera.main;
		if (c != null && col.OverlapPoint(c.ScreenToWorldPoint(FInput.mousePosition))) {
			KnowledgeMenu.OpenFromInspect(_ability);
		}
	}
}
