using UnityEngine;

/// <summary>
/// A unit's entry in a gameState: the slots of a QuickSerializedEntity, tagged "unit" so that
/// SerializedEntity.FromJSONObject rebuilds it as this type.
/// </summary>
[System.Serializable]
public class SerializedUnit : QuickSerializedEntity
{
	public SerializedUnit() : base()
	{
		this._type = "unit";
	}

	public static SerializedEntity MakeSerializedUnit(JSONObject jso)
	{
		return JsonUtility.FromJson<SerializedUnit>(jso.ToString());
	}
}
