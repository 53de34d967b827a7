namespace Brume
{
	/// <summary>
	/// One random generator shared by the whole engine.
	/// </summary>
	public static class BrumeRandom
	{
		private static System.Random random = new System.Random();

		/// <summary>
		/// Returns a uniform value in [0, 1).
		/// </summary>
		public static float GetFloat()
		{
			return (float)random.NextDouble();
		}
	}
}
