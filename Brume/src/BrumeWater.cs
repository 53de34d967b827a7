/*
 * Renders a water surface that reflects the scene through projective texturing. The constructor
 * creates a render-target texture registered in brume.RenderTextures and sets two texture stages:
 * a bump map perturbs the lookup, then the reflection is modulated in. InitWaterMesh, hooked to
 * the mesh's InitEvent, rebuilds the square with a second texture coordinate set. Move refreshes
 * the reflection plane, the projection transform and a scrolling offset on that set.
 */
namespace Brume {
	/// <summary>
	/// Represents a pretty water.
	/// </summary>
	public class BrumeWater : BrumeSquareTextured {
		/// <summary>
		/// Reflection texture.
		/// </summary>
		private BrumeTexture reflectionTexture;

		/// <summary>
		/// Texture speed delta.
		/// </summary>
		public float TextureSpeed = 1.0f;

		/// <summary>
		/// textureDelta is the current scroll offset added to Tu1, and textureDeltaWay is its rate
		/// before TextureSpeed and elapsed time are applied.
		/// </summary>
		private float textureDelta;
		private float textureDeltaWay = 0.010f;


		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="brume">Main instance.</param>
		/// <param name="waterName">Square name (for identification).</param>
		/// <param name="width">Water texture width.</param>
		/// <param name="height">Water texture height.</param>
		public BrumeWater(Brume brume, string waterName, int width, int height) : base(brume, waterName)  {
			Mesh.VbDynamic = true;

			reflectionTexture = new BrumeTexture(brume, waterName, width, height, 1, BrumeTextureParams.FORMAT_RENDER_TARGET);

			RenderStates.RenderOnTexture = false;

			int stage = 0;
			RenderStates.Texture[stage] = brume.GetTexture("waterbump.tga");
			RenderStates.TextureStates[stage].ColorOperation = BrumeTextureParams.OPCOLOR_BUMP_ENVIRONMENT_MAP;
			RenderStates.TextureStates[stage].ColorArg1 = BrumeTextureParams.ARG_TEXTURE; 
			RenderStates.TextureStates[stage].ColorArg2 = BrumeTextureParams.ARG_CURRENT;
			RenderStates.TextureStates[stage].TextureCoordinatesIndex = BrumeTextureParams.COORD_TEXTURE1;
			// The 0.05 diagonal scales bump offsets to 5% in u and in v, with no cross terms
			// between them.
			RenderStates.TextureStates[stage].BumpEnvironmentMaterial00 = 1.0f * 0.05f;
			RenderStates.TextureStates[stage].BumpEnvironmentMaterial01 = 0;
			RenderStates.TextureStates[stage].BumpEnvironmentMaterial10 = 0;
			RenderStates.TextureStates[stage].BumpEnvironmentMaterial11 = 1.0f * 0.05f;
			RenderStates.TextureStates[stage].BumpEnvironmentLuminanceScale = 1.0f;
			stage++;

			RenderStates.Texture[stage] = reflectionTexture;
			RenderStates.TextureStates[stage].AddressingU = BrumeTextureParams.ADDRESSING_CLAMP;
			RenderStates.TextureStates[stage].AddressingV = BrumeTextureParams.ADDRESSING_CLAMP;
			RenderStates.TextureStates[stage].TextureTransform = BrumeTextureParams.TRANSFORM_PROJECT_4;
			RenderStates.TextureStates[stage].TextureCoordinatesIndex = BrumeTextureParams.COORD_CAMERA_SPACE_POSITION_TEX0;
			RenderStates.TextureStates[stage].ColorOperation = BrumeTextureParams.OP_MODULATE_2X;
			RenderStates.TextureStates[stage].ColorArg1 = BrumeTextureParams.ARG_TEXTURE; 
			RenderStates.TextureStates[stage].ColorArg2 = BrumeTextureParams.ARG_CURRENT;
			
			// Registered with a null plane here, and Move overwrites the entry with the water's
			// current plane.
			brume.RenderTextures.Add(reflectionTexture, (BrumePlane) null);

			Mesh.InitEvent += new BrumeMeshSimpleDelegate(InitWaterMesh);
		}

		public void InitWaterMesh(BrumeMesh mesh) {
			BrumeSquareMeshTextured square = (BrumeSquareMeshTextured) mesh;
			// The existing mesh is destroyed before its declaration gains the second texture
			// coordinate set, and both sets start as copies of the original Tu/Tv.
			square.Destroy();
			square.VertexDeclaration.AddElement(0, BrumeVertexElementType.TexCoords, 1);
			BrumeVertex_PosNormTex2[] v = new BrumeVertex_PosNormTex2[square.vertices.Length];
			for(int i=0; i<v.Length; i++) {
				v[i].Position = square.vertices[i].Position;
				v[i].Normal = square.vertices[i].Normal;
				v[i].Tu0 = square.vertices[i].Tu;
				v[i].Tv0 = square.vertices[i].Tv;
				v[i].Tu1 = square.vertices[i].Tu;
				v[i].Tv1 = square.vertices[i].Tv;
			}
			
			// The handler is detached around square.Init so that, if Init raises InitEvent, this
			// method is not re-entered. It is then reattached for later re-inits.
			Mesh.InitEvent -= new BrumeMeshSimpleDelegate(InitWaterMesh);
			square.Init(v, square.indexes);
			Mesh.InitEvent += new BrumeMeshSimpleDelegate(InitWaterMesh);
		}

		public override void Move(float fElapsedTime) {
			BrumeVector p1 = new BrumeVector(-1,  1,  0);
			BrumeVector p2 = new BrumeVector( 1,  1,  0);
			BrumeVector p3 = new BrumeVector(-1, -1,  0);

			BrumeMatrix m = GetLocalMatrix();
			p1 = BrumeVector.Transform(p1, m);
			p2 = BrumeVector.Transform(p2, m);
			p3 = BrumeVector.Transform(p3, m);
					
			// The plane passes through three transformed local points, so it follows the water's
			// position and orientation.
			BrumePlane plane = new BrumePlane(p1, p2, p3);
			plane.D *= -1;

			brume.RenderTextures[reflectionTexture] = plane;
		
			// After the divide by w, this maps projected x from -1..1 to 0..1 and flips y, so x=-1
			// gives u=0 and y=1 gives v=0.
			BrumeMatrix textureMatrix = BrumeMatrix.Scaling(0.5f, -0.5f, 0.5f);
			textureMatrix *= BrumeMatrix.Translation(0.5f, 0.5f, 0.5f);
			RenderStates.TextureStates[1].TextureTransformMatrix = brume.ActiveCamera.ProjectionMatrix * textureMatrix;

			// With TextureSpeed 1 and fElapsedTime 16, each call adds 0.010*16/500 = 0.00032, and
			// the offset returns to 0 once it passes 1 on the way up.
			textureDelta += textureDeltaWay * TextureSpeed * fElapsedTime / 500;
			if (textureDeltaWay > 0 && textureDelta > 1.0f) {
				textureDelta = 0;
			}

			BrumeVertex_PosNormTex2[] vbuffer = (BrumeVertex_PosNormTex2[]) Mesh.GetVertexBuffer(typeof(BrumeVertex_PosNormTex2));
			if (vbuffer != null) {
				// Only Tu1 scrolls; vertices 0 and 2 take the left edge and 1 and 3 the right
				// edge, shifted by the same offset.
				vbuffer[0].Tu1 = 0 + textureDelta;
				vbuffer[1].Tu1 = 1 + textureDelta;
				vbuffer[2].Tu1 = 0 + textureDelta;
				vbuffer[3].Tu1 = 1 + textureDelta;
				Mesh.SetVertexBuffer(vbuffer);
			}
		} 
	}
}
