using UnityEngine;

/// <summary>
/// A unit's entry in a gameState: the slots of a QuickSerializedEntity, tagged "unit" so that
/// SerializedEntity.FromJSONObject rebuilds it as this type. spawn makes the unit again on a client
/// that lacks it (another player's unit).
/// </summary>
[System.Serializable]
public class SerializedUnit : QuickSerializedEntity
{
	public UnitToSpawn spawn;

	public SerializedUnit() : base()
	{
		this._type = "unit";
	}

	protected override MonoBehaviour _CreateMe()
	{
		return spawn != null ? spawn.Spawn() : null;
	}

	public static SerializedEntity MakeSerializedUnit(JSONObject jso)
	{
		return JsonUtility.FromJson<SerializedUnit>(jso.ToString());
	}
}
