/*
 * Scene registry that pairs world-map nodes with shop states by index. ShopAt returns the state at
 * the same index as the node, and GetShopState returns the first state with a matching ID; both
 * return null when nothing matches. inst is set in Awake, so these calls need that to have run.
 */
using UnityEngine;

public class shopLocation : MonoBehaviour {
	public static shopLocation inst;
	public worldMapNode[] locations;
	public shop.shopState[] shopStates;
	// Use this for initialization
	void Awake () {
		inst = this;
	}
	void Start () {
		
	}
	
	public static shop.shopState ShopAt(worldMapNode w) {
		for(int i = 0; i < inst.locations.Length; i ++) {
			// Nodes beyond the end of shopStates have no shop.
			if(w == inst.locations[i] && i < inst.shopStates.Length) {
				return inst.shopStates[i];
			}
		}
		return null;
	}

    public static shop.shopState GetShopState(int id)
    {
        for (int i = 0; i < inst.shopStates.Length; i++)
        {
            if (id == inst.shopStates[i].ID && i < inst.shopStates.Length)
            {
                return inst.shopStates[i];
            }
        }
        return null;
    }
}
