// Stand-in for Managed DirectX 9 (Direct3D/D3DX): the adapter list and device caps, fixed to
// those of a plain DirectX 9 card (shader model 2, 8 texture stages, 8 lights).
using System;

namespace Microsoft.DirectX.Direct3D
{
	public struct DisplayMode
	{
		public int Width, Height, RefreshRate;
		public Format Format;
	}

	public class AdapterInformation
	{
		/// <summary>
		/// The current display mode is always 1024 by 768 at 60 Hz in X8R8G8B8 here, where Managed
		/// DirectX reports the adapter's actual desktop mode.
		/// </summary>
		public DisplayMode CurrentDisplayMode = new DisplayMode { Width = 1024, Height = 768, RefreshRate = 60, Format = Format.X8R8G8B8 };
	}

	public class AdapterListCollection
	{
		readonly AdapterInformation adapter = new AdapterInformation();
		public AdapterInformation this[int index]
		{
			get { if (index != 0) throw new ArgumentOutOfRangeException("index"); return adapter; }
		}
	}

	public static class Manager
	{
		public static readonly AdapterListCollection Adapters = new AdapterListCollection();
	}

	public struct DriverCaps { public bool CanAutoGenerateMipMap; }
	public struct RasterCaps { public bool SupportsAnisotropy, SupportsScissorTest, SupportsWBuffer; }
	public struct StencilCaps { public bool SupportsIncrement, SupportsDecrement, SupportsTwoSided; }
	public struct TextureCaps { public bool SupportsCubeMap; }
	public struct TextureOperationCaps { public bool SupportsDotProduct3; }

	public class Caps
	{
		public int MaxActiveLights = 8, MaxSimultaneousTextures = 8, MaxTextureBlendStages = 8,
			MaxVertexBlendMatrices = 4, MaxAnisotropy = 16, MaxUserClipPlanes = 6, MaxPrimitiveCount = 1048575;
		public Version VertexShaderVersion = new Version(2, 0), PixelShaderVersion = new Version(2, 0);
		public DriverCaps DriverCaps = new DriverCaps { CanAutoGenerateMipMap = true };
		public RasterCaps RasterCaps = new RasterCaps { SupportsAnisotropy = true, SupportsScissorTest = true };
		public StencilCaps StencilCaps = new StencilCaps { SupportsIncrement = true, SupportsDecrement = true, SupportsTwoSided = true };
		public TextureCaps TextureCaps = new TextureCaps { SupportsCubeMap = true };
		public TextureOperationCaps TextureOperationCaps = new TextureOperationCaps { SupportsDotProduct3 = true };
	}
}
