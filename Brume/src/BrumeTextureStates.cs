using System;
using System.Drawing;

namespace Brume
{
	/// <summary>
	/// Settings of one texture stage: how its colour and alpha are combined, which texture
	/// coordinates, transform, filtering and addressing it uses. A new stage starts with the
	/// Direct3D defaults: stage 0 modulates the texture with the diffuse colour and keeps the
	/// texture's alpha, the other stages are disabled.
	/// </summary>
	public class BrumeTextureStates
	{
		public int Stage;

		public BrumeTextureParams ColorOperation;
		public BrumeTextureParams ColorArg1 = BrumeTextureParams.ARG_TEXTURE;
		public bool ColorArg1Invert;
		public bool ColorArg1ReplaceByAlpha;
		public BrumeTextureParams ColorArg2 = BrumeTextureParams.ARG_CURRENT;
		public bool ColorArg2Invert;
		public bool ColorArg2ReplaceByAlpha;

		public BrumeTextureParams AlphaOperation;
		public BrumeTextureParams AlphaArg1 = BrumeTextureParams.ARG_TEXTURE;
		public bool AlphaArg1Invert;
		public BrumeTextureParams AlphaArg2 = BrumeTextureParams.ARG_CURRENT;
		public bool AlphaArg2Invert;

		public Color ConstantColor = Color.White;
		public BrumeTextureParams ResultDestination = BrumeTextureParams.ARG_CURRENT;
		public BrumeTextureParams TextureCoordinatesIndex = BrumeTextureParams.COORD_TEXTURE0;

		public float BumpEnvironmentLuminanceOffset;
		public float BumpEnvironmentLuminanceScale;
		public float BumpEnvironmentMaterial00;
		public float BumpEnvironmentMaterial01;
		public float BumpEnvironmentMaterial10;
		public float BumpEnvironmentMaterial11;

		public BrumeTextureParams TextureTransform = BrumeTextureParams.TRANSFORM_NO;
		public BrumeMatrix TextureTransformMatrix = BrumeMatrix.Identity;

		public BrumeTextureParams Filtering = BrumeTextureParams.FILTERING_LINEAR;
		public BrumeTextureParams AddressingU = BrumeTextureParams.ADDRESSING_WRAP;
		public BrumeTextureParams AddressingV = BrumeTextureParams.ADDRESSING_WRAP;

		public BrumeTextureStates(int stage)
		{
			Stage = stage;
			if (stage == 0)
			{
				ColorOperation = BrumeTextureParams.OP_MODULATE;
				AlphaOperation = BrumeTextureParams.OP_SELECT_ARG1;
			}
			else
			{
				ColorOperation = BrumeTextureParams.OP_DISABLE;
				AlphaOperation = BrumeTextureParams.OP_DISABLE;
			}
		}

		/// <summary>
		/// Field by field copy, for BrumeRenderStates' copy constructor.
		/// </summary>
		public new object MemberwiseClone()
		{
			return base.MemberwiseClone();
		}
	}
}
