// Stand-in for Managed DirectX 9 (Direct3D/D3DX): vertex and index buffers. They keep their bytes
// (Data) so what is written through SetData / Lock is read back by later locks.
using System;

namespace Microsoft.DirectX.Direct3D
{
	/// <summary>Base of the buffers: a byte store and the element type given at creation.</summary>
	public abstract class BufferResource : Resource
	{
		internal byte[] Data;
		internal Type ElementType;
		Array lockedArray;
		int lockedOffset;

		internal BufferResource(Type type, int count, int sizeInBytes)
		{
			ElementType = type;
			Data = new byte[type != null ? System.Runtime.InteropServices.Marshal.SizeOf(type) * count : sizeInBytes];
		}

		/// <summary>Writes an array (or one value) at the byte offset.</summary>
		public void SetData(object data, int lockAtOffset, LockFlags flags)
		{
			using (GraphicsStream s = Lock(lockAtOffset, 0, flags)) s.Write(data);
		}

		/// <summary>The buffer's elements from the byte offset, as an array of its element type.</summary>
		public Array Lock(int offsetToLock, LockFlags flags)
		{
			return Lock(offsetToLock, ElementType ?? typeof(byte), flags);
		}

		/// <summary>Elements of the given type; ranks[0] is their count (all to the end if none).</summary>
		public Array Lock(int offsetToLock, Type typeVertex, LockFlags flags, params int[] ranks)
		{
			Array a = BufferData.FromBytes(Data, offsetToLock, typeVertex, ranks.Length > 0 ? ranks[0] : -1);
			if ((flags & LockFlags.ReadOnly) == 0)
			{
				lockedArray = a;
				lockedOffset = offsetToLock;
			}
			return a;
		}

		/// <summary>A stream over sizeToLock bytes from the offset (0: to the end).</summary>
		public GraphicsStream Lock(int offsetToLock, int sizeToLock, LockFlags flags)
		{
			return new GraphicsStream(Data, offsetToLock, sizeToLock == 0 ? Data.Length - offsetToLock : sizeToLock);
		}

		/// <summary>Writes a locked array back into the buffer.</summary>
		public void Unlock()
		{
			if (lockedArray == null) return;
			byte[] b = BufferData.ToBytes(lockedArray);
			Buffer.BlockCopy(b, 0, Data, lockedOffset, Math.Min(b.Length, Data.Length - lockedOffset));
			lockedArray = null;
		}
	}

	public class VertexBuffer : BufferResource
	{
		public VertexBuffer(Type typeVertexType, int numVerts, Device device, Usage usage, VertexFormats vertexFormat, Pool pool)
			: base(typeVertexType, numVerts, 0) { }

		public VertexBuffer(Device device, int sizeOfBufferInBytes, Usage usage, VertexFormats vertexFormat, Pool pool)
			: base(null, 0, sizeOfBufferInBytes) { }
	}

	public class IndexBuffer : BufferResource
	{
		public IndexBuffer(Type typeIndexType, int numberIndices, Device device, Usage usage, Pool pool)
			: base(typeIndexType, numberIndices, 0) { }

		public IndexBuffer(Device device, int sizeOfBufferInBytes, Usage usage, Pool pool, bool sixteenBitIndices)
			: base(sixteenBitIndices ? typeof(short) : typeof(int), sizeOfBufferInBytes / (sixteenBitIndices ? 2 : 4), 0) { }
	}
}
