/*
 * Declares writing to and reading from a SerializedEntity, where reading returns a bool, plus an
 * int cid.
 */
using UnityEngine;

public interface SerializedBehaviour
{
	SerializedEntity ToSerializedEntity();
	bool ReadFromSerializedEntity(SerializedEntity se);
	int cid();
}
