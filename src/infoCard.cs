using UnityEngine;

/// <summary>
/// The card of the unit UnitCard shows; its ability and item buttons read u, and report what the
/// mouse is over to smo.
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
	}
}
