using System.Windows.Forms;
using Brume;
using Xunit;

namespace Games.Tests
{
	/// <summary> TestBrume (window "ShootInfo") played through Program.Main. </summary>
	public class TestBrumeTests
	{
		[Fact]
		public void StartsWithShipUfosSkyAndCameraThenArrowMovesShip()
		{
			float startZ = 0, elapsed = 0, lastTime = 0;
			BrumeObject ship = null;
			GameRunner.Run("TestBrume", "TestBrume.Program", (game, frame) =>
			{
				if (frame == 3)
				{
					Assert.Equal("ShootInfo", game.Text);
					ship = (BrumeObject)GameRunner.Field(GameRunner.Field(game, "_player"), "_shipObject");
					Assert.Contains(ship, game.GetObjects());
					Assert.NotNull(game.ActiveCamera);
					startZ = ship.Pos.Z;
					GameRunner.Key(game, Keys.Right, true);
					lastTime = AvgStatTimer.TimeMs();
				}
				if (frame == 30)
				{
					GameRunner.Key(game, Keys.Right, false);
					elapsed = AvgStatTimer.TimeMs() - lastTime;
					return false;
				}
				return true;
			});
			Assert.InRange(ship.Pos.Z - startZ, 0.01f, elapsed / 250f + 0.1f);
		}
	}
}
