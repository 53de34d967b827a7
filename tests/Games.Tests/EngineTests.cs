/*
 * Runs the engine end to end through TestGame.Run, which takes a setup callback and a per-frame
 * callback given the frame number, and keeps running while that callback returns true. Closures
 * capture objects and values into locals, and the asserts run on them after Run returns. The tests
 * cover object lifecycle and closing, timing, culture-independent parsing, shapes falling onto a
 * plane, mouse picking, font layout, alpha draw order, a hand-built RenderWare .dff, and the sound
 * pool. The .dff bytes are built by nested Chunk, Struct and Data calls that write little-endian
 * values with BinaryWriter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Brume;
using Xunit;

namespace Games.Tests
{
	/// <summary> The engine itself, through the smallest game (TestGame) started by Play/BrumeInit. </summary>
	public class EngineTests
	{
		/// <summary>
		/// The camera sits at z -10 looking toward +z with +y up, so objects near the origin are
		/// about 10 units in front of it; the picking distances below rely on this.
		/// </summary>
		static BrumeCamera LookAlongZ(TestGame game)
		{
			BrumeCamera cam = new BrumeCamera(game, "cam", new BrumeVector(0, 0, -10), new BrumeVector(0, 0, 1), new BrumeVector(0, 1, 0));
			game.SetActiveCamera(cam);
			return cam;
		}

		static BrumeObject Ball(TestGame game, float x, float y, float z)
		{
			// The name is "ball" followed by the three coordinates, e.g. "ball000" at the origin.
			BrumeObject ball = new BrumeSphereTextured(game, "ball" + x + y + z);
			ball.Pos = new BrumeVector(x, y, z);
			return ball;
		}

		[Fact]
		public void GameInitObjectsGetInitMoveEachFrameAndCloseDestroysEngine()
		{
			BrumeObject ball = null;
			float moved = 0;
			int closings = 0, closed = 0;
			TestGame played = null;
			// played keeps the game for the checks after Run returns, when its physics world must
			// already be gone.
			TestGame.Run(game =>
			{
				played = game;
				// The first Close is cancelled by a Closing handler: the game goes on.
				game.Closing += (s, e) => e.Cancel = closings++ == 0;
				game.Closed += (s, e) => closed++;
				LookAlongZ(game);
				ball = Ball(game, 0, 0, 0);
				// Each move adds ms/1000 to both Pos.X and moved, so after the run the two are
				// equal to within rounding.
				ball.MoveEvent += (o, ms) => { o.Pos.X += ms / 1000f; moved += ms / 1000f; };
			}, (game, frame) =>
			{
				// Frame 1 asks to close, the Closing handler cancels that first attempt, and
				// returning true keeps the loop going. The close that ends the run is let through,
				// so closings ends at 2 and Closed fires once.
				if (frame == 1)
				{
					game.Close();
					return true;
				}
				Assert.True(ball.IsInitDone);
				Assert.Contains(ball, game.GetObjects());
				// The translation row of the world matrix must match Pos after the move, so the
				// transform follows Pos every frame.
				Assert.Equal(ball.Pos.X, ball.WorldTransformation.M41);
				// Frames can start in the same ms (elapsed 0): go on until the clock has moved.
				return frame < 20 || moved == 0;
			});
			Assert.True(moved > 0);
			Assert.Equal(moved, ball.Pos.X, 3);
			// Closing the game leaves no physics world behind.
			Assert.Null(played.PhysicsWorld);
			Assert.Equal(2, closings);
			Assert.Equal(1, closed);
		}

		[Fact]
		public void StatTimerMeasuresSectionsShorterThanAMillisecond()
		{
			float shortest = float.MaxValue;
			for (int i = 0; i < 10; i++)
			{
				AvgStatTimer.Start("short section");
				float dt;
				// Stop gives 0 when no time was seen to pass, so the timer is restarted until it
				// reports something. This keeps 0 out of the minimum: the range check then shows a
				// short section is measured as a fraction rather than rounded to 0 or 1.
				while ((dt = AvgStatTimer.Stop("short section")) == 0)
					AvgStatTimer.Start("short section");
				shortest = Math.Min(shortest, dt);
			}
			Assert.InRange(shortest, 0.000001f, 0.999f);
		}

		[Fact]
		public void StringTokenizerReadsDecimalPointsWhateverTheMachinesCulture()
		{
			System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
			// The caller's culture is put back in finally, so later code on this thread sees it
			// unchanged.
			System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
			try
			{
				StringTokenizer tokens = new StringTokenizer("1.5,2", ",");
				// With ',' as the only separator, "1.5" must read as 1.5 and "2" as 2.
				Assert.Equal(1.5f, tokens.nextFloat());
				Assert.Equal(2, tokens.nextInt());
			}
			finally
			{
				System.Threading.Thread.CurrentThread.CurrentCulture = culture;
			}
		}

		[Fact]
		public void CubeSphereAndCylinderGetShapesAndBodiesThenFallAndRestOnPlane()
		{
			BrumeObject cube = null, ball = null, cylinder = null;
			float time = 0, cubeStart = 0;
			TestGame.Run(game =>
			{
				LookAlongZ(game);
				// A sideways pull along X and Z: the plane's friction holds the frictionless cube along one
				// contact direction only, as each shape gives the friction of its own direction.
				new BrumeCollisionPlane(game, 0, 1, 0, 0, null).SufacePhysics.Friction = 100;
				cube = new BrumeLightedObject(game, "cube");
				cube.Mesh = game.Meshes["cubeMesh"];
				// With HasGlobalSize off, YSize scales the cube along Y only; the expected rest
				// height of 1 is half of that size 2.
				cube.HasGlobalSize = false;
				cube.YSize = 2;
				cube.Pos = new BrumeVector(-3, 3, 0);
				ball = Ball(game, 0, 3, 0);
				// Size 2 gives the ball radius 1, hence a rest height near 1 and a mass of 4/3·π
				// at density 1.
				ball.Size = 2;
				cylinder = new BrumeCylinderTextured(game, "cylinder", 0.5f, 2, 8);
				cylinder.Pos = new BrumeVector(3, 3, 0);
				// Turning physics on builds each body and its single collision shape from the
				// object's mesh; the asserts that follow check the shape type each mesh gets.
				foreach (BrumeObject o in new[] { cube, ball, cylinder })
					o.HasPhysicsAndCollisions = true;
				// Gravity stays at -9.81 downward but adds 2 along X and Z, the sideways pull
				// measured on the cube at the end.
				game.PhysicsWorld.SetGravity(2, -9.81f, 2);
				Assert.IsType<BrumePhysicsBox>(cube.PhysicsBody);
				Assert.IsType<BrumeCollisionBox>(Assert.Single(cube.PhysicsBody.GetCollisionShapes())).SufacePhysics.Friction = 0;
				Assert.IsType<BrumePhysicsSphere>(ball.PhysicsBody);
				Assert.IsType<BrumeCollisionSphere>(Assert.Single(ball.PhysicsBody.GetCollisionShapes()));
				// The mass is the density (1) times the volume of the ball of radius 1.
				Assert.Equal(4 / 3.0 * Math.PI, ball.PhysicsBody.OdeBodyMass.mass, 3);
				Assert.IsType<BrumePhysicsCylinder>(cylinder.PhysicsBody);
				Assert.IsType<BrumeCollisionCylinder>(Assert.Single(cylinder.PhysicsBody.GetCollisionShapes()));
				// An object without a mesh gets null rather than an empty set of shapes.
				Assert.Null(game.GenerateCollisionShapes(new BrumeObject(game, "no mesh")));
			}, (game, frame) =>
			{
				if (frame == 1)
					cubeStart = cube.Pos.Y;
				time += game.ElapsedMs;
				// About 2.5 s of game time, summed from ElapsedMs, is left for all three shapes to
				// settle.
				return time < 2500;
			});
			Assert.Equal(3, cubeStart, 2);
			Assert.InRange(cube.Pos.Y, 0.95f, 1.05f);
			Assert.InRange(ball.Pos.Y, 0.95f, 1.05f);
			Assert.InRange(cylinder.Pos.Y, 0.45f, 0.55f);
			// The cube's X shift from its start and its Z shift must differ by more than 1,
			// meaning friction held it along one direction only; had it slid equally along both,
			// the difference would be near 0.
			Assert.True(Math.Abs(Math.Abs(cube.Pos.X + 3) - Math.Abs(cube.Pos.Z)) > 1, "cube at " + cube.Pos.X + ", " + cube.Pos.Z);
		}

		[Fact]
		public void MouseRayThroughActiveCameraPicksNearestObjectUnderIt()
		{
			BrumeObject ball = null, box = null, picked = null, pickedInCorner = null;
			int hits = 0;
			List<BrumeObject> all = new List<BrumeObject>();
			List<float> distances = new List<float>();
			TestGame.Run(game =>
			{
				LookAlongZ(game);
				ball = Ball(game, 0, 0, 0);
				box = new BrumeLightedObject(game, "box");
				// The box uses the "camera" mesh at z 5, behind the ball as seen from z -10;
				// picking returns its first child for it.
				box.Mesh = game.Meshes["camera"];
				box.Pos = new BrumeVector(0, 0, 5);
			}, (game, frame) =>
			{
				if (frame == 2)
					GameRunner.Post(game, 0x200, IntPtr.Zero, (IntPtr)(game.ClientSize.Width / 2 | (game.ClientSize.Height / 2) << 16));
				if (frame == 5)
				{
					// Frames 3 and 4 leave time for the posted move to be handled before the ray
					// is built from the mouse position.
					game.PickObject(game.ActiveCamera.GetRayFromMouse(), out picked, out hits);
					game.PickObjects(game.ActiveCamera.GetRayFromMouse(), ref all, ref distances);
					// Moves the mouse to (5, 5) near the top-left corner, where no object lies,
					// for the pick on frame 8.
					GameRunner.Post(game, 0x200, IntPtr.Zero, (IntPtr)(5 | 5 << 16));
				}
				if (frame == 8)
				{
					int none;
					game.PickObject(game.ActiveCamera.GetRayFromMouse(), out pickedInCorner, out none);
				}
				return frame < 8;
			});
			Assert.Same(ball, picked);
			Assert.Contains(box.Childs[0], all);
			// The ray from z -10 meets the ball's surface at z -0.5, so 9.5 away, which means the
			// default ball has radius 0.5.
			Assert.Equal(9.5f, distances[all.IndexOf(ball)], 2);
			Assert.True(hits >= 3, "ball and box hits");
			Assert.Null(pickedInCorner);
		}

		/// <summary> A font sprite sheet that records each glyph drawn: its sprite and where it is placed. </summary>
		class GlyphRecorder : BrumeQuadGridMeshTextured
		{
			public readonly List<KeyValuePair<int, BrumeMatrix>> Drawn = new List<KeyValuePair<int, BrumeMatrix>>();
			readonly Brume.Brume brume;

			public GlyphRecorder(Brume.Brume brume) : base(brume, "glyphs", 32, 32, 256, 512, 3)
			{
				this.brume = brume;
			}

			public override void Render()
			{
				// The glyph is recorded before it is drawn, so the world matrix taken is the one
				// set for this glyph, paired with the sprite index it uses.
				Drawn.Add(new KeyValuePair<int, BrumeMatrix>(CurrentSprite, brume.GraphicApi.GetWorld()));
				base.Render();
			}
		}

		[Fact]
		public void FontMessageLaysOutGlyphsAlongLinesOnTheHud()
		{
			GlyphRecorder glyphs = null;
			TestGame.Run(game =>
			{
				LookAlongZ(game);
				glyphs = new GlyphRecorder(game);
				// The glyph set "HiA" puts H, i and A at sprites 0, 1 and 2; '?' is not in it and
				// leaves no record, so the first three records are H, i and A.
				BrumeFont font = new BrumeFont(game, "font", glyphs, "HiA");
				font.RenderStates.Perspective = BrumeRenderParams.PERSPECTIVE_HUD;
				font.Size = 16;
				// The asserts expect the first glyph centre at -400 + 10 + 8 and 300 - 10 - 8: 10
				// in from the top-left of a HUD centred on the origin, plus half the size 16.
				font.AddMsg(game.HUDX(10), game.HUDY(10), "Hi?\nA");
			}, (game, frame) => frame < 2);
			Assert.True(glyphs.Drawn.Count >= 3);
			List<KeyValuePair<int, BrumeMatrix>> first = glyphs.Drawn.GetRange(0, 3);
			Assert.Equal(new[] { 0, 1, 2 }, first.ConvertAll(g => g.Key));
			BrumeMatrix h = first[0].Value, i = first[1].Value, a = first[2].Value;
			Assert.Equal(-400 + 10 + 8, h.M41, 3);
			Assert.Equal(300 - 10 - 8, h.M42, 3);
			// Each glyph moves 16, the font size, along X; '\n' goes back to the line's starting X
			// and drops 16 in Y.
			Assert.Equal(16, i.M41 - h.M41, 3);
			Assert.Equal(h.M41, a.M41, 3);
			Assert.Equal(-16, a.M42 - h.M42, 3);
		}

		[Fact]
		public void AlphaObjectsRenderAfterOpaqueOnesFarthestFirst()
		{
			List<string> order = new List<string>(), drawn = null;
			TestGame.Run(game =>
			{
				LookAlongZ(game);
				string[] names = { "opaque1", "near alpha", "far alpha", "opaque2" };
				// opaque1 and near alpha are at z 0, far alpha and opaque2 at z 5, and x = n - 2
				// spreads them from -2 to 1 so all are in view.
				float[] z = { 0, 0, 5, 5 };
				for (int n = 0; n < 4; n++)
				{
					BrumeObject o = new BrumeSphereTextured(game, names[n]);
					o.Pos = new BrumeVector(n - 2, 0, z[n]);
					if (names[n].Contains("alpha"))
						o.RenderStates.AlphaBlending = BrumeRenderParams.ALPHABLENDING_INVERTSOURCE;
					o.BeforeRenderEvent += r => order.Add(r.name);
				}
			}, (game, frame) =>
			{
				if (frame == 3)
					drawn = new List<string>(order);
				// order is cleared every frame so the copy taken on frame 3 holds that frame's
				// draws only: opaque objects in creation order, then alpha ones from farthest (z
				// 5) to nearest.
				order.Clear();
				return frame < 3;
			});
			Assert.Equal(new[] { "opaque1", "opaque2", "far alpha", "near alpha" }, drawn);
		}

		/// <summary> A RenderWare chunk (type, size, library stamp 0x0C02FFFF as in GTA VC files) holding the given parts. </summary>
		static byte[] Chunk(uint type, params byte[][] parts)
		{
			MemoryStream body = new MemoryStream();
			foreach (byte[] part in parts)
				body.Write(part, 0, part.Length);
			// The header is three uint32 values before the body, so Chunk(3) with no parts is 12
			// bytes with a length of 0.
			return Data(w => { w.Write(type); w.Write((uint)body.Length); w.Write(0x0C02FFFF); w.Write(body.ToArray()); });
		}

		static byte[] Data(Action<BinaryWriter> write)
		{
			MemoryStream s = new MemoryStream();
			write(new BinaryWriter(s));
			return s.ToArray();
		}

		static byte[] Struct(Action<BinaryWriter> write)
		{
			// A struct chunk is type 1 wrapped around the raw data.
			return Chunk(1, Data(write));
		}

		/// <summary>
		/// One frame record: a 3x3 identity rotation, a zero position, the parent index (-1 for the
		/// root) and a final 0.
		/// </summary>
		static void Frame(BinaryWriter w, int parent)
		{
			foreach (float f in new float[] { 1, 0, 0, 0, 1, 0, 0, 0, 1, 0, 0, 0 })
				w.Write(f);
			w.Write(parent);
			w.Write(0);
		}

		/// <summary> The smallest .dff: a clump with frames "root" and its child "quad", whose atomic holds a square of 2 faces. </summary>
		static byte[] QuadDff()
		{
			// An empty chunk of type 3 ends each section that may carry extensions; it is reused
			// wherever nothing is attached.
			byte[] noExtension = Chunk(3);
			// Top-down: clump 0x10, frame list 0x0E with two frames whose extensions hold their
			// names, geometry list 0x1A with one geometry 0x0F, and atomic 0x14, whose struct
			// starts with frame 1 ("quad") and geometry 0.
			return Chunk(0x10,
				Struct(w => w.Write(1)),
				Chunk(0x0E, Struct(w => { w.Write(2); Frame(w, -1); Frame(w, 0); }),
					Chunk(3, Chunk(0x253F2FE, Data(w => w.Write("root".ToCharArray())))),
					Chunk(3, Chunk(0x253F2FE, Data(w => w.Write("quad".ToCharArray()))))),
				Chunk(0x1A, Struct(w => w.Write(1)),
					Chunk(0x0F, Struct(w =>
					{
						// After the two 16-bit words come 2 faces and 4 vertices, the counts
						// checked by the test.
						w.Write((ushort)0x1A); w.Write((ushort)0); w.Write(2); w.Write(4); w.Write(1);
						w.Write(1f); w.Write(1f); w.Write(0f);
						for (int i = 0; i < 4; i++)
							w.Write(new byte[] { 10, 20, 30, 255 }); // red, green, blue, alpha
						// Read with that field order, the two faces are the triangles (0, 1, 2)
						// and (0, 2, 3), which together make the square.
						foreach (short v in new short[] { 1, 0, 0, 2, 2, 0, 0, 3 }) // Vertex2, Vertex1, material, Vertex3
							w.Write(v);
						foreach (float f in new float[] { 0, 0.25f, 0, 1.5f }) // bounding sphere
							w.Write(f);
						w.Write(1); w.Write(1);
						// Four positions make the square from (-1, -1) to (1, 1) at z 0, followed
						// by four normals (0, 0, -1) facing the camera.
						foreach (float f in new float[] { -1, -1, 0, -1, 1, 0, 1, 1, 0, 1, -1, 0, 0, 0, -1, 0, 0, -1, 0, 0, -1, 0, 0, -1 })
							w.Write(f);
					}),
						Chunk(8, Struct(w => { w.Write(1); w.Write(-1); }),
							Chunk(7, Struct(w => { w.Write(0); w.Write(0xFFFFFFFF); w.Write(0); w.Write(0); }), noExtension)),
						noExtension)),
				Chunk(0x14, Struct(w => { w.Write(1); w.Write(0); w.Write(5); w.Write(0); }), noExtension),
				noExtension);
		}

		[Fact]
		public void DffFileLoadsIntoMeshWithFramesVerticesAndFaces()
		{
			// The file is written to a temporary directory that is registered for meshes, so
			// DffMesh finds "quad.dff" by name alone.
			string dir = Path.Combine(Path.GetTempPath(), "brume-dff-test");
			Directory.CreateDirectory(dir);
			File.WriteAllBytes(Path.Combine(dir, "quad.dff"), QuadDff());
			BrumeFileManager.AddDirForMeshes(dir);
			DffMesh mesh = null;
			BrumeObject quad = null, picked = null;
			TestGame.Run(game =>
			{
				LookAlongZ(game);
				mesh = new DffMesh(game, "quadMesh", "quad.dff", false, false, false);
				quad = new BrumeLightedObject(game, "quad");
				quad.Mesh = mesh;
			}, (game, frame) =>
			{
				if (frame == 3)
				{
					BrumeRay ray = new BrumeRay();
					// A ray from (0.5, 0.5, -10) along +z meets the square, which spans -1 to 1 in
					// X and Y at z 0.
					ray.Pos = new BrumeVector(0.5f, 0.5f, -10);
					ray.Dir = new BrumeVector(0, 0, 1);
					int hits;
					game.PickObject(ray, out picked, out hits);
				}
				return frame < 3;
			});
			Assert.Equal("root", mesh.rootFrame.Name);
			Assert.Equal("quad", mesh.rootFrame.FirstChild.Name);
			BrumeMeshGeometry geometry = mesh.rootFrame.FirstChild.Geometry;
			Assert.Equal(4, mesh.GetNumVertices(geometry));
			Assert.Equal(2, mesh.GetNumFaces(geometry));
			// The centre comes from the file's bounding sphere (0, 0.25, 0); its radius of 1.5 is
			// not checked.
			Assert.Equal(new BrumeVector(0, 0.25f, 0), geometry.boundingSpherePos);
			// A renderware matrix keeps its M33 when adapted.
			Assert.Equal(1, BrumeTools.fromRenderwareMatrix(BrumeMatrix.Identity).M33);
			Assert.Same(quad.Childs[0], picked);
			// Position, normal, then the packed colour of vertex 0.
			byte[] vertex = new byte[28];
			geometry.mesh.LockVertexBuffer(0).Read(vertex, 0, 28);
			// Bytes 24 to 27 follow 12 bytes of position and 12 of normal, and must equal the
			// file's bytes 10, 20, 30, 255 packed as ARGB.
			Assert.Equal(System.Drawing.Color.FromArgb(255, 10, 20, 30).ToArgb(), BitConverter.ToInt32(vertex, 24));
		}

		[Fact]
		public void SoundPoolHandsOutTheSourceWhileItIsFreeAndFillsUpToItsSize()
		{
			BrumeSoundBuffer source = new BrumeSoundBuffer();
			BrumeSoundPool pool = new BrumeSoundPool(source, 3);
			Assert.Same(source, pool.GetObject());
			// Not playing: the source is handed out again, no copy is made.
			Assert.Same(source, pool.GetObject());
			Assert.Equal(1, pool.NbrObjects);
			// Filling toward 5 stops at the pool's size of 3, adding two copies of the source.
			pool.Fill(5);
			Assert.Equal(3, pool.NbrObjects);
		}
	}
}
