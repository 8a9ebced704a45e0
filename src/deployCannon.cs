/*
 * Toggles whether the owning unit has its cannon deployed, swapping to the deployed body sprite
 * when deploying. A reticle sprite is shown while the player aims. StartAbility ends the act at
 * once, so the ability has no per-frame work.
 */
using UnityEngine;

[System.Serializable]
public class deployCannon : ability 
{
    SpriteRenderer sr;

    public GameObject cannonball;

    public deployCannon () : base () {
        code = 20;
        totalCooldown = 0;
        name = "Deploy Cannon";
        description = "Unit deploys a\npersonal cannon.";
    }

	public override void Reset()
	{
        // The reticle renderer is created once and reused. Each Reset reattaches it to the drawn
        // body when there is one, otherwise to the unit itself, and hides it.
        if (sr == null)
        {
            sr = GameObject.Instantiate(abilityPrefabs.inst.spinReticle).GetComponent<SpriteRenderer>();
            sr.transform.position = parent.transform.position + new Vector3(0, 8, 0);
        }

        if (parent.drawer.drawBody != null)
        {
            sr.transform.parent = parent.drawer.drawBody;
        }
        else
        {
            sr.transform.parent = parent.transform;
        }
        sr.GetComponent<Renderer>().enabled = false;

		code = 20;
        totalCooldown = 0;
        name = "Deploy Cannon";
        canUseAuto = false;
        unstealths = false;
        description = "Unit deploys a\npersonal cannon.";
	}

    protected override void _CancelAim()
    {
        sr.GetComponent<Renderer>().enabled = false;
    }

    public override void AimUpdate()
    {
        sr.GetComponent<Renderer>().enabled = true;
        if (unit.mouseClick && uiCam.overlapGUI == false)
        {
            FinishAiming();

            sr.GetComponent<Renderer>().enabled = false;
        }
    }

    public override void StartAbility()
    {
        // Each use flips the state; only the switch to deployed changes the sprite here.
        parent.cannoneerDeployed = !parent.cannoneerDeployed;

        if (parent.cannoneerDeployed == true)
        {
            parent.drawer.body.GetComponent<mobDrawer>().SetSprite(tools.GetSprite("mobs/cannoneer_deployed", 4));
        }
        
        camScript.inst.Rumble(3, .1f, 30);
        parent.FinishActAbility();
    }

    public override void EndAct()
    {
    }
}
