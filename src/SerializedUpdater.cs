/*
 * Base component for turn-based units: at Start it registers itself with gameStateIndex, records
 * the spawn turn and then runs the subclass start hook. Each public Do* entry point checks
 * isActiveAndEnabled and then calls a protected virtual hook that subclasses override. Reading
 * from and writing to SerializedEntity first tries the subclass hook and, if the hook declines,
 * falls back to the generic fields. DoFixedUpdate also switches the object on or off from the
 * window between its spawn and expiry turns.
 */
using UnityEngine;

public class SerializedUpdater : MonoBehaviour, SerializedBehaviour
{
    #region Generic unit values
    [HideInInspector]
	public int _cid;
	[HideInInspector]
	public int _team;
    [HideInInspector]
    public string resource_path = string.Empty;
    [HideInInspector]
    public int spw_turn = -1;
    [HideInInspector]
    public int expr_turn = -1;
    #endregion

    public int cid()
    {
        return _cid;
    }

	void Start(){
		string dId = _DesiredID();
		// Add returns the ID actually used, which may differ from the requested one; here it is
		// only logged.
		string id = gameStateIndex.Add(this,this.gameObject,dId);
        spw_turn = manager.TurnNumber();
        Debug.Log("Added this ID " + id);
        _Start();
	}

	protected virtual string _DesiredID()
	{
		return string.Empty;
	}

	protected virtual void _Start(){}

	public void DoFixedUpdate()
	{
        if (expr_turn >= 0)
        {
            int eff_expr = expr_turn;
            // During the action state the last visible turn moves one earlier. Example: with spawn
            // turn 2 and expiry turn 5, on turn 5 in the action state eff_expr is 4, so 5 > 4
            // hides the object; in any other state it stays visible on turn 5.
            if (manager.GetCurrentState() == manager.state.action)
                eff_expr--;

            this.gameObject.SetActive(manager.TurnNumber() >= spw_turn && !(manager.TurnNumber() > eff_expr));
        }

        // Checked after the toggle above, so an object hidden in this step skips its hook.
        if (!isActiveAndEnabled) return;

        _DoFixedUpdate();
    }

    public void DoLateFixedUpdate()
    {
        if (!isActiveAndEnabled) return;
        _DoLateFixedUpdate();
    }

    protected virtual void _DoFixedUpdate()
	{}

    protected virtual void _DoLateFixedUpdate()
    { }

    public bool ReadFromSerializedEntity(SerializedEntity se)
    {
        bool successfullyRead = _ReadFromSerializedEntity(se);

        // A subclass returns true when it has read everything itself; otherwise the generic fields
        // are copied. _team is not read here, and the method reports success in both cases.
        if (!successfullyRead)
        {
            this.transform.position = se.position;
            _cid = se.cid;
            resource_path = se.resource_path;
            spw_turn = se.spw_turn;
            expr_turn = se.expr_turn;
        }

        return true;
    }

    protected virtual bool _ReadFromSerializedEntity(SerializedEntity se)
    {
        return false;
    }

    public SerializedEntity ToSerializedEntity()
    {
        SerializedEntity se = _ToSerializedEntity();

        // Null from the subclass hook means no custom form, so the generic fields are packed
        // instead; the cast to Vector2 drops z.
        if (se == null)
        {
            se = new SerializedEntity();
            se.cid = cid();
            se.resource_path = resource_path;
            se.position = (Vector2)this.transform.position;
            se.spw_turn = spw_turn;
            se.expr_turn = expr_turn;
        }

        return se;
    }

    protected virtual SerializedEntity _ToSerializedEntity()
    {
        return null;
    }

    public void DoPlanningPhase()
	{
        if (!this.isActiveAndEnabled) return;

        _DoPlanningPhase();
	}

	protected virtual void _DoPlanningPhase()
	{}

	public void DoActionPhase()
	{
        if (!this.isActiveAndEnabled) return;

        _DoActionPhase();
	}

	protected virtual void _DoActionPhase()
	{}
}
