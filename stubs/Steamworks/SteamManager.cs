// Stand-in for Steamworks.NET's SteamManager component (global namespace): Steam is not initialized here, so the
// game takes its own offline path.
using UnityEngine;

public class SteamManager : MonoBehaviour
{
	public static bool Initialized { get { return false; } }
}
