/*
 * Builds an ODE triangle-mesh collision geometry from a Direct3D mesh. The constructor reads the
 * mesh's index buffer and vertex positions, passes them to TriMeshData.Build, and wraps the result
 * in a TriMeshGeom in this shape's collision space.
 */
using System;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using Ode;

namespace Brume
{
	public class BrumeCollisionTriMesh : BrumeCollisionShape
	{
		private TriMeshData data;

		private Ode.Vector3[] vertexData;
        private short[] indices;

		private BrumePhysicsObject bodyPhysics;
		public BrumePhysicsObject BodyPhysics
		{
			get { return bodyPhysics; }
			set { bodyPhysics = value; }
		}

		public BrumeCollisionTriMesh(BrumeCollisionSpace space, Mesh mesh, BrumeObject obj)
			: base(space, obj)
		{
			this.data = new TriMeshData();

			// Reads NumberFaces * 3 Int16 values, with three entries for each triangle.
			this.indices = (short[])mesh.IndexBuffer.Lock(0, typeof(System.Int16), LockFlags.None,
				 mesh.NumberFaces * 3);
			mesh.IndexBuffer.Unlock();

			this.vertexData = new Ode.Vector3[mesh.NumberVertices];

			GraphicsStream stream = mesh.LockVertexBuffer(LockFlags.None);
			for (int i = 0; i < mesh.NumberVertices; i++)
			{
				BrumeVector vect = (BrumeVector)stream.Read(typeof(BrumeVector));
				this.vertexData[i].X = vect.X;
				this.vertexData[i].Y = vect.Y;
				this.vertexData[i].Z = vect.Z;

                // Only the first 12 bytes of each vertex are read as the position, and the rest
                // are skipped byte by byte. For example, a 32-byte vertex skips 20 bytes, which
                // keeps the stream aligned on the next vertex.
                for (int j = 3 * sizeof(float); j < mesh.NumberBytesPerVertex; j++)
                {
                    stream.ReadByte();
                }
			}
            mesh.UnlockVertexBuffer();
        
			this.data.Build(this.vertexData, this.indices);
			
			this.CollisionShape = new TriMeshGeom(this.CollisionSpace, this.data);
			// UserData points back to this shape, so code that holds only the geom can reach it.
			this.CollisionShape.UserData = this;
		}

	}
}
