namespace Brume
{
	/// <summary>
	/// Everything Dff.load read from one RenderWare .dff file: its clumps, in file order.
	/// </summary>
	public class DffObject
	{
		/// <summary>
		/// Room for this many clumps; a model file usually holds one.
		/// </summary>
		public const int MAX_CLUMPS = 16;

		public Clump[] clumps;
		public int     nbrClumps;

		public void init()
		{
			clumps    = new Clump[MAX_CLUMPS];
			nbrClumps = 0;
		}
	}
}
