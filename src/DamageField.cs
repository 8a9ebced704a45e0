/*
 * A serialisable area effect that deals damage over time to units whose hitboxes overlap its
 * collider, only during the enemy turn. Its settings and the ID of its parent unit round-trip
 * through a QuickSerializedEntity. The same Convert routine handles both reading and writing, so
 * the field order stays identical in both directions. At start it records its spawn and expiry
 * turns, and it builds a hitbox-layer contact filter shared by all instances.
 */
using UnityEngine;

public class DamageField : SerializedUpdater
{
	[HideInInspector]
	public unit parent;
    Collider2D col;
    public float damage_per_second = 1.5f;
    public int total_turns = 2;
	public bool friendly_fire = true;
    static ContactFilter2D filter;
    /// <summary>
    /// Overlap results are capped at 50 colliders per physics step.
    /// </summary>
    Collider2D[] results = new Collider2D[50];
	static bool filter_unset = true;
	static int turn_playing=-1;
	/// <summary>
	/// These static counters are shared by all fields and feed _DesiredID.
	/// </summary>
	static int num_this_turn = -1;
	
    protected override bool _ReadFromSerializedEntity(SerializedEntity se)
    {
        QuickSerializedEntity qse = (QuickSerializedEntity)se;
        Convert(qse, false);
        return true;
    }

    protected override SerializedEntity _ToSerializedEntity()
    {
        QuickSerializedEntity qse = new QuickSerializedEntity();
        qse.resource_path = resource_path;
        qse.position = transform.position;
        Convert(qse, true);
        return qse;
    }

    void Convert(QuickSerializedEntity qse, bool write)
    {
        total_turns = qse.Int(0, write, total_turns);
        damage_per_second = qse.Float(0, write, damage_per_second);
        friendly_fire = qse.Bool(0, write, friendly_fire);
        if(write)
        {
            string str = string.Empty;
            if(parent != null)
            {
                // The parent is stored as its game-state ID. An empty string stands for no parent,
                // and on read it is restored as null.
                str = gameStateIndex.GetID(parent.gameObject);
            }
            qse.String(0, true, str);
        }
        else
        {
            string str = qse.String(0, false, string.Empty);
            if(!str.Equals(string.Empty))
            {
                parent = (unit)gameStateIndex.GetBehaviour(str);
            }
            else
            {
                parent = null;
            }
        }
    }

    protected override void _Start()
    {
        // Expiry is the current turn plus total_turns: spawning on turn 5 with 2 turns gives 7.
        expr_turn = manager.TurnNumber() + total_turns;
        spw_turn = manager.TurnNumber();
        if (manager.GetCurrentState() == GS.ENEMY_TURN)
        {
            mob.mobActing = true;
        }
        if(filter_unset)
        {
            filter_unset = false;
            filter = new ContactFilter2D();
            // Triggers are included because the filter targets the "hitbox" layer. It is built
            // once and shared by every instance.
            filter.useTriggers = true;
            filter.SetLayerMask(LayerMask.GetMask("hitbox"));
            filter.useLayerMask = true;
            Debug.Log(filter.layerMask);
        }
        col = GetComponent<Collider2D>();
        if(col == null)
        {
			// Falls back to a collider on a child when this object has none.
			col = GetComponentInChildren<Collider2D>();
        }
    }

    protected override void _DoFixedUpdate()
    {
        if (manager.GetCurrentState() != GS.ENEMY_TURN)
            return;
        int result = Physics2D.OverlapCollider(col, filter, results);
        Debug.Log(col.gameObject.name);
        for (int i = 0; i < result; i++)
        {
            Collider2D res = results[i];
            if (res == null)
                continue;
            unit u = ability.HitboxToUnit(res);
            if (u == null)
                continue;
            // With friendly fire off, only units the parent can attack take damage. With no
            // parent, every overlapped unit does.
            if (!friendly_fire && parent != null && !parent.CanAttack(u))
                continue;
            // Converts the per-second rate into a per-step amount: 1.5 × 100 = 150 × unit.fdt().
            if (u.ApplyDoT(this, damage_per_second * 100f * unit.fdt(), parent))
            {
                mob.mobActing = true;
            }
        }
    }

    protected override string _DesiredID()
    {
        int turn_now = manager.TurnNumber();
        if (turn_now != turn_playing)
        {
            turn_playing = turn_now;
            num_this_turn = 0;
        }
		// Turn 5 with counter 0 gives "dfield_05_00". Once a value passes two digits, "00" no
		// longer pads it.
		return "dfield_"+turn_playing.ToString("00")+"_"+num_this_turn.ToString("00");
    }
}
