// Stand-in for Managed DirectX 9 (Direct3D/D3DX): the device and its state. Drawing, states,
// transforms, lights, clip planes and Present do nothing; the values set are kept.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.DirectX.Direct3D
{
	/// <summary>Base of every Direct3D resource.</summary>
	public class Resource : IDisposable
	{
		public bool Disposed { get; private set; }
		public virtual void Dispose() { Disposed = true; }
	}

	public class DeviceLostException : DirectXException { }

	public class PresentParameters
	{
		public bool Windowed, EnableAutoDepthStencil;
		public SwapEffect SwapEffect;
		public PresentInterval PresentationInterval;
		public int BackBufferWidth, BackBufferHeight, BackBufferCount, MultiSampleQuality;
		public DepthFormat AutoDepthStencilFormat;
		public MultiSampleType MultiSample;
		public Format BackBufferFormat;

		public PresentParameters Clone() { return (PresentParameters)MemberwiseClone(); }
	}

	/// <summary>A colour as four floats, 0 to 1.</summary>
	public struct ColorValue
	{
		public float Red, Green, Blue, Alpha;
		public ColorValue(float red, float green, float blue, float alpha) { Red = red; Green = green; Blue = blue; Alpha = alpha; }
		public static ColorValue FromColor(Color c) { return new ColorValue(c.R / 255f, c.G / 255f, c.B / 255f, c.A / 255f); }
		public Color ToColor() { return Color.FromArgb(Byte(Alpha), Byte(Red), Byte(Green), Byte(Blue)); }
		static int Byte(float f) { return (int)Math.Round(Math.Max(0, Math.Min(1, f)) * 255); }
	}

	public struct Material
	{
		public ColorValue AmbientColor, DiffuseColor, EmissiveColor, SpecularColor;
		public float SpecularSharpness;
		public Color Ambient { get { return AmbientColor.ToColor(); } set { AmbientColor = ColorValue.FromColor(value); } }
		public Color Diffuse { get { return DiffuseColor.ToColor(); } set { DiffuseColor = ColorValue.FromColor(value); } }
		public Color Emissive { get { return EmissiveColor.ToColor(); } set { EmissiveColor = ColorValue.FromColor(value); } }
		public Color Specular { get { return SpecularColor.ToColor(); } set { SpecularColor = ColorValue.FromColor(value); } }
	}

	public class Light
	{
		public LightType Type;
		public Color Ambient, Diffuse, Specular;
		public Vector3 Direction, Position;
		public float Range, Attenuation0, Attenuation1, Attenuation2, Falloff, InnerConeAngle, OuterConeAngle;
		public bool Enabled;
	}

	public class ClipPlane
	{
		public Plane Plane;
		public bool Enabled;
	}

	public class RenderStateManager
	{
		/// <summary>
		/// ZBufferEnable starts true here whatever the presentation parameters say, while Direct3D
		/// starts it on only when the device was created with EnableAutoDepthStencil.
		/// </summary>
		public bool AlphaBlendEnable, AlphaTestEnable, ZBufferEnable = true, ZBufferWriteEnable = true, Lighting = true,
			MultiSampleAntiAlias, PointSpriteEnable, SpecularEnable, StencilEnable, FogEnable, RangeFogEnable;
		public Compare AlphaFunction = Compare.Always, StencilFunction = Compare.Always;
		public StencilOperation StencilPass = StencilOperation.Keep;
		public Color Ambient, FogColor;
		public ColorSource AmbientMaterialSource, DiffuseMaterialSource = ColorSource.Color1,
			SpecularMaterialSource = ColorSource.Color2, EmissiveMaterialSource;
		public Cull CullMode = Cull.CounterClockwise;
		public Blend SourceBlend = Blend.One, DestinationBlend = Blend.Zero;
		public FillMode FillMode = FillMode.Solid;
		public ShadeMode ShadeMode = ShadeMode.Gouraud;
		public FogMode FogTableMode, FogVertexMode;
		public float FogDensity = 1, FogStart, FogEnd = 1, PointSize = 1;
		public int ReferenceAlpha, TextureFactor = -1;
		public VertexBlend VertexBlend;
	}

	public class TextureStateManager
	{
		public TextureArgument AlphaArgument1 = TextureArgument.TextureColor, AlphaArgument2 = TextureArgument.Current,
			ColorArgument1 = TextureArgument.TextureColor, ColorArgument2 = TextureArgument.Current,
			ResultArgument = TextureArgument.Current;
		/// <summary>
		/// Every stage starts with both operations set to Disable here, while in Direct3D stage 0
		/// starts with ColorOperation Modulate and AlphaOperation SelectArg1.
		/// </summary>
		public TextureOperation AlphaOperation = TextureOperation.Disable, ColorOperation = TextureOperation.Disable;
		public float BumpEnvironmentLuminanceOffset, BumpEnvironmentLuminanceScale, BumpEnvironmentMaterial00,
			BumpEnvironmentMaterial01, BumpEnvironmentMaterial10, BumpEnvironmentMaterial11;
		public Color ConstantColor;
		public int TextureCoordinateIndex;
		public TextureTransform TextureTransform;
	}

	public class SamplerStateManager
	{
		public TextureFilter MinFilter = TextureFilter.Point, MagFilter = TextureFilter.Point;
		public TextureAddress AddressU = TextureAddress.Wrap, AddressV = TextureAddress.Wrap;
	}

	/// <summary>Per-index state objects (lights, clip planes, stages), made on first use.</summary>
	public class StateCollection<T> where T : new()
	{
		internal readonly List<T> Items = new List<T>();
		public T this[int index]
		{
			get
			{
				while (Items.Count <= index) Items.Add(new T());
				return Items[index];
			}
		}
	}

	public class LightsCollection : StateCollection<Light> { }

	public class SamplerStateManagerCollection : StateCollection<SamplerStateManager> { }

	public class TextureStateManagerCollection : StateCollection<TextureStateManager> { }

	public class ClipPlanes : StateCollection<ClipPlane>
	{
		public void EnableAll() { foreach (ClipPlane p in Items) p.Enabled = true; }
		public void DisableAll() { foreach (ClipPlane p in Items) p.Enabled = false; }
	}

	public class Transforms
	{
		internal readonly Dictionary<int, Matrix> Matrices = new Dictionary<int, Matrix>();
		public Matrix World { get { return Get(TransformType.World); } set { Matrices[(int)TransformType.World] = value; } }
		public Matrix View { get { return Get(TransformType.View); } set { Matrices[(int)TransformType.View] = value; } }
		public Matrix Projection { get { return Get(TransformType.Projection); } set { Matrices[(int)TransformType.Projection] = value; } }
		public void SetWorldMatrixByIndex(int index, Matrix m) { Matrices[(int)TransformType.World + index] = m; }

		internal Matrix Get(TransformType t)
		{
			Matrix m;
			return Matrices.TryGetValue((int)t, out m) ? m : Matrix.Identity;
		}
	}

	/// <summary>A rendering device: keeps what it is given and draws nothing.</summary>
	public class Device : IDisposable
	{
		public event EventHandler DeviceLost, DeviceReset;

		public readonly RenderStateManager RenderState = new RenderStateManager();
		public readonly Transforms Transform = new Transforms();
		public readonly LightsCollection Lights = new LightsCollection();
		public readonly ClipPlanes ClipPlanes = new ClipPlanes();
		public readonly SamplerStateManagerCollection SamplerState = new SamplerStateManagerCollection();
		public readonly TextureStateManagerCollection TextureState = new TextureStateManagerCollection();
		public readonly Caps DeviceCaps = new Caps();
		public Material Material;
		public VertexDeclaration VertexDeclaration;
		public VertexFormats VertexFormat;
		public IndexBuffer Indices;
		Surface renderTarget;
		IntPtr window;

		public PresentParameters PresentationParameters { get; private set; }

		public Device(int adapter, DeviceType deviceType, IntPtr renderWindowHandle, CreateFlags behaviorFlags, params PresentParameters[] presentationParameters)
		{
			// Managed DirectX creates a real device here and throws when it cannot, but this stub
			// ignores adapter, deviceType and behaviorFlags and reads only the first
			// PresentParameters.
			window = renderWindowHandle;
			PresentationParameters = presentationParameters[0].Clone();
			if (!PresentationParameters.Windowed) Control.FromHandle(window).ClientSize = new Size(PresentationParameters.BackBufferWidth, PresentationParameters.BackBufferHeight);
		}

		/// <summary>Takes new presentation parameters, raising DeviceLost before and DeviceReset after.</summary>
		public void Reset(params PresentParameters[] presentationParameters)
		{
			if (DeviceLost != null) DeviceLost(this, EventArgs.Empty);
			PresentationParameters = presentationParameters[0].Clone();
			renderTarget = null;
			if (DeviceReset != null) DeviceReset(this, EventArgs.Empty);
		}

		/// <summary>The back buffer: the presentation size, else the window's client size.</summary>
		public Surface GetBackBuffer(int swapChain, int backBuffer, BackBufferType type)
		{
			// Managed DirectX hands back the swap chain's own back buffer, but here each call
			// makes a new Surface and ignores swapChain, backBuffer and type.
			Size size = new Size(PresentationParameters.BackBufferWidth, PresentationParameters.BackBufferHeight);
			Control control = Control.FromHandle(window);
			if ((size.Width == 0 || size.Height == 0) && control != null) size = control.ClientSize;
			Format format = PresentationParameters.BackBufferFormat == Format.Unknown ? Format.X8R8G8B8 : PresentationParameters.BackBufferFormat;
			return new Surface(Math.Max(1, size.Width), Math.Max(1, size.Height), format, null);
		}

		public Surface GetRenderTarget(int index) { return renderTarget ?? GetBackBuffer(0, 0, BackBufferType.Mono); }
		public void SetRenderTarget(int index, Surface target) { renderTarget = target; }

		public void SetTexture(int stage, BaseTexture texture) { }
		public void SetTransform(TransformType state, Matrix matrix) { Transform.Matrices[(int)state] = matrix; }
		public void SetStreamSource(int streamNumber, VertexBuffer streamData, int offsetInBytes) { }
		public void DrawPrimitives(PrimitiveType primitiveType, int startVertex, int primitiveCount) { }
		public void DrawIndexedPrimitives(PrimitiveType primitiveType, int baseVertex, int minVertexIndex, int numVertices, int startIndex, int primCount) { }
		public void Clear(ClearFlags flags, Color color, float zdepth, int stencil) { }
		public void BeginScene() { }
		public void EndScene() { }
		public void Present() { }

		/// <summary>The device is never lost here: true and result 0 (D3D_OK).</summary>
		public bool CheckCooperativeLevel(out int result)
		{
			result = 0;
			return true;
		}

		/// <summary>
		/// Managed DirectX releases the device here, but this stub's Dispose does nothing, so the
		/// device's state stays readable afterwards.
		/// </summary>
		public void Dispose() { }
	}
}
