// Stand-in for UnityEngine.U2D, of which the game only names the namespace: one plain type so that it exists.
namespace UnityEngine.U2D
{
	public class SpriteAtlas : Object { }
}
