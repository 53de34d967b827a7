using System;

namespace Brume
{
	/// <summary>
	/// Sound system of the engine, started and stopped with the game's window. Sounds are
	/// played through BrumeSoundBuffer and BrumeSoundPool for the window given to Init.
	/// </summary>
	public static class BrumeSound
	{
		/// <summary> Window the sounds belong to; null while the sound system is stopped. </summary>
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
