/*
 * Keeps a mesh's vertex data and optional 16-bit index data in Direct3D 9 buffers on the device
 * owned by the engine's graphic API, and draws them. Init must run before Render or the buffer get
 * and set methods: it sizes the buffers from the mesh's counts and uploads the arrays. Render
 * binds stream 0, applies the mesh's vertex declaration, caps the primitive count and then draws,
 * indexed or not. After Dispose both buffers are null, so Render returns false until Init runs
 * again.
 */
using Microsoft.DirectX.Direct3D;
using System;

namespace Brume
{
    // Implementation of 3D mesh for DirectX 9
    internal class DirectX9MeshImplementation : BrumeMeshImplementation
    {
        private Brume brume;
        private Device device;
        private Microsoft.DirectX.Direct3D.VertexBuffer vb;
        private Microsoft.DirectX.Direct3D.IndexBuffer ib;

        public DirectX9MeshImplementation(Brume brume)
        {
            this.brume = brume;

            // The cast throws InvalidCastException unless the engine's graphic API is the DirectX
            // 9 one.
            device = ((DirectX9GraphicApi)this.brume.GraphicApi).device;
        }

        public void Dispose()
        {
            // Each buffer is nulled after release, so a second call does nothing.
            if (vb != null)
            {
                vb.Dispose();
                vb = null;
            }
            if (ib != null)
            {
                ib.Dispose();
                ib = null;
            }
        }

        public void Init(BrumeSimpleMesh mesh, Array vertices, short[] indexes)
        {
            Usage vbUsages = Usage.WriteOnly;
            Usage ibUsages = Usage.WriteOnly;
            // Dynamic replaces WriteOnly rather than adding to it.
            if (mesh.VbDynamic) vbUsages = Usage.Dynamic;
            if (mesh.IbDynamic) ibUsages = Usage.Dynamic;

            DirectX9VertexDeclaration vertexDeclaration = (DirectX9VertexDeclaration)mesh.VertexDeclaration;
            // The vertex type comes from the first element, so an empty vertices array throws
            // here.
            vb = new Microsoft.DirectX.Direct3D.VertexBuffer(vertices.GetValue(0).GetType(), mesh.GetNumVertices(), device, vbUsages, vertexDeclaration.GetFormat(), Pool.Default);
            vb.SetData(vertices, 0, LockFlags.None);

            if (indexes != null)
            {
                // Index buffer elements are 16-bit, so one mesh can address at most 32767 vertices
                // through it.
                ib = new Microsoft.DirectX.Direct3D.IndexBuffer(typeof(System.Int16), mesh.GetNumIndexes(), device, ibUsages, Pool.Default);
                ib.SetData(indexes, 0, LockFlags.None);
            }
        }

        public bool Render(BrumeSimpleMesh mesh)
        {
            if (vb != null)
            {
                // Any mesh primitive type not matched below is drawn as a line list.
                PrimitiveType primitiveType = PrimitiveType.LineList;
                switch (mesh.PrimitiveType)
                {
                    case BrumePrimitiveType.LineList: primitiveType = PrimitiveType.LineList; break;
                    case BrumePrimitiveType.LineStrip: primitiveType = PrimitiveType.LineStrip; break;
                    case BrumePrimitiveType.PointList: primitiveType = PrimitiveType.PointList; break;
                    case BrumePrimitiveType.TriangleFan: primitiveType = PrimitiveType.TriangleFan; break;
                    case BrumePrimitiveType.TriangleList: primitiveType = PrimitiveType.TriangleList; break;
                    case BrumePrimitiveType.TriangleStrip: primitiveType = PrimitiveType.TriangleStrip; break;
                }
     
                device.SetStreamSource(0, vb, 0);
                brume.GraphicApi.SetVertexDeclaration(mesh.VertexDeclaration);
                // The cap is written back to the mesh, so it lasts past this call; for example, a
                // count of 70000 against a maximum of 65535 stays at 65535.
                if (mesh.PrimitiveCount > brume.GraphicCardCaps.MaxPrimitiveCount)
                {
                    // Too high primitive count on this card.
                    mesh.PrimitiveCount = brume.GraphicCardCaps.MaxPrimitiveCount;
                }

                if (ib != null)
                {
                    device.Indices = ib;
                    device.DrawIndexedPrimitives(primitiveType, mesh.StartVertex, mesh.MinVertexIndex, 
                        mesh.NbrVertices, mesh.StartIndex, mesh.PrimitiveCount);
                }
                else
                {
                    device.DrawPrimitives(primitiveType, mesh.StartVertex, mesh.PrimitiveCount);
                }
                return true;
            }
            // False means Init has not run since construction or Dispose.
            return false;
        }

        public Array GetVertexBuffer(Type vertexType)
        {
            Array vertexData = vb.Lock(0, LockFlags.None);
            vb.Unlock();
            return vertexData;
        }

        public void SetVertexBuffer(Array vertices)
        {
            vb.SetData(vertices, 0, LockFlags.None);
        }

        public Array GetIndexBuffer()
        {
            // A mesh given no indexes has no index buffer, so this returns null.
            if (ib != null)
            {
                Array indexData = ib.Lock(0, LockFlags.None);
                ib.Unlock();
                return indexData;
            }
            return null;
        }

        public void SetIndexBuffer(Array indexes)
        {
            // Requires Init to have been given indexes; otherwise ib is null and this throws.
            ib.SetData(indexes, 0, LockFlags.None);
        }
    }
}
