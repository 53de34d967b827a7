using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Brume;
using Xunit;
using Xunit.Sdk;

namespace Games.Tests
{
	/// <summary> TestBrume (window "ShootInfo") played with the keyboard through Program.Main. </summary>
	public class TestBrumeTests
	{
		/// <summary> Runs Program.Main as a new process would: the game's singletons start empty. </summary>
		static void Play(Func<Brume.Brume, int, bool> onFrame)
		{
			foreach (string name in new[] { "MeshLoader", "ShootsManager", "EnnemiesManager" })
				Game(name).GetField("singleton", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
			GameRunner.Run("TestBrume", "TestBrume.Program", onFrame);
		}

		static Type Game(string name) => Assembly.Load("TestBrume").GetType("TestBrume." + name);

		/// <summary> The list a manager (ShootsManager, EnnemiesManager) keeps. </summary>
		static IList Managed(string manager, string list) =>
			(IList)GameRunner.Field(Game(manager).GetMethod("GetInstance").Invoke(null, null), list);

		static BrumeObject Ship(Brume.Brume game) => (BrumeObject)GameRunner.Field(GameRunner.Field(game, "_player"), "_shipObject");

		static BrumeObject[] Ufos() => Managed("EnnemiesManager", "_lstEnnemies").Cast<object>().Select(e => (BrumeObject)GameRunner.Field(e, "_model")).ToArray();

		static BrumeObject[] Particles(object effect) => ((Array)GameRunner.Field(effect, "_particles")).Cast<object>().Select(p => (BrumeObject)GameRunner.Field(p, "_object")).ToArray();

		static int Count(Brume.Brume game, string name) => game.GetObjects().Count(o => o.name == name);

		/// <summary> Start time of the last frame the engine ran, in ms (the time its moves are made of). </summary>
		static float Now(Brume.Brume game) => (float)GameRunner.Field(game, "lastRenderStartTimeMs");

		/// <summary> Elapsed time of the last frame the engine ran, in ms: the step its moves took. </summary>
		static float Step(Brume.Brume game) => (float)GameRunner.Field(game, "elapsedTimeMs");

		internal static string Log() => File.Exists("Brume.log") ? File.ReadAllText("Brume.log") : "";

		[Fact]
		public void StartOpensShootInfoWithShipThreeUfosSkyboxAndCamera()
		{
			int logStart = Log().Length;
			Play((game, frame) =>
			{
				if (frame < 3)
					return true;
				Assert.Equal("ShootInfo", game.Text);
				Assert.True(game.Visible);
				Assert.Contains(Ship(game), game.GetObjects());
				Assert.NotNull(Ship(game).Mesh);
				BrumeObject[] ufos = Ufos();
				Assert.Equal(3, ufos.Length);
				Assert.All(ufos, u => Assert.Contains(u, game.GetObjects()));
				Assert.Equal(3, Count(game, "UFOObject"));
				foreach (string face in new[] { "down", "face", "right", "left", "back", "top" })
					Assert.NotNull(game.GetObjects().Single(o => o.name == face).RenderStates.Texture[0]);
				Assert.Equal("SpaceCamera", game.ActiveCamera.GetType().Name);
				return false;
			});
			string log = Log().Substring(logStart);
			Assert.Contains("Brume is playing !", log);
			Assert.DoesNotContain("ERROR", log);
		}

		/// <summary> Also the Win32 stand-in's job: frames keep coming, time advances and key presses arrive. </summary>
		[Fact]
		public void ArrowKeysMoveShipAtFourUnitsPerSecondWhileFramesKeepComing()
		{
			BrumeObject ship = null;
			BrumeVector start = new BrumeVector();
			float pressed = 0, held = 0;
			int fps = 0;
			Play((game, frame) =>
			{
				if (frame == 3)
				{
					ship = Ship(game);
					start = ship.Pos;
					GameRunner.Key(game, Keys.Right, true);
					GameRunner.Key(game, Keys.Up, true);
				}
				if (frame == 4)
					pressed = Now(game);
				if (frame < 5 || Now(game) - pressed < 1100)
					return true;
				held = Now(game) - pressed;
				fps = game.FPS;
				return false;
			});
			Assert.True(fps > 0, "no frame counted in the last second");
			Assert.InRange(ship.Pos.Z - start.Z, held / 250 - 0.05f, held / 250 + 0.01f);
			Assert.InRange(start.X - ship.Pos.X, held / 250 - 0.05f, held / 250 + 0.01f);
		}

		[Fact]
		public void BothArrowsOfAPairMoveOneWayAndTheShipStopsAtItsBounds()
		{
			BrumeObject ship = null;
			BrumeVector first = new BrumeVector();
			float since = 0, longest = 0;
			Play((game, frame) =>
			{
				longest = Math.Max(longest, Step(game));
				if (frame == 3)
				{
					ship = Ship(game);
					ship.Pos = new BrumeVector(1.9f, 0, 5.9f);
					foreach (Keys key in new[] { Keys.Right, Keys.Left, Keys.Down, Keys.Up })
						GameRunner.Key(game, key, true);
					since = Now(game);
				}
				else if (frame > 3 && Now(game) - since > 300)
				{
					if (first != new BrumeVector())
						return false;
					first = ship.Pos;
					ship.Pos = new BrumeVector(-9.9f, 0, -5.9f);
					GameRunner.Key(game, Keys.Right, false);
					GameRunner.Key(game, Keys.Down, false);
					since = Now(game);
				}
				return true;
			});
			// Right and Down win over Left and Up; the bound is checked before each step, so the
			// ship may pass it by one frame's step (4 units a second).
			Assert.InRange(first.Z, 6, 6 + longest / 250);
			Assert.InRange(first.X, 2, 2 + longest / 250);
			Assert.InRange(ship.Pos.Z, -6 - longest / 250, -6);
			Assert.InRange(ship.Pos.X, -10 - longest / 250, -10);
		}

		[Fact]
		public void SpaceFiresAShotEveryEightTenthsOfASecondTowardMinusX()
		{
			IList shots = null;
			float[] fired = new float[2];
			float longest = 0;
			BrumeVector ship = new BrumeVector();
			Play((game, frame) =>
			{
				longest = Math.Max(longest, Step(game));
				if (frame == 3)
				{
					shots = Managed("ShootsManager", "_lstShoots");
					GameRunner.Key(game, Keys.Space, true);
				}
				if (shots != null && shots.Count > 0 && fired[shots.Count - 1] == 0)
					fired[shots.Count - 1] = Now(game);
				ship = Ship(game).Pos;
				return shots == null || shots.Count < 2;
			});
			// The cooldown counts down from the first shot's frame on, by each frame's elapsed time: the
			// gap between the two shots' frames is the cooldown, give or take the frames around it.
			Assert.InRange(fired[1] - fired[0], 800 - longest, 800 + 2 * longest);
			BrumeObject shot = (BrumeObject)shots[0];
			// The first shot also moved in its own frame, at 10 units a second (0.001 for the float sums).
			Assert.InRange(ship.X - shot.Pos.X, (fired[1] - fired[0]) / 100 - 0.001f, (fired[1] - fired[0] + longest) / 100 + 0.001f);
			Assert.Equal(ship.Z, shot.Pos.Z);
		}

		[Fact]
		public void ShotsPastMinusSixtyOrNearAUfoAreRemoved()
		{
			IList shots = null;
			BrumeObject ship = null, shot = null, ufo = null;
			int phase = 0;
			float longest = 0;
			Play((game, frame) =>
			{
				longest = Math.Max(longest, Step(game));
				if (frame == 3)
				{
					shots = Managed("ShootsManager", "_lstShoots");
					ship = Ship(game);
					ship.Pos = new BrumeVector(-59.5f, 0, 4);
					GameRunner.Key(game, Keys.Space, true);
				}
				if (phase == 0 && shots != null && shots.Count == 1)
				{
					shot = (BrumeObject)shots[0];
					phase = 1;
				}
				else if (phase == 1 && shots.Count == 0)
				{
					// Removed in the frame after it passed -60, by one frame's step at most.
					Assert.InRange(shot.Pos.X, -60 - longest / 100, -60);
					Assert.DoesNotContain(shot, game.GetObjects());
					Assert.Equal(60, Count(game, "particle"));
					Assert.Equal(3, Ufos().Length);
					ufo = Ufos()[0];
					phase = 2;
				}
				else if (phase == 2 && Ufos().Length == 3)
				{
					// 1.9 units beside the UFO when the next shot leaves: both go in that frame.
					Assert.Equal(0, shots.Count);
					ship.Pos = new BrumeVector(ufo.Pos.X, 0, ufo.Pos.Z + 1.9f);
				}
				else if (phase == 2)
				{
					Assert.Equal(0, shots.Count);
					Assert.DoesNotContain(ufo, Ufos());
					Assert.DoesNotContain(ufo, game.GetObjects());
					Assert.Equal(0, Count(game, "BasicShoot"));
					phase = 3;
				}
				return phase < 3;
			});
			Assert.Equal(3, phase);
		}

		[Fact]
		public void UfosComeTowardThePlayerWeavingAndSpinning()
		{
			BrumeObject[] ufos = null;
			float start = 0, played = 0;
			Play((game, frame) =>
			{
				if (frame == 1)
					start = Now(game);
				ufos = Ufos();
				played = Now(game) - start;
				return played < 500;
			});
			float[] spawnX = { -50, -40, -50 }, spawnZ = { 0, 7, -7 };
			for (int i = 0; i < 3; i++)
			{
				// Toward the player at X 0, 4 units/s; the weave's phase and the spin follow the same time.
				float moved = ufos[i].Pos.X - spawnX[i];
				// Within 0.005: the frames' float sums differ by far less, wherever the values fall.
				Assert.Equal(played / 250, moved, 0.005);
				Assert.Equal(spawnZ[i] + 2 * Math.Sin(moved), ufos[i].Pos.Z, 0.005);
				Assert.Equal(Math.Sin(moved / 4), ufos[i].Up.X, 0.005);
				Assert.Equal(Math.Cos(moved / 4), ufos[i].Up.Z, 0.005);
			}
		}

		[Fact]
		public void ShipReactorAndEachShotTrailFireParticles()
		{
			object player = null, shot = null;
			int before = 0, after = 0;
			Play((game, frame) =>
			{
				if (frame == 3)
				{
					player = GameRunner.Field(game, "_player");
					before = Count(game, "particle");
					GameRunner.Key(game, Keys.Space, true);
				}
				IList shots = Managed("ShootsManager", "_lstShoots");
				if (shot == null && shots.Count > 0)
				{
					shot = shots[0];
					GameRunner.Key(game, Keys.Space, false);
				}
				after = Count(game, "particle");
				return shot == null || ((BrumeObject)shot).Pos.X > -8;
			});
			Assert.Equal(60, before);
			Assert.Equal(120, after);
			// Past their 0.6 s life (1.2 units) the particles start again at their source: the reactor
			// behind the ship (+X), the shot flying away from its trail at 10 units/s.
			BrumeVector reactor = ((BrumeObject)GameRunner.Field(player, "_shipObject")).Pos + new BrumeVector(1.5f, 0, 0);
			Assert.All(Particles(GameRunner.Field(player, "_reactorEffect")), p => Assert.InRange((p.Pos - reactor).Length(), 0, 1.3f));
			BrumeVector shotPos = ((BrumeObject)shot).Pos;
			Assert.All(Particles(GameRunner.Field(shot, "_effect")), p => Assert.InRange(p.Pos.X - shotPos.X, -0.5f, 8f));
		}

		[Fact]
		public void EscapeClosesTheWindowAndTheLogRecordsTheStop()
		{
			int logStart = Log().Length;
			// GameRunner fails when the game closes before the test closes it, which Escape must do.
			Assert.Throws<TrueException>(() => Play((game, frame) =>
			{
				if (frame == 3)
					GameRunner.Key(game, Keys.Escape, true);
				return true;
			}));
			Assert.Equal(0, Application.OpenForms.Count);
			Assert.Contains("Brume vanishes !", Log().Substring(logStart));
		}
	}
}
