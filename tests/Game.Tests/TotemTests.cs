using System;
using System.IO;
using UnityEngine;
using Xunit;

public class TotemTests : IDisposable
{
	readonly string dir = Path.Combine(Path.GetTempPath(), "totemtests-" + Guid.NewGuid().ToString("N"));
	TotemMenu menu;

	public TotemTests()
	{
		StandIn.Reset();
		fgm.inst = null;
		TotemMenu.active = false;
		FInput.mousePosition = Vector3.zero;
		FInput.clicked_down_on = null;
		Screen.width = 800;
		Screen.height = 600;
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
		gameSaveLoader.dataPath = Application.persistentDataPath + "/Saves/" + version.GetVersion();
	}

	public void Dispose()
	{
		TotemMenu.active = false;
		TotemMenu.inst = null;
		StandIn.Reset();
		if (Directory.Exists(dir)) Directory.Delete(dir, true);
	}

	static void Power(string name, int red, int gold, int blue)
	{
		StandIn.Prefab("Totem Powers/" + name, go =>
		{
			var p = go.AddComponent<TotemPower>();
			(p.redCost, p.goldCost, p.blueCost) = (red, gold, blue);
		});
	}

	// A new game with the caravan's blood, light and shadow, and the totem menu open.
	caravan NewGame(int blood, int light, int shadow)
	{
		Host.Scenes.RegisterPrefabs();
		// Surge costs 3 blood, 2 light and 1 shadow; each of the others 5 blood.
		Power("surge", 3, 2, 1);
		foreach (string p in new[] { "fortify", "spire", "restoration", "shade", "twilight", "shockwave" }) Power(p, 5, 0, 0);
		tools.CreateFromResources("fgm");
		menu = TotemMenu.inst;
		fgm.LoadSave(new gameSave(true, "Ann"));
		caravan c = fgm.GetCaravan();
		(c.blood, c.light, c.shadow) = (blood, light, shadow);
		TotemMenu.active = true;
		StandIn.Frame();
		StandIn.Frame();
		return c;
	}

	// The player's click on a power of the open menu.
	void Click(string power)
	{
		StandIn.MoveMouse(menu.cam.WorldToScreenPoint(menu.tree.transform.Find(power).position));
		StandIn.Run(0.05f);
		StandIn.MouseDown(0);
		StandIn.Run(0.1f);
		StandIn.MouseUp(0);
		StandIn.Run(0.1f);
	}

	[Fact]
	public void BuyingAnAffordablePowerTakesItsCostsUnlocksAndEquipsIt()
	{
		caravan c = NewGame(7, 5, 3);
		Assert.True(menu.cam.enabled);

		Click("Surge");

		Assert.Equal((4, 3, 2), (c.blood, c.light, c.shadow));
		Assert.True(fgm.CurrentSave().HasFact("totemUnlocked_surge"));
		Assert.Equal(1, TotemMenu.NumTotemsAvailable());
		Assert.True(menu.equipped[0].gameObject.activeSelf);
		Assert.Equal("Surge", menu.equipped[0].name);
		Assert.False(menu.equipped[1].gameObject.activeSelf);
		Assert.Empty(StandIn.errors);
	}

	// Fortify opens up once Surge is owned, but costs more blood than is left; Surge, affordable again, is owned already.
	[Fact]
	public void AnUnaffordableOrOwnedPowerChangesNothing()
	{
		caravan c = NewGame(7, 5, 3);
		Click("Surge");
		Click("Fortify");
		Click("Surge");

		Assert.Equal((4, 3, 2), (c.blood, c.light, c.shadow));
		Assert.False(fgm.CurrentSave().HasFact("totemUnlocked_fortify"));
		Assert.False(menu.equipped[1].gameObject.activeSelf);
		Assert.Empty(StandIn.errors);
	}
}
