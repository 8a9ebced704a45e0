// The prefabs a battle loads by name, in their plainest working form: the components, children and fields that
// the battle code reads from them; art and effects are blank placeholders.
using System;
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static void RegisterBattlePrefabs()
		{
			// A level's battle: the grid scanned from the obstacles over the manager's default bounds, with its
			// pathfinder; the battle camera. (Main Battle Objects, of which nothing is read, stays a blank placeholder.)
			StandIn.Prefab("Battle Assets/Gridmap", go =>
			{
				Gridmap grid = go.AddComponent<Gridmap>();
				grid.autoStart = grid.createFromScan = true;
				grid.scanOrigin = new Vector2(-500, -500);
				grid.scanWidth = grid.scanHeight = 1000;
				grid.scanMask = LayerMask.GetMask("obstacle");
				go.AddComponent<Pathfinder>().currentGrid = grid;
			});
			StandIn.Prefab("Battle Assets/Battle Cameras", go =>
			{
				var cam = Child(go, "Main Camera");
				cam.tag = "MainCamera";
				cam.AddComponent<Camera>();
				cam.AddComponent<camScript>();
			});
			// A battle that breaks out in a peaceful place: the battle's set-up (its placeholder camera) and its manager.
			StandIn.Prefab("Battle Assets/Battle Setup", go =>
			{
				go.AddComponent<Camera>();
				go.AddComponent<Battle>();
				Child(go, "manager").AddComponent<manager>().teamColors = new[] { Color.blue, Color.red, Color.white, Color.green };
			});

			// A party member's spawn marker in the preparations: dragged by its collider and body, drawn by its
			// drawer, highlighted and selected by two sprites, with the unit it becomes (inactive till then).
			StandIn.Prefab("allySpawnPoint", go =>
			{
				go.AddComponent<BoxCollider2D>().size = new Vector2(8, 8);
				go.AddComponent<Rigidbody2D>();
				Child(Child(go, "drawerParent"), "drawer").AddComponent<manDrawer>();
				var point = go.AddComponent<preparations_spawnPoint>();
				Fill(point, "sel", "hl", "ps", "spawnPs");
				var u = Child(go, "toSpawnTo");
				u.SetActive(false);
				point.toSpawnTo = Unit(u);
			});

			// The card that names the place as the battle begins, with its own camera and shaker.
			StandIn.Prefab("Entrance Card", go =>
			{
				go.transform.position = new Vector3(5000, -5000, 0);
				var card = go.AddComponent<EntranceCard>();
				Fill(card, "card", "text", "outline", "cam", "hitParticles", "dangerParticles");
				card.cam.gameObject.AddComponent<camShaker>();
			});
			// The button over something to interact with, its label and its sprite.
			StandIn.Prefab("InteractButton", go =>
			{
				var b = go.AddComponent<InteractButton>();
				b.mb = Button(go, "Interact", 0, "");
				b.mb.regulars = new[] { Color.white };
				b.text = b.mb.texts[0];
				b.main = b.mb.sprites[0];
			});
			StandIn.Prefab("civilianDialogueBox", go =>
			{
				var box = go.AddComponent<civilianDialogueBox>();
				Fill(box, "speakSound", "darkBox", "textReader", "nameText");
				box.textReader.gameObject.AddComponent<TextMesh>();
				box.textReader.gameObject.AddComponent<MeshRenderer>();
			});
			StandIn.Prefab("smallDialogueBox", go =>
			{
				var box = go.AddComponent<smallDialogueBox>();
				Fill(box, "darkBox", "textReader");
				box.textReader.gameObject.AddComponent<TextMesh>();
				box.textReader.gameObject.AddComponent<MeshRenderer>();
			});
			// The multiplayer pre-match's begin button: a sprite with its two states and a collider.
			StandIn.Prefab("beginButton", go =>
			{
				go.AddComponent<SpriteRenderer>();
				go.AddComponent<BoxCollider2D>().size = new Vector2(32, 16);
				go.AddComponent<spriteState>().states = new Sprite[2];
			});
			// The party chooser before a match (prematchSpawner): the cursors over a slot and a choice, each slot's
			// highlight, the chosen member's text, the choice row's flash and the puff where a member switches in.
			foreach (string cursor in new[] { "cursorSelect", "cursorHighlight", "charChooseHighlight" })
				StandIn.Prefab(cursor, go => go.AddComponent<SpriteRenderer>());
			StandIn.Prefab("choiceText", go => go.AddComponent<TextMesh>());
			StandIn.Prefab("2bl", go => { go.AddComponent<SpriteRenderer>(); go.AddComponent<anim2D>(); });
			StandIn.Prefab("charSwitch", go => { go.AddComponent<SpriteRenderer>(); go.AddComponent<anim2D>().frames = Resources.LoadAll<Sprite>("charSwitch"); });
			// The point a checkmate match is won on: a ring of dots, a crown to click, its hover text.
			StandIn.Prefab("CheckmateCapturePoint", go =>
			{
				go.AddComponent<BoxCollider2D>().size = new Vector2(16, 16);
				go.AddComponent<menuMouseOver>();
				Reticle(go, Resources.Load<GameObject>("Reticle Dot"));
				var point = go.AddComponent<CheckmateCapturePoint>();
				point.crown = Button(go, "Crown", 8, "").sprites[0];
			});
			// The multiplayer maps, their origin at the center: each team's spawn point (team 1 faces left) and two
			// points the enemies come from.
			foreach (string map in new[] { "Test Map", "nochwood", "uhr", "city" })
				StandIn.Prefab("NetGamesMaps/" + map, go =>
				{
					go.AddComponent<NetGamesMap>();
					foreach (var (team, enemy, x, y) in new[] { (0, false, -64, 0), (1, false, 64, 0), (0, true, 0, 96), (0, true, 0, -96) })
					{
						var point = Child(go, enemy ? "Enemy Spawn" : "Team " + team + " Spawn").AddComponent<NetGamesMap_Spawn>();
						point.team = team;
						point.enemy = enemy;
						point.transform.localPosition = new Vector3(x, y, 0);
						if (team == 1) point.transform.up = Vector2.left;
					}
				});
			// The map's edge, laid in segments copied from the border piece.
			StandIn.Prefab("BorderConstructor", go => Fill(go.AddComponent<BorderConstructor>(), "borderObject"));
			// The poses a unit can be put in (one frame each, every part at its place).
			foreach (string pose in new[] { "regular", "leap", "stunned", "block" })
				StandIn.Prefab("HumanAnimations/" + pose, go => go.AddComponent<HumanAnimation>().data = new HumanAnimation.Data { frames = new[] { new HumanAnimation.Frame() } });
			StandIn.Prefab("teamColorsHolder", go => go.AddComponent<teamColorsHolder>().teamColors = new[] { Color.blue, Color.red, Color.white, Color.green });

			// Totem powers: dragged from their slot by the placer, dropped as a timed effect on the timeline, each
			// power's prefab holding its costs and radius and the effect it does.
			StandIn.Prefab("AbbolAbilityPlacer", go => Fill(go.AddComponent<AbbolAbilityPlacer>(), "lilEffect"));
			StandIn.Prefab("TimedBattleEffect", go =>
			{
				go.AddComponent<SpriteRenderer>();
				go.AddComponent<CircleCollider2D>().radius = 8;
				go.AddComponent<menuButton>();
				var effect = go.AddComponent<TimedBattleEffect>();
				Fill(effect, "powerSprite", "line", "num");
				effect.powerSprite.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(16, 16);
				effect.powerSprite.gameObject.AddComponent<menuButton>();
				Child(go, "MouseOver").AddComponent<CircleCollider2D>();
				Reticle(Child(go, "Radius"), Resources.Load<GameObject>("Reticle Dot"));
			});
			foreach (Type power in new[] { typeof(Fortify), typeof(Restoration), typeof(Shade), typeof(Shockwave), typeof(Shroud), typeof(Spire), typeof(Surge), typeof(Twilight) })
				StandIn.Prefab("Totem Powers/" + power.Name.ToLower(), go =>
				{
					var tp = go.AddComponent<TotemPower>();
					tp.powerName = power.Name;
					tp.description = "";
					tp.redCost = tp.goldCost = tp.blueCost = 10;
					go.AddComponent(power);
				});

			// What abilities throw, shoot and drop, with the parts they set.
			foreach (string shot in new[] { "arrow", "snipeArrow", "blastBullet", "interceptorLance", "felinaDashArrow", "SwordwaveShot" })
				StandIn.Prefab(shot, go => Projectile(go));
			foreach (string shot in new[] { "arrowBouncer", "aerialArrow", "aerialFlamingArrow" })
				StandIn.Prefab(shot, go => { go.AddComponent<SpriteRenderer>(); go.AddComponent<arrowBouncer>(); Child(go, "Trail").AddComponent<TrailRenderer>(); });
			// The arrow Felina shoots up with each bomb of her volley is for show: the bomb does the damage.
			StandIn.Prefab("felinaShootUp", go => { go.AddComponent<SpriteRenderer>(); go.AddComponent<arrowBouncer>().explode = false; });
			foreach (string vial in new[] { "vialObj", "flarosObj" })
				StandIn.Prefab(vial, go => { go.AddComponent<SpriteRenderer>(); go.AddComponent<anim2D>(); Child(go, "vialShadow").AddComponent<SpriteRenderer>(); });
			foreach (string sprite in new[] { "bflareObj", "yellowTornado", "SpriteOutline", "thinBlip", "thickTallBlip" })
				StandIn.Prefab(sprite, go => go.AddComponent<SpriteRenderer>());
			foreach (string particles in new[] { "felinaPort", "surgeEffectParticles", "fortifyEffectParticles", "bigStampedeSmoke" })
				StandIn.Prefab(particles, go => go.AddComponent<ParticleSystem>());
			StandIn.Prefab("battleBomb32", go =>
			{
				var bomb = go.AddComponent<battleBomb>();
				Fill(bomb, "countDown", "circle");
				var shell = Child(go, "shell");
				shell.SetActive(false);
				bomb.shell = shell.AddComponent<battleShell>();
			});
			StandIn.Prefab("chemistEmber", go => { go.AddComponent<CircleCollider2D>().radius = 16; go.AddComponent<DamageField>().resource_path = "chemistEmber"; });
			StandIn.Prefab("smokescreen", go => go.AddComponent<smokecircle>().resource_path = "smokescreen");
			StandIn.Prefab("healFountain", go => go.AddComponent<healingFountain>());
			StandIn.Prefab("Explosive", go => go.AddComponent<Mine_Explosive>().resource_path = "Explosive");
			StandIn.Prefab("Beartrap", go =>
			{
				var trap = go.AddComponent<Beartrap>();
				trap.resource_path = "Beartrap";
				Fill(trap, "rest", "hit");
				trap.hit.gameObject.SetActive(false);
			});
			// The spin slash's blade: the spin lasts while its frames play; it widens the trail.
			StandIn.Prefab("SpinSlashAnim", go =>
			{
				go.AddComponent<SpriteRenderer>();
				go.AddComponent<anim2D>().frames = Resources.LoadAll<Sprite>("SpinSlashAnim");
				Child(go, "Trail").AddComponent<TrailRenderer>();
			});
			StandIn.Prefab("GrapplingHookLine", go => { go.AddComponent<LineRenderer>(); go.AddComponent<TensionLine>(); });
			StandIn.Prefab("cannonReticle", go => go.AddComponent<cannonReticle>().dotObject = Resources.Load<GameObject>("Reticle Dot"));
			// The auto-fire reticle: a cone of dots with the cone it draws under it.
			StandIn.Prefab("AutoCone", go => Fill(go.AddComponent<AutoCone>(), "line"));
			StandIn.Prefab("AutoReticle", go => go.AddComponent<AutoReticle>().dotObject = Resources.Load<GameObject>("thinBlip"));

			// Each enemy type: its stats, abilities and AI, placeholders after its name.
			foreach (HumanType h in Enum.GetValues(typeof(HumanType)))
				StandIn.Prefab("HumanTypes/" + h, go =>
				{
					var info = go.AddComponent<HumanTypeInfo>();
					info.hairColors = new SerializedColor[] { Color.black };
					info.skinColors = new SerializedColor[] { Color.white };
					info.hairTypes = new[] { 0 };
				});
			foreach (EnemyType t in Enum.GetValues(typeof(EnemyType)))
				if (t != EnemyType.None) StandIn.Prefab("Enemies/" + EnemyTypeInfo.Name(t), go => Enemy(go, t));
		}

		// The battle's UI, seen by its own camera (the UI layer, 135 units high on a 1080 screen): the winner with
		// its victory music, the defeat screen, the preparations with their music, the phase button (bottom right),
		// the timeline (bottom), the totem power slots (right), and the card of the shown unit with its ability and
		// item buttons and its hover box (bottom left).
		static void TotalUI(GameObject go)
		{
			go.AddComponent<totalUI>();
			var camObj = Child(go, "uiCam");
			camObj.AddComponent<Camera>();
			var cam = camObj.AddComponent<uiCam>();
			cam.deprec = false;
			cam.uiMask = LayerMask.GetMask("UI");
			var win = Child(go, "winner").AddComponent<winner>();
			Fill(win, "particles", "loopMusic", "text", "postBat");
			win.particles.SetActive(false);
			PostBattle(win.postBat);
			var lose = Child(go, "defeat").AddComponent<defeat>();
			Fill(lose, "defeatObject");
			lose.defeatObject.SetActive(false);
			Fill(Child(go, "preparationsMenu").AddComponent<preparationsMenu>(), "preparationsMusic", "topLeftCorner");
			foreach (musicPlayer m in go.GetComponentsInChildren<musicPlayer>(true))
			{
				m.playOnStart = false;
				Fill(m, "audOne", "audTwo");
			}

			menuButton phase = Button(go, "Phase Button", -115, "");
			phase.transform.localPosition = new Vector3(190, -115, -1);
			var phaseButton = phase.gameObject.AddComponent<NewPhaseButton>();
			Fill(phaseButton, "tm", "darkText", "graphicsHolder", "mainTag");
			phaseButton.tm.gameObject.AddComponent<TextMesh>();
			phaseButton.darkText.gameObject.AddComponent<MeshRenderer>();
			phaseButton.tm.gameObject.AddComponent<MeshRenderer>();
			phaseButton.texts = new[] { "EXECUTE", "ACTING", "", "", "" };
			phaseButton.colors = new System.Collections.Generic.List<SpriteRenderer>();
			for (int i = 0; i < 5; i++) phaseButton.colors.Add(Child(phaseButton.graphicsHolder, "Tag " + i).AddComponent<SpriteRenderer>());

			var line = Child(go, "Timeline");
			line.transform.localPosition = new Vector3(0, -120, 0);
			line.AddComponent<SpriteRenderer>();
			line.AddComponent<BoxCollider2D>().size = new Vector2(16, 16);
			line.AddComponent<menuButton>();
			var timeline = line.AddComponent<uiTimeline>();
			Fill(timeline, "timeline");
			timeline.timeline.gameObject.AddComponent<PolygonCollider2D>();
			timeline.timeline.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(190, 16);
			Text(Child(line, "Scrubber"), "Scrubber Text", "", Vector3.zero);
			Fill(timeline, "firstFlag", "timedFlag");
			foreach (timelineFlag f in new[] { timeline.firstFlag, timeline.timedFlag })
			{
				Fill(f, "powerSprite", "abilityIcon");
				f.manDraw = Child(f.gameObject, "manDraw").AddComponent<manDrawer>();
			}

			var totems = Child(go, "Totems").AddComponent<AbbolAbilities>();
			totems.transform.localPosition = new Vector3(210, 40, 0);
			totems.abilities = new AbbolAbility[3];
			for (int i = 0; i < 3; i++)
			{
				var slot = Child(totems.gameObject, "Slot " + i);
				slot.transform.localPosition = new Vector3(0, -20 * i, 0);
				Button(slot, "Pull", 0, "").GetComponent<BoxCollider2D>().size = new Vector2(16, 16);
				totems.abilities[i] = slot.AddComponent<AbbolAbility>();
				Fill(totems.abilities[i], "highlight", "nameText", "icon");
			}

			var card = Child(go, "infoCard").AddComponent<infoCard>();
			card.transform.localPosition = new Vector3(-200, -110, 0);
			for (int i = 0; i < 4; i++)
			{
				var b = Child(card.gameObject, "Ability " + i);
				b.transform.localPosition = new Vector3(20 * i, 0, 0);
				b.AddComponent<SpriteRenderer>();
				b.AddComponent<BoxCollider2D>().size = new Vector2(16, 16);
				Child(b, "buttonArt").AddComponent<SpriteRenderer>();
				var ab = b.AddComponent<abilityButton>();
				ab.powerIndex = i;
				ab.activeAnim = new Sprite[1];
				Fill(ab, "text", "canMoveAfter", "canAbilityAfter");
			}
			for (int i = 0; i < 3; i++)
			{
				var b = Child(card.gameObject, "Item " + i);
				b.transform.localPosition = new Vector3(20 * i, 20, 0);
				b.AddComponent<SpriteRenderer>();
				b.AddComponent<BoxCollider2D>().size = new Vector2(16, 16);
				b.AddComponent<anim2D>();
				var ib = b.AddComponent<itemButton>();
				ib.type = (itemButton.itemType)i;
				Fill(ib, "art", "text");
			}
			var smo = Child(card.gameObject, "Hover").AddComponent<statMouseOver>();
			smo.transform.localPosition = new Vector3(40, 60, 0);
			smo.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(80, 40);
			card.smo = smo;
			Fill(smo, "box", "title", "description", "abilityShow", "manShow", "key", "frame", "moveAfterCast", "actAfterCast");
			Texts(smo.title, smo.description);
			var keys = smo.key.gameObject.AddComponent<anim2D>();
			keys.frames = new Sprite[2];
			keys.loop = true;
			foreach (Transform t in go.GetComponentsInChildren<Transform>(true)) t.gameObject.layer = LayerMask.NameToLayer("UI");
			foreach (menuButton b in go.GetComponentsInChildren<menuButton>(true)) b.overrideCam = camObj.GetComponent<Camera>();
		}

		// The effects that abilities make from the fgm prefab's abilityPrefabs, with the parts they set: sprites,
		// animations (their frames blank placeholders), the aiming reticles, the arrows and the mobs' bodies.
		static void Effects(abilityPrefabs p)
		{
			GameObject Effect(string name, params Type[] components)
			{
				var go = new GameObject(name);
				foreach (Type t in components) go.AddComponent(t);
				if (go.GetComponent<anim2D>() != null) go.GetComponent<anim2D>().frames = Resources.LoadAll<Sprite>(name);
				return go;
			}
			Type sprite = typeof(SpriteRenderer), anim = typeof(anim2D);
			p.hitEffects = new[] { Effect("hitEffect", sprite, anim), Effect("slashHit", sprite, anim) };
			p.mobAttacks = new[] { Effect("greyknightSpin", sprite, anim), Effect("greyknightThrow", sprite, anim), Effect("axe", sprite, anim) };
			Child(p.mobAttacks[2], "Sparks").AddComponent<ParticleSystem>();
			p.parryEx = Effect("parryEx", sprite, anim);
			p.parryHit = Effect("parryHit", sprite, anim);
			p.parrySweet = Effect("parrySweet", sprite, anim);
			p.smokeTrail = Effect("smokeTrail");
			p.lastKill = Effect("lastKill");
			p.leapExplosion = Effect("leapExplosion");
			p.midBurst = Effect("midBurst");
			p.skullSpinNoDisappear = Effect("skullSpinNoDisappear", sprite);
			p.bigShieldHitbox = Effect("bigShieldHitbox");
			p.spinReticle = Effect("spinReticle", sprite);
			p.parryAura = Effect("parryAura", sprite);
			p.daze = Effect("daze", sprite);
			p.haymakerAura = Effect("haymakerAura", sprite);
			p.bigShield = Effect("bigShield", sprite);
			p.mobDrawer = Effect("mobDrawer", sprite, typeof(mobDrawer));
			p.arrow = Projectile(new GameObject("arrow"));
			p.marksmanArrow = Projectile(new GameObject("marksmanArrow"));
			var dot = Effect("dot", sprite, typeof(BlipPointer));
			dot.GetComponent<BlipPointer>().shadow = Child(dot, "shadow");
			p.dotsToReticle = Effect("dotsToReticle", sprite, typeof(abilityReticle));
			p.reticleDotsOnly = Effect("reticleDotsOnly", typeof(abilityReticle));
			foreach (abilityReticle r in new[] { p.dotsToReticle.GetComponent<abilityReticle>(), p.reticleDotsOnly.GetComponent<abilityReticle>() })
			{
				r.dotObject = dot;
				Fill(r, "secondReticle");
			}
			p.leapReticle = Effect("leapReticle");
			Reticle(p.leapReticle, dot);
		}

		// A projectile as the abilities fire it: its sprite, the arrow, and the effect where it hits.
		static GameObject Projectile(GameObject go)
		{
			go.AddComponent<SpriteRenderer>();
			Fill(go.AddComponent<arrow>(), "hitObj");
			return go;
		}

		// The screen after a win (inactive till then): its covers and art, the lines it types, the prompt to go on,
		// and what it makes for each party member, a figure and a card with the stats and experience bar.
		static void PostBattle(postBattleScreen screen)
		{
			screen.gameObject.SetActive(false);
			Fill(screen, "mainCover", "art", "backCover", "victoryName", "kills", "gold", "totalEx", "stealth", "levelUp", "exNum", "pressToGo");
			Texts(screen.victoryName, screen.kills, screen.gold, screen.totalEx, screen.stealth);
			screen.pressToGo.AddComponent<TextMesh>();
			screen.manDraw = new GameObject("manDraw");
			screen.manDraw.AddComponent<manDrawer>();
			screen.card = new GameObject("charCard");
			screen.card.AddComponent<AudioSource>();
			var card = screen.card.AddComponent<charCard_postBattle>();
			Fill(card, "drawer", "flashUpdate", "vit", "str", "def", "spd", "rng", "lvl", "ex", "name", "bottomHalf", "expBar", "expBorder");
		}

		// Readouts show their text through a text mesh.
		static void Texts(params readOut[] readOuts)
		{
			foreach (readOut r in readOuts) r.gameObject.AddComponent<TextMesh>();
		}

		// A unit as the spawners leave it: its drawer, the unit on the unit layer, its trigger box and hitbox, and the
		// selector that a perched unit hides.
		static unit Unit(GameObject go)
		{
			new GameObject("unitSelector").transform.SetParent(go.transform);
			go.AddComponent<unitDrawer>();
			unit u = go.AddComponent<unit>();
			MainSpawner.RepairObjectToUnit(u);
			return u;
		}

		// An enemy type's prefab: plain stats, the humans it is drawn from, its abilities and its AI, after its name;
		// the AIs and behaviours written for a kind (krow, the dark mark, the rogue, the champion, Felina, Gregor) get the
		// slots they use. A mob moves at its speed as it stands, a man at 20 and 4 a point.
		static void Enemy(GameObject go, EnemyType t)
		{
			string n = t.ToString();
			var info = go.AddComponent<EnemyTypeInfo>();
			info.myType = t;
			info.vit = 10;
			info.str = 4;
			info.rng = 2;
			info.spd = t == EnemyType.Felina || t == EnemyType.Gregor ? 40 : 1;
			info.mobName = info.behavior = info.profile = info.shortDescription = "";
			info.tattle = new System.Collections.Generic.List<Tip>();
			info.humanType = n.StartsWith("Elite") ? HumanType.Elite : n.EndsWith("Knight") ? HumanType.Titan : HumanType.Grunt;
			info.abilities = n.EndsWith("Archer") ? new[] { "shoot" } : t == EnemyType.Swordsman ? new[] { "lunge" } : t == EnemyType.Elite_Swordsman ? new[] { "stab", "lunge" }
				: t == EnemyType.Medic ? new[] { "cure" } : n.EndsWith("Knight") ? new[] { "cleave" } : t == EnemyType.Krow ? new[] { "stab", "parry" }
				: t == EnemyType.Black_Mark ? new[] { "stab", "blink", "sneak", "bflare" } : t == EnemyType.Dread_Rogue ? new[] { "stab", "blink", "sneak" }
				: t == EnemyType.Omosh_Champion || t == EnemyType.Elite_Leaper ? new[] { "leap" } : t == EnemyType.Felina ? new[] { "felinaAerialShot", "piercer", "felinaDashShot" }
				: t == EnemyType.Gregor ? new[] { "greyknightthrow", "greyknightspin", "greyknightspin" }
				: t == EnemyType.Dummie ? new string[0] : new[] { "stab" };
			if (t == EnemyType.Omosh_Champion) info.behavior = "omosh_champion_behavior";
			if (t == EnemyType.Felina) info.mobName = "felina";
			if (t == EnemyType.Gregor) { info.mobName = "greyknight"; info.behavior = "greyknightBehavior"; }
			if (t == EnemyType.Krow) go.AddComponent<krowAI>();
			else if (t == EnemyType.Black_Mark) go.AddComponent<BlackMarkDarkAI>();
			else if (t == EnemyType.Dread_Rogue) go.AddComponent<rogueAI>();
			else if (t == EnemyType.Felina) go.AddComponent<sniperAI>();
			else if (t != EnemyType.Dummie) go.AddComponent<gruntAI>();
		}
	}
}
