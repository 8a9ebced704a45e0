/*
 * Shows the wait and undo buttons only when the current unit card holds a unit that the player
 * commands and that allows the action, and forwards presses to that unit. Both buttons start
 * hidden and are recomputed every frame.
 */
using UnityEngine;

public class UnitCardWaitAndUndo : MonoBehaviour {
	public menuButton waitBtn, undoBtn;

	void Update () {
		bool _wait = false;
		bool _undo = false;

		if(UnitCard.CURRENT != null && UnitCard.CURRENT is unit)
		{
			unit u = (unit)UnitCard.CURRENT;
			if(u.PlayerIsCommander(false))
			{
				if(u.CanUndoClick())
				{
					_undo = true;
					if(undoBtn.ClickOn())
						u.UndoClick();
				}
				if(u.CanWaitClick())
				{
					_wait = true;
					if(waitBtn.ClickOn())
						u.WaitClick();
				}
			}
		}

		waitBtn.SetActive(_wait);
		undoBtn.SetActive(_undo);
	}
}
