/*
 * Captures every object in gameStateIndex as parallel lists, entities[i] with activeList[i], plus
 * a gamemode snapshot, and rebuilds scenes from such snapshots. A state can be generated from the
 * live index, merged from several network senders, or read from JSON. CreateAllNecessaryObjects
 * then spawns objects the index lacks, and CreateReplay applies stored values and active flags to
 * indexed objects. LAST_LOADED_GAMESTATE keeps the most recent successful merge.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;


[System.Serializable]
public class gameState 
{
	public bool IS_EMPTY;
	public string EMPTY_REASON = string.Empty;

	public QuickSerializedEntity gamemode_state = new QuickSerializedEntity();

	public System.Collections.Generic.List<SerializedEntity> entities;
	public System.Collections.Generic.List<bool> activeList;

	public static gameState LAST_LOADED_GAMESTATE;

	/// <summary>
	/// Plain construction with empty lists; new gameState() resolves to this overload rather than
	/// the optional-argument one, so it never reads the index.
	/// </summary>
	public gameState()
	{
		activeList = new System.Collections.Generic.List<bool>();
		entities = new System.Collections.Generic.List<SerializedEntity>();
	}

	// Ordinary way to create gamestates: goes through the gameStateIndex and serializes everything.
	public gameState(bool generate = true)
	{
		activeList = new System.Collections.Generic.List<bool>();


		if(generate)
		{
			entities = new System.Collections.Generic.List<SerializedEntity>();

			for (int i = 0; i < gameStateIndex.Count (); i++)
			{
				string mb_id = gameStateIndex.GetID (i);
				SerializedBehaviour mb = null;
				mb = gameStateIndex.GetBehaviour(mb_id);
				bool myActiveState = gameStateIndex.GetObject(mb_id).activeSelf;

				// A missing behaviour still takes a slot, null paired with false, so positions
				// stay aligned with the index.
				if(mb == null)
				{
					activeList.Add (false);

					entities.Add(null);
					continue;
				}
				else if (!myActiveState)
				{
					// Inactive objects are stored as placeholders holding only ID, cid and empty =
					// true; CreateMe returns null for them.
					activeList.Add(false);

					SerializedEntity tse_b = new SerializedEntity();
					tse_b.S_ID = mb_id;
					tse_b.cid = mb.cid();

					tse_b.empty = true;
					entities.Add(tse_b);

					continue;
				}

				SerializedEntity tse = mb.ToSerializedEntity ();

				tse.S_ID = mb_id;
				tse.cid = mb.cid();

				entities.Add (tse);
				activeList.Add (myActiveState);
			}

			// The gamemode is captured only when both the network client and a current gamemode
			// manager exist; otherwise the default empty QuickSerializedEntity stays.
			if (NetGamesClient.inst != null && NetGamemodeManager.current != null) 
			{
				gamemode_state = NetGamemodeManager.current.WriteToSerializedEntity ();
			}
		}

	}


	public gameState(System.Collections.Generic.List<Net_GameState_Container> net_gamestates_to_compile)
    {
        entities = new System.Collections.Generic.List<SerializedEntity>();
        activeList = new System.Collections.Generic.List<bool>();

		List<int> cidsMentioned = new List<int> ();


		for (int i = 0; i < net_gamestates_to_compile.Count; i++)
		{
			Net_GameState_Container nggc = net_gamestates_to_compile [i];
			if (nggc.data.IS_EMPTY) 
			{
				Debug.Log ("Gamestate removed for being empty " + nggc.id);
				// Empty containers are removed from the caller's own list, so the second pass and
				// the caller see only usable ones.
				net_gamestates_to_compile.RemoveAt (i);
				i--;
				continue;
			}
            
			if (!cidsMentioned.Contains (nggc.cid)) 
			{
				cidsMentioned.Add (nggc.cid);
			}
		}

		if (cidsMentioned.Count == 0) 
		{
			Tooltip.SetImportant ("Error", "Trying to compile 1 gamestate from 0 gamestates.", false, true);
			return;
		}

		// Picks the sender whose gamemode and unowned entities are used: cid 0 if present, else
		// the local player's cid, else the first sender seen. For example, senders 3 and 5 with
		// player cid 5 give id 5.
		int id = 0;
		if (!cidsMentioned.Contains (id)) 
		{
			id = player.CID ();
			if (!cidsMentioned.Contains (player.CID ())) 
			{
				id = cidsMentioned [0];
			}
		}

		this.gamemode_state = new QuickSerializedEntity ();

        for (int i = 0; i < net_gamestates_to_compile.Count; i++)
        {
            Net_GameState_Container nggc = net_gamestates_to_compile[i];

			int sender_cid = nggc.cid;

            gameState c = nggc.data;

			if (sender_cid == id) 
			{
				this.gamemode_state = c.gamemode_state;
			}
				
            for (int j = 0; j < c.entities.Count; j++)
            {
				if (c.entities [j] == null)
				{
					continue;
				}
				int cid_c = c.entities [j].cid;
				// Each sender supplies its own entities; an entity whose cid matches no sender,
				// such as the default -1, is taken only from the chosen sender. For example, with
				// senders 3 and 5 and id 5, an entity of cid 3 listed by sender 5 is dropped.
				if (sender_cid == cid_c ||
					( ! cidsMentioned.Contains (c.entities [j].cid) && sender_cid == id))
				{
					
                        this.entities.Add (c.entities [j]);
                        this.activeList.Add (c.activeList [j]);

                }
            }

        }

		LAST_LOADED_GAMESTATE = this;

    }

	public JSONObject ToJSONObject()
	{

		JSONObject result = new JSONObject();
		
		System.Collections.Generic.List<JSONObject> listOfEntities = new System.Collections.Generic.List<JSONObject> ();
		System.Collections.Generic.List<JSONObject> listOfActives = new System.Collections.Generic.List<JSONObject> ();

		for (int i = 0; i < entities.Count; i++) 
		{
			if(entities[i] == null)
			{
				// A null entity becomes an empty JSON object so positions in entities still match
				// actives.
				listOfEntities.Add(new JSONObject());
				continue;
			}
			listOfEntities.Add(entities[i].ToJSONObject());
		}

		for (int i = 0; i < activeList.Count; i++) 
		{
			listOfActives.Add(new JSONObject(activeList[i]));
		}


		result.AddField ("entities", new JSONObject (listOfEntities.ToArray()));
		result.AddField ("actives", new JSONObject (listOfActives.ToArray ()));


		result.AddField ("gamemode_state", gamemode_state.ToJSONObject ());

		return result;
	}

	public static gameState FromJSON(JSONObject jso)
	{
		gameState result = new gameState ();

		// An empty_reason field marks a state with no data; the lists stay empty and the reason is
		// kept.
		if (jso.HasField ("empty_reason")) 
		{
			Debug.Log ("IS EMPTY");
			result.IS_EMPTY = true;
			result.EMPTY_REASON = NetIO.JSOString (jso.GetField ("empty_reason"));
			return result;
		}

		System.Collections.Generic.List<JSONObject> JSO_entities = jso.GetField ("entities").list;
		System.Collections.Generic.List<JSONObject> JSO_actives = jso.GetField ("actives").list;

		if (JSO_actives == null || JSO_entities == null) 
		{
			return result;
		}

		for (int i = 0; i < JSO_actives.Count; i++) 
		{
			result.activeList.Add (NetIO.JSOBool (JSO_actives [i]));
		}

		for (int i = 0; i < JSO_entities.Count; i++) 
		{
			result.entities.Add (SerializedEntity.FromJSONObject (JSO_entities[i]));
		}

		// Falls back to an empty QuickSerializedEntity when the field is absent or parses to
		// another type.
		result.gamemode_state = new QuickSerializedEntity ();
		if (jso.HasField ("gamemode_state")) 
		{
			SerializedEntity send_b = SerializedEntity.FromJSONObject (jso.GetField ("gamemode_state"));
			if (send_b is QuickSerializedEntity) 
			{
				result.gamemode_state = (QuickSerializedEntity)send_b;
			}

		}

		return result;

	}

    

	public void CreateAllNecessaryObjects(bool set_inactive = true)
	{
		for (int i = 0; i < entities.Count; i++) 
		{
			if (entities [i] == null)
			{
				continue;
			}
			string entity_id = entities [i].S_ID;

			if (!gameStateIndex.HasID(entity_id)) 
			{
				//If there already is an entity of the same id, then this is probably a Powerup or someting because those just get a new ID added to them lmao
				//So these doesn't stay occupied while it isnt in play
				MonoBehaviour mb = entities [i].CreateMe ();
	
				// CreateMe also returns null for placeholders marked empty, so those reach this
				// log too.
				if (mb == null) 
				{
					Debug.Log ("PROBLEM: NO MB CREATED FOR ENTITY " + entities [i].S_ID + " " + entities [i].resource_path);
					continue;
				}

				if (mb.gameObject == null) 
				{
					Debug.Log ("PROBLEM: NO MB GAMEOBJECT CREATED FOR ENTITY " + entities [i].S_ID);
					continue;
				}

                if (set_inactive)
                {
					mb.gameObject.SetActive (false);
                }
                
			}
		}

		// Sorted after all creations, since CreateMe adds each new behaviour to the index.
		gameStateIndex.Sort ();
        
	}
		
	public void CreateReplay(int cid = -1)
	{
		for (int i = 0; i < entities.Count; i++) 
		{
			if (entities [i] == null)
			{
				continue;
			}
			string entity_id = entities [i].S_ID;

			if (!gameStateIndex.HasID(entity_id)) 
			{


				//If there already is an entity of the same id, then this is probably a Powerup or someting because those just get a new ID added to them lmao
				//So these doesn't stay occupied while it isnt in play

				entities [i].CreateMe ();
			}
		}

		gameStateIndex.Sort ();

		Discrepancy.ClearLog ();

		// IDs still in this list after the loop belong to no entity here and are deactivated
		// below.
		List<string> remaining_ids = gameStateIndex.GetAllIDs ();
			
		for (int i = 0; i < entities.Count; i++) 
		{
			if (entities [i] == null)
			{
				continue;
			}
			string entity_id = entities [i].S_ID;

			if (!gameStateIndex.HasID(entity_id)) 
			{
				Debug.LogWarning ("Could not apply SerializedEntity of ID: " + entity_id);
				continue;
			}

			// Removal comes before the cid filter, so objects skipped for another cid keep their
			// current active state.
			remaining_ids.Remove (entity_id);


			SerializedEntity other = entities[i];
			SerializedBehaviour smb = gameStateIndex.GetBehaviour(entity_id);

		// This check is reached before the null test on smb, so a null smb is skipped here.
		if(cid >= 0 && (smb == null || smb.cid() != cid))
		{
			continue;
		}

			if(smb != null) 
			{

				// Placeholders are not read but still take their stored active flag, which is
				// false for states generated from the index.
				if(other != null && !other.empty)
				{
					smb.ReadFromSerializedEntity(other);
				}
				
			}

			gameStateIndex.GetObject(entity_id).SetActive(activeList[i]);


		}

		foreach (string s in remaining_ids)
		{

			gameStateIndex.GetObject (s).SetActive (false); 
		}


        //First read the gamemode to ensure team values
        if ((NetGamesClient.inst != null) && (NetGamemodeManager.current != null))
        {
			if (this.gamemode_state != null) {
				NetGamemodeManager.current.ReadFromSerializedEntity (gamemode_state);
			}
        }

    }
}
