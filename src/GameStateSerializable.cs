using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// Serializable snapshot of one indexed behaviour. _type selects the subclass when reading JSON.
/// </summary>
[System.Serializable]
[XmlInclude(typeof(QuickSerializedEntity))]
public class SerializedEntity
{
	public string S_ID = string.Empty;
	public string resource_path = string.Empty;
	public int cid = -1;

	public Vector2 position;

	public int spw_turn = -1;
	public int expr_turn = -1;

	public bool empty;

	public string _type = string.Empty;

	public SerializedEntity()
	{

	}

	/// <summary>
	/// Returns null for entries marked empty. Otherwise tries the subclass factory first, then
	/// falls back to the resource prefab. A created SerializedBehaviour is registered in
	/// gameStateIndex under S_ID.
	/// </summary>
	public MonoBehaviour CreateMe()
	{
        if (empty)
        {
            // Do not generate the empty Seriealized Entities.
            return null;
        }
		MonoBehaviour mb = _CreateMe ();
		if(mb == null && !resource_path.Equals(string.Empty))
		{

			//Return a new SerializedBehaviour.
		
			GameObject g = tools.CreateFromResources(resource_path);
			SerializedBehaviour b = g.GetComponent<SerializedBehaviour>();
			((MonoBehaviour)b).transform.position = position;
			b.ReadFromSerializedEntity (this);
            mb = (MonoBehaviour)b;
		}

		if(mb != null)
		{
			SerializedBehaviour sb = mb as SerializedBehaviour;

			if(sb != null)
			{
				gameStateIndex.Add (sb, mb.gameObject, S_ID);
			}
		 	return mb;
		} 


		return null;

	}

	protected virtual MonoBehaviour _CreateMe()
	{
		return null;
	}

	public virtual JSONObject ToJSONObject()
	{
		return new JSONObject(JsonUtility.ToJson(this));
	}
	/// <summary>
	/// "quick" and "unit" map to their subclasses. A missing or unknown _type gives a plain
	/// SerializedEntity.
	/// </summary>
	public static SerializedEntity FromJSONObject(JSONObject jso)
	{
		string type = NetIO.JSOString(jso.GetField("_type"));
		if(type != null
			&& type != string.Empty)
		{
			switch(type)
			{
				case "quick": 
					return JsonUtility.FromJson<QuickSerializedEntity>(jso.ToString());
				case "unit":
					return SerializedUnit.MakeSerializedUnit(jso);
			}
		}

		
		return JsonUtility.FromJson<SerializedEntity>(jso.ToString());
	}

}

/// <summary>
/// Typed slot storage addressed by index. A set grows the list with defaults up to the index; a get
/// past the end returns the default without growing. For example, Int(3, true, 7) on an empty list
/// gives [0,0,0,7].
/// </summary>
[System.Serializable]
[XmlInclude(typeof(SerializedUnit))]
public class QuickSerializedEntity : SerializedEntity
{
	public List<float> floats = new List<float>();
	public List<int> ints = new List<int>();
	public List<string> strings = new List<string>();
	public List<Vector2> vector2s = new List<Vector2>();
	public List<Vector3> vector3s = new List<Vector3>();
	public List<bool> bools = new List<bool>();

    /// <summary>
    /// The tag must stay "quick" for FromJSONObject to rebuild this type.
    /// </summary>
    public QuickSerializedEntity() : base()
    {
        this._type = "quick";
    }

    public float Float(int index, bool set, float toSet)
	{
		float defaultFloat = 0;
		if(set)
		{
			// set case: 
			// content size must be as large as index required.

			while(floats.Count <= index)
			{
				floats.Add(defaultFloat);
			}

			floats[index] = toSet;

			return toSet;
		}
		else
		{
			//get case:
			// return default value
			if(floats.Count <= index)
			{
				return defaultFloat;
			}
			return floats[index];
		}
	}

	public int Int(int index, bool set = false, int toSet = 0)
	{
		int defaultInt = 0;
		if(set)
		{
			// set case: 
			// content size must be as large as index required.

			while(ints.Count <= index)
			{
				ints.Add(defaultInt);
			}

			ints[index] = toSet;

			return toSet;
		}
		else
		{
			//get case:
			// return default value
			if(ints.Count <= index)
			{
				return defaultInt;
			}
			return ints[index];
		}
	}

	public string String(int index, bool set, string toSet)
	{
		string defaultString = string.Empty;
		if(set)
		{
			// set case: 
			// content size must be as large as index required.

			while(strings.Count <= index)
			{
				strings.Add(defaultString);
			}

			strings[index] = toSet;

			return toSet;
		}
		else
		{
			//get case:
			// return default value
			if(strings.Count <= index)
			{
				return defaultString;
			}
			return strings[index];
		}
	}

	public Vector2 Vector2(int index, bool set, Vector2 toSet, bool evaluate_for_discrepancy = false)
	{
		Vector2 defaultVector2 = UnityEngine.Vector2.zero;
		if(set)
		{
			// set case: 
			// content size must be as large as index required.

			while(vector2s.Count <= index)
			{
				vector2s.Add(defaultVector2);
			}

			vector2s[index] = toSet;

			return toSet;
		}
		else
		{
			//get case:
			// return default value
			if(vector2s.Count <= index)
			{
				return defaultVector2;
			}

			// Only reports a mismatch between the passed value and the stored one. The stored
			// value is still the one returned.
			if(evaluate_for_discrepancy)
			{
				Discrepancy.Evaluate(toSet, vector2s[index], string.Empty);
			}
			return vector2s[index];
		}
	}

	public Vector3 Vector3(int index, bool set, Vector3 toSet)
	{
		Vector3 defaultVector3 = UnityEngine.Vector3.zero;
		if(set)
		{
			// set case: 
			// content size must be as large as index required.

			while(vector3s.Count <= index)
			{
				vector3s.Add(defaultVector3);
			}

			vector3s[index] = toSet;

			return toSet;
		}
		else
		{
			//get case:
			// return default value
			if(vector3s.Count <= index)
			{
				return defaultVector3;
			}
			return vector3s[index];
		}
	}

	public bool Bool(int index, bool set, bool toSet)
	{
		bool defaultBool = false;
		if(set)
		{
			// set case: 
			// content size must be as large as index required.

			while(bools.Count <= index)
			{
				bools.Add(defaultBool);
			}

			bools[index] = toSet;

			return toSet;
		}
		else
		{
			//get case:
			// return default value
			if(bools.Count <= index)
			{
				return defaultBool;
			}
			return bools[index];
		}
	}

	public override JSONObject ToJSONObject()
	{
		return new JSONObject(JsonUtility.ToJson(this));
	}

	
}
