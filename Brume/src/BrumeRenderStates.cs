/*
 * Holds the whole set of render settings for a draw: one texture and one BrumeTextureStates per
 * stage, a global material, and the lighting, depth, fill, culling, shading, blending, alpha test,
 * point sprite, material colour source and stencil choices. Init gives every field an engine
 * default and sizes the per-stage arrays. The copy constructor then builds a separate set from one
 * already initialised, and a caller can change that set without changing its source.
 */
namespace Brume
{
	public class BrumeRenderStates
	{
		
		/// <summary>
		/// Both arrays are indexed by stage and have the same length, which comes from Init or from
		/// the set being copied.
		/// </summary>
		public BrumeTexture[] Texture;			// current texture for each stage
		public BrumeTextureStates[] TextureStates;	// All texture states for each stage

		public BrumeMaterial material; //Global material for the querry
		
		// Render On Texture
		public bool RenderOnTexture;
		
		//Light
		public bool UseOwnAmbientLight;
		public System.Drawing.Color AmbientLight;

		// Perspecetive
		public BrumeRenderParams Perspective;
		
		// Render Params
		public bool ZBuffered;
		public bool ZWriting;
		public bool Lighted;
		public BrumeRenderParams SpecularLighting;
		
		public BrumeRenderParams FillMode;
		public BrumeRenderParams Culling;
		public BrumeRenderParams Shading;
		
		public BrumeRenderParams AlphaBlending;
		
		public BrumeRenderParams AlphaTesting;
		public int AlphaTestingValue;
		
		public bool PointSprite;
		public float PointSpriteSize;
		
		public System.Drawing.Color TexturesFactor;
		
		public BrumeRenderParams MaterialAmbientColorSource;
		public BrumeRenderParams MaterialDiffuseColorSource;
		public BrumeRenderParams MaterialSpecularColorSource;
		public BrumeRenderParams MaterialEmissiveColorSource;
		
		public BrumeRenderParams StencilBuffer;

		public BrumeRenderStates()
		{
			
		}
		
		// Copy constructor
		public BrumeRenderStates (BrumeRenderStates states)
		{
			this.RenderOnTexture = states.RenderOnTexture;
			// The source must already be initialised, because its Texture and TextureStates arrays
			// are read here. Both new arrays take the length of Texture.
			this.Texture = new BrumeTexture[states.Texture.Length];
			this.TextureStates = new BrumeTextureStates [states.Texture.Length];
			
			this.Perspective = states.Perspective;
			this.UseOwnAmbientLight = states.UseOwnAmbientLight;
			this.AmbientLight = states.AmbientLight;
			
			// The material reference is shared, so both sets point to the same material object.
			this.material = states.material;
			
			for(int i = 0 ; i < states.Texture.Length ; i ++)
			{
				Texture [i] = states.Texture [i];
				// Textures are shared by reference, but each stage's settings are cloned field by
				// field. Editing a stage on the copy leaves the source's stage unchanged.
				TextureStates [i] = (BrumeTextureStates)states.TextureStates[i].MemberwiseClone ();
			}		

			this.ZBuffered = states.ZBuffered;
			this.ZWriting = states.ZWriting;
			this.Lighted = states.Lighted;
			this.SpecularLighting = states.SpecularLighting;
			
			this.FillMode = states.FillMode;
			this.Culling = states.Culling;
			this.Shading = states.Shading;
			
			this.AlphaBlending = states.AlphaBlending;
			this.AlphaTesting = states.AlphaTesting;
			this.AlphaTestingValue = states.AlphaTestingValue;
			
			this.PointSprite = states.PointSprite;
			this.PointSpriteSize = states.PointSpriteSize;
			
			this.TexturesFactor = states.TexturesFactor;
			
			this.MaterialAmbientColorSource = states.MaterialAmbientColorSource;
			this.MaterialDiffuseColorSource = states.MaterialDiffuseColorSource;
			this.MaterialEmissiveColorSource = states.MaterialEmissiveColorSource;                     
			this.MaterialSpecularColorSource = states.MaterialSpecularColorSource;                     
			
			this.StencilBuffer = states.StencilBuffer;
		}
		
		/// <summary>
		/// Also turns RenderOnTexture on and clears the material. Calling Init again resets the
		/// whole set, and the per-stage arrays are replaced with new ones of the new size.
		/// </summary>
		public void Init(BrumeInitStates initStates, int maxNbrOfTextures)
		{
			// Render on texture
			RenderOnTexture = true;
			
			// maxNbrOfTextures sets how many stages exist. Every stage starts with no texture and
			// its own BrumeTextureStates, whose constructor makes stage 0 modulate and disables
			// the other stages.
			Texture = new BrumeTexture[maxNbrOfTextures];
			TextureStates = new BrumeTextureStates[maxNbrOfTextures];

			Perspective = BrumeRenderParams.PERSPECTIVE_DEFAULT;
			
			//Light
			UseOwnAmbientLight = false;
			AmbientLight = System.Drawing.Color.White;
			
			material = null;
			
			for(int i = 0 ; i < Texture.Length ; i ++)
			{
				Texture [i] = null;
				TextureStates [i] = new BrumeTextureStates (i);
			}	
			
			// Render Params
			ZBuffered = true;
			ZWriting = true;
			Lighted = false;
			SpecularLighting = BrumeRenderParams.SPECULAR_NONE;
			
			FillMode = BrumeRenderParams.FILL_SOLID;
			Culling = BrumeRenderParams.CULLING_COUNTERCLOCK;
			Shading = BrumeRenderParams.SHADING_GOURAUD;
			
			AlphaBlending = BrumeRenderParams.ALPHABLENDING_NO;
			
			AlphaTesting = BrumeRenderParams.ALPHATESTING_NO;
			AlphaTestingValue = 0;
			
			PointSprite = false;
			PointSpriteSize = 0f;
			
			TexturesFactor = System.Drawing.Color.BlueViolet;
			
			MaterialAmbientColorSource = BrumeRenderParams.COLOR_SOURCE_COLOR1;
			MaterialDiffuseColorSource = BrumeRenderParams.COLOR_SOURCE_COLOR1;
			MaterialSpecularColorSource = BrumeRenderParams.COLOR_SOURCE_COLOR2;                     
			MaterialEmissiveColorSource = BrumeRenderParams.COLOR_SOURCE_MATERIAL;                     

			StencilBuffer = BrumeRenderParams.STENCIL_NO;                     
		}
		
	}//class BrumeRenderStates
}
