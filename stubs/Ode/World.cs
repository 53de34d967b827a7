// Thin binding to the Open Dynamics Engine (Debian libode8), standing in for the ODE .NET binding the engine was written for.
// Dynamics: World, Body (and its geom list), JointGroup, ContactJoint.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.InteropServices;

namespace Ode
{
	public class World
	{
		internal IntPtr Handle;
		internal readonly List<Body> Bodies = new List<Body>();

		public World()
		{
			Native.dInitODE2(0);
			Handle = Native.dWorldCreate();
		}

		public void SetGravity(float x, float y, float z) { Native.dWorldSetGravity(Handle, x, y, z); }

		public float ERP
		{
			get { return (float)Native.dWorldGetERP(Handle); }
			set { Native.dWorldSetERP(Handle, value); }
		}

		public float CFM
		{
			get { return (float)Native.dWorldGetCFM(Handle); }
			set { Native.dWorldSetCFM(Handle, value); }
		}

		public void QuickStep(float stepSize) { Native.dWorldQuickStep(Handle, stepSize); }

		/// <summary>The StepFast1 stepper left ODE; a quick step with that many iterations replaces it.</summary>
		public void StepFast1(float stepSize, int iterations)
		{
			int previous = Native.dWorldGetQuickStepNumIterations(Handle);
			Native.dWorldSetQuickStepNumIterations(Handle, iterations);
			Native.dWorldQuickStep(Handle, stepSize);
			Native.dWorldSetQuickStepNumIterations(Handle, previous);
		}

		/// <summary>Destroys the bodies and the world, then releases this world's dInitODE2 (dCloseODE).</summary>
		public void CloseOde()
		{
			while (Bodies.Count > 0) Bodies[0].Dispose();
			Native.dWorldDestroy(Handle);
			Handle = IntPtr.Zero;
			Native.dCloseODE();
		}
	}

	public class Body : IDisposable
	{
		internal IntPtr Handle;
		GCHandle self;
		World world;

		public object UserData;
		public readonly GeomCollection Geoms;

		public Body(World world)
		{
			this.world = world;
			Handle = Native.dBodyCreate(world.Handle);
			self = GCHandle.Alloc(this);
			Native.dBodySetData(Handle, GCHandle.ToIntPtr(self));
			Geoms = new GeomCollection(this);
			world.Bodies.Add(this);
		}

		internal static Body FromHandle(IntPtr b)
		{
			return b == IntPtr.Zero ? null : (Body)GCHandle.FromIntPtr(Native.dBodyGetData(b)).Target;
		}

		internal static IntPtr HandleOf(Body b) { return b == null ? IntPtr.Zero : b.Handle; }

		public unsafe Vector3 Position
		{
			get { return Vector3.From(Native.dBodyGetPosition(Handle)); }
			set { Native.dBodySetPosition(Handle, value.X, value.Y, value.Z); }
		}

		public unsafe Matrix3 Rotation
		{
			get { return Matrix3.From(Native.dBodyGetRotation(Handle)); }
			set { Native.dBodySetRotation(Handle, value.ToOde()); }
		}

		public unsafe Quaternion Quaternion
		{
			get
			{
				double* q = Native.dBodyGetQuaternion(Handle);
				return new Quaternion { W = (float)q[0], X = (float)q[1], Y = (float)q[2], Z = (float)q[3] };
			}
			set { Native.dBodySetQuaternion(Handle, new double[] { value.W, value.X, value.Y, value.Z }); }
		}

		public bool Enabled
		{
			get { return Native.dBodyIsEnabled(Handle) != 0; }
			set { if (value) Native.dBodyEnable(Handle); else Native.dBodyDisable(Handle); }
		}

		public void AddForce(Vector3 force) { Native.dBodyAddForce(Handle, force.X, force.Y, force.Z); }

		public void SetMass(Mass mass) { Native.dBodySetMass(Handle, ref mass); }

		public bool IsConnectedTo(Body other) { return Native.dAreConnected(Handle, other.Handle) != 0; }

		/// <summary>Destroys the ODE body; its geoms are detached and stay in their space.</summary>
		public void Dispose()
		{
			if (Handle == IntPtr.Zero) return;
			Geoms.Clear();
			Native.dBodyDestroy(Handle);
			Handle = IntPtr.Zero;
			self.Free();
			world.Bodies.Remove(this);
		}
	}

	/// <summary>The geoms attached to a body: Add/Remove attach and detach them (dGeomSetBody).</summary>
	public class GeomCollection : Collection<Geom>
	{
		readonly Body body;

		internal GeomCollection(Body body) { this.body = body; }

		protected override void InsertItem(int index, Geom item)
		{
			Native.dGeomSetBody(item.Handle, body.Handle);
			base.InsertItem(index, item);
		}

		protected override void RemoveItem(int index)
		{
			Native.dGeomSetBody(this[index].Handle, IntPtr.Zero);
			base.RemoveItem(index);
		}

		protected override void ClearItems()
		{
			foreach (Geom g in this) Native.dGeomSetBody(g.Handle, IntPtr.Zero);
			base.ClearItems();
		}
	}

	public class JointGroup
	{
		internal readonly IntPtr Handle = Native.dJointGroupCreate(0);

		/// <summary>Destroys every joint of the group.</summary>
		public void Empty() { Native.dJointGroupEmpty(Handle); }
	}

	public class ContactJoint
	{
		internal readonly IntPtr Handle;

		public ContactJoint(World world, JointGroup group, Contact contact)
		{
			NativeContact c = new NativeContact();
			c.surface = contact.Surface;
			c.geom = contact.Geom.ToNative();
			Handle = Native.dJointCreateContact(world.Handle, group.Handle, ref c);
		}

		/// <summary>A null body attaches the joint to the static environment.</summary>
		public void Attach(Body body1, Body body2) { Native.dJointAttach(Handle, Body.HandleOf(body1), Body.HandleOf(body2)); }
	}
}
