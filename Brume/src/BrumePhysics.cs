/*
 * Wraps an ODE world: it sets the world's gravity, error reduction and constraint force mixing,
 * then advances it in steps derived from the frame time. The engine's collision world is updated
 * around each step, and a body's pose can be written back to its BrumeObject. Static helpers copy
 * vectors, quaternions and 3x3 rotations between the engine's types and ODE's. Destroy closes ODE
 * and leaves the world null, so it comes last.
 */
namespace Brume
{
	public class BrumePhysics
	{
		private Brume brume;
		private Ode.World physicsWorld;
		private const float MIN_STEP = 0.005f;
		private const float MAX_STEP = 0.01f;

		public float PhysicsPrecision = 0.01f;
		public float SmallestPrecision = 0.001f;
		
		public Ode.World PhysicsWorld
		{
			get { return physicsWorld; }
			set { physicsWorld = value; }
		}

		private bool stepFast;
		public bool DoStepFast
		{
			get { return stepFast; }
			set { stepFast = value; }
		}
		
		private int iterations;

		public int Iterations
		{
			get { return iterations; }
		    set { iterations = value; }
		}

		/// <summary>
		/// Defaults are gravity of 9.81 along -Y, ERP 0.2, CFM 0.00001 and QuickStep stepping; the
		/// 2 iterations are used only when DoStepFast is set.
		/// </summary>
		public BrumePhysics(Brume brume)
		{
			this.brume = brume;
			physicsWorld = new Ode.World();
			SetGravity(0, -9.81f, 0);
			GlobalERP = 0.2f;
			GlobalCFM = 0.00001f;
			DoStepFast = false;
			Iterations = 2;
		}

		public void SetGravity(float x, float y, float z)
		{
			physicsWorld.SetGravity(x, y, z);
		}

		public float GlobalERP
		{
			get { return physicsWorld.ERP; }
			set { physicsWorld.ERP = value; }
		}

		public float GlobalCFM 
		{
			get { return physicsWorld.CFM; }
			// A negative CFM is stored as its absolute value; SoftCFM does the same.
			set { if (value < 0) 
				physicsWorld.CFM = -value;				
					else physicsWorld.CFM = value; }
		}

		private float softERP;

		public float SoftERP
		{
			get { return softERP; }
			set { softERP = value; }
		}


		private float softCFM;

		public float SoftCFM
		{
			get { return softCFM; }
			set { if (value < 0) softCFM = -value;
				else softCFM = value;
			}
		}

		public void Step(float step)
		{
				physicsWorld.QuickStep(step);
		}
		
		
		public void StepFast(float step, int iterations)
		{
				physicsWorld.StepFast1(step, iterations);
		}

		public void Destroy()
		{
			physicsWorld.CloseOde();
			physicsWorld = null;
		}
		
		public static Ode.Vector3 Brume2OdeVector(BrumeVector v)
		{
			return new Ode.Vector3(v.X, v.Y, v.Z);
		}
		
		public static BrumeVector Ode2BrumeVector(Ode.Vector3 v)
		{
			return new BrumeVector(v.X, v.Y, v.Z);
		}
		
		public static Ode.Quaternion Brume2OdeQuaternion(BrumeQuaternion quaternion)
		{
			Ode.Quaternion q = new Ode.Quaternion();			
			q.W = quaternion.W;
			q.X = quaternion.X;
			q.Y = quaternion.Y;
			q.Z = quaternion.Z;
			return q;
		}

		public static BrumeQuaternion Ode2BrumeQuaternion(Ode.Quaternion quaternion)
		{
			BrumeQuaternion q = new BrumeQuaternion();
			q.W = quaternion.W;
			q.X = quaternion.X;
			q.Y = quaternion.Y;
			q.Z = quaternion.Z;
			return q;

		}

		public static Ode.Matrix3 DirectX2OdeMatrix(BrumeMatrix mat)
		{
			Ode.Matrix3 m = new Ode.Matrix3();
			m.m11 = mat.M11;m.m12 = mat.M12;m.m13 = mat.M13;
			m.m21 = mat.M21;m.m22 = mat.M22;m.m23 = mat.M23;
			m.m31 = mat.M31;m.m32 = mat.M32;m.m33 = mat.M33;
			return m;
		}

		public static BrumeMatrix Ode2BrumeMatrix(Ode.Matrix3 mat)
		{
			// Starting from identity gives a zero translation row and M44 of 1, so the result is a
			// pure rotation. DirectX2OdeMatrix in turn drops row 4 and column 4.
			BrumeMatrix M = BrumeMatrix.Identity;
			M.M11 = mat.m11;M.M12 = mat.m12;M.M13 = mat.m13;
			M.M21 = mat.m21;M.M22 = mat.m22;M.M23 = mat.m23;
			M.M31 = mat.m31;M.M32 = mat.m32;M.M33 = mat.m33;
			return M;
		}
		
		public void Move(float lastFrameTime)
		{
			
			// lastFrameTime is in milliseconds. With PhysicsPrecision 0.01, 35 ms gives 3 steps of
			// 0.01 s, and the remaining 0.005 s is not simulated. 4 ms gives no full step, so one
			// step of 0.004 s is taken. 0.5 ms is below SmallestPrecision, so one full 0.01 s step
			// is taken.
			float time = lastFrameTime / 1000;
			float precision;
			int nbrSteps = (int)(time / this.PhysicsPrecision);
			precision = this.PhysicsPrecision;			
			
			if (nbrSteps == 0 )
			{
				if (time > this.SmallestPrecision)
				 precision = time;
				else
				{ precision = this.PhysicsPrecision; }
				nbrSteps++;
			}
			
			while (nbrSteps > 0)
			{
				// Collisions are gathered before each step and cleared after it, so every step
				// works only with the collisions found for it.
				this.brume.CollisionWorld.Move();
				if (this.DoStepFast)
				    StepFast(precision, this.iterations);
				else
				    Step(precision);
				
				this.brume.CollisionWorld.ResetCollisions();
				nbrSteps--;
			}
			

		
		
		}
			
		
		public void MoveObject(BrumeObject obj)
		{
		
			BrumeMatrix mat = obj.PhysicsBody.Rotation;
		
			mat.M41 = obj.PhysicsBody.Position.X;
			mat.M42 = obj.PhysicsBody.Position.Y;
			mat.M43 = obj.PhysicsBody.Position.Z;
			mat.M44 = 1;

			// The body's matrix is a world pose. Multiplying by the inverse of the object's
			// to-world matrix takes that transform back out before the rows are read as Right, Up,
			// Dir and Pos. If the to-world matrix is singular, Invert leaves it unchanged.
			BrumeMatrix invGeom = obj.GetToWorldMatrix();
			invGeom.Invert();

			mat *= invGeom;
		
		
			obj.Right = new BrumeVector(mat.M11, mat.M12, mat.M13);
			obj.Up = new BrumeVector(mat.M21, mat.M22, mat.M23);
			obj.Dir = new BrumeVector(mat.M31, mat.M32, mat.M33);
			
			obj.Pos.X = mat.M41;
			obj.Pos.Y = mat.M42;
			obj.Pos.Z = mat.M43;
		

		}
	
	}
}
