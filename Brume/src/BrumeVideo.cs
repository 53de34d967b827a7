using System;

namespace Brume
{
	/// <summary>
	/// Video system of the engine, started and stopped with the game's window. Videos are
	/// played through BrumeVideoObject for the window given to Init.
	/// </summary>
	public static class BrumeVideo
	{
		/// <summary> Window the videos belong to; null while the video system is stopped. </summary>
		public static Brume Owner;

		public static void Init(Brume brume)
		{
			Owner = brume;
		}

		public static void Destroy()
		{
			Owner = null;
		}
	}
}
