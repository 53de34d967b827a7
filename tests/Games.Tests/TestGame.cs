using System;
using System.Windows.Forms;

namespace Games.Tests
{
	/// <summary>
	/// The smallest game a caller of the engine writes: GameInit builds the scene the test gives,
	/// Play runs the engine's own start and frame loop; onFrame sees each frame, false closes.
	/// </summary>
	class TestGame : Brume.Brume
	{
		readonly Action<TestGame> init;

		TestGame(Action<TestGame> init)
		{
			this.init = init;
			Brume.BrumeFileManager.AddDirForAll("Data/Internal");
			Brume.BrumeFileManager.AddDirForAll("Data/Meshes");
		}

		protected override void GameInit()
		{
			init(this);
		}

		/// <summary> Elapsed time of the last frame, in ms. </summary>
		public float ElapsedMs
		{
			get { return elapsedTimeMs; }
		}

		public static void Run(Action<TestGame> init, Func<TestGame, int, bool> onFrame)
		{
			TestGame game = new TestGame(init);
			GameRunner.Run(() => { using (game) game.Play(); }, (g, frame) => onFrame(game, frame));
		}
	}
}
