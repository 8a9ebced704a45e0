using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs that join several parts, on a level's scene contents played through the prefabs that the start registers:
// the preparations, a totem power bought in the menu and dropped in battle, and the enemies' job abilities.
public class IntegrationTests : IDisposable
{
	readonly string dir = Directory.CreateTempSubdirectory("tintegration").FullName;

	public IntegrationTests()
	{
		StandIn.Reset();
		fgm.inst = null;
		manager.inst = null;
		player.inst = null;
		winner.inst = null;
		defeat.inst = null;
		soundPlayer.inst = null;
		abilityPrefabs.inst = null;
		Pathfinder.inst = null;
		Gridmap.inst = null;
		loadingScreen.inst = null;
		mapInfo.inst = null;
		partyMenu.inst = null;
		partyMenu.enabled = TotemMenu.active = false;
		spawnAllies.inst = null;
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
		var loading = new GameObject("Loading Screen");
		loading.AddComponent<Camera>().enabled = false;
		var ls = loading.AddComponent<loadingScreen>();
		ls.cover = new GameObject("cover").AddComponent<SpriteRenderer>();
		ls.icon = new GameObject("icon").AddComponent<SpriteRenderer>();
	}

	public void Dispose()
	{
		StandIn.Reset();
		NewPostBattleScreen.active = TotemMenu.active = manager.STAYONNOPHASE = preparationsMenu.preparing = false;
		Directory.Delete(dir, true);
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

	static void Frames(int n) { for (int i = 0; i < n; i++) StandIn.Frame(); }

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

	static bool Plan()
	{
		for (int n = 0; n < 1200 && (manager.GetCurrentState() != transition.PLANNING_PHASE || manager.inst.waitingForAIs); n++) StandIn.Frame();
		return manager.GetCurrentState() == transition.PLANNING_PHASE;
	}

	static void Execute()
	{
		manager.PressPhaseButton();
		Frames(30);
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
}
