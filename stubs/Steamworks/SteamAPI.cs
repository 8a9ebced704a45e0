// Stand-in for Steamworks.NET's SteamAPI: Steam is a sign-in service that is not reached here, so it is never
// initialized and Shutdown has nothing to close.
namespace Steamworks
{
	public static class SteamAPI
	{
		public static void Shutdown() { }
	}
}
