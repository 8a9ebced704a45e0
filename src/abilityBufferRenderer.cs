/*
 * Draws a bar on an ability or item button, 8 units tall when full, showing the remaining ability
 * buffer of the highlighted, else selected, else enemy-selected unit. The bar collapses when that
 * unit is not on the player's team or the button's slot is empty.
 */
using UnityEngine;

public class abilityBufferRenderer : MonoBehaviour {

	SpriteRenderer sr;

	abilityButton ab;
	itemButton ib;

	void Awake()
	{
		Transform p = transform.parent;
		ab = p.GetComponent<abilityButton>();
		ib = p.GetComponent<itemButton>();
	}
	void SetScale(float fraction)
	{
		fraction *= 8f;
		transform.localScale = new Vector3(8f, fraction, 1f);
	}

	void Update () {
		unit u = player.inst.highlighting;
		if (u == null) u = player.inst.selected;
		if (u == null) u = player.inst.enemySelected;

		if (u == null || u.team != player.Team() || (ab == null && ib == null)) SetScale(0);
		else
		{
			if (ab != null)
			{
				if (u.powers.Length <= ab.powerIndex || u.powers[ab.powerIndex] == null) 
				{ 
					SetScale(0); 
					return; 
				}
			}

			if (ib != null && ib.be == null) { SetScale(0); return; }
		
			if (u.abilityBufferTimer > 0){
				// For example, 0.5 seconds left of 2 gives a fraction of 0.25, which is a height
				// of 2.
				SetScale(u.abilityBufferTimer / u.totalBufferTimer);
			}
			else{
				SetScale(0);
			}
		}
	}
}
