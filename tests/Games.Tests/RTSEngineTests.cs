/*
 * Runs RTSEngine's pieces inside RTSTestGame. Run takes a setup action and a per-frame callback
 * that returns whether to go on, and the asserts run after it returns. Towers get Update called
 * with their current cooldown so they fire on a known frame. Private types and fields are reached
 * through GameRunner.Field or reflection. The map test saves to a fresh temporary folder and
 * reloads from it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Brume;
using RTSEngine;
using RTSEngine.Entities;
using RTSEngine.Entities.Static.Buildings;
using RTSEngine.GameLogic;
using RTSEngine.GUI;
using RTSEngine.Entities.Moveable.MoveableEntities;
using RTSEngine.Entities.Projectiles;
using RTSEngine.Entities.Static.Buildings.Towers;
using Xunit;

namespace Games.Tests
{
	/// <summary> RTSEngine's maps, towers, triggers and camera, joined to a game as FunTD joins them. </summary>
	public class RTSEngineTests
	{
		[Fact]
		public void MapLoadsTilesAndEntitiesAndSaveMapLoadsBackTheSame()
		{
			// A unique folder for each run, ending in a directory separator, so runs never share
			// saved maps.
			string dir = Path.Combine(Path.GetTempPath(), "RTSEngineTests" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
			Directory.CreateDirectory(dir);
			PhysicMap map = null, loaded = null;
			bool treeBlocks = false;
			try
			{
				RTSTestGame.Run(game =>
				{
					map = game.Map;
					// PhysicMap.MapEntities is static, and the tree at (3, 6) must be its only
					// entity on that tile.
					treeBlocks = !game.GameMap.Walkable[3, 6] && PhysicMap.MapEntities[3, 6].Single() is Tree;
					// Off the tile grid: the saved position must read back as it was.
					map.Entities.OfType<Flower>().Single().SetPosition(new BrumeVector(6.5f, 0, 9.25f));
					MapDocument document = new MapDocument(game);
					document.MapsFolder = dir;
					document.SaveMap(map);
					// Reads the saved map back by name from the same folder.
					loaded = document.GetPhysicMap("FirstTD");
				}, (game, frame) => frame < 3);
			}
			finally
			{
				// Deleted even when the run throws.
				Directory.Delete(dir, true);
			}
			Assert.Equal(new Size(24, 30), map.Size);
			// Valid tiles run from 0 to 23 across and 0 to 29 down, so 24 and 30 are just outside.
			Assert.Equal(new[] { true, false, false }, new[] { map.IsValidTilePosition(23, 29), map.IsValidTilePosition(24, 0), map.IsValidTilePosition(0, 30) });
			Assert.Equal(new[] { 1, 2 }, new[] { map.Map[0, 0].IndexTexture, map.Map[10, 29].IndexTexture });
			Assert.Equal("Tree Tree Tree Tree Tree Flower NiceFlower Grass RedThing", string.Join(" ", map.Entities.Select(e => e.GetType().Name)));
			Assert.True(treeBlocks);
			Assert.Equal(map.Size, loaded.Size);
			// Each tile becomes one number, texture * 100 + model: texture 2 with model 5 gives
			// 205. This stays unique while models are below 100.
			Assert.Equal(map.Map.Cast<Tile>().Select(t => t.IndexTexture * 100 + t.IndexModel), loaded.Map.Cast<Tile>().Select(t => t.IndexTexture * 100 + t.IndexModel));
			// Entities are compared by type and position as text, in load order.
			Func<MapEntity, string> entity = e => e.GetType() + " " + e.X + " " + e.Y + " " + e.Z;
			Assert.Equal(map.Entities.Select(entity), loaded.Entities.Select(entity));
		}

		[Fact]
		public void CanonAndMagicTowersShootEnemiesInTheirRangeAndMagicHitsExplode()
		{
			CanonTower canon = null;
			MagicTower magic = null;
			GenericMonster inLine = null, diagonal = null, beside = null, friend = null;
			float startDistance = 0, midDistance = 0, maxExplosionSize = 0;
			BrumeObject explosion = null;
			bool explosionGone = false;
			RTSTestGame.Run(game => { }, (game, frame) =>
			{
				if (frame == 1)
				{
					// Placed as BuildManager places a built tower.
					canon = new CanonTower(new BrumeVector(10, 0, 5), 0);
					game.GameMap.Build(canon, canon.Location);
					magic = new MagicTower(new BrumeVector(16, 0, 5), 0);
					game.GameMap.Build(magic, magic.Location);
					inLine = game.Spawn(10, 9, 1);     // on the canon's cross, 4 away
					beside = game.Spawn(9, 6, 1);      // next to the canon but off its cross
					friend = game.Spawn(7, 5, 0);      // on the canon's cross, nearer, but the towers' side
					diagonal = game.Spawn(18, 7, 1);   // 2.8 from the magic tower, off its axes
					// Let the first cooldown run out, as a slow frame would.
					canon.Update(game.GameMap, canon.CurrentCoolDown);
					magic.Update(game.GameMap, magic.CurrentCoolDown);
				}
				// The magic projectile's distance to its target is recorded on the first frame it
				// is seen and again on every later one.
				Projectile magical = game.ProjectilesManager.Projectiles.OfType<MagicalProjectile>().FirstOrDefault();
				if (magical != null)
				{
					float distance = (magical.Object.Pos - diagonal.Location).Length();
					if (startDistance == 0)
						startDistance = distance;
					midDistance = distance;
				}
				// The explosion is searched for only after diagonal has taken damage, and from
				// then on its largest size and its removal are tracked.
				if (explosion == null && diagonal.Constitution < 20)
					explosion = game.GetObjects().FirstOrDefault(o => o is BrumeSquareTextured && o.RenderStates.AmbientLight == Color.LightBlue);
				else if (explosion != null)
				{
					maxExplosionSize = Math.Max(maxExplosionSize, explosion.Size);
					explosionGone = !game.GetObjects().Contains(explosion);
				}
				// Stops when the explosion is gone and the canon's target has been hit, or after
				// 600 frames.
				return !(explosionGone && inLine.Constitution < 20) && frame < 600;
			});
			Assert.Same(inLine, canon.Target);
			Assert.Same(diagonal, magic.Target);
			// The projectile ended closer to its target than it started, by at least half a unit.
			Assert.InRange(midDistance, 0.1f, startDistance - 0.5f);
			// Canon bullet: 1 direct and 1 splash; magic: 16.
			Assert.Equal(new[] { 18, 4, 20, 20 }, new[] { inLine.Constitution, diagonal.Constitution, beside.Constitution, friend.Constitution });
			Assert.InRange(maxExplosionSize, 1f, 4f);
			Assert.True(explosionGone);
		}

		[Fact]
		public void TowerLeavesATargetThatWasRemovedForTheNextEnemy()
		{
			CanonTower canon = null;
			GenericMonster gone = null, next = null;
			RTSTestGame.Run(game => { }, (game, frame) =>
			{
				if (frame == 1)
				{
					canon = new CanonTower(new BrumeVector(10, 0, 5), 0);
					game.GameMap.Build(canon, canon.Location);
					// gone is 2 tiles from the canon and next is 4, so gone is targeted first.
					gone = game.Spawn(10, 7, 1);
					next = game.Spawn(10, 9, 1);
				}
				// Let the cooldown run out, as a slow frame would: the tower fires in that frame.
				if (frame == 1 || frame == 4)
					canon.Update(game.GameMap, canon.CurrentCoolDown);
				if (frame == 3)
				{
					Assert.Same(gone, canon.Target);
					gone.Remove(); // as FunTD's exit area removes a monster that got through
				}
				if (frame == 5)
				{
					Assert.Same(next, canon.Target);
					next.Hit(20); // killed, with no Removed subscriber
				}
				return frame < 7;
			});
			Assert.False(next.IsAlive);
			Assert.DoesNotContain(next, RTSEngineForm.Engine.WorldEntitiesManager.WorldEntities);
			// Removed before the shot reached it, gone took no damage.
			Assert.Equal(20, gone.Constitution);
		}

		[Fact]
		public void BuildManagerPlacesTheSelectedTowerWithNoSubscribersAndGameMapKeepsFootprintsInTheMap()
		{
			// A GuiManager of its own; the game never updates it, so the frame callback does.
			GuiManager gui = new GuiManager();
			MagicTower preview = null;
			Building built = null;
			int count = 0;
			RTSTestGame.Run(game =>
			{
				preview = new MagicTower(new BrumeVector(), 0);
				gui.BuildManager.CurrentBuilding = preview;
			}, (game, frame) =>
			{
				if (frame == 2)
				{
					// A 2 by 2 footprint: refused past the map's edge, freed whole on removal.
					CanonTower big = new CanonTower(new BrumeVector(22, 0, 10), 0);
					// At 22 the 2 by 2 footprint covers columns 22 and 23; at 23 it would need
					// column 24, past the edge.
					big.Width = big.Height = 2;
					Assert.False(game.GameMap.CanBuild(big, new BrumeVector(23, 0, 10)));
					game.GameMap.Build(big, big.Location);
					GameMap.RemoveBuilding(big);
					// Removing the building frees all four tiles, so the same spot can be built on
					// again.
					Assert.True(game.GameMap.Walkable[23, 11] && game.GameMap.CanBuild(big, big.Location));
					count = game.GameMap.Buildings.Count;
					GameRunner.Post(game, 0x200, IntPtr.Zero, (IntPtr)(400 | 250 << 16));
					// A wParam of 1 marks the left button as held.
					GameRunner.Post(game, 0x201, (IntPtr)1, (IntPtr)(400 | 250 << 16));
				}
				if (frame > 2)
					gui.Update(game.GameMap);
				// Only buildings added after count are looked at, so the removed test tower never
				// counts.
				built = frame > 2 ? game.GameMap.Buildings.Skip(count).FirstOrDefault() : null;
				return built == null && frame < 100;
			});
			Assert.IsType<MagicTower>(built);
			// The preview sits on the tile the click built on, with its sphere at height 3.2.
			Assert.Equal(new[] { built.X, built.Z, 3.2f }, new[] { preview.X, preview.Z, ((BrumeObject)GameRunner.Field(preview, "_magicalSphere")).Pos.Y });
		}

		[Fact]
		public void APathfinderUsedBeforeFindsTheSamePathAsANewOne()
		{
			// The pathfinder type isn't public, so it is reached by name and created through its
			// non-public constructor.
			Type type = typeof(PhysicMap).Assembly.GetType("RTSEngine.IA.Pathfinding.Pathfinder");
			Func<object, int, int, int, int, List<Point>> path = null;
			List<Point> first = null, again = null;
			RTSTestGame.Run(game =>
			{
				path = (p, x, y, x2, y2) => (List<Point>)type.GetMethod("GetPath").Invoke(p, new object[] { x, y, x2, y2, game.GameMap });
				object used = Activator.CreateInstance(type, true);
				// The first query only leaves state in used. The same second query is then run on
				// a fresh pathfinder and on used, and the two results must match.
				path(used, 0, 0, 8, 2);
				first = path(Activator.CreateInstance(type, true), 8, 1, 0, 1);
				again = path(used, 8, 1, 0, 1);
			}, (game, frame) => false);
			Assert.NotNull(first);
			Assert.Equal(first, again);
		}

		[Fact]
		public void DebugCameraTurnsWithTheMouseAndMovesWithZ()
		{
			BrumeVector startDir = new BrumeVector(), turnedDir = new BrumeVector(), startPos = new BrumeVector(), move = new BrumeVector();
			RTSTestGame.Run(game => { }, (game, frame) =>
			{
				if (frame == 2)
					Cursor.Position = new Point(300, 300);
				if (frame == 5)
				{
					startDir = game.Camera.Dir;
					Cursor.Position = new Point(360, 300);
				}
				if (frame == 10)
				{
					turnedDir = game.Camera.Dir;
					startPos = game.Camera.Pos;
					GameRunner.Key(game, Keys.Z, true);
				}
				// Frames can start in the same ms (elapsed 0): go on until the camera has moved.
				if (frame >= 22 && game.Camera.Pos != startPos)
				{
					GameRunner.Key(game, Keys.Z, false);
					move = game.Camera.Pos - startPos;
					return false;
				}
				return true;
			});
			// 60 pixels right turn the view 30 degrees right around the vertical.
			float angle = (float)(Math.Atan2(turnedDir.X, turnedDir.Z) - Math.Atan2(startDir.X, startDir.Z)) * 180f / (float)Math.PI;
			Assert.InRange(angle, 29f, 31f);
			// The vertical part of the view direction stays the same to 3 decimals, so only the
			// heading turned.
			Assert.Equal(startDir.Y, turnedDir.Y, 3);
			move.Normalize();
			// Once normalised, the move points along the turned view direction, with a dot product
			// close to 1.
			Assert.InRange(BrumeVector.Dot(move, turnedDir), 0.99f, 1.01f);
		}
	}
}
