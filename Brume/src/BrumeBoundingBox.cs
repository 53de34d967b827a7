using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace Brume
{
	public class BrumeBoundingBox
	{
		/// <summary>
		/// These are the defining points of the box: it is possible
		/// to use to the pts array to aquire all the  bounding box
		/// vertices.
		/// </summary>
		private BrumeVector[] pts;
		private BrumeVector[] transformedPts;

		public BrumeVector[] Pts {
			get { return pts;}
			set { pts = value;}
		}
		
		public BrumeVector[] TransformedPts {
			get { return transformedPts;}
			set { transformedPts = value;}
		}
		
		/// <summary>
		/// Initialize the bounding box with either an array of points
		/// defining all the  vertice of the box, or with vector3 containing
		/// the min and max coords of the box
		/// </summary>
		public BrumeBoundingBox(){
			pts = new BrumeVector[8];
			for(int i = 0; i<8; i++){
				pts[i] = new BrumeVector();
			}
			transformedPts = new BrumeVector[8];
			for(int i = 0; i<8; i++){
				transformedPts[i] = new BrumeVector();
			}
		}
		
		/// <summary>
		/// Only the first eight entries are read; a shorter array throws IndexOutOfRangeException
		/// and extra entries are ignored.
		/// </summary>
		public BrumeBoundingBox(BrumeVector[] pts):this(){	
			for(int i = 0; i<8; i++){
				this.pts[i] = pts[i];
			}
		}
		
		/// <summary>
		/// Corner order differs from plain binary ordering: min and max come first, then the
		/// remaining six corners.
		/// </summary>
		public BrumeBoundingBox(BrumeVector min, BrumeVector max):this(){	
			pts[0] = min;
			pts[1] = max;
			// Each assignment copies the whole vector before one or two components are changed;
			// this only works if BrumeVector is a value type.
			pts[2] = min; pts[2].X = max.X;
			pts[3] = min; pts[3].Y = max.Y;
			pts[4] = min; pts[4].X = max.X; pts[4].Y = max.Y;
			pts[5] = max; pts[5].X = min.X;
			pts[6] = max; pts[6].Y = min.Y;
			// Example: min (0,0,0) and max (1,2,3) give pts[7] = (0,0,3).
			pts[7] = max; pts[7].X = min.X; pts[7].Y = min.Y;
		}

	}
}
