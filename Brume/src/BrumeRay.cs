using System;

namespace Brume
{
	/// <summary>
	/// Half-line from Pos along Dir, used for picking.
	/// </summary>
	public class BrumeRay
	{
		public BrumeVector Pos;
		public BrumeVector Dir;
	}
}
