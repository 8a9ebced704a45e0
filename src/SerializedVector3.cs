/*
 * Implicit operators let Vector3 and Vector2 values be assigned to and from this struct, whose
 * three public floats are the data that gets serialized.
 */
using UnityEngine;

/// <summary>
/// System.Serializable struct Vector3, converting to and from Vector3 and Vector2.
/// </summary>
[System.Serializable]
public struct SerializedVector3
{
	public float x;
	public float y;
	public float z;

	public SerializedVector3(float rx, float ry, float rz)
	{
		x = rx;
		y = ry;
		z = rz;
	}

	public static implicit operator Vector3(SerializedVector3 v)
	{
		return new Vector3(v.x, v.y, v.z);
	}

	public static implicit operator Vector2(SerializedVector3 v)
	{
		return new Vector2(v.x, v.y);
	}

	public static implicit operator SerializedVector3(Vector3 v)
	{
		return new SerializedVector3(v.x, v.y, v.z);
	}

	/// <summary>
	/// z becomes 0, so (1, 2, 5) passed through a Vector2 comes back as (1, 2, 0).
	/// </summary>
	public static implicit operator SerializedVector3(Vector2 v)
	{
		return new SerializedVector3(v.x, v.y, 0f);
	}
}
