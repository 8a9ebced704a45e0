using UnityEngine;

/// <summary>
/// The layers of a portrait, from the sheets under basesprites/ (basesprites/32/ for the 32-pixel
/// portraits), each sheet indexed as the callers number the part.
/// </summary>
public static class portraitSprites
{
	static Sprite Get(bool res32, string sheet, int index)
	{
		return Resources.LoadAll<Sprite>((res32 ? "basesprites/32/" : "basesprites/") + sheet)[index];
	}

	public static Sprite GetBody(bool res32, int index)
	{
		return Get(res32, "body", index);
	}

	public static Sprite GetFace(bool res32, int index)
	{
		return Get(res32, "face", index);
	}

	public static Sprite GetHair(bool res32, int index)
	{
		return Get(res32, "hair", index);
	}

	public static Sprite GetEar(bool res32, int index)
	{
		return Get(res32, "ear", index);
	}

	/// <summary>
	/// Indexed by job.
	/// </summary>
	public static Sprite GetArmor(bool res32, int index)
	{
		return Get(res32, "armor", index);
	}
}
