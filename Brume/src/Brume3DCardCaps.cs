using System;

namespace Brume
{
	/// <summary>
	/// What the graphic card can do, read from the device by the graphic API (InitCaps). It is
	/// built again after each device creation or reset.
	/// </summary>
	public class Brume3DCardCaps
	{
		public int MaxLights;
		/// <summary> Texture stages usable at once; render states get one entry per stage. </summary>
		public int MaxNbrOfTextures;
		public int MaxNbrOfBlendMatrices;
		public int MaxVertexBlendMatrices;
		/// <summary> Shader versions as major + minor / 10, for example 1.1 or 2.0. </summary>
		public float MaxVertexShaderVersion;
		public float MaxPixelShaderVersion;
		public int MaxAnisotropicFiltering;
		public int MaxUserClipPlanes;
		public int MaxPrimitiveCount;

		public bool IsStencilBuffer;
		public bool IsAutoMipMapping;
		public bool IsDot3BumpMapping;
		public bool IsCubeMapping;
		public bool IsVertexShader;
		public bool IsPixelShader;
		public bool IsAnisotropicFiltering;
		public bool IsTwoSidedStencil;
		public bool IsScissorTest;
		public bool IsStencilWrap;
		public bool IsWBuffer;
		public bool IsUserClipPlanes;

		public Brume3DCardCaps(Brume brume)
		{
			brume.GraphicApi.InitCaps(this);
		}
	}
}
