namespace Brume
{
	/// <summary>
	/// Keyboard keys as DirectInput scan codes (the key's place on a US keyboard, whatever
	/// its label), so BrumeKeyboard can read them straight from the DirectInput state.
	/// </summary>
	public enum BrumeKey
	{
		Escape = 1,
		q = 16,
		s = 31,
		d = 32,
		z = 44,
		Space = 57,
		SysRq = 183,
		Up = 200,
		Left = 203,
		Right = 205,
		Down = 208
	}
}
