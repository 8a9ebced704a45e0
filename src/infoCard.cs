using UnityEngine;

/// <summary>
/// The card of the unit UnitCard shows; its ability and item buttons read u, and report what the
/// mouse is over to smo. It shows the ability buttons of the unit's powers only (a unit with no job
/// has none).
/// </summary>
public class infoCard : MonoBehaviour
{
	public unit u;
	/// <summary>True while the card shows a unit.</summary>
	public bool display;
	public statMouseOver smo;

	void Update()
	{
		u = UnitCard.CURRENT as unit;
		display = u != null;
		foreach (abilityButton b in GetComponentsInChildren<abilityButton>(true))
			b.gameObject.SetActive(u == null || b.powerIndex < u.powers.Length);
	}
}
