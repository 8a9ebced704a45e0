/*
 * Passes a unit's act to an interactable object. StartAbility ends the act at once if the object
 * is missing or inactive; otherwise it calls Use with inputVector, and each ActUpdate forwards to
 * UseUpdate.
 */
using UnityEngine;
using System.Xml.Serialization;

[System.Serializable]
public class interact : ability
{
	[XmlIgnore]
	public interactable toInteractWith;
	public Vector2 inputVector;
	public interact()
	{
		name = "Interact";
		_directional = false;
		description = "Unit uses an interactable object.";
		no_start_effect = true;
		ignoreForContinue = true;
	}
	public override void Reset()
	{
		name = "Interact";
		description = "Unit uses an interactable object.";
	}

	public override void StartAbility()
	{
		if (toInteractWith == null || toInteractWith.gameObject == null || !toInteractWith.gameObject.activeInHierarchy) {
			parent.FinishActAbility (false);
			return;
		}
		toInteractWith.Use (parent, inputVector);
	}
	public override void ActUpdate()
	{
		toInteractWith.UseUpdate ();
	}
}
