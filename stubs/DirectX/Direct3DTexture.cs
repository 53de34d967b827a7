// Stand-in for Managed DirectX 9 (Direct3D/D3DX): textures, surfaces and the D3DX texture and
// surface loaders. Images are read with System.Drawing (TGA by hand); texels are kept as bytes
// (32-bit formats in A8R8G8B8 memory order, B G R A) so locks read back what was loaded or written.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

namespace Microsoft.DirectX.Direct3D
{
	public struct SurfaceDescription
	{
		public int Width, Height;
		public Format Format;
	}

	public struct ImageInformation
	{
		public int Width, Height, Depth, MipLevels;
		public Format Format;
		public ResourceType ResourceType;
		public ImageFileFormat ImageFileFormat;
	}

	/// <summary>One image: size, format and texels (null: not yet touched, all zero).</summary>
	public class Surface : Resource
	{
		internal int Width, Height;
		internal Format Format;
		internal byte[] Data;
		Bitmap bitmap;

		internal Surface(int width, int height, Format format, byte[] data)
		{
			Width = width; Height = height; Format = format; Data = data;
		}

		internal static int BytesPerPixel(Format format)
		{
			switch (format)
			{
				case Format.A8: case Format.L8: case Format.P8: case Format.R3G3B2: case Format.A4L4: return 1;
				case Format.R8G8B8: return 3;
				case Format.R5G6B5: case Format.X1R5G5B5: case Format.A1R5G5B5: case Format.A4R4G4B4: case Format.X4R4G4B4:
				case Format.A8R3G3B2: case Format.A8L8: case Format.V8U8: case Format.L6V5U5: case Format.L16:
				case Format.R16F: case Format.D16: case Format.D16Lockable: case Format.D15S1: return 2;
				case Format.A16B16G16R16: case Format.A16B16G16R16F: case Format.G32R32F: case Format.Q16W16V16U16: return 8;
				case Format.A32B32G32R32F: return 16;
				default: return 4;
			}
		}

		internal int Pitch { get { return Width * BytesPerPixel(Format); } }

		public SurfaceDescription Description
		{
			get { return new SurfaceDescription { Width = Width, Height = Height, Format = Format }; }
		}

		/// <summary>A GDI+ drawing surface over the texels; drawings are written back on Dispose.</summary>
		public Graphics GetGraphics()
		{
			bitmap = ToBitmap();
			return Graphics.FromImage(bitmap);
		}

		void ReleaseGraphics()
		{
			if (bitmap == null) return;
			if (Data != null && Pitch == Width * 4)
			{
				BitmapData bd = bitmap.LockBits(new Rectangle(0, 0, Width, Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
				for (int y = 0; y < Height; y++) Marshal.Copy(bd.Scan0 + y * bd.Stride, Data, y * Pitch, Pitch);
				bitmap.UnlockBits(bd);
			}
			bitmap.Dispose();
			bitmap = null;
		}

		public override void Dispose()
		{
			ReleaseGraphics();
			base.Dispose();
		}

		/// <summary>The texels as a 32-bit bitmap (blank unless the surface holds 32-bit texels).</summary>
		internal Bitmap ToBitmap()
		{
			Bitmap b = new Bitmap(Width, Height, PixelFormat.Format32bppArgb);
			if (Data != null && Pitch == Width * 4)
			{
				BitmapData bd = b.LockBits(new Rectangle(0, 0, Width, Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppArgb);
				for (int y = 0; y < Height; y++) Marshal.Copy(Data, y * Pitch, bd.Scan0 + y * bd.Stride, Pitch);
				b.UnlockBits(bd);
			}
			return b;
		}
	}

	public class BaseTexture : Resource
	{
		internal Surface[] Levels;

		/// <summary>levels == 0 makes the whole chain down to 1x1.</summary>
		internal BaseTexture(int width, int height, int levels, Format format)
		{
			if (levels <= 0)
				for (levels = 1; (Math.Max(width, height) >> levels) > 0; levels++) { }
			Levels = new Surface[levels];
			for (int i = 0; i < levels; i++)
				Levels[i] = new Surface(Math.Max(1, width >> i), Math.Max(1, height >> i), format, null);
		}
	}

	public class Texture : BaseTexture
	{
		public Texture(Device device, int width, int height, int numLevels, Usage usage, Format format, Pool pool)
			: base(width, height, numLevels, format) { }

		public SurfaceDescription GetLevelDescription(int level) { return Levels[level].Description; }

		/// <summary>The level itself: drawing on it changes the texture.</summary>
		public Surface GetSurfaceLevel(int level) { return new Surface(Levels[level].Width, Levels[level].Height, Levels[level].Format, LevelData(level)); }

		public GraphicsStream LockRectangle(int level, LockFlags flags, out int pitch)
		{
			pitch = Levels[level].Pitch;
			byte[] data = LevelData(level);
			return new GraphicsStream(data, 0, data.Length);
		}

		public GraphicsStream LockRectangle(int level, LockFlags flags)
		{
			int pitch;
			return LockRectangle(level, flags, out pitch);
		}

		public void UnlockRectangle(int level) { }

		byte[] LevelData(int level)
		{
			Surface s = Levels[level];
			if (s.Data == null) s.Data = new byte[s.Pitch * s.Height];
			return s.Data;
		}
	}

	public class CubeTexture : BaseTexture
	{
		internal CubeTexture(int size, int levels, Format format) : base(size, size, levels, format) { }
	}

	public class VolumeTexture : BaseTexture
	{
		internal VolumeTexture(int width, int height, int levels, Format format) : base(width, height, levels, format) { }
	}

	/// <summary>D3DX texture loading from image files.</summary>
	public static class TextureLoader
	{
		public static ImageInformation ImageInformationFromFile(string srcFile)
		{
			int width, height;
			bool alpha;
			ImageFileFormat fileFormat;
			ReadImage(srcFile, false, out width, out height, out alpha, out fileFormat);
			return new ImageInformation
			{
				Width = width, Height = height, Depth = 1, MipLevels = 1, ResourceType = ResourceType.Texture,
				Format = alpha ? Format.A8R8G8B8 : Format.X8R8G8B8, ImageFileFormat = fileFormat
			};
		}

		/// <summary>A texture of the image's size with its full mipmap chain; level 0 holds the image.</summary>
		public static Texture FromFile(Device device, string srcFile)
		{
			int width, height;
			bool alpha;
			ImageFileFormat fileFormat;
			byte[] texels = ReadImage(srcFile, true, out width, out height, out alpha, out fileFormat);
			Texture t = new Texture(device, width, height, 0, Usage.None, alpha ? Format.A8R8G8B8 : Format.X8R8G8B8, Pool.Managed);
			t.Levels[0].Data = texels;
			return t;
		}

		public static CubeTexture FromCubeFile(Device device, string srcFile)
		{
			ImageInformation info = ImageInformationFromFile(srcFile);
			return new CubeTexture(info.Width, 0, info.Format);
		}

		public static VolumeTexture FromVolumeFile(Device device, string srcFile)
		{
			ImageInformation info = ImageInformationFromFile(srcFile);
			return new VolumeTexture(info.Width, info.Height, 0, info.Format);
		}

		/// <summary>Draws nothing (the normal map is only ever rendered).</summary>
		public static void ComputeNormalMap(Texture texture, Texture srcTexture, NormalMap flags, Channel channel, float amplitude) { }

		/// <summary>Size and, if asked, B G R A texels of an image file; a missing file throws.</summary>
		static byte[] ReadImage(string path, bool texels, out int width, out int height, out bool alpha, out ImageFileFormat fileFormat)
		{
			if (!File.Exists(path)) throw new FileNotFoundException("Image file not found", path);
			if (path.EndsWith(".tga", StringComparison.OrdinalIgnoreCase))
			{
				fileFormat = ImageFileFormat.Tga;
				return ReadTga(File.ReadAllBytes(path), out width, out height, out alpha);
			}
			using (Bitmap bmp = new Bitmap(path))
			{
				width = bmp.Width;
				height = bmp.Height;
				alpha = Image.IsAlphaPixelFormat(bmp.PixelFormat);
				fileFormat = bmp.RawFormat.Equals(ImageFormat.Jpeg) ? ImageFileFormat.Jpg
					: bmp.RawFormat.Equals(ImageFormat.Png) ? ImageFileFormat.Png : ImageFileFormat.Bmp;
				if (!texels) return null;
				byte[] data = new byte[width * height * 4];
				BitmapData bd = bmp.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
				for (int y = 0; y < height; y++) Marshal.Copy(bd.Scan0 + y * bd.Stride, data, y * width * 4, width * 4);
				bmp.UnlockBits(bd);
				return data;
			}
		}

		/// <summary>TGA: size from the header; texels of uncompressed 24/32-bit images (others stay blank).</summary>
		static byte[] ReadTga(byte[] file, out int width, out int height, out bool alpha)
		{
			if (file.Length < 18) throw new InvalidDataException("Not a TGA file");
			width = BitConverter.ToUInt16(file, 12);
			height = BitConverter.ToUInt16(file, 14);
			int bpp = file[16] / 8;
			alpha = bpp == 4;
			byte[] data = new byte[width * height * 4];
			int start = 18 + file[0] + (file[1] != 0 ? BitConverter.ToUInt16(file, 5) * ((file[7] + 7) / 8) : 0);
			bool topDown = (file[17] & 0x20) != 0;
			if (file[2] == 2 && bpp >= 3 && start + width * height * bpp <= file.Length)
				for (int y = 0; y < height; y++)
					for (int x = 0; x < width; x++)
					{
						int src = start + (y * width + x) * bpp, dst = ((topDown ? y : height - 1 - y) * width + x) * 4;
						data[dst] = file[src]; data[dst + 1] = file[src + 1]; data[dst + 2] = file[src + 2];
						data[dst + 3] = bpp == 4 ? file[src + 3] : (byte)255;
					}
			return data;
		}
	}

	/// <summary>D3DX surface saving.</summary>
	public static class SurfaceLoader
	{
		/// <summary>Writes the surface as an image file of its size.</summary>
		public static void Save(string destFile, ImageFileFormat destFormat, Surface srcSurface)
		{
			using (Bitmap b = srcSurface.ToBitmap())
				b.Save(destFile, destFormat == ImageFileFormat.Jpg ? ImageFormat.Jpeg : destFormat == ImageFileFormat.Png ? ImageFormat.Png : ImageFormat.Bmp);
		}
	}
}
