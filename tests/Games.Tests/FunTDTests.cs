/*
 * Drives FunTD end to end through GameRunner. Each test hands Play a list of per-frame steps. The
 * steps post Windows mouse messages and key presses, wait for the game to react, then assert on
 * the form's map, monsters, player gold and life, camera and HUD text. Click, BuildAt, Steps and
 * Do only compose these step lists. A step that returns true hands over to the next one, so the
 * step list itself sets the order of the game's input.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Brume;
using FunTD;
using RTSEngine;
using RTSEngine.Entities;
using RTSEngine.Entities.Moveable;
using RTSEngine.Entities.Moveable.MoveableEntities;
using RTSEngine.Entities.Projectiles;
using RTSEngine.Entities.Static.Buildings;
using RTSEngine.Entities.Static.Buildings.Towers;
using RTSEngine.Triggers;
using Xunit;

namespace Games.Tests
{
	/// <summary> FunTD played through FunTDForm.Main with mouse and keyboard messages. </summary>
	public class FunTDTests
	{
		/// <summary> Runs the game; each step runs once per frame until it returns true, then the next one. </summary>
		static void Play(params Func<FunTDForm, bool>[] steps)
		{
			// Captured by the per-frame callback and advanced only when the current step returns
			// true; the final assert compares it with the number of steps.
			int step = 0;
			GameRunner.Run("FunTD", "FunTD.FunTDForm", (game, frame) =>
			{
				// The steps only start after frame 2, so this cursor move has reached the game
				// before the first step looks at it.
				if (frame == 1)
					Mouse(game, 0x200, 400, 300); // the cursor starts at the corner, where the camera scrolls
				if (frame > 2 && steps[step]((FunTDForm)game))
					step++;
				// Returning false once every step has passed lets the run end early.
				return step < steps.Length;
			}, 1000);
			// If the run stopped before the last step returned true, step falls short of
			// steps.Length and the test fails.
			Assert.Equal(steps.Length, step);
		}

		/// <summary>
		/// Packs x into the low 16 bits of lParam and y into the high 16, so (400, 300) becomes 400
		/// | 19660800 = 19661200. It returns true so a step can end with it or chain it with
		/// &amp;&amp;.
		/// </summary>
		static bool Mouse(Control game, int msg, int x, int y, int wParam = 0)
		{
			GameRunner.Post(game, msg, (IntPtr)wParam, (IntPtr)(x | y << 16));
			return true;
		}

		/// <summary> Waits a few frames so that posted input reaches the game. </summary>
		static Func<FunTDForm, bool> Wait(int frames)
		{
			// Each returned function keeps its own countdown: Wait(3) returns false, false, then
			// true. The count is never reset, so after it reaches zero any later call returns true
			// at once.
			int left = frames;
			return g => --left <= 0;
		}

		static List<GenericMonster> Monsters(FunTDForm g)
		{
			// A snapshot, so later frames that add or remove monsters don't change a list a test
			// kept.
			return g.WorldEntitiesManager.WorldEntities.OfType<GenericMonster>().ToList();
		}

		static List<string> Hud(FunTDForm g)
		{
			// Reads the font's non-public "messages" collection through reflection and keeps only
			// each MessageStruct's text.
			return ((IEnumerable)GameRunner.Field(g.ArialFont, "messages")).Cast<MessageStruct>().Select(m => m.msg).ToList();
		}

		/// <summary> Left click at (x, y); a negative y counts from the bottom of the window. </summary>
		static IEnumerable<Func<FunTDForm, bool>> Click(int x, int y)
		{
			// Moves the cursor, then presses the button in the same step. After three frames it
			// releases the button and waits three more. With a window height of 600, y = -70
			// becomes 530.
			return new Func<FunTDForm, bool>[] {
				g => Mouse(g, 0x200, x, y < 0 ? g.BrumeHeight + y : y) && Mouse(g, 0x201, x, y < 0 ? g.BrumeHeight + y : y), Wait(3),
				g => Mouse(g, 0x202, x, y < 0 ? g.BrumeHeight + y : y), Wait(3) };
		}

		/// <summary> Clicks the magic tower button, then the map at (x, y). </summary>
		static IEnumerable<Func<FunTDForm, bool>> BuildAt(int x, int y)
		{
			// The magic tower button sits 40 pixels from the left and 70 above the bottom of the
			// window.
			return Click(40, -70).Concat(Click(x, y));
		}

		static Func<FunTDForm, bool>[] Steps(params IEnumerable<Func<FunTDForm, bool>>[] parts)
		{
			return parts.SelectMany(p => p).ToArray();
		}

		static Func<FunTDForm, bool>[] Do(params Func<FunTDForm, bool>[] steps)
		{
			// Only wraps single lambdas as a sequence so they can sit between Click and BuildAt
			// sequences in Steps.
			return steps;
		}

		[Fact]
		public void StartReadsLevelsAndMonstersBuildsFirstTDWithCameraAndHud()
		{
			// A single step, run on the first frame that steps run, checks the state right after
			// start-up.
			Play(g =>
			{
				Assert.Equal("FunTD", g.Text);
				Assert.Same(g, RTSEngineForm.Engine);
				// Keys are sorted because the dictionary's order is not what is being checked.
				Assert.Equal(new[] { 1, 2, 3 }, g.LevelLoader.Levels.Keys.OrderBy(k => k));
				Assert.True(g.MonstersMaker.MonstersDefinition.ContainsKey(g.LevelLoader.Levels[1].MonsterType));
				Assert.Equal(24, g.GameMap.PhysicMap.Width);
				Assert.Equal(30, g.GameMap.PhysicMap.Height);
				Assert.Contains(g.GameMap.PhysicMap.Entities, e => e is Tree);
				Assert.False(g.GameMap.Walkable[3, 6]); // the tree at (3, 6)
				Assert.Equal("GameCamera", g.ActiveCamera.GetType().Name);
				Assert.Contains("gold = 20", Hud(g));
				Assert.Contains("life = 20", Hud(g));
				return true;
			});
		}

		[Fact]
		public void LevelOneMonstersWalkToRowZeroAndEachExitCostsALifeThenLevelTwoStarts()
		{
			List<GenericMonster> first = null;
			float z = 0;
			Play(g =>
			{
				first = Monsters(g);
				Assert.Equal(g.LevelLoader.Levels[1].MonsterNumber, first.Count);
				// Each monster's last waypoint keeps its own column, so the walk ends straight
				// down on row 0.
				Assert.All(first, m => Assert.Equal(new Point((int)m.X, 0), ((WalkBehavior)m.Behavior).Destinations.Last()));
				// The sum of Z is taken here so the next step can wait until it drops, which
				// proves the wave is walking toward row 0.
				z = first.Sum(m => m.Z);
				return true;
			}, g => first.Sum(m => m.Z) < z, g =>
			{
				foreach (GenericMonster m in first)
				{
					// Near the exit, the rest of the walk is short.
					m.Location = new BrumeVector(m.X, m.Y, 3.5f);
					((WalkBehavior)m.Behavior).GoToPositionFast((int)m.X, 0, g.GameMap);
				}
				return true;
			}, g => Monsters(g).Count == g.LevelLoader.Levels[2].MonsterNumber, Wait(5), g =>
			{
				// Life started at 20, and each exit takes one, so 15 means five monsters got out.
				// Gold stays at 20 because none were killed.
				Assert.Equal(15, g.Player.Life);
				Assert.Equal(20, g.Player.Gold);
				Assert.DoesNotContain(Monsters(g), first.Contains);
				return true;
			});
		}

		[Fact]
		public void ButtonStartsAPreviewThatFollowsTheMouseLeftClickBuildsForTenGoldRightClickCancels()
		{
			int count = 0;
			// The number of buildings is read first, so the checks that follow hold however many
			// buildings the map already has.
			Play(Steps(Do(g => { count = g.GameMap.Buildings.Count; return true; }), Click(40, -70), Do(g =>
			{
				Assert.IsType<MagicTower>(g.GuiManager.BuildManager.CurrentBuilding);
				Assert.Equal(count, g.GameMap.Buildings.Count); // the button click builds nothing
				return Mouse(g, 0x200, 300, 250);
			}, Wait(3), g =>
			{
				BrumeVector a = g.GuiManager.BuildManager.CurrentBuilding.Location;
				// The preview snaps to whole tiles as it follows the cursor, so its X has no
				// fraction.
				Assert.Equal(a.X, (int)a.X);
				Mouse(g, 0x200, 500, 200);
				return true;
			}, Wait(3)), Click(500, 200), Do(g =>
			{
				Building built = g.GameMap.Buildings.Last();
				Assert.Equal(count + 1, g.GameMap.Buildings.Count);
				// The built tower takes the exact spot the preview showed.
				Assert.Equal(g.GuiManager.BuildManager.CurrentBuilding.Location, built.Location);
				Assert.False(g.GameMap.Walkable[(int)built.X, (int)built.Z]);
				Assert.Equal(10, g.Player.Gold);
				Assert.Contains("gold = 10", Hud(g));
				// A right button press cancels the preview. The release that follows leaves no
				// button held down.
				return Mouse(g, 0x204, 500, 200);
			}, Wait(3), g =>
			{
				Assert.Null(g.GuiManager.BuildManager.CurrentBuilding);
				return Mouse(g, 0x205, 500, 200);
			})));
		}

		[Fact]
		public void TowerShootsTheNearestEnemyInRangeProjectileHomesKillsAndTheKillPays()
		{
			Tower tower = null;
			GenericMonster near = null, far = null;
			// BuildAt places a tower for 10 gold, leaving 10 of the starting 20.
			Play(Steps(BuildAt(400, 250), Do(g =>
			{
				tower = (Tower)g.GameMap.Buildings.Last();
				List<GenericMonster> all = Monsters(g);
				foreach (GenericMonster m in all)
				{
					// Removing the behaviours stops the monsters walking. Sending all of them to
					// row 29 keeps them out of the tower's reach, except for the two placed next.
					m.Behavior = null;
					m.Location = new BrumeVector(0, m.Y, 29);
				}
				near = all[0];
				far = all[1];
				// near is 2 tiles from the tower and far is 3, so the nearest enemy in range must
				// be near.
				near.Location = tower.Location + new BrumeVector(0, near.Y, -2);
				far.Location = tower.Location + new BrumeVector(3, far.Y, 0);
				// Constitution 1 makes the first hit lethal.
				near.Constitution = 1;
				return true;
			}, g => g.ProjectilesManager.Projectiles.Count > 0, g =>
			{
				Assert.Same(near, tower.Target);
				near.Location += new BrumeVector(-1, 0, 0); // the projectile follows
				return true;
			}, g => !near.IsAlive, g =>
			{
				Assert.True(far.IsAlive);
				// 10 gold was left after building, plus the level's reward for this one kill.
				Assert.Equal(10 + g.LevelLoader.Levels[1].GoldGiven, g.Player.Gold);
				return true;
			})));
		}

		[Fact]
		public void CameraScrollsWithArrowsAndEdgesZoomsWithTheWheelDragsWithTheMiddleButton()
		{
			BrumeVector p = new BrumeVector();
			float lowest = float.MaxValue;
			int zoomFrames = 90;
			Play(g =>
			{
				p = g.ActiveCamera.Pos;
				// The key stays held until the camera's X has grown, then it is released.
				GameRunner.Key(g, Keys.Right, true);
				return true;
			}, g => g.ActiveCamera.Pos.X > p.X, g =>
			{
				GameRunner.Key(g, Keys.Right, false);
				// A cursor 2 pixels from the left edge scrolls the camera left.
				return Mouse(g, 0x200, 2, 300);
			}, Wait(2), g =>
			{
				p = g.ActiveCamera.Pos;
				return true;
			}, g => g.ActiveCamera.Pos.X < p.X, g =>
			{
				p = g.ActiveCamera.Pos;
				// The wheel delta goes in the high word of wParam; 120 is one notch.
				return Mouse(g, 0x200, 400, 300) && Mouse(g, 0x20A, 400, 300, 120 << 16);
			}, g =>
			{
				// The lowest height is sampled over 90 frames, because the camera dips and is then
				// pushed back up.
				lowest = Math.Min(lowest, g.ActiveCamera.Pos.Y);
				return --zoomFrames <= 0;
			}, g =>
			{
				// Zooms in, then is pushed back above its lower bound 9 (how far back depends on the frames' length).
				Assert.True(lowest < p.Y - 1);
				Assert.True(g.ActiveCamera.Pos.Y > 8.5f);
				p = g.ActiveCamera.Pos;
				// Pressing the middle button and dragging the cursor up from y 300 to 150 must
				// move the camera along Z; the button is released once it has.
				return Mouse(g, 0x207, 400, 300);
			}, Wait(3), g => Mouse(g, 0x200, 400, 150), g => g.ActiveCamera.Pos.Z > p.Z, g => Mouse(g, 0x208, 400, 150));
		}

		// Rules the jobs rest on

		[Fact]
		public void BuildIsRefusedWhenGoldWouldGoBelowZeroOrTheTileIsTakenAndExactlyTenGoldStillBuilds()
		{
			int count = 0;
			// Building from 15 gold leaves 5.
			Play(Steps(Do(g => { g.Player.Gold = 15; count = g.GameMap.Buildings.Count; return true; }), BuildAt(400, 250), Do(g =>
			{
				Assert.Equal(5, g.Player.Gold);
				return true;
			}), Click(300, 250), Do(g =>
			{
				Assert.Equal(5, g.Player.Gold);
				Assert.Equal(count + 1, g.GameMap.Buildings.Count);
				g.Player.Gold = 10;
				return true;
			}), Click(400, 250), Do(g =>
			{
				Assert.Equal(10, g.Player.Gold);
				Assert.Equal(count + 1, g.GameMap.Buildings.Count);
				Assert.False(g.GameMap.CanBuild(g.GuiManager.BuildManager.CurrentBuilding, new BrumeVector(3, 0, 6))); // a tree
				return true;
			}), Click(300, 250), Do(g =>
			{
				Assert.Equal(0, g.Player.Gold);
				Assert.Equal(count + 2, g.GameMap.Buildings.Count);
				return true;
			})));
		}

		[Fact]
		public void EveryKillPaysItsLevelsGoldAndAfterTheLastLevelNoMoreMonstersCome()
		{
			int gold = 20;
			Func<FunTDForm, bool> killWave = g =>
			{
				List<GenericMonster> wave = Monsters(g);
				// The level is found from the wave's size, which works only while each level has a
				// different MonsterNumber.
				LevelLoader.Level level = g.LevelLoader.Levels.Values.First(l => l.MonsterNumber == wave.Count);
				gold += wave.Count * level.GoldGiven;
				// int.MaxValue kills whatever the constitution is. The expected gold has already
				// been raised by this wave's reward.
				wave.ForEach(m => m.Hit(int.MaxValue));
				return true;
			};
			// After the third wave, five idle frames must bring no new monsters.
			Play(killWave, Wait(2), killWave, Wait(2), killWave, Wait(5), g =>
			{
				Assert.Empty(Monsters(g));
				Assert.Equal(gold, g.Player.Gold);
				return true;
			});
		}

		[Fact]
		public void AMonsterKilledInsideTheExitAreaCountsOnceAsAKillAndCostsNoLife()
		{
			GenericMonster m = null;
			int gold = 0;
			Play(g =>
			{
				// Every monster is frozen and parked on row 29, so none reaches the exit on its
				// own.
				Monsters(g).ForEach(o => { o.Behavior = null; o.Location = new BrumeVector(0, o.Y, 29); });
				m = Monsters(g)[0];
				new MagicalProjectile(new BrumeVector(23, 0, 1), m, 1);
				gold = g.Player.Gold;
				return true;
			}, g => g.ProjectilesManager.Projectiles.Count > 0, g =>
			{
				// In the exit area; the projectile kills it on its next move, in the frame the area is checked.
				m.Location = new BrumeVector(12, m.Y, 1.5f);
				// With no constitution left, the projectile's next hit kills.
				m.Constitution = 0;
				return true;
			}, g => !m.IsAlive, g =>
			{
				// Reflection reads the exit area's Enter handler. Its target object holds the
				// count of live units, which must drop by exactly one for this kill.
				object spawner = ((Delegate)GameRunner.Field(g.TriggersManager.BaseTriggers.OfType<RectangleAreaTrigger>().Single(), "Enter")).Target;
				Assert.Equal(g.LevelLoader.Levels[1].MonsterNumber - 1, GameRunner.Field(spawner, "_iNbCurrentUnitsAlive"));
				Assert.Equal(20, g.Player.Life);
				// The kill is paid but not charged as an exit.
				Assert.Equal(gold + g.LevelLoader.Levels[1].GoldGiven, g.Player.Gold);
				return true;
			});
		}

		[Fact]
		public void MonstersWalkAroundATowerBuiltOnTheirPath()
		{
			GenericMonster m = null;
			// Three frames let the monsters get their paths before the next waypoint is read.
			Play(Wait(3), g =>
			{
				m = Monsters(g)[0];
				Point next = ((WalkBehavior)m.Behavior).Destinations[1];
				BrumeVector at = new BrumeVector(next.X, 0, next.Y);
				// Building straight on the map skips the gold check and blocks the monster's next
				// waypoint.
				g.GameMap.Build(new MagicTower(at, 0), at);
				return true;
			}, Wait(2), g =>
			{
				// After the rebuild, every waypoint on the new path must be on a walkable tile.
				Assert.All(((WalkBehavior)m.Behavior).Destinations, d => Assert.True(g.GameMap.Walkable[d.X, d.Y]));
				return true;
			});
		}

		[Fact]
		public void EscapeClosesTheWindow()
		{
			// No step ever returns true, so the run can only end by Escape closing the window. The
			// runner then reports that the window stopped on its own.
			Exception e = Record.Exception(() => Play(g => { GameRunner.Key(g, Keys.Escape, true); return false; }));
			Assert.Contains("stopped before the test closed it", e?.Message);
		}
	}
}
