using System;

namespace Brume
{
	/// <summary>
	/// Error raised by the engine itself (missing file, device creation, unsupported format).
	/// </summary>
	public class BrumeException : Exception
	{
		public BrumeException(string message) : base(message)
		{
		}

		public BrumeException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
