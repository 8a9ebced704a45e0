/*
 * Reports statically whether the most recently awakened instance is active and enabled in the
 * scene.
 */
using UnityEngine;

public class SceneIsCutscene : MonoBehaviour
{	
	private static SceneIsCutscene inst = null;
	
	void Awake()
	{
		inst = this;
	}
	
	public static bool Active()
	{
		return inst != null && inst.gameObject != null && inst.gameObject.activeInHierarchy && inst.isActiveAndEnabled;
	}
}
