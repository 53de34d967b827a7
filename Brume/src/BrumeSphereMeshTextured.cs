/*
 * Builds a UV sphere as one indexed triangle strip. It lays out rings + 1 rows of segments + 1
 * vertices, from the top pole (Y = radius) down to the bottom pole, then writes index pairs that
 * zig-zag between each row and the next. Init hands both arrays to the base mesh.
 */
namespace Brume
{
	public class BrumeSphereMeshTextured: BrumeSimpleMesh
	{
		public BrumeVertex_PosNormTex1[] vertices;
		public short[] indexes;
		private float radius;
		private int rings;
		private int segments;
		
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


		public BrumeSphereMeshTextured(Brume brume, string name, float radius,
		 int rings, int segments):base(brume, name)
		{
			this.radius = radius;
			this.rings = rings;
			this.segments = segments;
			
			NbrVertices = (rings + 1) * (segments + 1);
			// Example: rings 2 and segments 4 give 15 vertices, 20 indices and 18 strip triangles.
			// Indices are shorts, so NbrVertices must stay within the short range.
			NbrIndices = 2 * rings * (segments + 1);

			VertexDeclaration = brume.GraphicApi.CreateVertexDeclaration();
			VertexDeclaration.AddElement (0, BrumeVertexElementType.Position);
			VertexDeclaration.AddElement (0, BrumeVertexElementType.Normal);
			VertexDeclaration.AddElement (0, BrumeVertexElementType.TexCoords);

			PrimitiveType = BrumePrimitiveType.TriangleStrip;
			PrimitiveCount = NbrIndices - 2;

			this.brume.Meshes.Add (name, this);

		
			vertices = new BrumeVertex_PosNormTex1 [NbrVertices];
			indexes = new short [NbrIndices];

			
			// Vertices
			float deltaRingAngle = (float)System.Math.PI / rings;
			float deltaSegAngle = 2.0f * (float)System.Math.PI / segments;
			int offset = 0;
			int offsetIndex = 0;
			short index = 0;
		
			// Generate the group of rings for the sphere
			float ringSin, ringCos, segSin, segCos;
			float tempX, tempY, tempZ;
			
			for( int ring = 0; ring < rings + 1; ring++ )
			{
				ringSin = (float)System.Math.Sin(ring * deltaRingAngle);
				ringCos = (float)System.Math.Cos(ring * deltaRingAngle);
				
				// Generate the group of segments for the current ring			
				for( int seg = 0; seg < segments + 1; seg++ ) 
				{
					segSin = ringSin * (float)System.Math.Sin (seg * deltaSegAngle);
					segCos = ringSin * (float)System.Math.Cos (seg * deltaSegAngle); 
					
					tempX = segSin * radius;
					tempY = ringCos * radius; 
					tempZ = segCos * radius;
					
					vertices[offset].Position = new BrumeVector(tempX, tempY, tempZ);
					vertices[offset].Normal = BrumeVector.Normalize(vertices[offset].Position);					
					// Each row repeats its first position at seg = segments, with Tu -1 instead of
					// 0, so the texture seam gets its own vertices. Tv runs from 0 at the top to 1
					// at the bottom.
					vertices[offset].Tu= -(float)seg/(float)segments;
					vertices[offset].Tv = (float)ring/(float)rings;
					offset ++;
					
					
					// Generate Indices
					if (ring != rings)
					{
						// The strip runs straight from one band into the next. The triangles
						// joining two bands use seam vertices that coincide in position, so they
						// add no visible area.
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
