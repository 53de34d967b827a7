using System.Drawing;

namespace Brume
{
	public class BrumeSphereMeshColored: BrumeSimpleMesh
	{
		public BrumeVertex_PosNormalDiff[] vertices;
		public short[] indexes;
		private float radius;
		private int rings;
		private int segments;
		private int color;

		public float Radius
		{
			get { return radius; }
			set { radius = value; }
		}

		public int Rings
		{
			get { return rings; }
			set { rings = value; }
		}

		public int Segments
		{
			get { return segments; }
			set { segments = value; }
		}

		public int Color
		{
			get { return color; }
			set { color = value; }
		}


		/// <summary>
		/// Builds a single triangle strip of rings bands around the Y axis, as
		/// BrumeSphereMeshTextured does, with one diffuse colour for every vertex.
		/// </summary>
		public BrumeSphereMeshColored(Brume brume, string name, float radius,
		 int rings, int segments, Color color):base(brume, name)
		{
			this.radius = radius;
			this.rings = rings;
			this.segments = segments;
			this.color = color.ToArgb();

			NbrVertices = (rings + 1) * (segments + 1);
			NbrIndices = 2 * rings * (segments + 1);

			VertexDeclaration = brume.GraphicApi.CreateVertexDeclaration();
			VertexDeclaration.AddElement (0, BrumeVertexElementType.Position);
			VertexDeclaration.AddElement (0, BrumeVertexElementType.Normal);
			VertexDeclaration.AddElement (0, BrumeVertexElementType.Diffuse);

			PrimitiveType = BrumePrimitiveType.TriangleStrip;
			PrimitiveCount = NbrIndices - 2;

			this.brume.Meshes.Add (name, this);

			vertices = new BrumeVertex_PosNormalDiff [NbrVertices];
			indexes = new short [NbrIndices];

			float deltaRingAngle = (float)System.Math.PI / rings;
			float deltaSegAngle = 2.0f * (float)System.Math.PI / segments;
			int offset = 0;
			int offsetIndex = 0;
			short index = 0;
			float ringSin, ringCos;

			for( int ring = 0; ring < rings + 1; ring++ )
			{
				ringSin = (float)System.Math.Sin(ring * deltaRingAngle);
				ringCos = (float)System.Math.Cos(ring * deltaRingAngle);

				for( int seg = 0; seg < segments + 1; seg++ )
				{
					// Unit normal first; the position is the normal scaled by the radius.
					vertices[offset].Normal = new BrumeVector(ringSin * (float)System.Math.Sin (seg * deltaSegAngle),
						ringCos, ringSin * (float)System.Math.Cos (seg * deltaSegAngle));
					vertices[offset].Position = vertices[offset].Normal * radius;
					vertices[offset].Diffuse = this.color;
					offset ++;

					// Each vertex above the last ring is paired with the one below it on the next ring.
					if (ring != rings)
					{
						indexes[offsetIndex] = index;
						indexes [offsetIndex + 1] = (short)(index + (segments+1));
						index++;
						offsetIndex += 2;
					}
				}
			}
		}


		public override void Init()
		{
			Init(vertices, indexes);
		}
	}
}
