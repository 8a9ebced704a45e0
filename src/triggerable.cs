/*
 * Base class whose Trigger and Cancel do nothing unless overridden.
 */
using UnityEngine;

public class triggerable : MonoBehaviour
{
	public virtual void Trigger()
	{
	}

	public virtual void Cancel()
	{
	}
}
