/*
 * Spawns a unit at its own position when the scene starts and, if repeatSpawn is set, again each
 * time turnsToSpawn state cycles have passed. Spawn builds a man from a seeded job, level and
 * character, makes a unit from the shared prefab, gives it gruntAI unless it is on the player's
 * team, and sets up special mobs by name. Static SpawnUnit spawns a simpler grunt anywhere. Both
 * stop once more than 800 units exist.
 */
using UnityEngine;

public class enemySpawner : MonoBehaviour {
    public flamChar character = flamChar.None;
    public int healthOverride = -1;
    public int team;
    public fjob job;
    public fjob[] previousJobs;
    public int level;
    public int seed;
    public bool setActiveOnSpawn = true;
    public int turnsToSpawn = 3;
    public bool randomFace;
    public bool facingUp;
    public bool facingLeft;
    public bool mob;
    public mobStat mobStats;
    public bool blind;
    public fjob[] possibleRandomJobs;
    public unit spawned;
    public bool repeatSpawn;
    public float overrideAggroDist = -1;
    public bool gruntNoMatterWhat;
    int waiting;
    int prevState;
    public bool chooseRandom;
    void Start() {
        transform.position = tools.RoundVector(transform.position, transform.position.z);
        // Seeded from the instance ID, so both coin flips depend only on that ID; Spawn then
        // reseeds with its own seed.
        if (randomFace) {
            Random.InitState(gameObject.GetInstanceID());
            if (Random.value<0.5f) {
                facingUp = true;
            } else {
                facingUp = false;
            }
            if (Random.value<0.5f) {
                facingLeft = true;
            } else {
                facingLeft = false;
            }

        }
        Spawn();
        waiting = turnsToSpawn;
    }

    void Update() {
        // Counts each change of the manager's state from 1 to 0; when the count runs down to zero
        // and repeatSpawn is set, it spawns again and restarts the count.
        if (prevState == 1 && manager.GetCurrentState() == 0) {
            waiting--;
            if (waiting == 0 && repeatSpawn) {
                Spawn();
                waiting = turnsToSpawn;
           }


           
        }
        prevState = manager.GetCurrentState();
    }

    public static void SpawnUnit(Vector2 place, fjob job, int level, int team) {

        if (manager.numUnits > 800 ) {

            Debug.Log("AINT GONNA SPAWN NO MORE");
            return;
        }

        man spawner = new man();
        spawner.level = level;
        
        // The seed comes from the clock, milliseconds plus 1000 times seconds, so it ranges from 0
        // to 59999.
        Random.InitState(System.DateTime.Now.Millisecond+1000*System.DateTime.Now.Second);
        spawner.jobType = job;
        spawner.seed = Random.seed;

        spawner.noName = true;
        spawner.GenerateRandom = true;
        spawner.KickStart();

        unit u = Instantiate(abilityPrefabs.inst.unitObject).GetComponent<unit>();
        // Unlike Spawn, this always adds gruntAI whatever the team.
        u.gameObject.AddComponent<gruntAI>();
        if (teamAI.defaultAggroRange >1) {
            u.GetComponent<gruntAI>().aggroDist = teamAI.defaultAggroRange;
        }

        u.repMan = spawner;
        u.transform.position = place;
        u.truePos = place;
        u.SetHome(u.truePos);
        u.team = team;

    }
    //spawns mobs
    unit u;
    void Spawn() {
        
        if (manager.numUnits > 800) {

            Debug.Log("AINT GONNA SPAWN NO MORE");
            return;
        }


        man spawner = new man();

        spawner.level = level;
        // A seed of 0 means none was set; the generated one is stored, so repeat spawns reseed
        // with the same value.
        if (seed == 0) {
            seed = System.DateTime.Now.Millisecond + 1000 * gameObject.GetInstanceID();
        }
        
        Random.InitState(seed);

        //the rule is radically different if we're hacking a mob out of this here
        //for no reason
        //so there'll be a ton of repeated code here
        // some of the variables are redundant here
        if (job == fjob.Random && mob ==false) {
            // The picked job replaces the Random setting, so later repeat spawns keep that job; a
            // mob always becomes a Knight.
            job = possibleRandomJobs[Random.Range(0, possibleRandomJobs.Length)];
        } else if (mob == true) {
            job = fjob.Knight;
        }
        spawner.jobType = job;
        spawner.seed = seed;
        spawner.previousJobs = previousJobs;
        spawner.noName = true;
        spawner.GenerateRandom = true;
        spawner.currentCharacter = character;
        spawner.maxAbilities = 1;
        spawner.KickStart();

        // Applied after KickStart, so a positive override is the last value written to vitality
        // here.
        if (healthOverride > 0) {
            spawner.vitality = healthOverride;
        }

        u = Instantiate(abilityPrefabs.inst.unitObject).GetComponent<unit>();

        // AI is added for units not on the player's team, or for any team when gruntNoMatterWhat
        // is set.
        if (team != player.Team() || gruntNoMatterWhat) {
            u.gameObject.AddComponent<gruntAI>();
            if (teamAI.defaultAggroRange > 1) {
                u.GetComponent<gruntAI>().aggroDist = teamAI.defaultAggroRange;
            }
        }
        if (jobNames.IsMob(job)) {
            spawner.mobName = jobNames.JobName(job).ToLower();
        }

        u.mob = mob;
        u.GetComponent<unitDrawer>().mob = mob;

        u.experienceOverride = mobStats.experienceOverride;

        //specialcase mobs for pride's sake
        if (!mob ) {
            u.repMan = spawner;
        } else {

            // Only "greyknight" and "felina" get a fresh man, fixed powers in slots 0 to 2, level
            // 20 and their own behavior; the display name then replaces mobStats.name.
            switch (mobStats.name) {
                default:
                    break;

                case "greyknight":
                    u.repMan = new man();
                    u.extraHtagHeight = 7;
                    mobStats.powers = new ability[4];
                    mobStats.powers[2] = new greyknightspin();
                    mobStats.powers[1] = new greyknightspin();
                    mobStats.powers[0] = new greyknightthrow();
                    mobStats.name = "greyknight";
                    mobStats.name = "Gregor";
                    mobStats.level = 20;
                    u.behavior = new greyknightBehavior();
                    u.mobStats = mobStats;


                    break;
                case "felina":
                    u.repMan = new man();
                    mobStats.powers = new ability[4];
                    mobStats.powers[2] =  new felinaDashShot();
                    mobStats.powers[1] = new piercer();
                    mobStats.powers[0] = new felinaAerialShot();
                    mobStats.name = "felina";
                    mobStats.name = "Felina";
                    mobStats.level = 20;
                    u.behavior = new felinaBehavior();
                    u.mobStats = mobStats;


                    break;
            }

            u.gameObject.name = mobStats.name;
            u.repMan.mobName = mobStats.name;

        }
        u.transform.position = transform.position;
        u.truePos = transform.position;
        u.SetHome(u.truePos);
        u.team = team;
        u.facingUp = facingUp;
        u.facingLeft = facingLeft;
        // A unit can be left inactive, with spawned holding it for later activation.
        u.gameObject.SetActive(setActiveOnSpawn);
        spawned = u;
        if (overrideAggroDist > 0) {
            u.overrideAggroRadius = overrideAggroDist;
            // Applies to the gruntAI only when the team check above added one.
            gruntAI grunt = u.gameObject.GetComponent<gruntAI>();
            if (grunt != null) {
                grunt.aggroDist = overrideAggroDist;
                grunt.overrideAggroDist = overrideAggroDist;
            }
        }

        if (chooseRandom) {
            // Range gives values 1 to 14; the new job is used by the next repeat spawn.
            job = (fjob)Random.Range(1, 15);
        }
    }

}
