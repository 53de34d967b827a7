// Thin binding to the Open Dynamics Engine (Debian libode8), standing in for the ODE .NET binding the engine was written for.
// Value types: Vector3, Matrix3, Quaternion (single precision on the managed side) and Mass (dMass).
using System.Runtime.InteropServices;

namespace Ode
{
	public struct Vector3
	{
		public float X, Y, Z;

		public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }

		internal static unsafe Vector3 From(double* v) { return new Vector3((float)v[0], (float)v[1], (float)v[2]); }
	}

	/// <summary>
	/// A rotation in the row layout of Direct3D: row i is the body's local axis i in world space
	/// (world = local * M). ODE's dMatrix3 is 3x4 row-major with column j as local axis j
	/// (world = R * local), so R is the transpose: R[i*4+j] = m(j+1)(i+1), the 4th column unused.
	/// </summary>
	public struct Matrix3
	{
		public float m11, m12, m13, m21, m22, m23, m31, m32, m33;

		internal double[] ToOde()
		{
			return new double[] { m11, m21, m31, 0, m12, m22, m32, 0, m13, m23, m33, 0 };
		}

		internal static unsafe Matrix3 From(double* R)
		{
			Matrix3 m;
			m.m11 = (float)R[0]; m.m21 = (float)R[1]; m.m31 = (float)R[2];
			m.m12 = (float)R[4]; m.m22 = (float)R[5]; m.m32 = (float)R[6];
			m.m13 = (float)R[8]; m.m23 = (float)R[9]; m.m33 = (float)R[10];
			return m;
		}
	}

	/// <summary>ODE's dQuaternion is (w, x, y, z).</summary>
	public struct Quaternion
	{
		public float W, X, Y, Z;
	}

	/// <summary>dMass of the double build (136 bytes): total mass, centre of gravity, inertia.</summary>
	[StructLayout(LayoutKind.Sequential)]
	public unsafe struct Mass
	{
		public double mass;
		fixed double c[4];
		fixed double I[12];

		public void SetSphere(float density, float radius) { Native.dMassSetSphere(ref this, density, radius); }

		public void SetBox(float density, float lx, float ly, float lz) { Native.dMassSetBox(ref this, density, lx, ly, lz); }
		public void SetCappedCylinder(float density, int direction, float radius, float length) { Native.dMassSetCapsule(ref this, density, direction, radius, length); }

		/// <summary>Scales the mass so its total is newMass.</summary>
		public void Adjust(float newMass) { Native.dMassAdjust(ref this, newMass); }
	}
}
