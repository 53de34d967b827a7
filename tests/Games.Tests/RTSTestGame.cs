using System;
using System.Windows.Forms;
using Brume;
using RTSEngine;
using RTSEngine.GameLogic;
using RTSEngine.GUI.Camera;
using RTSEngine.Entities;
using RTSEngine.Entities.Moveable.MoveableEntities;
using Xunit;

namespace Games.Tests
{
	/// <summary>
	/// The smallest game on RTSEngine, started as FunTD starts: its data folders, then in GameInit
	/// the monster list, the map FirstTD joined to a GameMap, and a DebugCamera. Play runs the
	/// engine's own start and frame loop; onFrame sees each frame, false closes.
	/// </summary>
	class RTSTestGame : RTSEngineForm
	{
		readonly Action<RTSTestGame> init;

		public PhysicMap Map;
		public DebugCamera Camera;

		RTSTestGame(Action<RTSTestGame> init)
		{
			this.init = init;
			BrumeFileManager.AddDirForAll("Data/Internal");
			BrumeFileManager.AddDirForMeshes("Data/Meshes");
			BrumeFileManager.AddDirForTextures("Data/Meshes");
			BrumeFileManager.AddDirForTextures("Data/Textures");
			BrumeFileManager.AddDirForAll("Data/MapsTextures");
		}

		protected override void GameInit()
		{
			base.GameInit();
			Map = new MapDocument(this).GetPhysicMap("FirstTD");
			_gameMap = new GameMap(Map);
			Camera = new DebugCamera(this, new BrumeVector(12, 14, 0), new BrumeVector(0, -0.8f, 0.6f), new BrumeVector(0, 0.6f, 0.8f));
			SetActiveCamera(Camera);
			init(this);
		}

		/// <summary> A monster of monsterlist.xml's "Blob" kind with 20 life, made as FunTD's UnitsSpawner makes it. </summary>
		public GenericMonster Spawn(float x, float z, int ownerId)
		{
			MonstersMaker.MonsterDefinition def = MonstersMaker.MonstersDefinition["Blob"];
			GenericMonster monster = new GenericMonster(new BrumeVector(x, def.OffsetY, z), ownerId, 20, (int)def.SpeedMax, def.MeshName,
				def.Lighted, System.Drawing.Color.LightBlue, def.Size, def.AnimationName, def.RotationType);
			return monster;
		}

		public static void Run(Action<RTSTestGame> init, Func<RTSTestGame, int, bool> onFrame)
		{
			RTSTestGame game = new RTSTestGame(init);
			GameRunner.Run(() => { using (game) game.Play(); }, (g, frame) => onFrame(game, frame));
		}
	}
}
