/*
 * Holds an axis-aligned box as a Min and Max corner plus a second, transformed pair of corners,
 * all exposed through plain get/set properties. The default constructor puts both corners at the
 * origin, and the two-argument constructor keeps the given vectors and zeroes the transformed
 * pair.
 */
namespace Brume
{
	public class BrumeBoundingAABB
	{
		private BrumeVector min;
		private BrumeVector max;
		private BrumeVector transformedMin;
		private BrumeVector transformedMax;

		
		public BrumeVector Min
		{
			get { return min; }
			set { min = value; }
		}

		public BrumeVector Max
		{
			get { return max; }
			set { max = value; }
		}

		public BrumeVector TransformedMin
		{
			get { return transformedMin; }
			set { transformedMin = value; }
		}

		public BrumeVector TransformedMax
		{
			get { return transformedMax; }
			set { transformedMax = value; }
		}
		
		public BrumeBoundingAABB()
		{
			min = new BrumeVector(0, 0, 0);			
			max = new BrumeVector(0, 0, 0);			
		}
		
		public BrumeBoundingAABB(BrumeVector min, BrumeVector max)
		{
			this.min = min;			
			this.max = max;
			transformedMin = new BrumeVector(0, 0, 0);
			transformedMax = new BrumeVector(0, 0, 0);
			
		}
	}
}
