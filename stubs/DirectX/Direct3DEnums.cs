// Stand-in for Managed DirectX 9 (Direct3D/D3DX): the Direct3D enums the engine names, with
// Direct3D's values.
using System;

namespace Microsoft.DirectX.Direct3D
{
	public enum Pool { Default = 0, Managed = 1, SystemMemory = 2, Scratch = 3 }

	[Flags]
	public enum Usage
	{
		None = 0, RenderTarget = 0x1, DepthStencil = 0x2, WriteOnly = 0x8, SoftwareProcessing = 0x10,
		DoNotClip = 0x20, Points = 0x40, Dynamic = 0x200, AutoGenerateMipMap = 0x400
	}

	[Flags]
	public enum LockFlags
	{
		None = 0, ReadOnly = 0x10, NoSystemLock = 0x800, NoOverwrite = 0x1000, Discard = 0x2000,
		DoNotWait = 0x4000, NoDirtyUpdate = 0x8000
	}

	[Flags]
	public enum VertexFormats
	{
		None = 0, Position = 0x2, Transformed = 0x4, Normal = 0x10, PointSize = 0x20, Diffuse = 0x40,
		Specular = 0x80, Texture0 = 0, Texture1 = 0x100, Texture2 = 0x200, Texture3 = 0x300, Texture4 = 0x400,
		Texture5 = 0x500, Texture6 = 0x600, Texture7 = 0x700, Texture8 = 0x800, TextureCountMask = 0xF00
	}

	public enum Format
	{
		Unknown = 0, R8G8B8 = 20, A8R8G8B8 = 21, X8R8G8B8 = 22, R5G6B5 = 23, X1R5G5B5 = 24, A1R5G5B5 = 25,
		A4R4G4B4 = 26, R3G3B2 = 27, A8 = 28, A8R3G3B2 = 29, X4R4G4B4 = 30, A2B10G10R10 = 31, A8B8G8R8 = 32,
		X8B8G8R8 = 33, G16R16 = 34, A2R10G10B10 = 35, A16B16G16R16 = 36, A8P8 = 40, P8 = 41, L8 = 50,
		A8L8 = 51, A4L4 = 52, V8U8 = 60, L6V5U5 = 61, X8L8V8U8 = 62, Q8W8V8U8 = 63, V16U16 = 64,
		A2W10V10U10 = 67, D16Lockable = 70, D32 = 71, D15S1 = 73, D24S8 = 75, D24X8 = 77, D24X4S4 = 79,
		D16 = 80, L16 = 81, D32SingleLockable = 82, D24SingleS8 = 83, VertexData = 100, Index16 = 101,
		Index32 = 102, Q16W16V16U16 = 110, R16F = 111, G16R16F = 112, A16B16G16R16F = 113, R32F = 114,
		G32R32F = 115, A32B32G32R32F = 116, CxV8U8 = 117,
		Uyvy = 0x59565955, Yuy2 = 0x32595559, Dxt1 = 0x31545844, Dxt2 = 0x32545844, Dxt3 = 0x33545844,
		Dxt4 = 0x34545844, Dxt5 = 0x35545844, R8G8B8G8 = 0x47424752, G8R8G8B8 = 0x42475247,
		Multi2Argb8 = 0x3154454D
	}

	public enum DeviceType { Hardware = 1, Reference = 2, Software = 3 }

	[Flags]
	public enum CreateFlags { SoftwareVertexProcessing = 0x20, HardwareVertexProcessing = 0x40, MixedVertexProcessing = 0x80 }

	public enum SwapEffect { Discard = 1, Flip = 2, Copy = 3 }

	/// <summary>
	/// Direct3D also has intervals Two, Three and Four, which this stub does not declare.
	/// </summary>
	public enum PresentInterval { Default = 0, One = 1, Immediate = unchecked((int)0x80000000) }

	public enum DepthFormat { Unknown = 0, D16Lockable = 70, D32 = 71, D15S1 = 73, D24S8 = 75, D24X8 = 77, D24X4S4 = 79, D16 = 80 }

	/// <summary>
	/// Direct3D also has sample counts from three up to sixteen, which this stub does not declare.
	/// </summary>
	public enum MultiSampleType { None = 0, NonMaskable = 1, TwoSamples = 2, FourSamples = 4 }

	/// <summary>
	/// Direct3D also has Left and Right for stereo, which this stub does not declare.
	/// </summary>
	public enum BackBufferType { Mono = 0 }

	[Flags]
	public enum ClearFlags { Target = 1, ZBuffer = 2, Stencil = 4 }

	public enum PrimitiveType { PointList = 1, LineList = 2, LineStrip = 3, TriangleList = 4, TriangleStrip = 5, TriangleFan = 6 }

	public enum Cull { None = 1, Clockwise = 2, CounterClockwise = 3 }

	public enum ShadeMode { Flat = 1, Gouraud = 2, Phong = 3 }

	public enum FillMode { Point = 1, WireFrame = 2, Solid = 3 }

	public enum Compare { Never = 1, Less = 2, Equal = 3, LessEqual = 4, Greater = 5, NotEqual = 6, GreaterEqual = 7, Always = 8 }

	public enum Blend
	{
		Zero = 1, One = 2, SourceColor = 3, InvSourceColor = 4, SourceAlpha = 5, InvSourceAlpha = 6,
		DestinationAlpha = 7, InvDestinationAlpha = 8, DestinationColor = 9, InvDestinationColor = 10
	}

	public enum ColorSource { Material = 0, Color1 = 1, Color2 = 2 }

	public enum FogMode { None = 0, Exp = 1, Exp2 = 2, Linear = 3 }

	public enum StencilOperation
	{
		Keep = 1, Zero = 2, Replace = 3, IncrementSaturation = 4, DecrementSaturation = 5, Invert = 6,
		Increment = 7, Decrement = 8
	}

	public enum VertexBlend { Disable = 0, OneWeights = 1, TwoWeights = 2, ThreeWeights = 3, Tweening = 255, ZeroWeights = 256 }

	public enum LightType { Point = 1, Spot = 2, Directional = 3 }

	public enum TransformType
	{
		View = 2, Projection = 3, Texture0 = 16, Texture1 = 17, Texture2 = 18, Texture3 = 19, Texture4 = 20,
		Texture5 = 21, Texture6 = 22, Texture7 = 23, World = 256
	}

	public enum TextureFilter { None = 0, Point = 1, Linear = 2, Anisotropic = 3, PyramidalQuad = 6, GaussianQuad = 7 }

	public enum TextureAddress { Wrap = 1, Mirror = 2, Clamp = 3, Border = 4, MirrorOnce = 5 }

	[Flags]
	public enum TextureArgument
	{
		Diffuse = 0, Current = 1, TextureColor = 2, TFactor = 3, Specular = 4, Temp = 5, Constant = 6,
		Complement = 0x10, AlphaReplicate = 0x20
	}

	public enum TextureOperation
	{
		Disable = 1, SelectArg1 = 2, SelectArg2 = 3, Modulate = 4, Modulate2X = 5, Modulate4X = 6, Add = 7,
		AddSigned = 8, AddSigned2X = 9, Subtract = 10, AddSmooth = 11, BlendDiffuseAlpha = 12,
		BlendTextureAlpha = 13, BlendFactorAlpha = 14, BlendTextureAlphaPM = 15, BlendCurrentAlpha = 16,
		PreModulate = 17, ModulateAlphaAddColor = 18, ModulateColorAddAlpha = 19, ModulateInvAlphaAddColor = 20,
		ModulateInvColorAddAlpha = 21, BumpEnvironmentMap = 22, BumpEnvironmentMapLuminance = 23,
		DotProduct3 = 24, MultiplyAdd = 25, Lerp = 26
	}

	public enum TextureCoordinateIndex
	{
		PassThru = 0, CameraSpaceNormal = 0x10000, CameraSpacePosition = 0x20000,
		CameraSpaceReflectionVector = 0x30000, SphereMap = 0x40000
	}

	[Flags]
	public enum TextureTransform { Disable = 0, Count1 = 1, Count2 = 2, Count3 = 3, Count4 = 4, Projected = 256 }

	/// <summary>
	/// Direct3D also has types 8 to 16 (normalised bytes and shorts, packed 10-bit types and half
	/// floats). This stub declares only these nine, so a cast from one of those values gives an
	/// unnamed member.
	/// </summary>
	public enum DeclarationType { Float1 = 0, Float2 = 1, Float3 = 2, Float4 = 3, Color = 4, Ubyte4 = 5, Short2 = 6, Short4 = 7, Unused = 17 }

	/// <summary>
	/// Direct3D also has the tessellation methods (PartialU, PartialV, CrossUV, UV, Lookup and
	/// LookupPresampled), which this stub does not declare.
	/// </summary>
	public enum DeclarationMethod { Default = 0 }

	public enum DeclarationUsage
	{
		Position = 0, BlendWeight = 1, BlendIndices = 2, Normal = 3, PointSize = 4, TextureCoordinate = 5,
		Tangent = 6, BiNormal = 7, TessellateFactor = 8, PositionTransformed = 9, Color = 10, Fog = 11,
		Depth = 12, Sample = 13
	}

	public enum ResourceType { Surface = 1, Volume = 2, Texture = 3, VolumeTexture = 4, CubeTexture = 5, VertexBuffer = 6, IndexBuffer = 7 }

	public enum ImageFileFormat { Bmp = 0, Jpg = 1, Tga = 2, Png = 3, Dds = 4, Ppm = 5, Dib = 6, Hdr = 7, Pfm = 8 }

	[Flags]
	public enum NormalMap { MirrorU = 1, MirrorV = 2, Mirror = 3, InvertSign = 8, ComputeOcclusion = 16 }

	[Flags]
	public enum Channel { Red = 1, Blue = 2, Green = 4, Alpha = 8, Luminance = 16 }
}
