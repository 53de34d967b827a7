/*
 * These tests drive Brume engine features through TestGame.Run, which takes an init callback run
 * when the game starts and a per-frame callback that returns false to close the window. Each test
 * builds its scene in init and captures objects in local variables. Checks then run either inside
 * the frame callback, against live device and statistics state, or after Run returns, against
 * those captured variables. The helpers below set the active camera, wrap meshes in lit objects,
 * read vertex positions back through reflection, and write small data files into a folder
 * registered with BrumeFileManager. DataFile must run before the engine looks up the returned
 * name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Brume;
using Microsoft.DirectX.Direct3D;
using Xunit;

namespace Games.Tests
{
	/// <summary>
	/// Engine jobs a game uses beyond the two games, each run from TestGame's GameInit through the
	/// engine's own Play(), frames and graphics API (stand-ins and libode).
	/// </summary>
	public class EngineFeatureTests
	{
		/// <summary> Folder for the small files the tests write (height map, effect, video). </summary>
		static readonly string DataDir = Path.GetFullPath("FeatureData");

		/// <summary>
		/// Places a camera at z = -10 looking along +Z with Y up and makes it the active one, so
		/// the scene has a camera before any frame is drawn.
		/// </summary>
		static BrumeCamera Camera(TestGame game)
		{
			BrumeCamera camera = new BrumeCamera(game, "camera", new BrumeVector(0, 0, -10), new BrumeVector(0, 0, 1), new BrumeVector(0, 1, 0));
			game.SetActiveCamera(camera);
			return camera;
		}

		static BrumeObject With(TestGame game, BrumeMesh mesh)
		{
			// Wraps a mesh in a BrumeLightedObject named after the mesh. Primitives that are
			// objects themselves, such as BrumeSphereTextured, are used directly instead.
			BrumeObject obj = new BrumeLightedObject(game, mesh.name);
			obj.Mesh = mesh;
			return obj;
		}

		/// <summary> The vertex positions the mesh holds in its (dynamic) vertex buffer. </summary>
		static List<BrumeVector> Positions(BrumeMesh mesh)
		{
			List<BrumeVector> list = new List<BrumeVector>();
			// Each element is read through reflection by its Position field, so this works for any
			// vertex struct the mesh uses. A vertex type without that field fails here with a null
			// reference.
			foreach (object v in mesh.GetVertexBuffer(typeof(object)))
				list.Add((BrumeVector)v.GetType().GetField("Position").GetValue(v));
			return list;
		}

		static string DataFile(string name, string text)
		{
			Directory.CreateDirectory(DataDir);
			// Creates the folder first, so a test may call this before any other file is written.
			// The folder is then registered so the engine finds the file by its bare name.
			File.WriteAllText(Path.Combine(DataDir, name), text);
			BrumeFileManager.AddDirForAll(DataDir);
			// Returns the bare name, because the engine's lookups search the registered folders
			// rather than taking full paths.
			return name;
		}

		[Fact]
		public void PrimitivesBuildTheirVerticesFromTheCallersSizesAndRenderThroughTheDevice()
		{
			// object -> farthest vertex from the centre the caller's sizes give
			Dictionary<BrumeObject, float> reach = new Dictionary<BrumeObject, float>();
			// Kept outside the lambdas so the frame callback can check particular primitives after
			// init has built them.
			BrumeObject square = null, quad = null, triangle = null, coneT = null, coneC = null, sphereT = null, torusC = null;
			TestGame.Run(game =>
			{
				Camera(game);
				// A unit cube has half-side 0.5, so its corners reach sqrt(3 × 0.25) = sqrt(0.75)
				// ≈ 0.866.
				reach[With(game, new BrumeCubeMeshTextured(game, "cubeT"))] = (float)Math.Sqrt(0.75);
				reach[With(game, new BrumeCubeMeshColored(game, "cubeC", Color.Red))] = (float)Math.Sqrt(0.75);
				reach[sphereT = new BrumeSphereTextured(game, "sphereT", 2, 8, 6)] = 2;
				reach[With(game, new BrumeSphereMeshColored(game, "sphereC", 2, 8, 6, Color.Red))] = 2;
				// Base radius 1 at half-height 1.5 of the height-3 cone gives a reach of sqrt(1 +
				// 2.25) ≈ 1.80.
				reach[coneT = new BrumeConeTextured(game, "coneT", 0.5f, 1, 3, 8)] = (float)Math.Sqrt(1 + 1.5 * 1.5);
				reach[coneC = With(game, new BrumeConeMeshColored(game, "coneC", 0.5f, 1, 3, 8, Color.Red))] = (float)Math.Sqrt(1 + 1.5 * 1.5);
				// Radius 1 and half of height 4 give a reach of sqrt(1 + 4) ≈ 2.236.
				reach[new BrumeCylinderTextured(game, "cylT", 1, 4, 8)] = (float)Math.Sqrt(1 + 2 * 2);
				reach[new BrumeCylinderColored(game, "cylC", 1, 4, 8, Color.Red)] = (float)Math.Sqrt(1 + 2 * 2);
				reach[With(game, new BrumeDiscMeshTextured(game, "discT", 2, 8))] = 2;
				reach[new BrumeDiscColored(game, "discC", 2, 8, Color.Red)] = 2;
				// hole radius + section diameter
				reach[new BrumeTorusTextured(game, "torusT", 1, 0.5f, 8)] = 2;
				reach[torusC = new BrumeTorusColored(game, "torusC", 1, 0.5f, 8, Color.Red)] = 2;
				reach[new BrumeOctaederTextured(game, "octaeder")] = 0.75f;
				// Both 2 and 3 are grid counts, not sizes: the square keeps half-side 0.5, so its
				// corners reach sqrt(0.5). The grid counts show up only in the vertex count
				// checked below.
				reach[square = new BrumeSquareTextured(game, "squareT", 2, 3)] = (float)Math.Sqrt(0.5);
				reach[With(game, new BrumeSquareMeshColored(game, "squareC", 2, 3, Color.Red))] = (float)Math.Sqrt(0.5);
				reach[triangle = With(game, new BrumeTriangleMeshColored(game, "triangle", new BrumeVector(0, 0, 0), new BrumeVector(1, 0, 0), new BrumeVector(0, 2, 0), Color.Red))] = 2;
				reach[new BrumeVectorColored(game, "vector", new BrumeVector(0, 3, 0))] = 3;
				// 16 x 8 sprites: the longer side is 1, so the quad is 1 x 0.5
				reach[quad = With(game, new BrumeQuadGridMeshTextured(game, "quad", 16, 8, 64, 64, 5))] = (float)Math.Sqrt(0.25 + 0.0625);
				// Positions reads back the dynamic vertex buffer, so every mesh is switched to one
				// here in init, before any frame runs.
				foreach (BrumeObject o in reach.Keys)
					o.Mesh.VbDynamic = true;
			}, (game, frame) =>
			{
				// Lets a few frames render first, so the buffers are filled and the statistics
				// describe a whole frame.
				if (frame < 3)
					return true;
				int faces = 0;
				foreach (KeyValuePair<BrumeObject, float> r in reach)
				{
					// Starts at 0, so an empty buffer yields 0 and fails the reach check against
					// any of the non-zero expected values.
					float max = 0;
					foreach (BrumeVector p in Positions(r.Key.Mesh))
						max = Math.Max(max, p.Length());
					Assert.True(Math.Abs(max - r.Value) < 1e-4, r.Key.name + " reaches " + max + ", not " + r.Value);
					Assert.True(r.Key.Mesh.GetNumFaces() > 0, r.Key.name);
					faces += r.Key.Mesh.GetNumFaces();
				}
				// A 2 by 3 grid has (2 + 2) × (3 + 2) = 20 vertices, which suggests each axis
				// carries two more vertices than its count.
				Assert.Equal((2 + 2) * (3 + 2), square.Mesh.GetNumVertices());
				Assert.Equal(5 * 4, quad.Mesh.GetNumVertices());
				// The third vertex keeps the third corner exactly as it was passed in.
				Assert.Equal(new BrumeVector(0, 2, 0), Positions(triangle.Mesh)[2]);
				// The upper radius (0.5) is the rim at +height/2.
				foreach (BrumeObject cone in new[] { coneT, coneC })
					Assert.Equal(0.5f, Positions(cone.Mesh).Where(p => p.Z > 1).Max(p => (float)Math.Sqrt(p.X * p.X + p.Y * p.Y)), 4);
				// Lit meshes carry unit normals, whatever their size.
				foreach (BrumeObject lit in new[] { sphereT, torusC })
					foreach (object v in lit.Mesh.GetVertexBuffer(typeof(object)))
						Assert.Equal(1, ((BrumeVector)v.GetType().GetField("Normal").GetValue(v)).Length(), 4);
				// Every primitive was drawn once in the last frame (no other scene object has faces).
				Assert.Equal(faces, game.CurrentStatistics.nbrFaces);
				// Two texture sets (indices 0 and 1) make the count Texture2; a set added later asks for a new Init.
				DirectX9VertexDeclaration declaration = new DirectX9VertexDeclaration(game);
				// Two TexCoords elements on stream 0 with set indices 0 and 1 are what turn the
				// format into Texture2 below.
				declaration.AddElement(0, BrumeVertexElementType.Position);
				declaration.AddElement(0, BrumeVertexElementType.TexCoords);
				declaration.AddElement(0, BrumeVertexElementType.TexCoords, 1);
				Assert.Equal(VertexFormats.Position | VertexFormats.Texture2, declaration.GetFormat());
				// The declaration is marked initialized here, so the element added on the next
				// line has an initialized state to clear.
				declaration.Init();
				declaration.AddElement(0, BrumeVertexElementType.TexCoords, 2);
				Assert.False(declaration.Initialized);
				return false;
			});
		}

		[Fact]
		public void XMeshLoadsFramesMaterialsTexturesAndItsAnimationPlaysOnceToTheEnd()
		{
			BrumeObject blob = null;
			float highest = 0;
			int ends = 0;
			TestGame.Run(game =>
			{
				Camera(game);
				// blob.x with a material of alpha 0.6 and an un-animated frame of its own placed 3 along Z.
				DataFile("hatblob.x", File.ReadAllText("Data/Meshes/blob.x").Replace("1.0;1.0;1.0;1.0;;", "1.0;1.0;1.0;0.6;;").Replace(" Frame Body {",
					" Frame Hat {\n  FrameTransformMatrix {\n   1,0,0,0,0,1,0,0,0,0,1,0,0,0,3,1;;\n  }\n }\n Frame Body {"));
				BrumeXMesh mesh = new BrumeXMesh(game, "blob", "hatblob.x", false);
				// A GUID suffix keeps the object name unique across the tests that share a
				// process.
				blob = new BrumeLightedObject(game, "blob" + Guid.NewGuid());
				blob.Mesh = mesh;
				// With PLAY_ONCE the animation stops at its end, so AnimationEnd should fire
				// exactly once, as checked after the run.
				blob.AnimationStates.PlayMode = BrumeAnimationParams.PLAY_ONCE;
				// The mesh's own "Walk" (the manager's by-name registry keeps the first mesh's of a process).
				blob.Animation = mesh.animations[0];
				// Starting the animation puts each frame back to its own initial place.
				Assert.Equal(3, blob.FindChildByName("Hat").LocalTransformation.M43);
				blob.AnimationEnd += sender => ends++;
			}, (game, frame) =>
			{
				BrumeObject body = blob.FindChildByName("Body");
				// M42 is the Y translation. The maximum over all frames approximates the key's
				// lift even when no frame lands exactly on it.
				highest = Math.Max(highest, body.LocalTransformation.M42);
				// Keeps running until the animation has terminated, and for at least five frames.
				return !blob.AnimationStates.Terminated || frame < 5;
			});
			BrumeComplexMesh x = (BrumeComplexMesh)blob.Mesh;
			Assert.Equal("Root", x.rootFrame.Name);
			BrumeMeshGeometry geometry = x.rootFrame.Find("Body").Geometry;
			Assert.Equal(1, geometry.dwNumMaterials);
			// Alpha 0.6 × 255 = 153, combined with white's colour channels.
			Assert.Equal(Color.FromArgb(153, Color.White).ToArgb(), geometry.meshMaterials[0].Diffuse.ToArgb());
			// Its diffuse alpha makes the material transparent.
			Assert.True(geometry.alpha[0]);
			Assert.Equal("blob.png", geometry.meshTextures[0].Name);
			Assert.Equal(12, x.GetNumFaces());
			// The key at 0.5 s lifts the body by 0.2; at the end (1 s) it is back at 0, once.
			Assert.InRange(highest, 0.15f, 0.2001f);
			Assert.Equal(0, blob.FindChildByName("Body").LocalTransformation.M42, 4);
			Assert.Equal(1, ends);
		}

		[Fact]
		public void DirectionalPointAndSpotLightsReachTheDevice()
		{
			BrumeSpotLight spot = null;
			TestGame.Run(game =>
			{
				Camera(game);
				new BrumeDirectionalLight(game, "sun", new BrumeVector(0, -1, 0), new BrumeVector(0, 0, 1), Color.White) { Enabled = true };
				new BrumePointLight(game, "lamp", new BrumeVector(1, 2, 3), Color.Red, 7, 0.5f) { Enabled = true };
				spot = new BrumeSpotLight(game, "spot", new BrumeVector(4, 5, 6), new BrumeVector(0, 0, 1), new BrumeVector(0, 1, 0), Color.Blue, 9, 0.25f, 0.3f, 0.6f) { Enabled = true };
			}, (game, frame) =>
			{
				Device device = ((DirectX9GraphicApi)game.GraphicApi).device;
				// The test expects device light slots to follow creation order: sun in slot 0,
				// lamp in 1, spot in 2.
				Light sun = device.Lights[0], lamp = device.Lights[1], light = device.Lights[2];
				// The check runs on one frame only, because switching the spot off below changes
				// device state for the frames after it.
				if (frame == 4)
				{
					Assert.True(sun.Enabled && sun.Type == LightType.Directional && sun.Direction.Y == -1);
					Assert.True(lamp.Enabled && lamp.Type == LightType.Point && lamp.Range == 7 && lamp.Attenuation0 == 0.5f);
					Assert.Equal(Color.Red.ToArgb(), lamp.Diffuse.ToArgb());
					Assert.True(lamp.Position.X == 1 && lamp.Position.Y == 2 && lamp.Position.Z == 3);
					Assert.True(light.Enabled && light.Type == LightType.Spot && light.Range == 9 && light.InnerConeAngle == 0.3f && light.OuterConeAngle == 0.6f && light.Position.Z == 6);
					spot.Enabled = false;
					spot.Update();
					// Switched off through Update: the device light goes off.
					Assert.False(light.Enabled);
				}
				// Runs two frames past the check so the disabled light still goes through ordinary
				// frames.
				return frame < 6;
			});
		}
		[Fact]
		public void SnowFallsInItsBoxTerrainTakesItsHeightsFromTheHeightMapAndGearsFollowTheSpeed()
		{
			// Height map: columns 0-3 black, 4-7 at 200 (the terrain maps x = 0 to column 4).
			Directory.CreateDirectory(DataDir);
			using (Bitmap map = new Bitmap(8, 8))
			{
				for (int x = 0; x < 8; x++)
					for (int y = 0; y < 8; y++)
						map.SetPixel(x, y, x < 4 ? Color.Black : Color.FromArgb(200, 200, 200));
				// Saved before the folder is registered and before the game starts, so
				// GetTexture("heights.png") can find the file in init.
				map.Save(Path.Combine(DataDir, "heights.png"), System.Drawing.Imaging.ImageFormat.Png);
			}
			BrumeFileManager.AddDirForAll(DataDir);
			BrumeSnow snow = null;
			BrumeTerrain terrain = null;
			BrumeGears gears = new BrumeGears();
			// The third argument of each AddGear appears to end the gear's range: gear 1 covers 0
			// to 10 and gear 2 covers 10 to 20, so a speed of 15 falls in gear 2.
			gears.AddGear(1, 0, 10);
			gears.AddGear(2, 10, 20);
			gears.GearChangeTime = 30;
			// lowest collects each flake's per-frame change in Y, so a negative value shows at
			// least one flake moved down. widest tracks the largest |X| seen.
			float lowest = float.MaxValue, widest = 0;
			TestGame.Run(game =>
			{
				Camera(game);
				snow = new BrumeSnow(game, "snow", 40, 0.1f, 1);
				snow.Mesh = new BrumeSquareMeshTextured(game, "flake", 0, 0);
				// With Size 10 the box spans -5 to 5 on each axis, which bounds the Y check and
				// the widest range below.
				snow.Size = 10;
				terrain = new BrumeTerrain(game, "terrain", game.GetTexture("heights.png"), 8, 8, 0.5f);
			}, (game, frame) =>
			{
				foreach (BrumeParticle p in snow.Particles)
				{
					// Flakes respawn in the box of side Size once they fall out at its bottom.
					Assert.InRange(p.Position.Y, -5, 5);
					widest = Math.Max(widest, Math.Abs(p.Position.X));
					lowest = Math.Min(lowest, p.Position.Y - p.OldPosition.Y);
				}
				// A car going 15 along its direction: gear 2, taken once the change time is over.
				gears.UpdateGear(game.ElapsedMs, new BrumeVector(0, 0, -2), new BrumeVector(0, 0, 15));
				// Waits both for a few frames and for the gear change, which takes effect only
				// after the change time has passed.
				if (frame < 3 || gears.CurrentGear != 2)
					return true;
				// 40 flakes of 2 faces, and the terrain's 8 x 8 vertices: 7 x 7 cells of 2 faces.
				Assert.Equal(40 * 2 + 7 * 7 * 2, game.CurrentStatistics.nbrFaces);
				foreach (BrumeVector p in Positions(terrain.Mesh))
					Assert.Equal(p.X >= 0 ? -100 : 0, p.Z);
				return false;
			});
			Assert.True(lowest < 0, "no flake fell");
			// A lower bound of 2.5 means the flakes actually spread across the box rather than
			// falling in a line.
			Assert.InRange(widest, 2.5f, 5.5f);
			Assert.Equal(2, gears.CurrentGear);
		}

		[Fact]
		public void MirrorAndWaterRenderTheSceneIntoTheirTexturesAboutTheirPlanes()
		{
			BrumeMirror mirror = null;
			BrumeWater water = null;
			float start = 0, scroll = 0, counted = 0;
			// Only the part of the log written after this point is checked for errors.
			int logStart = TestBrumeTests.Log().Length;
			TestGame.Run(game =>
			{
				Camera(game);
				mirror = new BrumeMirror(game, "mirror", 64, 64);
				// A mirror at z = 3 should yield a plane with |C| = 1 and |D| = 3. Only absolute
				// values are checked, because the normal's sign is not fixed by the test.
				mirror.Pos = new BrumeVector(0, 0, 3);
				water = new BrumeWater(game, "water", 64, 64);
				water.Orient(new BrumeVector(0, -1, 0), new BrumeVector(0, 0, -1));
				water.Pos = new BrumeVector(0, -2, 0);
				BrumeObject cube = With(game, new BrumeCubeMeshTextured(game, "reflected"));
				// Marks the cube as one to draw into render textures, so it appears in both
				// reflections as well as the scene.
				cube.RenderStates.RenderOnTexture = true;
			}, (game, frame) =>
			{
				// Tu1 belongs to the second texture set of the water's first vertex, the
				// coordinate that scrolls over time.
				float tu1 = ((BrumeVertex_PosNormTex2[])water.Mesh.GetVertexBuffer(typeof(BrumeVertex_PosNormTex2)))[0].Tu1;
				if (frame == 1)
				{
					start = tu1;
					// Handing a texture back its own implementation keeps it usable.
					foreach (BrumeTexture t in game.RenderTextures.Keys)
					{
						// Handing a texture its own implementation back must not dispose the
						// underlying Direct3D texture.
						t.SetInternal(t.GetInternal());
						Assert.False(((Texture)t.GetInternal().GetType().GetMethod("GetTexture").Invoke(t.GetInternal(), null)).Disposed);
					}
				}
				else
					counted += game.ElapsedMs;
				scroll = tu1 - start;
				// The clock counts whole ms and two frames can start in the same one: run until it has moved on.
				return counted < 50;
			});
			// The second texture scrolls 0.01 per 500 ms of the engine's clock.
			Assert.InRange(scroll, 0.01f * counted / 500 - 1e-6f, 0.01f * counted / 500 + 1e-6f);
			Assert.DoesNotContain("ERROR", TestBrumeTests.Log().Substring(logStart));
			BrumePlane mirrorPlane = null, waterPlane = null;
			foreach (KeyValuePair<BrumeTexture, BrumePlane> r in mirror.brume.RenderTextures)
				if (r.Key.Name == "mirror") mirrorPlane = r.Value; else if (r.Key.Name == "water") waterPlane = r.Value;
			Assert.True(Math.Abs(Math.Abs(mirrorPlane.C) - 1) < 1e-5 && Math.Abs(Math.Abs(mirrorPlane.D) - 3) < 1e-5);
			Assert.True(Math.Abs(Math.Abs(waterPlane.B) - 1) < 1e-5 && Math.Abs(Math.Abs(waterPlane.D) - 2) < 1e-5);
			// The cube is drawn in both reflections and in the scene; mirror and water once each.
			Assert.Equal(12 * 3 + 2 + 2, mirror.brume.CurrentStatistics.nbrFaces);
		}

		[Fact]
		public void OverlappingCollisionShapesRaiseOnCollisionWithTheirContacts()
		{
			List<BrumeCollisionContact> contacts = null;
			BrumeCollisionShape ballShape = null;
			int boxHits = 0, farHits = 0;
			TestGame.Run(game =>
			{
				Camera(game);
				BrumeObject box = new BrumeObject(game, "box"), ball = new BrumeObject(game, "ball"), far = new BrumeObject(game, "far");
				ball.Pos = new BrumeVector(1.5f, 0, 0);
				far.Pos = new BrumeVector(10, 0, 0);
				// A 2 × 2 × 2 box centred at the origin has its +X face at x = 1. Only the box
				// asks for contact info, so only its event gets a filled list.
				box.AddCollisionShape(new BrumeCollisionBox(game, 2, 2, 2, box) { GenerateContactInfo = true });
				ball.AddCollisionShape(ballShape = new BrumeCollisionSphere(game, 1, ball));
				// The sphere at x = 10 reaches only to x = 9, so it overlaps nothing and its
				// handler must never run.
				far.AddCollisionShape(new BrumeCollisionSphere(game, 1, far));
				// Keeps the last contact list reported. It also checks that the other shape in the
				// collision is the ball's.
				box.CollisionEvent += (obj, other, list) => { boxHits++; Assert.Same(ballShape, other); contacts = list; };
				far.CollisionEvent += (obj, other, list) => farHits++;
			}, (game, frame) => frame < 3);
			Assert.True(boxHits > 0);
			Assert.Equal(0, farHits);
			// The unit ball at x = 1.5 goes 0.5 into the box's face at x = 1.
			Assert.NotEmpty(contacts);
			Assert.Equal(0.5f, contacts[0].Depth, 3);
			Assert.Equal(1, Math.Abs(contacts[0].Normal.X), 3);
		}

		[Fact]
		public void VideoObjectOpensTheFileFoundInTheDataFolders()
		{
			BrumeVideoObject video = null;
			Exception missing = null;
			// An empty file is enough here: the test needs the file to be found and a Video object
			// created, not any frames decoded.
			string file = DataFile("clip.avi", "");
			TestGame.Run(game =>
			{
				BrumeTexture screen = new BrumeTexture(game, "screen", 64, 64, 1, BrumeTextureParams.FORMAT_RENDER_TARGET);
				video = new BrumeVideoObject(game, file, screen);
				// Record.Exception captures the failure for a name found in no registered folder,
				// so the game still closes normally.
				missing = Record.Exception(() => new BrumeVideoObject(game, "none.avi", screen));
			}, (game, frame) => false);
			Assert.NotNull(video.Video);
			Assert.Equal("screen", video.Texture.Name);
			Assert.IsType<BrumeException>(missing);
		}

		[Fact]
		public void ConfigFileLoadsReadsSetsAndSaves()
		{
			string file = Path.Combine(DataDir, "game.cfg");
			Directory.CreateDirectory(DataDir);
			// The three lines test trimming around key and value, skipping a line with no '=', and
			// splitting only at the first '='.
			File.WriteAllText(file, "name = Brume\nno pair here\nurl=a=b\n");
			ConfigFile config = new ConfigFile();
			config.load(file);
			Assert.Equal("Brume", config["name"]);
			Assert.Equal("a=b", config["url"]);
			Assert.Null(config["no pair here"]);
			// The value is stored with spaces but saved trimmed. Keys keep their first-seen order,
			// and new keys follow the loaded ones.
			config["name"] = " Fog ";
			config["level"] = "2";
			config.save();
			Assert.Equal(new[] { "name=Fog", "url=a=b", "level=2" }, File.ReadAllLines(file));
		}

		[Fact]
		public void EffectShaderRunsItsPassesWithTheObjectsMatrices()
		{
			// The smallest effect that compiles: a single technique with an empty pass, so only
			// parameters and drawing are exercised.
			string fx = DataFile("plain.fx", "technique Plain { pass P0 { } }");
			BrumeObject cube = null;
			BrumeShader shader = null;
			TestGame.Run(game =>
			{
				Camera(game);
				cube = With(game, new BrumeCubeMeshTextured(game, "shaded"));
				cube.Pos = new BrumeVector(1, 2, 3);
				shader = new BrumeShader(game, "plain", fx);
				shader.SetTechnique("Plain");
				shader.SetVariable("tint", Color.Red);
				// No object is given for WORLD, yet the check after the run finds the cube's
				// translation in it, so the value follows the drawn object.
				shader.SetVariable("world", null, BrumeShaderParams.WORLD);
				shader.SetVariable("wvp", cube, BrumeShaderParams.WORLD_VIEW_PROJECTION);
				cube.Shader = shader;
			}, (game, frame) =>
			{
				if (frame < 3)
					return true;
				Assert.Equal(12, game.CurrentStatistics.nbrFaces);
				return false;
			});
			// The effect is private to the shader implementation, so it is reached through two
			// reflection lookups.
			Effect effect = (Effect)GameRunner.Field(GameRunner.Field(shader, "shaderImpl"), "effect");
			Assert.Equal("Plain", effect.Technique.ToString());
			Microsoft.DirectX.Vector4 tint = (Microsoft.DirectX.Vector4)effect.GetValue("tint");
			// Color.Red maps to (1, 0, 0, 1) in the effect's vector.
			Assert.True(tint.X == 1 && tint.Y == 0 && tint.W == 1);
			Microsoft.DirectX.Matrix world = (Microsoft.DirectX.Matrix)effect.GetValue("world");
			Assert.True(world.M41 == 1 && world.M42 == 2 && world.M43 == 3);
			BrumeMatrix expected = cube.WorldTransformation * cube.brume.ActiveCamera.ViewMatrix * cube.brume.ActiveCamera.ProjectionMatrix;
			// Only M43 of the world-view-projection matrix is compared, to 4 decimal places.
			Assert.Equal(expected.M43, ((Microsoft.DirectX.Matrix)effect.GetValue("wvp")).M43, 4);
		}

		[Fact]
		public void F1ShowsTheDebugConsoleWithFpsAndStatisticsAndSysRqSavesAScreenshot()
		{
			// Screenshots already in the folder are counted first, so the check below looks for
			// exactly one new file.
			string[] before = Directory.GetFiles(".", "Screenshot_*.jpg");
			string text = null;
			TestGame.Run(game =>
			{
				Camera(game);
				With(game, new BrumeCubeMeshTextured(game, "counted"));
			}, (game, frame) =>
			{
				if (frame == 2)
				{
					// A press and release of F1 toggles the console on. PrintScreen is held from
					// frame 2 and released at frame 4.
					GameRunner.Key(game, Keys.F1, true);
					GameRunner.Key(game, Keys.F1, false);
					GameRunner.Key(game, Keys.PrintScreen, true);
				}
				if (frame == 4)
					GameRunner.Key(game, Keys.PrintScreen, false);
				// Waits until at least one second of frames has produced a non-zero FPS, which the
				// console text starts with.
				if (frame < 5 || game.FPS == 0)
					return true;
				// Keeps the last queued message, which is the console text for the current frame.
				foreach (object message in (IEnumerable)GameRunner.Field(game.DebugFont, "messages"))
					text = (string)GameRunner.Field(message, "msg");
				Assert.StartsWith("FPS = " + game.FPS + "\nfaces = ", text);
				// The cube's 12 faces and the console's own glyphs of the frame before.
				Assert.InRange(game.CurrentStatistics.nbrFaces, 12 + 2 * 20, 12 + 2 * text.Length);
				return false;
			});
			string[] shots = Directory.GetFiles(".", "Screenshot_*.jpg");
			Assert.Equal(before.Length + 1, shots.Length);
			// Every matching screenshot is deleted, including older ones, so later runs start from
			// an empty count.
			foreach (string shot in shots)
				File.Delete(shot);
		}
	}
}
