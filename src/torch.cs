/*
 * Accessory that, when initialized for an owner, attaches a light object from resources to the
 * owner's draw body at its local origin, so the light moves with the sprite.
 */
using UnityEngine;

[System.Serializable]
public class torch : battleAccessory
{
	public torch()
    {
        name = "Torch";
        description = "Emits light in dark places.";
        longDescription = "Emits light in dark places..";
    }

	public override void Initialize(unit owner)
	{
		GameObject global = tools.CreateFromResources("unitTorch");
		global.transform.parent = owner.GetDrawBody();
		global.transform.localPosition = Vector3.zero;
    }

	public override void Refresh()
	{
		
	}
}
