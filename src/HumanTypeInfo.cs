using UnityEngine;

/// <summary>
/// The looks a kind of human is drawn from, kept on the prefab HumanTypes/&lt;HumanType&gt;;
/// EnemyTypeInfo.MakeMan picks from them.
/// </summary>
public class HumanTypeInfo : MonoBehaviour
{
	public SerializedColor[] hairColors;
	public SerializedColor[] skinColors;
	public int[] hairTypes;
	public int extraHeight;

	public static HumanTypeInfo GetInfo(HumanType ht)
	{
		GameObject go = Resources.Load<GameObject>("HumanTypes/" + ht.ToString());
		if (go != null)
		{
			return go.GetComponent<HumanTypeInfo>();
		}
		return null;
	}
}
