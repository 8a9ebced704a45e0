using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// A level as its scene file holds it (the map's info, a wall, the battle's set-up with its placeholder camera, the
// manager, the party's spawn zone and unit spawners), played through the prefabs that the start registers; with
// the jobs that join several parts: the preparations, a totem power bought in the menu and dropped in battle, and
// the enemies' job abilities.
public class LevelTests : IDisposable
{
	readonly string dir = Directory.CreateTempSubdirectory("tlevel").FullName;

	public LevelTests()
	{
		StandIn.Reset();
		fgm.inst = null;
		manager.inst = null;
		player.inst = null;
		winner.inst = null;
		defeat.inst = null;
		soundPlayer.inst = null;
		abilityPrefabs.inst = null;
		spriteRef.inst = null;
		jobNames.inst = null;
		Pathfinder.inst = null;
		Gridmap.inst = null;
		loadingScreen.inst = null;
		mapInfo.inst = null;
		partyMenu.inst = null;
		partyMenu.enabled = TotemMenu.active = false;
		spawnAllies.inst = null;
		spawnAllies.spawned = false;
		preparationsMenu.inst = null;
		camScript.inst = null;
		uiCam.inst = null;
		totalUI.inst = null;
		manager.stillActing = manager.preventTurnEnd = manager.STAYONNOPHASE = manager.totalPause = false;
		fgm.cutscene = loadingScreen.isLoading = preparationsMenu.preparing = false;
		loadingScreen.done = true;
		unit.timeScale = 1f;
		unit.GlobalDamageCheckers.Clear();
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
		Host.Scenes.RegisterPrefabs();
		// The loading screen kept from the title.
		Host.Scenes.LoadingScreen(new GameObject("Loading Screen"));
	}

	public void Dispose()
	{
		StandIn.Reset();
		NewPostBattleScreen.active = TotemMenu.active = manager.STAYONNOPHASE = preparationsMenu.preparing = false;
		Directory.Delete(dir, true);
	}

	// The level's scene objects. The party (the debug save's
	// Logan) is deployed at once at the spawn zone; beside him a spawner puts an archer of the player's with a
	// vulnerary, and across the field an enemy spawner puts the given type.
	static void BuildLevel(EnemyType enemy)
	{
		var roots = new System.Collections.Generic.List<GameObject>();
		GameObject Root(string name) { var go = new GameObject(name); go.SetActive(false); roots.Add(go); return go; }
		var info = Root("Map Info").AddComponent<mapInfo>();
		info.name = "Forest Edge";
		info.skipPreparation = true;
		var wall = Root("Wall");
		wall.layer = LayerMask.NameToLayer("obstacle");
		wall.transform.position = new Vector3(0, 60, 0);
		wall.AddComponent<BoxCollider2D>().size = new Vector2(16, 64);
		var battle = Root("Battle");
		battle.AddComponent<Camera>();
		battle.AddComponent<Battle>();
		Root("manager").AddComponent<manager>().teamColors = new[] { Color.blue, Color.red, Color.white, Color.green };
		var allies = Root("Allies");
		allies.transform.position = new Vector3(-40, 0, 0);
		allies.AddComponent<radialReticle>().dotObject = Resources.Load<GameObject>("Reticle Dot");
		allies.AddComponent<spawnAllies>().defaultChars = new flamChar[0];
		Spawner(Root("Archer Spawner"), EnemyType.Archer, 0, new Vector2(-40, -20), "Vulnerary").removeAI = true;
		Spawner(Root("Enemy Spawner"), enemy, 1, new Vector2(40, 0));
		foreach (GameObject r in roots) r.SetActive(true);
	}

	static MainSpawner Spawner(GameObject go, EnemyType type, int team, Vector2 at, params string[] items)
	{
		go.transform.position = at;
		var ms = go.AddComponent<MainSpawner>();
		ms.enemyType = type;
		ms.team = team;
		ms.items = items;
		return ms;
	}

	static void Frames(int n) { for (int i = 0; i < n; i++) StandIn.Frame(); }

	static void Click(Camera cam, Vector3 world)
	{
		StandIn.MoveMouse(cam.WorldToScreenPoint(world));
		Frames(2);
		StandIn.MouseDown(0);
		Frames(1);
		StandIn.MouseUp(0);
		Frames(2);
	}

	// The mouse pressed over a point as a camera sees it, held a few frames (the game reads the press a frame late),
	// moved to another point and let go.
	static void Drag(Camera cam, Vector3 from, Camera toCam, Vector3 to)
	{
		StandIn.MoveMouse(cam.WorldToScreenPoint(from));
		Frames(2);
		StandIn.MouseDown(0);
		Frames(3);
		for (int i = 1; i <= 10; i++)
		{
			StandIn.MoveMouse(Vector3.Lerp(cam.WorldToScreenPoint(from), toCam.WorldToScreenPoint(to), i / 10f));
			Frames(2);
		}
		Frames(20);
		StandIn.MouseUp(0);
		Frames(3);
	}

	// The level's scene: the map's info, the battle's set-up, the manager, the party's spawn zone (Orborel joins the
	// debug save's Logan there) and a spawner of the given kind across the field.
	static T Level<T>(bool skipPreparation, Vector2 at) where T : MonoBehaviour
	{
		var roots = new System.Collections.Generic.List<GameObject>();
		GameObject Root(string name) { var go = new GameObject(name); go.SetActive(false); roots.Add(go); return go; }
		var info = Root("Map Info").AddComponent<mapInfo>();
		info.name = "Forest Edge";
		info.skipPreparation = skipPreparation;
		Root("Battle").AddComponent<Camera>().gameObject.AddComponent<Battle>();
		Root("manager").AddComponent<manager>().teamColors = new[] { Color.blue, Color.red, Color.white, Color.green };
		var allies = Root("Allies");
		allies.transform.position = new Vector3(-40, 0, 0);
		allies.AddComponent<radialReticle>().dotObject = Resources.Load<GameObject>("Reticle Dot");
		allies.AddComponent<spawnAllies>().defaultChars = new[] { flamChar.Orborel };
		GameObject s = Root("Spawner");
		s.transform.position = at;
		T spawner = s.AddComponent<T>();
		foreach (GameObject r in roots) r.SetActive(true);
		return spawner;
	}

	// Frames until the planning phase with every AI's plan laid (false if the battle ended first).
	static bool Plan()
	{
		for (int n = 0; n < 1200 && (manager.GetCurrentState() != transition.PLANNING_PHASE || manager.inst.waitingForAIs); n++) StandIn.Frame();
		return manager.GetCurrentState() == transition.PLANNING_PHASE;
	}

	static void Execute()
	{
		manager.PressPhaseButton();
		for (int n = 0; n < 30 && manager.GetCurrentState() == transition.PLANNING_PHASE; n++) StandIn.Frame();
	}

	static unit[] Units(int team) { return manager.allUnits.Where(u => u != null && u.team == team).ToArray(); }

	[Fact]
	public void ALevelAssemblesItsBattleDeploysThePartyAndTheArcherAimedByTheMouseWinsIt()
	{
		// A dummy foe stands where it is, so each aimed shot lands (the lost battle shows foes hitting the party).
		BuildLevel(EnemyType.Dummie);
		Assert.True(Plan());
		// The battle's grid, camera and UI are up; the scene's placeholder camera is off.
		Assert.True(Gridmap.inst.ClosestGrid(new Vector2(0, 60)).blocked);
		Assert.Same(camScript.inst.GetComponent<Camera>(), Camera.main);
		Assert.NotNull(uiCam.UICam());
		Assert.Equal("Logan", spawnAllies.followersUnits.Single().repMan.name);
		Assert.Equal(new Vector2(-40, 0), spawnAllies.followersUnits[0].truePos);
		unit archer = Units(0).Single(u => u.repMan.name == "Archer");
		unit foe = Units(1).Single();

		// Picked by a click, the archer aims her shot by the ability button and the mouse, then the vulnerary by
		// its key and the mouse, toward Logan.
		Click(Camera.main, archer.GetHome() + new Vector2(0, 5));
		Assert.Same(archer, player.inst.selected);
		Click(uiCam.UICam(), totalUI.inst.transform.Find("infoCard/Ability 0").position);
		Assert.Same(archer.powers[0], archer.aimingPower);
		Click(Camera.main, foe.GetHome() + new Vector2(0, 5));
		// The mouse leaves the foe (the info card shows the unit under it) before the Item key.
		StandIn.MoveMouse(Camera.main.WorldToScreenPoint(new Vector3(-40, 30, 0)));
		Frames(2);
		StandIn.ButtonDown("Item");
		Frames(1);
		StandIn.ButtonUp("Item");
		Assert.IsType<useitem>(archer.aimingPower);
		Click(Camera.main, new Vector3(-40, 30, 0));
		Assert.Equal(new[] { "Shoot", "Use Item" }, archer.AbilitiesPlanned().Select(a => a.name));
		Assert.Null(archer.aimingPower);

		// The arrow wounds the dummy; the archer shoots each turn she can till it falls.
		int foeFull = foe.health;
		Execute();
		Assert.True(Plan());
		Assert.True(foe.health < foeFull);
		for (int turn = 0; turn < 8 && Plan(); turn++)
		{
			if (archer.cooldowns[0] == 0)
			{
				Click(Camera.main, archer.GetHome() + new Vector2(0, 5));
				Click(uiCam.UICam(), totalUI.inst.transform.Find("infoCard/Ability 0").position);
				Click(Camera.main, foe.GetHome() + new Vector2(0, 5));
			}
			Execute();
		}
		Frames(300);

		// Won: the victory music plays and the post-battle screen shows.
		Assert.True(foe.Dead());
		Assert.True(manager.HasWon());
		Assert.True(winner.inst.alreadyWon);
		Assert.True(winner.inst.loopMusic.audOne.isPlaying);
		Assert.True(winner.inst.postBat.gameObject.activeInHierarchy);
		Assert.True(NewPostBattleScreen.Active());
		// A key leaves the screen once it has counted the experience, which the save's Logan keeps.
		Frames(300);
		StandIn.KeyDown(KeyCode.Space);
		Frames(2);
		man won = spawnAllies.followersUnits[0].repMan;
		Assert.True(won.experience > 0);
		Assert.Equal((won.level, won.experience), (fgm.GetParty()[0].level, fgm.GetParty()[0].experience));
		Assert.Empty(StandIn.errors);
	}

	[Fact]
	public void WhenThePartyFallsTheBattleIsLost()
	{
		BuildLevel(EnemyType.Swordsman);
		for (int turn = 0; turn < 8 && Plan(); turn++) Execute();
		Frames(60);
		Assert.True(manager.HasLost());
		Assert.All(Units(0), u => Assert.True(u.Dead()));
		Assert.True(defeat.inst.defeatObject.activeSelf);
		Assert.Equal(new Vector3(-10000, -10000, -10000), totalUI.inst.transform.position);
		Assert.Empty(StandIn.errors);
	}

	[Fact]
	public void EveryEnemyTypeSpawnsFromItsPrefabWithItsAIAndFightsATurn()
	{
		// Felina's sniper AI relocates between the scene's nodes.
		new GameObject("Node").transform.SetParent(new GameObject("SniperAI Nodes").transform);
		BuildLevel(EnemyType.Dummie);
		EnemyType[] types = Enum.GetValues(typeof(EnemyType)).Cast<EnemyType>().Where(t => t != EnemyType.None).ToArray();
		for (int i = 0; i < types.Length; i++)
		{
			var go = new GameObject(types[i] + " Spawner");
			go.SetActive(false);
			Spawner(go, types[i], 1, new Vector2(-40, 0) + (Vector2)(Quaternion.Euler(0, 0, 13 * i) * new Vector3(70, 0, 0)));
			go.SetActive(true);
		}
		Assert.True(Plan());
		unit[] foes = Units(1).Skip(1).ToArray();
		Assert.Equal(types, foes.Select(u => u.GetComponent<EnemyTypeInfo>().myType));
		Assert.All(foes, u => Assert.Equal(u.GetComponent<EnemyTypeInfo>().myType != EnemyType.Dummie, u.currentAI != null));
		Assert.Contains(foes, u => u.AbilitiesPlanned().Count > 0);

		Execute();
		Plan();
		Assert.All(Units(0), u => Assert.True(u.health < u.totalHealth));
		Assert.Empty(StandIn.errors);
	}

	// Felina from her spawner fights as her sniper AI plans: her aerial volley first, its twelve bombs falling on the
	// party in the next turn, in which she plans her piercer; wounded in her first turn, she plans her dash instead
	// and lays her way to another of the level's sniper nodes.
	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void FelinaBombardsThePartyWithHerVolleyThenPlansHerPiercerOrOnceWoundedDashesToAnotherNode(bool wounded)
	{
		var nodes = new GameObject("SniperAI Nodes").transform;
		foreach (int y in new[] { 0, 150, -150 })
		{
			var node = new GameObject("Node");
			node.transform.position = new Vector3(40, y, 0);
			node.transform.SetParent(nodes);
		}
		BuildLevel(EnemyType.Felina);
		Assert.True(Plan());
		unit felina = Units(1).Single();
		Assert.IsType<sniperAI>(felina.currentAI);
		Assert.IsType<felinaAerialShot>(Assert.Single(felina.AbilitiesPlanned()));
		Execute();
		if (wounded) felina.health -= 3;
		Assert.True(Plan());
		Assert.Equal(12, UnityEngine.Object.FindObjectsOfType<battleBomb>().Length);
		if (wounded)
		{
			Assert.IsType<felinaDashShot>(Assert.Single(felina.AbilitiesPlanned()));
			Assert.InRange(Mathf.Abs(felina.GetCurrentDragPoint().y), 140, 160);
		}
		else Assert.IsType<piercer>(Assert.Single(felina.AbilitiesPlanned()));
		Execute();
		Plan();
		Assert.All(Units(0), u => Assert.True(u.Dead()));
		Assert.Empty(StandIn.errors);
	}

	// On a level with a single sniper node, Felina wounded in her first turn plans her dash to that node, the only
	// one there is to go to.
	[Fact]
	public void FelinaWoundedOnALevelWithOneSniperNodeDashesToIt()
	{
		var node = new GameObject("Node");
		node.transform.position = new Vector3(40, 150, 0);
		node.transform.SetParent(new GameObject("SniperAI Nodes").transform);
		BuildLevel(EnemyType.Felina);
		Assert.True(Plan());
		unit felina = Units(1).Single();
		Execute();
		felina.health -= 3;
		Assert.True(Plan());
		Assert.IsType<felinaDashShot>(Assert.Single(felina.AbilitiesPlanned()));
		Assert.InRange(felina.GetCurrentDragPoint().y, 140, 160);
		Assert.Empty(StandIn.errors);
	}

	// Gregor from his prefab fights with his behaviour: he throws his axe at the party first, and his behaviour is told
	// where it lies, so he fights on unarmed until he picks it up.
	[Fact]
	public void GregorThrowsHisAxeAtTheParty()
	{
		BuildLevel(EnemyType.Gregor);
		Assert.True(Plan());
		unit gregor = Units(1).Single();
		var behavior = Assert.IsType<greyknightBehavior>(gregor.behavior);
		Assert.Equal(new[] { typeof(greyknightthrow), typeof(greyknightspin), typeof(greyknightspin) }, gregor.powers.Take(3).Select(p => p.GetType()));
		Assert.IsType<greyknightthrow>(Assert.Single(gregor.AbilitiesPlanned()));
		int partyHealth = Units(0).Sum(u => u.health);
		Execute();
		Assert.True(Plan());
		Assert.True(Units(0).Sum(u => u.health) < partyHealth);
		Assert.NotNull(behavior.axe);
		Assert.False(gregor.mobStats.hasWeapon);
		Assert.Empty(StandIn.errors);
	}

	// Felina from a level's own enemy spawner, with the level's roost (a golem node with its base and its perch) and
	// escape node: her behaviour starts, she flees for two turns and in the third walks to the roost and perches there,
	// out of reach.
	[Fact]
	public void FelinaFromALevelsSpawnerWalksToTheRoostAndPerches()
	{
		GameObject Node(string name, Vector2 at) { var node = new GameObject(name) { tag = "aiNode" }; node.transform.position = at; return node; }
		GameObject roost = Node("golemnode", new Vector2(200, 0));
		Node("base", new Vector2(200, 0)).transform.SetParent(roost.transform);
		Node("roost", new Vector2(200, 24)).transform.SetParent(roost.transform);
		Node("escapeNode", new Vector2(120, -80));
		BuildLevel(EnemyType.Dummie);
		var go = new GameObject("Felina Spawner");
		go.SetActive(false);
		go.transform.position = new Vector3(80, 0, 0);
		var spawner = go.AddComponent<enemySpawner>();
		spawner.team = 1;
		spawner.level = 20;
		spawner.mob = true;
		spawner.mobStats = new mobStat { name = "felina", vitality = 30, speed = 40 };
		go.SetActive(true);
		Assert.True(Plan());
		unit felina = spawner.spawned;
		var behavior = Assert.IsType<felinaBehavior>(felina.behavior);
		Assert.Equal("felina", behavior.code);
		Assert.True(behavior.dodgeCannons);
		for (int turn = 0; turn < 6 && !felina.status.keepStatic && Plan(); turn++) Execute();
		Assert.Equal(new Vector2(200, 0), felina.truePos);
		Assert.True(felina.status.keepStatic);
		Assert.Equal(Vector3.zero, felina.transform.Find("unitSelector").localScale);
		Assert.Empty(StandIn.errors);
	}

	// A peaceful place (its camera, map info and the game manager kept from before, Logan of the party among its
	// townsfolk) where the O key starts a fight on the spot: the battle's set-up comes in with its own camera, grid
	// and manager, and Logan fights where he stood. When a foe spawned there falls to him, the post-battle screen
	// counts his experience, which the save keeps.
	[Fact]
	public void APeacefulPlaceBreaksIntoBattleOnTheSpotAndItsWinGivesThePartyItsExperience()
	{
		tools.CreateFromResources("fgm");
		var cam = new GameObject("Main Camera");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		new GameObject("Map Info").AddComponent<mapInfo>().name = "Meadow";
		var spot = new GameObject("Sudden Battle");
		spot.transform.position = new Vector3(30, 40, 0);
		spot.AddComponent<SuddenBattle>();
		var logan = new GameObject("Logan");
		logan.transform.position = new Vector3(10, 40, 0);
		logan.AddComponent<BoxCollider2D>();
		logan.AddComponent<peaceDrawer>();
		logan.AddComponent<manRef>().overrideCharacter = flamChar.Logan;
		logan.AddComponent<civilian>();
		Frames(5);
		StandIn.KeyDown(KeyCode.O);
		Frames(1);
		StandIn.KeyUp(KeyCode.O);
		Frames(30);

		Assert.True(Plan());
		Assert.True(mapInfo.inst.skipPreparation);
		Assert.False(cam.activeSelf);
		Assert.Same(camScript.inst.GetComponent<Camera>(), Camera.main);
		Assert.Equal(new Vector2(30, 40), camScript.inst.truePos);
		Assert.True(Gridmap.Created());
		Assert.NotNull(totalUI.inst);
		unit ally = Assert.Single(spawnAllies.followersUnits);
		var go = new GameObject("Foe Spawner");
		go.SetActive(false);
		Spawner(go, EnemyType.Dummie, 1, new Vector2(60, 40));
		go.SetActive(true);
		Frames(2);
		Units(1).Single().Die(ally);
		Frames(300);
		Assert.True(winner.inst.postBat.gameObject.activeInHierarchy);
		Assert.Same(ally.repMan, Assert.Single(winner.inst.postBat.followers));
		Frames(300);
		StandIn.KeyDown(KeyCode.Space);
		Frames(2);
		Assert.True(ally.repMan.experience > 0);
		Assert.Equal(ally.repMan.experience, fgm.GetCaravan().CallPartyMember(flamChar.Logan).experience);
		Assert.Empty(StandIn.errors);
	}

	[Fact]
	public void ThePartyIsDeployedAtItsMarkersAfterThePreparationsAndFights()
	{
		MainSpawner foe = Level<MainSpawner>(false, new Vector2(40, 0));
		foe.enemyType = EnemyType.Swordsman;
		Frames(200);
		Assert.True(preparationsMenu.preparing);
		preparations_spawnPoint[] markers = UnityEngine.Object.FindObjectsOfType<preparations_spawnPoint>();
		Assert.Equal(2, markers.Count(m => m.gameObject.activeSelf));

		// Logan's marker dragged up, then the phase button begins the battle.
		Drag(Camera.main, new Vector3(-40, 0, 0), Camera.main, new Vector3(-30, 10, 0));
		Vector3 phase = NewPhaseButton.inst.transform.position;
		Drag(uiCam.UICam(), phase, uiCam.UICam(), phase);

		Assert.True(Plan());
		Assert.Equal(new[] { "Logan", "Orborel" }, spawnAllies.followersUnits.Select(u => u.repMan.name));
		Assert.Equal(new Vector2(-30, 9), spawnAllies.followersUnits[0].truePos);
		Assert.Equal(new Vector2(-24, -1), spawnAllies.followersUnits[1].truePos);
		// The swordsman's lunges wound them (a unit at full health has half its vitality).
		for (int turn = 0; turn < 3 && Plan(); turn++) Execute();
		Assert.Contains(spawnAllies.followersUnits, u => u.health < u.repMan.vitality / 2);
		Assert.Empty(StandIn.errors);
	}

	[Fact]
	public void ATotemPowerBoughtInTheMenuIsPulledFromItsBattleSlotAndDroppedOnTheParty()
	{
		tools.CreateFromResources("fgm");
		fgm.LoadSave(new gameSave(true, "Ann"));
		caravan c = fgm.GetCaravan();
		(c.blood, c.light, c.shadow) = (12, 12, 12);
		TotemMenu.active = true;
		Frames(3);
		Transform surge = TotemMenu.inst.tree.transform.Find("Surge");
		Drag(TotemMenu.inst.cam, surge.position, TotemMenu.inst.cam, surge.position);
		TotemMenu.active = false;
		Assert.Equal(2, c.blood);

		Level<MainSpawner>(true, new Vector2(60, 0)).enemyType = EnemyType.Dummie;
		Assert.True(Plan());
		Frames(60);
		AbbolAbility slot = AbbolAbilities.inst.abilities[0];
		Assert.Equal("surge", slot.power);
		unit logan = spawnAllies.followersUnits[0];
		Drag(uiCam.UICam(), slot.GetComponentInChildren<Collider2D>().bounds.center, Camera.main, logan.GetHome());
		Frames(30);

		TimedBattleEffect dropped = Assert.Single(UnityEngine.Object.FindObjectsOfType<TimedBattleEffect>());
		Assert.Equal("surge", dropped.power);
		Assert.Equal(1, slot.usesSoFar);
		manager.PressPhaseButton();
		// Where it fires in the acting phase, Logan's surge shows its particles on him.
		bool surged = false;
		for (int n = 0; n < 200 && !surged; n++, StandIn.Frame())
			surged = logan.drawer.GetComponentsInChildren<ParticleSystem>().Any(p => p.name.StartsWith("surgeEffectParticles"));
		Assert.True(surged);
		Assert.Empty(StandIn.errors);
	}

	// A swordmaster from an enemy spawner, its job's first ability a spin slash, spins at the party beside it and fells both.
	[Fact]
	public void AnEnemySwordmasterSpinSlashesTheParty()
	{
		enemySpawner spawner = Level<enemySpawner>(true, new Vector2(-32, 16));
		spawner.job = fjob.Swordmaster;
		spawner.level = 3;
		spawner.seed = 1;
		spawner.team = 1;
		Assert.True(Plan());
		Assert.IsType<spinslash>(Assert.Single(spawner.spawned.AbilitiesPlanned()));
		Execute();
		Plan();
		Assert.All(spawnAllies.followersUnits, u => Assert.True(u.Dead()));
		Assert.Empty(StandIn.errors);
	}
	// A match's level whose party chooser (a prematchSpawner with one place, at (-60, 0)) holds fewer places than
	// the party (the debug save's Logan, and Orborel added): the place's figure stands at its point, the click on
	// it shows the party in a row, a click on Orborel there swaps him in, and Begin spawns him at the place.
	[Fact]
	public void ThePrematchChooserSwapsInAPartyMemberAndBeginSpawnsHimAtThePlace()
	{
		var roots = new System.Collections.Generic.List<GameObject>();
		GameObject Root(string name) { var go = new GameObject(name); go.SetActive(false); roots.Add(go); return go; }
		Root("Map Info").AddComponent<mapInfo>().skipPreparation = true;
		Root("Battle").AddComponent<Camera>().gameObject.AddComponent<Battle>();
		Root("manager").AddComponent<manager>().teamColors = new[] { Color.blue, Color.red, Color.white, Color.green };
		var chooser = Root("Prematch").AddComponent<prematchSpawner>();
		chooser.points = new[] { Root("Point").transform };
		chooser.points[0].position = new Vector3(-60, 0, 0);
		chooser.numAlliesAllowed = 1;
		chooser.addTheseCharacters = new[] { flamChar.Orborel };
		foreach (GameObject r in roots) r.SetActive(true);
		Frames(30);

		manDrawer place = chooser.GetComponentsInChildren<manDrawer>().Single(d => d.name == "charPreview");
		Assert.Equal(new Vector3(-60, 0, 0), place.transform.position);
		Click(Camera.main, place.transform.position);
		manDrawer[] row = GameObject.Find("choiceHolder").GetComponentsInChildren<manDrawer>();
		Assert.Equal(new[] { -44f, -28f }, row.Select(d => d.transform.position.x));
		Click(Camera.main, row.Single(d => d.current.currentCharacter == flamChar.Orborel).transform.position);
		Assert.Equal(flamChar.Orborel, place.current.currentCharacter);
		Click(uiCam.UICam(), chooser.GetComponentInChildren<spriteState>().transform.position);

		Assert.True(Plan());
		unit orborel = Assert.Single(spawnAllies.followersUnits);
		Assert.Equal(flamChar.Orborel, orborel.repMan.currentCharacter);
		Assert.Equal(new Vector2(-60, -4), orborel.truePos);
		// The first number key, the mouse off the chooser's button, selects the first of the party the chooser spawned.
		StandIn.MoveMouse(Camera.main.WorldToScreenPoint(new Vector3(0, 60, 0)));
		StandIn.Frame();
		Assert.Null(Host.Program.Do("key Alpha1"));
		Assert.Same(orborel, player.inst.selected);
		Assert.Empty(StandIn.errors);
	}

	// In battle the pause menu offers Forfeit, which fells the party; after the defeat it offers Restart and Map, and
	// Restart takes back what the lost level gave (Orborel, marked as joining in it) and loads the level again.
	[Fact]
	public void ThePauseMenuForfeitsTheBattleAndAfterTheDefeatRestartsTheLevel()
	{
		UnityEngine.SceneManagement.SceneManager.LoadScene("forestEdge");
		StandIn.Frame();
		Level<MainSpawner>(true, new Vector2(60, 0)).enemyType = EnemyType.Dummie;
		Assert.True(Plan());
		void Do(string line) { Assert.Null(Host.Program.Do(line)); Host.Program.Settle(); }
		Do("key Escape");
		Assert.Equal("[forestEdge]\n  [RESUME]\n  [FORFEIT]\n  [TITLE]\n  [OPTIONS]\n  [FEEDBACK]", Host.View.Show());
		Do("click Forfeit");
		Assert.All(Units(0), u => Assert.True(u.Dead()));
		Frames(60);
		Assert.True(defeat.inst.defeatObject.activeSelf);
		Do("key Escape");
		Assert.Equal("[forestEdge]\n  [RESTART]\n  [MAP]\n  [TITLE]\n  [OPTIONS]\n  [FEEDBACK]", Host.View.Show());
		fgm.GetParty().Single(m => m.character == flamChar.Orborel).justAddedThisLevel = true;

		Do("click Restart");
		Assert.Equal("forestEdge", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Assert.True(manager.inst == null);
		Assert.DoesNotContain(fgm.GetParty(), m => m.character == flamChar.Orborel);
		Assert.Empty(StandIn.errors);
	}
}
