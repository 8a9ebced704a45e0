/*
 * Shell projectile that acts only on its first impact. It spawns the uhrSplode effect, picks a
 * near or far explosion sound and rumble strength by distance from the player avatar, detaches its
 * particle systems, and destroys itself.
 */
using UnityEngine;

public class uhrShell : particleBouncer
{
    bool hit = false;

    public override void Impact()
    {
        try
        {
            // hit makes any repeated Impact call return at once.
            if (hit) { return; }

            hit = true;

            Debug.Log("impact");

            GameObject g = Instantiate(Resources.Load("uhrSplode")) as GameObject;
            // The rounding step is 0.01 times the shell's y, for example 0.5 at y = 50.
            g.transform.position = tools.RoundVector(transform.position, 0.01f * transform.position.y);

            float distancePlayer = (peacefulAvatar.inst.TruePos(false) - (Vector2)transform.position).magnitude;
            // Beyond 250 units the far sound and smaller rumble values (1 or 2 instead of 3 or 4)
            // are used. camShaker is tried first, then camSnapper, and if neither exists there is
            // no rumble.
            if (distancePlayer > 250)
            {
                soundPlayer.PlayFromResources("sounds/golemSplodeFar");
                if (camShaker.inst != null)
                {
                    camShaker.inst.StartRumble(1);
                }
                else if (camSnapper.inst != null)
                {
                    camSnapper.inst.doRumble(2f);
                }
            }
            else
            {
                soundPlayer.PlayFromResources("sounds/golemSplode");
                if (camShaker.inst != null)
                {
                    camShaker.inst.StartRumble(3);
                }
                else if (camSnapper.inst != null)
                {
                    camSnapper.inst.doRumble(4f);
                }
            }

            // Particle systems are stopped and unparented, so their emitted particles outlive the
            // destroyed shell.
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
            {
                ps.Stop();
                ps.transform.parent = null;
            }
            Destroy(gameObject);
        }
        catch (System.Exception er)
        {
            // Exceptions are logged here and not passed on to the caller of Impact.
            Debug.LogError(er);
        }

    }
}
