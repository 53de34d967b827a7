using System;

namespace Brume
{
	/// <summary>
    /// Wrapper over the internal implementation of a brumeMesh
	/// </summary>
    public interface BrumeMeshImplementation
    {
        /// <summary>
        /// Indexes are 16-bit, so at most 32768 vertices, 0 to 32767, can be addressed.
        /// </summary>
        void Init(BrumeSimpleMesh mesh, Array vertices, short[] indexes);

        /// <summary>
        /// The vertex element type is passed in because the buffer is an untyped Array.
        /// </summary>
        System.Array GetVertexBuffer(Type vertexType);

        void SetVertexBuffer(System.Array vertices);

        System.Array GetIndexBuffer();

        void SetIndexBuffer(System.Array indexes);

        bool Render(BrumeSimpleMesh mesh);

        void Dispose();
    }
}
