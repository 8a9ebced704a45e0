using UnityEngine;

/// <summary>
/// Indices of soundPlayer's sounds, for soundPlayer.PlaySound.
/// </summary>
public static class se
{
	public const int block = 20;
	public const int powerUp = 26;
	public const int flowerSparkle = 33;
}
