using System;
using System.IO;
using UnityEngine;
using Xunit;

// Slips of the first commit seen in play: a battle trigger's routine, the AI's aimed attacks, a fire patch in
// single player, a caravan's save with every item, the deep copy, the totem tooltip, a relative auto cone, a
// blockade cast again, an object switcher and a loading-in activator with no loading screen.
public class SlipTests : IDisposable
{
	readonly string dir = Directory.CreateTempSubdirectory("tslips").FullName;
	unit knight;

	public SlipTests()
	{
		StandIn.Reset();
		fgm.inst = null;
		manager.inst = null;
		player.inst = null;
		winner.inst = null;
		soundPlayer.inst = null;
		abilityPrefabs.inst = null;
		spriteRef.inst = null;
		jobNames.inst = null;
		Pathfinder.inst = null;
		Gridmap.inst = null;
		loadingScreen.inst = null;
		dialogueScreen.inst = null;
		camScript.inst = null;
		gameStateIndex.ResetAll();
		manager.stillActing = manager.preventTurnEnd = manager.STAYONNOPHASE = manager.totalPause = false;
		fgm.cutscene = manager.cutscene = manager.cannotExecute = loadingScreen.isLoading = false;
		loadingScreen.done = true;
		unit.timeScale = 1f;
		unit.GlobalDamageCheckers.Clear();
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
		gameSaveLoader.dataPath = Application.persistentDataPath + "/Saves/" + version.GetVersion();
		Host.Scenes.RegisterPrefabs();
	}

	public void Dispose()
	{
		StandIn.Reset();
		gameStateIndex.ResetAll();
		fgm.cutscene = manager.cutscene = manager.cannotExecute = false;
		Directory.Delete(dir, true);
	}

	// A battle scene as AITests builds it: the game manager, the scene's objects, the player's knight at the given
	// spot and the manager.
	void Battle(Vector2 knightAt)
	{
		tools.CreateFromResources("fgm");
		AITests.BattleScene();
		knight = new UnitToSpawn(new man { name = "Knight", _vitality = 20 }) { position = (Vector3)knightAt }.Spawn();
		AITests.Manager();
	}

	// An enemy of the given type and abilities, spawned as a level's MainSpawner does.
	static unit Enemy(EnemyType type, string[] abilities, Vector2 at)
	{
		StandIn.Prefab("Enemies/" + type, go =>
		{
			var info = go.AddComponent<EnemyTypeInfo>();
			info.myType = type;
			info.vit = 10;
			info.str = 4;
			info.rng = 2;
			info.abilities = abilities;
			info.mobName = info.behavior = "";
			go.AddComponent<gruntAI>();
		});
		return AITests.Spawn(type, at);
	}

	static void Execute()
	{
		manager.PressPhaseButton();
		for (int n = 0; n < 10 && manager.GetCurrentState() != transition.ACTION_PHASE; n++) StandIn.Frame();
		Assert.Equal(transition.ACTION_PHASE, manager.GetCurrentState());
	}

	[Fact]
	public void ABattleTriggerRunsItsRoutineOnce()
	{
		Battle(new Vector2(40, 48));
		// A zone far from the knight that fires while no friendly stands in it, earning 10 silver.
		var zone = new GameObject("trigger");
		zone.SetActive(false);
		zone.transform.position = new Vector3(280, 48, 0);
		zone.AddComponent<BoxCollider2D>().size = new Vector2(16, 16);
		var earn = zone.AddComponent<cutsceneActionReader>();
		earn.runOnStart = earn.runAfterPreparation = earn.stopGameplay = false;
		earn.arr = new[] { new cutsceneActionReader.action { text = "/earn:10" } };
		var trigger = zone.AddComponent<BattleTrigger>();
		trigger.toActivate = trigger.toDeactivate = new GameObject[0];
		trigger.routines = new doRoutine[] { earn };
		trigger.runRoutinesConsecutively = true;
		zone.SetActive(true);
		int silver = fgm.CurrentSave().saveCaravan.silver;

		StandIn.Run(5f);

		Assert.True(trigger.HasBeenTriggered());
		Assert.Equal(silver + 10, fgm.CurrentSave().saveCaravan.silver);
		Assert.Empty(StandIn.errors);
	}

	[Fact]
	public void AnEnemysCleaveDashesAtItsTarget()
	{
		// The origin lies behind the enemy, away from the knight. With its stab cooling, the enemy weighs its
		// cleave at each point of its walk.
		Battle(new Vector2(200, 48));
		unit grunt = Enemy(EnemyType.Soldier, new[] { "stab", "cleave" }, new Vector2(100, 48));
		grunt.cooldowns[0] = 9;
		var cleave = (cleave)grunt.powers[1];
		AITests.Plan();
		Assert.Equal(new ability[] { cleave }, grunt.AbilitiesPlanned());

		Execute();
		int full = knight.health;
		for (int n = 0; n < 900 && manager.GetCurrentState() == transition.ACTION_PHASE && knight.health == full; n++) StandIn.Frame();
		Assert.True(knight.health < full);
		Assert.True(cleave.velocity.x > 0.9f);
		Assert.Empty(StandIn.errors);
	}

	[Fact]
	public void AnEnemyArcherAimsItsShotAtItsTarget()
	{
		Battle(new Vector2(200, 48));
		unit archer = Enemy(EnemyType.Archer, new[] { "stab", "shoot" }, new Vector2(100, 48));
		archer.cooldowns[0] = 9;
		AITests.Plan();
		ability shot = Assert.Single(archer.AbilitiesPlanned());
		Assert.Same(archer.powers[1], shot);
		Assert.Equal(knight.GetHome(), shot.clickPos);
		Assert.Empty(StandIn.errors);
	}

	[Fact]
	public void AFirePatchBurnsWhoStandsInItInSinglePlayer()
	{
		Battle(new Vector2(40, 48));
		AITests.Plan();
		var fire = new GameObject("fire patch");
		fire.transform.position = new Vector3(40, 48, 0);
		fire.AddComponent<damageCircle>().fire = true;
		StandIn.Frame();
		Assert.False(knight.ConditionPreventsAI());

		// Set alight in the turn, the knight burns through the next and is out at the one after.
		Execute();
		StandIn.Frame();
		Assert.True(knight.ConditionPreventsAI());
		AITests.Plan();
		int full = knight.health;
		Execute();
		StandIn.Run(3f);
		Assert.True(knight.health < full);
		AITests.Plan();
		Assert.False(knight.ConditionPreventsAI());
		Assert.Empty(StandIn.errors);
	}

	[Fact]
	public void ACaravanWithABreastplateIsSavedAndLoadedBack()
	{
		tools.CreateFromResources("fgm");
		gameSaveLoader.AllSaves();
		var gs = new gameSave(true, "Ann");
		gs.saveCaravan.AddItem(getBattleEquipable.GetBattleEquipable("Breastplate"));
		gameSaveLoader.Save(gs, gs.saveName);

		Assert.Contains(gameSaveLoader.Load("Ann.flam").saveCaravan.inventory, i => i is breastplate);
		Assert.Empty(StandIn.errors);
	}

	[Fact]
	public void ObjectCopierClonesAnObjectEqualAndSeparate()
	{
		var p = new partyMember { character = flamChar.Logan, level = 3, prevJobs = new[] { fjob.Soldier } };

		partyMember copy = ObjectCopier.Clone(p);

		Assert.NotSame(p, copy);
		Assert.NotSame(p.prevJobs, copy.prevJobs);
		Assert.Equal((flamChar.Logan, 3), (copy.character, copy.level));
		Assert.Equal(p.prevJobs, copy.prevJobs);
	}

	// A slot's button hovered, then a timed effect of no slot with no button under the cursor: the tooltip shows
	// the slot's uses, then the effect's power and time with no uses.
	[Fact]
	public void TheTotemTooltipOverATimedEffectDropsTheUsesOfASlotHoveredBefore()
	{
		Battle(new Vector2(40, 48));
		var slot = new GameObject("slot");
		slot.transform.position = new Vector3(-100, 0, 0);
		AbbolAbility ability = slot.AddComponent<AbbolAbility>();
		ability.enabled = false;
		(ability.power, ability.totalUses, ability.usesSoFar) = ("surge", 3, 1);
		menuButton pull = NetTests.Under<menuButton>(slot, "Pull");
		pull.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(16, 16);
		var effect = new GameObject("effect").AddComponent<TimedBattleEffect>();
		effect.enabled = false;
		(effect.power, effect.time) = ("surge", 1.5f);

		var go = new GameObject("totem cast info");
		go.SetActive(false);
		var tip = go.AddComponent<UI_TotemCastInfo>();
		tip.timestamp = NetTests.Under<TextMesh>(go, "time");
		tip.icon = NetTests.Under<SpriteRenderer>(go, "icon");
		tip.nameTex = NetTests.Under<TextMesh>(go, "name").gameObject.AddComponent<readOut>();
		tip.descriptionTex = NetTests.Under<TextMesh>(go, "description").gameObject.AddComponent<readOut>();
		tip.usesPerBattle = NetTests.Under<TextMesh>(go, "uses");
		tip.bg = NetTests.Under<SpriteRenderer>(go, "bg");
		tip.bg.gameObject.AddComponent<BoxCollider2D>();
		tip.bg.transform.position = new Vector3(500, 500, 0);
		go.SetActive(true);

		StandIn.MoveMouse(Camera.main.WorldToScreenPoint(pull.transform.position));
		StandIn.Run(0.1f);
		Assert.Equal("2/3", tip.usesPerBattle.text);
		StandIn.MoveMouse(Camera.main.WorldToScreenPoint(new Vector3(-200, 0, 0)));
		TimedBattleEffect.currentMouseOver = effect;
		StandIn.Run(0.1f);
		TimedBattleEffect.currentMouseOver = null;

		Assert.Equal("1.5", tip.timestamp.text);
		Assert.False(tip.usesPerBattle.gameObject.activeSelf);
		Assert.Empty(StandIn.errors);
	}

	// An auto cone aimed relative to its caster looks for targets where it is aimed.
	[Fact]
	public void ARelativeAutoConeFindsTheEnemyWhereItIsAimed()
	{
		Battle(new Vector2(40, 48));
		unit grunt = Enemy(EnemyType.Soldier, new[] { "stab" }, new Vector2(100, 48));
		var aim = new stab();
		aim.StartUp(knight);
		(aim.fMode, aim.autoRadius, aim.isRelative) = (ability.FiringMode.Auto, 10f, true);
		aim.relativeClickPos = grunt.truePos - knight.truePos;

		Assert.Same(grunt, aim.FindInAutoCone(false));
		Assert.Empty(StandIn.errors);
	}

	// A blockade's hitbox arc turns with the click of each cast, as its cone does.
	[Fact]
	public void ABlockadeCastAgainGuardsTowardItsNewClick()
	{
		Battle(new Vector2(40, 48));
		var guard = new blockade();
		guard.StartUp(knight);
		guard.relativeClickPos = Vector2.right * 10;
		guard.StartAbility();
		guard.relativeClickPos = Vector2.up * 10;
		guard.StartAbility();

		Vector2[] arc = knight.transform.Find("BlockadeHitbox").GetComponent<EdgeCollider2D>().points;
		Assert.True(Vector2.Angle(arc[7] + arc[8], Vector2.up) < 1f);
		Assert.Empty(StandIn.errors);
	}

	// A child one of whose ';'-separated names is the saved value is shown, and the default is not.
	[Fact]
	public void AnObjectSwitcherShowsTheChildNamedForTheSavedValueAndNotTheDefault()
	{
		tools.CreateFromResources("fgm");
		fgm.LoadSave(new gameSave(true, "Ann"));
		gameSave.SetString("weather", "rain");
		var go = new GameObject("switcher");
		go.SetActive(false);
		go.AddComponent<objectSwitcher>().stringToCheck = "weather";
		GameObject wet = NetTests.Child(go, "storm;rain"), dry = NetTests.Child(go, "DEFAULT");

		go.SetActive(true);

		Assert.True(wet.activeSelf);
		Assert.False(dry.activeSelf);
		Assert.Empty(StandIn.errors);
	}

	// A scene started without the loading screen kept from the title shows its object at once.
	[Fact]
	public void ALoadingInActivatorWithNoLoadingScreenShowsItsObject()
	{
		var shown = new GameObject("cutscene");
		shown.SetActive(false);
		var activator = new GameObject("activator").AddComponent<loadingInActivator>();
		activator.objectToActivate = shown;

		StandIn.Run(0.1f);

		Assert.True(shown.activeSelf);
		Assert.False(activator.gameObject.activeSelf);
		Assert.Empty(StandIn.errors);
	}
}
