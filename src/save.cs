/// <summary>
/// A legacy save slot (save&lt;i&gt;.xml): the hero, the followers and the world seed, written and
/// read whole by saveLoad.
/// </summary>
public class save
{
	public man hero;
	public man[] followers;

	public int seed;
	public int saveIndex;
	public int percentDone;

	/// <summary>
	/// The file this save is written to.
	/// </summary>
	public string path;
}
