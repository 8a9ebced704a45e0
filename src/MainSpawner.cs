/*
 * Scene spawner that creates one unit at play start from its inspector settings. In the editor
 * outside play mode, Awake and Update only keep the object named after its enemy type, leaving
 * alone any name that begins with '*'. At runtime Spawn hands this component to UnitToSpawn and
 * then adjusts the result. Dummie units become uncommandable. Optional MainSpawnerPhysics and
 * MainSpawnerAdditionalOptions components on the same object supply starting physics and extra
 * settings. RepairObjectToUnit is shared with UnitToSpawn to give a unit its layer and colliders.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MainSpawner : SpawnsUnit {

    public EnemyType enemyType;
    EnemyTypeInfo eti;
    public int team = 1;
    public bool spawnOnStart = true;
    public bool facingUp;
    public bool facingLeft;
    public string[] items;
    public bool removeAI;

    unit spawned;

    /// <summary>
    /// Returns the unit from the latest Spawn, or null before the first one.
    /// </summary>
    public override unit Spawned() {
        return spawned;
    }

    void Awake() {
        if(Application.isEditor && !Application.isPlaying) {
            if(gameObject.name.Length == 0 || gameObject.name[0] != '*') {
                gameObject.name = enemyType.ToString() + " Spawner";
            }
            // Returning here skips the type lookup while editing.
            return;
        }
        eti = EnemyTypeInfo.GetInfo(enemyType);
    }

	void Start () {
        if (Application.isPlaying && spawnOnStart) { Spawn(); }
	}

    public unit Spawn()
    {
        UnitToSpawn spawn = new UnitToSpawn(this);
        // Each call creates another unit and replaces the reference returned by Spawned.
        spawned = spawn.Spawn();

        if(enemyType == EnemyType.Dummie) {
            spawned.commandable = false;
            // Dummies get a fixed cid of 2 in place of the value from the spawner.
            spawned._cid = 2;
        }

        // optional components on the spawner adjust the spawned unit, so no extra prefabs are needed
        MainSpawnerPhysics msp = GetComponent<MainSpawnerPhysics>();
        if(msp != null) {
           
            spawned.initialHeight = msp.height;
            spawned.initialStatusKnockUp = msp.knockUp;
            spawned.initialStatusVelocity = msp.knockBack;
        }
        MainSpawnerAdditionalOptions msao = GetComponent<MainSpawnerAdditionalOptions>();
        if(msao != null) {
            msao.ApplyTo(spawned);
        }
        return spawned;
    }

    

    [ExecuteInEditMode]
	void Update () {
        if (Application.isEditor && !Application.isPlaying) {
            if (gameObject.name.Length == 0 || gameObject.name[0] != '*') {
                gameObject.name = enemyType.ToString() + " Spawner";
            }
            return;
        }
    }

    public static void RepairObjectToUnit(unit u) {
        u.gameObject.layer = LayerMask.NameToLayer("unit");
        BoxCollider2D bc = u.GetComponent<BoxCollider2D>();
        // Only absent colliders are added: a unit that already has a root BoxCollider2D keeps its
        // own size and offset.
        if(bc == null) {
            bc = u.gameObject.AddComponent<BoxCollider2D>();
            bc.offset = new Vector2(0, 1);
            bc.size = new Vector2(4, 4);
            bc.isTrigger = true;
        }

        Transform hitboxTest = u.transform.Find("hitbox");
        // Checked by child name only; an existing "hitbox" child is not checked for a collider.
        if (hitboxTest == null) {
            GameObject hitboxObject = new GameObject("hitbox");
            hitboxObject.transform.parent = u.transform;
            hitboxObject.transform.localPosition = Vector3.zero;
            bc = hitboxObject.AddComponent<BoxCollider2D>();
            bc.offset = new Vector2(0, 6);
            bc.size = new Vector2(10, 18);
            bc.isTrigger = true;
            bc.gameObject.layer = LayerMask.NameToLayer("hitbox");
        }

    }
}
