// Stand-in for Managed DirectX 9 (Direct3D/D3DX): vertex declarations and the CustomVertex
// layouts (same fields and order as Direct3D's).
using System;

namespace Microsoft.DirectX.Direct3D
{
	/// <summary>
	/// Vertex element records and vertex layouts whose fields, in declared order, give each
	/// vertex's bytes.
	/// </summary>
	public struct VertexElement
	{
		public short Stream, Offset;
		public DeclarationType DeclarationType;
		public DeclarationMethod DeclarationMethod;
		public DeclarationUsage DeclarationUsage;
		public byte UsageIndex;

		public VertexElement(short stream, short offset, DeclarationType declType, DeclarationMethod declMethod, DeclarationUsage declUsage, byte usageIndex)
		{
			Stream = stream; Offset = offset; DeclarationType = declType; DeclarationMethod = declMethod;
			DeclarationUsage = declUsage; UsageIndex = usageIndex;
		}

		public static readonly VertexElement VertexDeclarationEnd = new VertexElement(0xFF, 0, DeclarationType.Unused, DeclarationMethod.Default, 0, 0);
	}

	public class VertexDeclaration : Resource
	{
		public readonly VertexElement[] Declaration;
		/// <summary>
		/// The device is ignored and only a copy of the elements is kept, whereas Managed DirectX
		/// creates the declaration on the device.
		/// </summary>
		public VertexDeclaration(Device device, VertexElement[] elements) { Declaration = (VertexElement[])elements.Clone(); }
	}

	public static class CustomVertex
	{
		public struct PositionOnly
		{
			public float X, Y, Z;
			public Vector3 Position { get { return new Vector3(X, Y, Z); } set { X = value.X; Y = value.Y; Z = value.Z; } }
		}

		public struct PositionColored
		{
			public float X, Y, Z;
			public int Color;
			public Vector3 Position { get { return new Vector3(X, Y, Z); } set { X = value.X; Y = value.Y; Z = value.Z; } }
		}

		public struct PositionColoredTextured
		{
			public float X, Y, Z;
			public int Color;
			public float Tu, Tv;
			public Vector3 Position { get { return new Vector3(X, Y, Z); } set { X = value.X; Y = value.Y; Z = value.Z; } }
		}

		public struct PositionNormal
		{
			public float X, Y, Z, Nx, Ny, Nz;
			public Vector3 Position { get { return new Vector3(X, Y, Z); } set { X = value.X; Y = value.Y; Z = value.Z; } }
		}

		public struct PositionNormalColored
		{
			public float X, Y, Z, Nx, Ny, Nz;
			public int Color;
			public Vector3 Position { get { return new Vector3(X, Y, Z); } set { X = value.X; Y = value.Y; Z = value.Z; } }
		}

		public struct PositionNormalTextured
		{
			public float X, Y, Z, Nx, Ny, Nz, Tu, Tv;
			public Vector3 Position { get { return new Vector3(X, Y, Z); } set { X = value.X; Y = value.Y; Z = value.Z; } }
		}

		public struct PositionTextured
		{
			public float X, Y, Z, Tu, Tv;
			public Vector3 Position { get { return new Vector3(X, Y, Z); } set { X = value.X; Y = value.Y; Z = value.Z; } }
		}
	}
}
