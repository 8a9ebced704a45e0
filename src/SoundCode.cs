/// <summary>
/// Names for soundPlayer.PlaySound's indices into its sounds list.
/// </summary>
public static class SoundCode {
	public const int harpoonLaunch = 20;
}
