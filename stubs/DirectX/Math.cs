// Stand-in for Managed DirectX 9 (Direct3D/D3DX): the math types and GraphicsStream of namespace
// Microsoft.DirectX. Row vectors and Direct3D's matrix conventions, as D3DX computes them.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace Microsoft.DirectX
{
	/// <summary>
	/// Vector, quaternion, plane and matrix types, plus a GraphicsStream over a locked buffer's
	/// bytes. GraphicsStream.Read and Write pass values through BufferData, which copies arrays of
	/// blittable structures to and from byte arrays by pinning them.
	/// </summary>
	public struct Vector3
	{
		public float X, Y, Z;
		public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
		public static Vector3 operator *(Vector3 a, float s) { return new Vector3(a.X * s, a.Y * s, a.Z * s); }
		public static float Dot(Vector3 a, Vector3 b) { return a.X * b.X + a.Y * b.Y + a.Z * b.Z; }
		public static Vector3 Cross(Vector3 a, Vector3 b)
		{
			return new Vector3(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X);
		}
		public float Length() { return (float)Math.Sqrt(X * X + Y * Y + Z * Z); }
		public static Vector3 Normalize(Vector3 v)
		{
			float l = v.Length();
			return l == 0 ? new Vector3() : v * (1 / l);
		}
	}

	public struct Vector4
	{
		public float X, Y, Z, W;
		public Vector4(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }
	}

	public struct Quaternion
	{
		public float X, Y, Z, W;
		public Quaternion(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }
	}

	public struct Plane
	{
		public float A, B, C, D;
		public Plane(float a, float b, float c, float d) { A = a; B = b; C = c; D = d; }
	}

	public struct Matrix
	{
		public float M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44;

		public static Matrix Identity
		{
			get { Matrix m = new Matrix(); m.M11 = m.M22 = m.M33 = m.M44 = 1; return m; }
		}

		public static Matrix PerspectiveFovLH(float fovY, float aspect, float zn, float zf)
		{
			Matrix m = PerspectiveFovRH(fovY, aspect, zn, zf);
			m.M33 = -m.M33; m.M34 = 1;
			return m;
		}

		public static Matrix PerspectiveFovRH(float fovY, float aspect, float zn, float zf)
		{
			float yScale = (float)(1 / Math.Tan(fovY / 2));
			Matrix m = new Matrix();
			m.M11 = yScale / aspect; m.M22 = yScale;
			m.M33 = zf / (zn - zf); m.M34 = -1; m.M43 = zn * zf / (zn - zf);
			return m;
		}

		public static Matrix OrthoLH(float w, float h, float zn, float zf)
		{
			Matrix m = OrthoRH(w, h, zn, zf);
			m.M33 = -m.M33;
			return m;
		}

		public static Matrix OrthoRH(float w, float h, float zn, float zf)
		{
			Matrix m = Identity;
			m.M11 = 2 / w; m.M22 = 2 / h; m.M33 = 1 / (zn - zf); m.M43 = zn / (zn - zf);
			return m;
		}
	}

	/// <summary>A stream over a locked buffer's bytes; structures are marshalled to and from bytes.</summary>
	public class GraphicsStream : MemoryStream
	{
		public GraphicsStream(byte[] buffer, int offset, int count) : base(buffer, offset, count, true, true) { }

		/// <summary>Reads one value of the given (blittable) type.</summary>
		public object Read(Type returnType)
		{
			byte[] b = new byte[Marshal.SizeOf(returnType)];
			Read(b, 0, b.Length);
			return BufferData.FromBytes(b, 0, returnType, 1).GetValue(0);
		}

		/// <summary>Writes a value (a blittable structure or primitive) or an array of them.</summary>
		public void Write(object value)
		{
			Array a = value as Array;
			if (a == null)
			{
				a = Array.CreateInstance(value.GetType(), 1);
				a.SetValue(value, 0);
			}
			byte[] b = BufferData.ToBytes(a);
			Write(b, 0, b.Length);
		}
	}

	/// <summary>Copies arrays of blittable structures to and from bytes (buffer storage).</summary>
	internal static class BufferData
	{
		public static byte[] ToBytes(Array values)
		{
			byte[] b = new byte[Marshal.SizeOf(values.GetType().GetElementType()) * values.Length];
			GCHandle h = GCHandle.Alloc(values, GCHandleType.Pinned);
			try { Marshal.Copy(h.AddrOfPinnedObject(), b, 0, b.Length); }
			finally { h.Free(); }
			return b;
		}

		/// <summary>count values of type from data at offset; count &lt; 0 reads to the end.</summary>
		public static Array FromBytes(byte[] data, int offset, Type type, int count)
		{
			int size = Marshal.SizeOf(type);
			if (count < 0) count = (data.Length - offset) / size;
			Array a = Array.CreateInstance(type, count);
			GCHandle h = GCHandle.Alloc(a, GCHandleType.Pinned);
			try { Marshal.Copy(data, offset, h.AddrOfPinnedObject(), count * size); }
			finally { h.Free(); }
			return a;
		}
	}

	public class DirectXException : Exception
	{
		public DirectXException() { }
		public DirectXException(string message) : base(message) { }
	}
}
