// Thin binding to the Open Dynamics Engine (Debian libode8), standing in for the ODE .NET binding the engine was written for.
// Collision: Space, the geom kinds, trimesh data, contacts and surfaces.
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace Ode
{
	/// <summary>Called by Space.Collide for each pair of geoms whose bounding boxes overlap.</summary>
	public delegate void CollideHandler(Geom o1, Geom o2);

	/// <summary>A hash space (dHashSpaceCreate).</summary>
	public class Space
	{
		internal readonly IntPtr Handle;
		static readonly NearCallback near = Near;
		[ThreadStatic] static ExceptionDispatchInfo error;

		public Space() { Handle = Native.dHashSpaceCreate(IntPtr.Zero); }

		internal static IntPtr HandleOf(Space s) { return s == null ? IntPtr.Zero : s.Handle; }

		public void Add(Geom geom) { Native.dSpaceAdd(Handle, geom.Handle); }

		/// <summary>Removes the geom if it is in this space.</summary>
		public void Remove(Geom geom)
		{
			if (Native.dGeomGetSpace(geom.Handle) == Handle) Native.dSpaceRemove(Handle, geom.Handle);
		}

		/// <summary>
		/// dSpaceCollide. An exception thrown by the handler is not let through ODE's frames: the
		/// remaining pairs are skipped and it is rethrown here.
		/// </summary>
		public void Collide(CollideHandler handler)
		{
			GCHandle h = GCHandle.Alloc(handler);
			try { Native.dSpaceCollide(Handle, GCHandle.ToIntPtr(h), near); }
			finally { h.Free(); }
			ExceptionDispatchInfo e = error;
			error = null;
			if (e != null) e.Throw();
		}

		static void Near(IntPtr data, IntPtr o1, IntPtr o2)
		{
			if (error != null) return;
			try { ((CollideHandler)GCHandle.FromIntPtr(data).Target)(Geom.FromHandle(o1), Geom.FromHandle(o2)); }
			catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
		}
	}

	/// <summary>An ODE geom; dGeomSetData holds a GCHandle back to this wrapper.</summary>
	public abstract class Geom
	{
		internal readonly IntPtr Handle;

		public object UserData;

		protected Geom(IntPtr handle)
		{
			Handle = handle;
			Native.dGeomSetData(handle, GCHandle.ToIntPtr(GCHandle.Alloc(this)));
		}

		internal static Geom FromHandle(IntPtr g) { return (Geom)GCHandle.FromIntPtr(Native.dGeomGetData(g)).Target; }

		/// <summary>The body the geom is attached to, or null.</summary>
		public Body Body { get { return Body.FromHandle(Native.dGeomGetBody(Handle)); } }

		public unsafe Vector3 Position
		{
			get { return Vector3.From(Native.dGeomGetPosition(Handle)); }
			set { Native.dGeomSetPosition(Handle, value.X, value.Y, value.Z); }
		}

		public unsafe Matrix3 Rotation
		{
			get { return Matrix3.From(Native.dGeomGetRotation(Handle)); }
			set { Native.dGeomSetRotation(Handle, value.ToOde()); }
		}

		/// <summary>Disabled geoms are skipped by Space.Collide.</summary>
		public bool Enabled
		{
			get { return Native.dGeomIsEnabled(Handle) != 0; }
			set { if (value) Native.dGeomEnable(Handle); else Native.dGeomDisable(Handle); }
		}

		/// <summary>dCollide: up to maxContacts contact points between this geom and other.</summary>
		public ContactGeom[] Collide(Geom other, int maxContacts)
		{
			NativeContactGeom[] found = new NativeContactGeom[maxContacts];
			int n = Native.dCollide(Handle, other.Handle, maxContacts, found, Marshal.SizeOf(typeof(NativeContactGeom)));
			ContactGeom[] contacts = new ContactGeom[n];
			for (int i = 0; i < n; i++)
			{
				NativeContactGeom c = found[i];
				contacts[i].Position = new Vector3((float)c.px, (float)c.py, (float)c.pz);
				contacts[i].Normal = new Vector3((float)c.nx, (float)c.ny, (float)c.nz);
				contacts[i].Depth = (float)c.depth;
				contacts[i].Geom1 = FromHandle(c.g1);
				contacts[i].Geom2 = FromHandle(c.g2);
			}
			return contacts;
		}
	}

	public class SphereGeom : Geom
	{
		public SphereGeom(Space space, float radius) : base(Native.dCreateSphere(Space.HandleOf(space), radius)) { }
	}

	/// <summary>The plane a*x + b*y + c*z = d; not placeable.</summary>
	public class PlaneGeom : Geom
	{
		public PlaneGeom(Space space, float a, float b, float c, float d) : base(Native.dCreatePlane(Space.HandleOf(space), a, b, c, d)) { }
	}

	public class BoxGeom : Geom
	{
		public BoxGeom(Space space, float lx, float ly, float lz) : base(Native.dCreateBox(Space.HandleOf(space), lx, ly, lz)) { }
	}

	/// <summary>A capsule along the local Z axis (dCreateCapsule); length excludes the caps.</summary>
	public class CappedCylinderGeom : Geom
	{
		public CappedCylinderGeom(Space space, float radius, float length) : base(Native.dCreateCapsule(Space.HandleOf(space), radius, length)) { }
	}

	public class TriMeshGeom : Geom
	{
		readonly TriMeshData data;

		public TriMeshGeom(Space space, TriMeshData data) : base(Native.dCreateTriMesh(Space.HandleOf(space), data.Handle, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero))
		{
			this.data = data;
		}
	}

	/// <summary>Triangle data; ODE reads the vertex and index copies kept here for as long as the data lives.</summary>
	public class TriMeshData
	{
		internal readonly IntPtr Handle = Native.dGeomTriMeshDataCreate();
		IntPtr vertices, indices;

		/// <summary>Vertices and 16-bit indices (three per triangle), copied as doubles and 32-bit dTriIndex.</summary>
		public void Build(Vector3[] vertexData, short[] indexData)
		{
			if (vertices != IntPtr.Zero) { Marshal.FreeHGlobal(vertices); Marshal.FreeHGlobal(indices); }
			double[] v = new double[vertexData.Length * 3];
			for (int i = 0; i < vertexData.Length; i++)
			{
				v[3 * i] = vertexData[i].X; v[3 * i + 1] = vertexData[i].Y; v[3 * i + 2] = vertexData[i].Z;
			}
			int[] t = new int[indexData.Length];
			for (int i = 0; i < t.Length; i++) t[i] = (ushort)indexData[i];
			vertices = Marshal.AllocHGlobal(v.Length * sizeof(double));
			indices = Marshal.AllocHGlobal(t.Length * sizeof(int));
			Marshal.Copy(v, 0, vertices, v.Length);
			Marshal.Copy(t, 0, indices, t.Length);
			Native.dGeomTriMeshDataBuildDouble(Handle, vertices, 3 * sizeof(double), vertexData.Length, indices, t.Length, 3 * sizeof(int));
		}
	}

	public struct ContactGeom
	{
		public Vector3 Position;
		public Vector3 Normal;
		public float Depth;
		public Geom Geom1, Geom2;

		internal NativeContactGeom ToNative()
		{
			NativeContactGeom c = new NativeContactGeom();
			c.px = Position.X; c.py = Position.Y; c.pz = Position.Z;
			c.nx = Normal.X; c.ny = Normal.Y; c.nz = Normal.Z;
			c.depth = Depth;
			c.g1 = Geom1.Handle; c.g2 = Geom2.Handle;
			return c;
		}
	}

	public struct Contact
	{
		public Surface Surface;
		public ContactGeom Geom;

		public static Contact[] FromContactGeomArray(ContactGeom[] geoms)
		{
			Contact[] contacts = new Contact[geoms.Length];
			for (int i = 0; i < geoms.Length; i++) contacts[i].Geom = geoms[i];
			return contacts;
		}
	}

	/// <summary>dSurfaceParameters of the double build (120 bytes); a value counts only when its mode flag is set.</summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct Surface
	{
		public SurfaceMode mode;
		public double mu, mu2, rho, rho2, rhoN, bounce, bounce_vel, soft_erp, soft_cfm, motion1, motion2, motionN, slip1, slip2;
	}

	/// <summary>dContact* mode flags.</summary>
	[Flags]
	public enum SurfaceMode
	{
		Mu2 = 0x001,
		Bounce = 0x004,
		SoftERP = 0x008,
		SoftCFM = 0x010,
		Slip1 = 0x100,
		Slip2 = 0x200,
		Approx1 = 0x7000
	}
}
