// Thin binding to the Open Dynamics Engine (Debian libode8), standing in for the ODE .NET binding the engine was written for.
// Entry points of libode.so.8 (ODE 0.16, double precision: dReal = double).
using System;
using System.Runtime.InteropServices;

namespace Ode
{
	/// <summary>dContactGeom of the double build (96 bytes).</summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct NativeContactGeom
	{
		/// <summary>
		/// P/Invoke entry points of libode.so.8 with dReal as double, so every real is passed as a
		/// double and the contact structs follow the double build's layouts. The static constructor
		/// runs before the first call to any of them, so ODE is initialized once per process.
		/// Contacts come back from dCollide into NativeContactGeom arrays and go to
		/// dJointCreateContact inside a NativeContact passed by reference. The pointer-returning
		/// getters give native memory that callers read directly.
		/// </summary>
		public double px, py, pz, pw, nx, ny, nz, nw, depth;
		public IntPtr g1, g2;
		public int side1, side2;
	}

	/// <summary>dContact of the double build (248 bytes).</summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct NativeContact
	{
		public Surface surface;
		public NativeContactGeom geom;
		public double fdir1x, fdir1y, fdir1z, fdir1w;
	}

	[UnmanagedFunctionPointer(CallingConvention.Cdecl)]
	internal delegate void NearCallback(IntPtr data, IntPtr o1, IntPtr o2);

	internal static unsafe class Native
	{
		const string Lib = "libode.so.8";

		/// <summary>
		/// Any first call into ODE runs this: one dInitODE2 that is never closed, so spaces and
		/// geoms stay usable whatever World.CloseOde does (ODE counts its init/close calls).
		/// </summary>
		static Native()
		{
			dInitODE2(0);
			// ~0u asks for every kind of per-thread data, but only for the thread that first
			// touches Native; ODE needs this allocation on each thread that runs collisions.
			dAllocateODEDataForThread(~0u);
		}

		[DllImport(Lib)] public static extern int dInitODE2(uint flags);
		[DllImport(Lib)] public static extern int dAllocateODEDataForThread(uint flags);
		[DllImport(Lib)] public static extern void dCloseODE();

		[DllImport(Lib)] public static extern IntPtr dWorldCreate();
		[DllImport(Lib)] public static extern void dWorldDestroy(IntPtr w);
		[DllImport(Lib)] public static extern void dWorldSetGravity(IntPtr w, double x, double y, double z);
		[DllImport(Lib)] public static extern void dWorldSetERP(IntPtr w, double erp);
		[DllImport(Lib)] public static extern double dWorldGetERP(IntPtr w);
		[DllImport(Lib)] public static extern void dWorldSetCFM(IntPtr w, double cfm);
		[DllImport(Lib)] public static extern double dWorldGetCFM(IntPtr w);
		[DllImport(Lib)] public static extern int dWorldQuickStep(IntPtr w, double stepsize);
		[DllImport(Lib)] public static extern void dWorldSetQuickStepNumIterations(IntPtr w, int num);
		[DllImport(Lib)] public static extern int dWorldGetQuickStepNumIterations(IntPtr w);

		[DllImport(Lib)] public static extern IntPtr dBodyCreate(IntPtr w);
		[DllImport(Lib)] public static extern void dBodyDestroy(IntPtr b);
		[DllImport(Lib)] public static extern void dBodySetData(IntPtr b, IntPtr data);
		[DllImport(Lib)] public static extern IntPtr dBodyGetData(IntPtr b);
		[DllImport(Lib)] public static extern void dBodySetPosition(IntPtr b, double x, double y, double z);
		[DllImport(Lib)] public static extern double* dBodyGetPosition(IntPtr b);
		[DllImport(Lib)] public static extern void dBodySetRotation(IntPtr b, double[] R);
		[DllImport(Lib)] public static extern double* dBodyGetRotation(IntPtr b);
		[DllImport(Lib)] public static extern void dBodySetQuaternion(IntPtr b, double[] q);
		[DllImport(Lib)] public static extern double* dBodyGetQuaternion(IntPtr b);
		[DllImport(Lib)] public static extern void dBodyAddForce(IntPtr b, double fx, double fy, double fz);
		[DllImport(Lib)] public static extern void dBodySetMass(IntPtr b, ref Mass mass);
		[DllImport(Lib)] public static extern void dBodyEnable(IntPtr b);
		[DllImport(Lib)] public static extern void dBodyDisable(IntPtr b);
		[DllImport(Lib)] public static extern int dBodyIsEnabled(IntPtr b);
		[DllImport(Lib)] public static extern int dAreConnected(IntPtr b1, IntPtr b2);

		[DllImport(Lib)] public static extern void dMassSetSphere(ref Mass m, double density, double radius);
		[DllImport(Lib)] public static extern void dMassSetBox(ref Mass m, double density, double lx, double ly, double lz);
		[DllImport(Lib)] public static extern void dMassSetCapsule(ref Mass m, double density, int direction, double radius, double length);
		[DllImport(Lib)] public static extern void dMassAdjust(ref Mass m, double newmass);

		[DllImport(Lib)] public static extern IntPtr dHashSpaceCreate(IntPtr parent);
		[DllImport(Lib)] public static extern void dSpaceAdd(IntPtr space, IntPtr geom);
		[DllImport(Lib)] public static extern void dSpaceRemove(IntPtr space, IntPtr geom);
		[DllImport(Lib)] public static extern void dSpaceCollide(IntPtr space, IntPtr data, NearCallback callback);
		[DllImport(Lib)] public static extern int dCollide(IntPtr o1, IntPtr o2, int flags, [Out] NativeContactGeom[] contact, int skip);

		[DllImport(Lib)] public static extern IntPtr dCreateSphere(IntPtr space, double radius);
		[DllImport(Lib)] public static extern IntPtr dCreatePlane(IntPtr space, double a, double b, double c, double d);
		[DllImport(Lib)] public static extern IntPtr dCreateBox(IntPtr space, double lx, double ly, double lz);
		[DllImport(Lib)] public static extern IntPtr dCreateCapsule(IntPtr space, double radius, double length);
		[DllImport(Lib)] public static extern IntPtr dCreateTriMesh(IntPtr space, IntPtr data, IntPtr callback, IntPtr arrayCallback, IntPtr rayCallback);
		[DllImport(Lib)] public static extern IntPtr dGeomTriMeshDataCreate();
		[DllImport(Lib)] public static extern void dGeomTriMeshDataBuildDouble(IntPtr data, IntPtr vertices, int vertexStride, int vertexCount, IntPtr indices, int indexCount, int triStride);

		[DllImport(Lib)] public static extern void dGeomSetData(IntPtr g, IntPtr data);
		[DllImport(Lib)] public static extern IntPtr dGeomGetData(IntPtr g);
		[DllImport(Lib)] public static extern void dGeomSetBody(IntPtr g, IntPtr b);
		[DllImport(Lib)] public static extern IntPtr dGeomGetBody(IntPtr g);
		[DllImport(Lib)] public static extern IntPtr dGeomGetSpace(IntPtr g);
		[DllImport(Lib)] public static extern void dGeomSetPosition(IntPtr g, double x, double y, double z);
		[DllImport(Lib)] public static extern double* dGeomGetPosition(IntPtr g);
		[DllImport(Lib)] public static extern void dGeomSetRotation(IntPtr g, double[] R);
		[DllImport(Lib)] public static extern double* dGeomGetRotation(IntPtr g);
		[DllImport(Lib)] public static extern void dGeomEnable(IntPtr g);
		[DllImport(Lib)] public static extern void dGeomDisable(IntPtr g);
		[DllImport(Lib)] public static extern int dGeomIsEnabled(IntPtr g);

		[DllImport(Lib)] public static extern IntPtr dJointGroupCreate(int maxSize);
		[DllImport(Lib)] public static extern void dJointGroupEmpty(IntPtr group);
		[DllImport(Lib)] public static extern IntPtr dJointCreateContact(IntPtr w, IntPtr group, ref NativeContact contact);
		[DllImport(Lib)] public static extern void dJointAttach(IntPtr j, IntPtr b1, IntPtr b2);
	}
}
