/*
 * Serializable recipe for a unit, built from an enemy type and seed, a man, a MainSpawner or an
 * existing unit. Spawn turns it into a GameObject. An enemy type takes priority and instantiates
 * that type's prefab; failing that, a man yields a bare object; with neither, it logs and returns
 * null. The object then gets unit and unitDrawer components, its man with items, mob stats, an
 * optional behavior, and standard colliders via MainSpawner.RepairObjectToUnit. Last, its home and
 * position are set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class UnitToSpawn {

    public EnemyType enemyType = EnemyType.None;
    /// <summary>
    /// Passed to EnemyTypeInfo.MakeMan; -1 is the default when no seed is given.
    /// </summary>
    public int seed = -1;

    public man _man;

    public bool removeAI;

    public SerializedVector3 position;
    public int team;
    public int cid;
    public bool facingLeft;
    public bool facingUp;
    public List<string> items;
    public mobStat _mobStat;

    // output info
    [NonSerialized] unit spawned;

    public UnitToSpawn() {

    }
    public UnitToSpawn(EnemyType et, int _seed = -1) {
        enemyType = et;
        seed = _seed;
    }
    public UnitToSpawn(man m) {
        m.LoadFromCustomTorsoCallString();
        _man = m;
        // The man's serialized item names become the items given at spawn.
        items = m.serialized_items;
    }

    public UnitToSpawn(MainSpawner ms) {
        this.enemyType = ms.enemyType;
        this.removeAI = ms.removeAI;
        this.position = ms.transform.position;
        this.team = ms.team;
        this.facingLeft = ms.facingLeft;
        this.facingUp = ms.facingUp;
        // Copies the spawner's array into a new list.
        this.items = new List<string>(ms.items);
    }

    public UnitToSpawn(unit existingUnit)
    {
        EnemyTypeInfo eti = existingUnit.GetComponent<EnemyTypeInfo>();
        if (eti != null) { enemyType = eti.myType; }

        // An existing unit without a baseAI is recorded with removeAI set, so a respawn drops the
        // prefab's AI too.
        removeAI = existingUnit.GetComponent<baseAI>() == null;
        position = existingUnit.initialSpawnPosition;
        team = existingUnit.team;
        cid = existingUnit.cid();
        facingLeft = existingUnit.facingLeft;
        facingUp = existingUnit.facingUp;
        _man = existingUnit.repMan;
        _mobStat = existingUnit.mobStats;
    }

    public unit Spawn()
    {
        GameObject newMe;
        EnemyTypeInfo eti = null;
        if (enemyType != EnemyType.None)
        {
            // use enumtypeinfo
            eti = EnemyTypeInfo.GetInfo(enemyType);
            // Clearing the man makes an enemy type always win; a man is made from the type further
            // down.
            _man = null;
            newMe = MonoBehaviour.Instantiate(eti.gameObject, position, Quaternion.identity);
        } else if(_man != null)
        {
            // use man
            _man.LoadFromCustomTorsoCallString();
            // Man path: after the torso data is loaded, powers are generated and a plain object
            // named after the man is built.
            _man.GeneratePowerFromJob();
            newMe = new GameObject();
            newMe.name = _man.name;
            newMe.transform.position = position;
        }
        else
        {
            Debug.Log("I have no info with which to spawn this thing.");
            return null;
        }

        // Only the prefab path can bring a baseAI; the man path's fresh object has none.
        if (removeAI)
        {
            baseAI bai = newMe.GetComponent<baseAI>();
            if(bai != null) { MonoBehaviour.Destroy(bai); }
        }

        newMe.layer = LayerMask.NameToLayer("unit");

        spawned = newMe.AddComponent<unit>();
        spawned.drawer = newMe.AddComponent<unitDrawer>();
        man _useMan = _man;
        if(eti != null) {
            // For enemy types the man comes from the type info with this seed and is named after
            // the type.
            _useMan = eti.MakeMan(seed);
            _useMan.name = EnemyTypeInfo.Name(eti.myType);
            // A unit counts as a mob only when the mob name is longer than one character, so an
            // empty or one-letter name means no mob.
            spawned.mob = eti.mobName.Length > 1;
		} else {
            spawned.mob = _useMan.mobName.Length > 1;
        }
        spawned.extraHtagHeight = _useMan.extraHeight;
        if (spawned.mob)
        {
			spawned.mobStats = new mobStat(_useMan);
			mobStat ms = spawned.mobStats;
            if (eti != null)
            {
				ms.name = eti.mobName;
				ms.name = EnemyTypeInfo.Name(eti.myType);
            }

        }

        spawned.repMan = _useMan;

        spawned.team = team;
        spawned._cid = cid;
        spawned.facingLeft = facingLeft;
        spawned.facingUp = facingUp;
        if(items != null) {
            foreach(string itemName in items) {
                // Items go to the man chosen for this unit, which for enemy types is the newly
                // made one rather than _man.
                _useMan.GiveItem(getBattleEquipable.GetBattleEquipable(itemName));
            }
        }
		// A behavior is looked up only for enemy types with a non-empty behavior string, and
		// assigned only when the lookup finds one.
		if (eti != null && eti.behavior != null && eti.behavior.Length >= 1) {

			unitBehavior b = unitBehavior.GetBehavior(eti.behavior);
			Debug.Log(b);
			if(b != null) {
				spawned.behavior = b;
			}
		}
        MainSpawner.RepairObjectToUnit(spawned);
        // Home and truePos both take the recorded position, so the unit starts where it was
        // placed.
        spawned.SetHome(position, 0);
        spawned.truePos = position;
        return spawned;
    }

}
