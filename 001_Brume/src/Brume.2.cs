using System;
using System.IO;
using System.Collections;
using System.Drawing;
using System.Text;

namespace Brume
{
	public struct BrumeVector
	{
		public static readonly BrumeVector Empty = new BrumeVector();

		public float X;
		public float Y;
		public float Z;
		
		public BrumeVector(float x, float y, float z) { X = x; Y = y; Z = z; }
		
		public float Length()
		{
			return (float)System.Math.Sqrt((X * X) + (Y * Y) + (Z * Z));
		}
		
		public static float Length(BrumeVector vector)
		{
			return (float)System.Math.Sqrt((vector.X * vector.X) + (vector.Y * vector.Y) + (vector.Z * vector.Z));
		}

		public float LengthSq()
		{
			return (X * X) + (Y * Y) + (Z * Z);
		}
		
		public static float LengthSq(BrumeVector vector)
		{
			return (vector.X * vector.X) + (vector.Y * vector.Y) + (vector.Z * vector.Z);
		}

		public void Normalize()
		{
			float f = this.Length();
			// A zero vector stays zero instead of dividing by zero, and an exact unit vector is
			// left untouched.
			if ((f != 0f) && (f != 1f))
			{
				f = 1f / f;
				X = X * f;
				Y = Y * f;
				Z = Z * f;
			}
		}
		
		public static BrumeVector Normalize(BrumeVector vector)
		{
			float f = vector.Length();
			if ((f != 0f) && (f != 1f))
			{
				f = 1f / f;
				vector.X = vector.X * f;
				vector.Y = vector.Y * f;
				vector.Z = vector.Z * f;
			}
			return vector;
		}

		public static BrumeVector operator - (BrumeVector vector)
		{
			return new BrumeVector(-vector.X, -vector.Y, -vector.Z);
		}
		
		public static BrumeVector operator - (BrumeVector left, BrumeVector right)
		{
			return new BrumeVector(left.X - right.X, left.Y - right.Y, left.Z - right.Z);
		}
		
		public static bool operator != (BrumeVector left, BrumeVector right)
		{
			return ((left.X != right.X) || (left.Y != right.Y) || (left.Z != right.Z));
		}
		
		public static BrumeVector operator * (float left, BrumeVector right)
		{
			return new BrumeVector(left * right.X, left * right.Y, left * right.Z);
		}
		
		public static BrumeVector operator * (BrumeVector left, float right)
		{
			return new BrumeVector(left.X * right, left.Y * right, left.Z * right);
		}
		
		public static BrumeVector operator / (BrumeVector left, float right)
		{
			return left * (1f / right);
		}
		
		public static BrumeVector operator / (float left, BrumeVector right)
		{
			// Returns right scaled by 1 / left, so 2 / v gives v * 0.5.
			return right * (1f / left);
		}

		public static BrumeVector operator + (BrumeVector left, BrumeVector right)
		{
			return new BrumeVector(left.X + right.X, left.Y + right.Y, left.Z + right.Z);
		}

		public static bool operator == (BrumeVector left, BrumeVector right)
		{
			return ((left.X == right.X) && (left.Y == right.Y) && (left.Z == right.Z));
		}

		public override int GetHashCode()
		{
			return (X.GetHashCode() ^ Y.GetHashCode() ^ (~Z.GetHashCode()));
		}

		public override bool Equals(object obj)
		{
			// Equality is exact per component, matching ==. NaN components never compare equal.
			return ((obj is BrumeVector) && (this == ((BrumeVector)obj)));
		}

		public void Reset()
		{
			X = 0f;
			Y = 0f;
			Z = 0f;
		}

		public bool IsEmpty()
		{
			return ((X == 0f) && (Y == 0f) && (Z == 0f));
		}

		public bool IsEmptyTolerant(float tolerance)
		{
			// Compares squared values, so no square root is taken. A tolerance of 0.1 admits
			// lengths up to 0.1.
			return (this.LengthSq() <= (tolerance * tolerance));
		}

		public bool IsNormalized()
		{
			// This is an exact float comparison, and results of Normalize can miss it by rounding.
			// IsNormalizedTolerent allows a margin.
			return (this.LengthSq() == 1f);
		}

		public bool IsNormalizedTolerent(float tolerance)
		{
			return (System.Math.Abs(this.Length() - 1f) <= tolerance);
		}

		public float Distance(BrumeVector point)
		{
			return (this - point).Length();
		}
		
		public static float Distance(BrumeVector vector, BrumeVector point)
		{
			return (vector - point).Length();
		}

		public float DistanceSq(BrumeVector point)
		{
			return ((X - point.X) * (X - point.X) + (Y - point.Y) * (Y - point.Y) + (Z - point.Z) * (Z - point.Z));
		}
		
		public static float DistanceSq(BrumeVector vector, BrumeVector point)
		{
			return ((vector.X - point.X) * (vector.X - point.X) + (vector.Y - point.Y) * (vector.Y - point.Y) + (vector.Z - point.Z) *
				(vector.Z - point.Z));
		}

		public static float Dot(BrumeVector left, BrumeVector right)
		{
			return (left.X * right.X + left.Y * right.Y + left.Z * right.Z);
		}

		public static BrumeVector Cross(BrumeVector left, BrumeVector right)
		{
			return new BrumeVector(left.Y * right.Z - left.Z * right.Y, left.Z * right.X - left.X * right.Z, left.X * right.Y - left.Y * right.X);
		}

		public static float Triple(BrumeVector vector1, BrumeVector vector2, BrumeVector vector3)
		{
			// Signed volume of the box spanned by the three vectors; it is zero when they lie in
			// one plane.
			return Dot(vector1, Cross(vector2, vector3));
		}
		
		/// <summary>
		/// Treats the vector as a row (x, y, z, 1), so translation comes from row 4. The result is
		/// divided by w only when w is neither 0 nor 1, and w = 0 leaves it undivided.
		/// </summary>
		public BrumeVector Transform(BrumeMatrix matrix)
		{
			float x = (this.X * matrix.M11) + (this.Y * matrix.M21) + (this.Z * matrix.M31) + matrix.M41;
			float y = (this.X * matrix.M12) + (this.Y * matrix.M22) + (this.Z * matrix.M32) + matrix.M42;
			float z = (this.X * matrix.M13) + (this.Y * matrix.M23) + (this.Z * matrix.M33) + matrix.M43;
			
			float w = (this.X * matrix.M14) + (this.Y * matrix.M24) + (this.Z * matrix.M34) + matrix.M44;
			
			if ((w != 0f) && (w != 1f))
			{
				x /= w;
				y /= w;
				z /= w;
			}
			
			return new BrumeVector(x, y, z);
		}
		
		public static BrumeVector Transform(BrumeVector vector, BrumeMatrix matrix)
		{
			float x = (vector.X * matrix.M11) + (vector.Y * matrix.M21) + (vector.Z * matrix.M31) + matrix.M41;
			float y = (vector.X * matrix.M12) + (vector.Y * matrix.M22) + (vector.Z * matrix.M32) + matrix.M42;
			float z = (vector.X * matrix.M13) + (vector.Y * matrix.M23) + (vector.Z * matrix.M33) + matrix.M43;
			float w = (vector.X * matrix.M14) + (vector.Y * matrix.M24) + (vector.Z * matrix.M34) + matrix.M44;

			if ((w != 0f) && (w != 1f))
			{
				x /= w;
				y /= w;
				z /= w;
			}
			
			return new BrumeVector(x, y, z);
		}
		
		/// <summary>
		/// Uses only the upper 3x3, so translation is ignored, then rescales the result to unit
		/// length.
		/// </summary>
		public static BrumeVector TransformNormal(BrumeVector vector, BrumeMatrix matrix)
		{
			BrumeVector TransformedNormal = new BrumeVector();
			TransformedNormal.X = (vector.X * matrix.M11) + (vector.Y * matrix.M21) + (vector.Z * matrix.M31);
			TransformedNormal.Y = (vector.X * matrix.M12) + (vector.Y * matrix.M22) + (vector.Z * matrix.M32);
			TransformedNormal.Z = (vector.X * matrix.M13) + (vector.Y * matrix.M23) + (vector.Z * matrix.M33);
			TransformedNormal.Normalize();
			return TransformedNormal;
		}
		
		/// <summary>
		/// t = 0 gives left and t = 1 gives right. t is not clamped, so values outside 0..1
		/// extrapolate.
		/// </summary>
		public static BrumeVector Lerp(BrumeVector left, BrumeVector right, float interpolater)
		{
			return left + interpolater * (right - left);
		}
	}//class BrumeVector
   
   
	public class BrumeLog
	{
	    private static int KERNEL = 64;
	    private static int DEBUG = 32;
	    private static int INFO  =16;
	    private static int WARN = 8;
	    private static int ERROR = 4;
	    private static int FATAL = 2;
	    private static int NOLOG = 0;
	    
	    /// <summary>
	    /// Static fields initialise in textual order. The level constants must stay above level,
	    /// and level must stay above the is* flags, or the flags are computed from zero.
	    /// </summary>
	    private static int level = INFO;
	    
	    /// <summary>
	    /// These flags are computed once, at type load, from INFO. Kernel and debug output stay off
	    /// unless a flag is set directly.
	    /// </summary>
	    public static bool isKernel = level >= KERNEL;	
	    public static bool isDebug = level >= DEBUG;	
	    public static bool isInfo = level >= INFO;
	    public static bool isWarn = level >= WARN;
	    public static bool isError = level >= ERROR;
	    public static bool isFatal = level >= FATAL;
	    public static bool isNolog = level >= NOLOG;
	    
	    
	    private static string file = "Brume.log";

	    
       /// <summary>
       /// Synchronized locks on the type, so concurrent calls write whole lines one at a time. The
       /// file is reopened in append mode on every call and shared for reading and writing, so it
       /// can be read while the program runs.
       /// </summary>
       [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
       public static void log(string str)
       {
            System.IO.StreamWriter sw = new System.IO.StreamWriter( new System.IO.FileStream (file, System.IO.FileMode.Append, System.IO.FileAccess.Write, System.IO.FileShare.ReadWrite));
            // No separator is written after the timestamp; the level prefixes start with a space
            // to provide one.
            sw.Write(DateTime.Now.ToString());
            sw.WriteLine(str);      
            sw.Flush();
	        sw.Close();
	    }
	    
	    public static bool allowed(System.Object caller) {	       
	        // The list is rebuilt empty on every call, so every caller passes. A non-empty list
	        // would admit only callers whose short type name it holds. A null caller always
	        // passes.
	        ArrayList allowed = new ArrayList();	        
	        // empty means all
	        
	        if (caller != null) {
	            if (allowed.Contains(caller.GetType().Name)) {
	                return true;
	            }
	            if (allowed.Count == 0) {
	                return true;
	            }
	        }
	        else {
	           return true; 
	        }
	        
	        return false;
	    }
	    
	    //caller can be any type, use System.object
	    public static void error(System.Object caller, String str)
	    {
	        if (isError)
	        {
	            if (allowed(caller)) {
	                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    sb.Append(" ERROR  - ");
                    if (caller != null) {
                        // A string caller is written as-is, letting callers name themselves
                        // without an instance.
                        if (caller is string) {
                            sb.Append(caller);
                        }
                        else {
		                    sb.Append(caller.GetType().Name);
		                }
                        sb.Append(": ");
                    }
                    sb.Append(str);
                    log(sb.ToString());
	            }
	        }
		}
		
		public static void info(System.Object caller, String str)
	    {
	        if (isInfo)
	        {
	            if (allowed(caller)) {
	                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    sb.Append(" INFO   - ");
                    if (caller != null) {
                        if (caller is string) {
                            sb.Append(caller);
                        }
                        else {
		                    sb.Append(caller.GetType().Name);
		                }
                        sb.Append(": ");
                    }
                    sb.Append(str);
                    log(sb.ToString());
	            }
	        }
		}
	    
	    
	    public static void debug(System.Object caller, String str)
	    {
	        if (isDebug)
	        {
	            if (allowed(caller)) {
	                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    sb.Append(" DEBUG  - ");
                    if (caller != null) {
                        if (caller is string) {
                            sb.Append(caller);
                        }
                        else {
		                    sb.Append(caller.GetType().Name);
		                }
                        sb.Append(": ");
                    }
                    sb.Append(str);
                    log(sb.ToString());
	            }
	        }
		}
	    
	    public static void kernel(System.Object caller, String str)
	    {
	        if (isKernel)
	        {
	            if (allowed(caller)) {
	                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    sb.Append(" KERNEL - ");
                    if (caller != null) {
                        if (caller is string) {
                            sb.Append(caller);
                        }
                        else {
		                    sb.Append(caller.GetType().Name);
		                }
                        sb.Append(": ");
                    }
                    sb.Append(str);
                    log(sb.ToString());
	            }
	        }
		}
		
	}//class BrumeLog

	
}//namespace brume

   
//class to save and load a config file
   
namespace Brume
{
   /// <summary>
   /// Key-value pairs share one flat list, with keys at even positions and each value right after
   /// its key. The order of first insertion is kept on save.
   /// </summary>
   public class ConfigFile {
      //Storing Info
      ArrayList entries = new ArrayList(); //Keys - Values stored here (keys at even, values at odds)
      String filename;
   
      public String this[String key] {
         get {
            // Linear, case-sensitive search. The first match wins, and a missing key gives null.
            for (int i=0; i < entries.Count; i+=2) {
               if (entries[i].Equals(key)) {
                  return (String) entries[i+1];
               }
            }
         
            return null;
         }
         set {
            // Every matching pair is updated, and a new key is appended. The value is trimmed, so
            // a null value throws.
            bool isPresent = false;
            for (int i=0; i < entries.Count; i+=2) {
               if (entries[i].Equals(key)) {
                  entries[i+1] = value.Trim();
                  isPresent = true;
               }
            }
            if (!isPresent) {
               entries.Add(key.Trim());
               entries.Add(value.Trim());
            }
         } //set
      }//value
   
   
   //loads the specified file
      public void load(String file) {
         // Entries are appended without clearing, so loading twice leaves duplicates that the
         // getter shadows with the first. File.Open throws if the file is missing.
         filename = file;
         FileStream f = File.Open(filename, FileMode.Open);
         StreamReader sr = new StreamReader(f);
         String s = null;
         while ((s = sr.ReadLine()) != null) {
            if (s.IndexOf('=') != -1) {
               // Splits at the first '=', so values may contain '='. Lines without '=' are dropped
               // and will not be written back.
               String left =s.Substring(0,s.IndexOf('='));
               String right = s.Substring(s.IndexOf('=')+1);
               entries.Add(left.Trim());
               entries.Add(right.Trim());
            }
         } //while
      
         sr.Close();
      }//load
    
    //save to the same file
      public void save() {
         // Uses the name from the last load. Before any load it is null, and File.Open throws.
         save(filename);
      }//save
    
   //saves to a specified file
      public void save(String file) {
         // FileMode.Create replaces the whole file.
         FileStream fs = File.Open(file,FileMode.Create);
         StreamWriter sw = new StreamWriter(fs);
         for (int i=0; i < entries.Count; i+=2) {
            string left = (string)entries[i];
            string right =(string) entries[i+1];
            sw.WriteLine(left+"="+right);
         }
         sw.Close();
      }//save
   }//class
}//namespace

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

		public BrumePhysics(Brume brume)
		{
			this.brume = brume;
			// The world must exist before the gravity, ERP and CFM setters below, which all
			// forward to it.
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
			// A negative CFM is stored as its absolute value.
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
		
		
		/// <summary>
		/// Iterations is used only on this path, when DoStepFast is set.
		/// </summary>
		public void StepFast(float step, int iterations)
		{
				physicsWorld.StepFast1(step, iterations);
		}

		public void Destroy()
		{
			physicsWorld.CloseOde();
			// After this, every member that forwards to the world throws NullReferenceException.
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
			BrumeMatrix M = BrumeMatrix.Identity;
			M.M11 = mat.m11;M.M12 = mat.m12;M.M13 = mat.m13;
			M.M21 = mat.m21;M.M22 = mat.m22;M.M23 = mat.m23;
			M.M31 = mat.m31;M.M32 = mat.m32;M.M33 = mat.m33;
			return M;
		}
		
		/// <summary>
		/// Splits one frame into fixed sub-steps; lastFrameTime is in milliseconds. With
		/// PhysicsPrecision 0.01, a 35 ms frame gives three steps of 0.01 s, and the leftover 0.005
		/// s is not simulated.
		/// </summary>
		public void Move(float lastFrameTime)
		{
			
			float time = lastFrameTime / 1000;
			float precision;
			// The cast truncates toward zero, so the step count is the floor of time over
			// precision.
			int nbrSteps = (int)(time / this.PhysicsPrecision);
			precision = this.PhysicsPrecision;			
			
			// A frame shorter than one precision step still gets exactly one step. A 4 ms frame
			// runs one 0.004 s step, while anything at or below SmallestPrecision (1 ms) runs a
			// full 0.01 s step instead.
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
				// CollisionWorld.Move runs before every sub-step and ResetCollisions after it, so
				// this pairing is per sub-step, not per frame; keep both inside the loop.
				this.brume.CollisionWorld.Move();
				if (this.DoStepFast)
				    StepFast(precision, this.iterations);
				else
				    Step(precision);
				
				this.brume.CollisionWorld.ResetCollisions();
				nbrSteps--;
			}
			

		
		
		}
			
		
		/// <summary>
		/// Copies the physics body's pose back into the object's Right, Up, Dir and Pos.
		/// </summary>
		public void MoveObject(BrumeObject obj)
		{
		
			// Rows 1 to 3 hold the rotation and row 4 the translation, the row-vector layout
			// Transform also uses. M44 is forced to 1 so the matrix is affine before combining.
			BrumeMatrix mat = obj.PhysicsBody.Rotation;
		
			mat.M41 = obj.PhysicsBody.Position.X;
			mat.M42 = obj.PhysicsBody.Position.Y;
			mat.M43 = obj.PhysicsBody.Position.Z;
			mat.M44 = 1;

			BrumeMatrix invGeom = obj.GetToWorldMatrix();
			invGeom.Invert();

			// Right-multiplying by the inverse of GetToWorldMatrix cancels that transform, so the
			// axes and position read back below exclude it. Invert changes invGeom itself.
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

namespace Brume
{
	public class BrumeSphereMeshTextured: BrumeSimpleMesh
	{
		public BrumeVertex_PosNormTex1[] vertices;
		public short[] indexes;
		private float radius;
		private int rings;
		private int segments;
		
		public float Radius
		{
			get { return radius; }
			set { radius = value; }
		}

		public int Rings
		{
			get { return rings; }
			set { rings = value; }
		}

		public int Segments
		{
			get { return segments; }
			set { segments = value; }
		}


		/// <summary>
		/// Builds a single triangle strip of rings bands around the Y axis. Ring 0 is the top pole
		/// (Y = radius) and the last ring is the bottom (Y = -radius).
		/// </summary>
		public BrumeSphereMeshTextured(Brume brume, string name, float radius,
		 int rings, int segments):base(brume, name)
		{
			this.radius = radius;
			this.rings = rings;
			this.segments = segments;
			
			// One extra ring and one extra segment duplicate the poles and the seam, so the seam
			// column can carry its own texture coordinate. With 20 rings and 20 segments this
			// gives 441 vertices, 840 indices and 838 triangles.
			NbrVertices = (rings + 1) * (segments + 1);
			NbrIndices = 2 * rings * (segments + 1);

			VertexDeclaration = brume.GraphicApi.CreateVertexDeclaration();
			VertexDeclaration.AddElement (0, BrumeVertexElementType.Position);
			VertexDeclaration.AddElement (0, BrumeVertexElementType.Normal);
			VertexDeclaration.AddElement (0, BrumeVertexElementType.TexCoords);

			PrimitiveType = BrumePrimitiveType.TriangleStrip;
			// A triangle strip of n indices draws n - 2 triangles.
			PrimitiveCount = NbrIndices - 2;

			this.brume.Meshes.Add (name, this);

		
			vertices = new BrumeVertex_PosNormTex1 [NbrVertices];
			// Indices are short, so (rings + 1) * (segments + 1) must not exceed 32767.
			indexes = new short [NbrIndices];

			
			// Vertices
			float deltaRingAngle = (float)System.Math.PI / rings;
			float deltaSegAngle = 2.0f * (float)System.Math.PI / segments;
			int offset = 0;
			int offsetIndex = 0;
			short index = 0;
		
			// Generate the group of rings for the sphere
			float ringSin, ringCos, segSin, segCos;
			float tempX, tempY, tempZ;
			
			for( int ring = 0; ring < rings + 1; ring++ )
			{
				ringSin = (float)System.Math.Sin(ring * deltaRingAngle);
				ringCos = (float)System.Math.Cos(ring * deltaRingAngle);
				
				// Generate the group of segments for the current ring			
				for( int seg = 0; seg < segments + 1; seg++ ) 
				{
					segSin = ringSin * (float)System.Math.Sin (seg * deltaSegAngle);
					segCos = ringSin * (float)System.Math.Cos (seg * deltaSegAngle); 
					
					tempX = segSin * radius;
					tempY = ringCos * radius; 
					tempZ = segCos * radius;
					
					vertices[offset].Position = new BrumeVector(tempX, tempY, tempZ);
					vertices[offset].Normal = BrumeVector.Normalize(vertices[offset].Position);					
					// Tu runs from 0 to -1 around the ring, and Tv runs from 0 at the top to 1 at
					// the bottom.
					vertices[offset].Tu= -(float)seg/(float)segments;
					vertices[offset].Tv = (float)ring/(float)rings;
					offset ++;
					
					
					// Generate Indices
					if (ring != rings)
					{
						// Each vertex above the last ring is paired with the vertex directly below
						// it on the next ring, which lies segments + 1 positions later.
						indexes[offsetIndex] = index;
						indexes [offsetIndex + 1] = (short)(index + (segments+1));
						index++;
						offsetIndex += 2;
					}
				}
			}

		}
		
		
		public override void Init()
		{
			
			Init(vertices, indexes);
		}
		
	}
}

namespace Brume
{
	public class BrumeQuadGridMeshTextured: BrumeSimpleMesh
	{
		private BrumeVertex_PosNormTex1[] vertices;
		
		
		private float textureHeight;

		public float TextureHeight
		{
			get { return textureHeight; }
			set { textureHeight = value; }
		}

		private float textureWidth;

		public float TextureWidth
		{
			get { return textureWidth; }
			set { textureWidth = value; }
		}
		private float fWidth;

		public float Width
		{
			get { return fWidth; }
			set { fWidth = value; }
		}
		
		private float fHeight;

		public float Height
		{
			get { return fHeight; }
			set { fHeight = value; }
		}
		
		private int nbrSprites;
		public int NbrSprites
		{
			get { return nbrSprites; }
			set { nbrSprites = value; }
		}
		
		private int currentSprite;

		public int CurrentSprite
		{
			get { return currentSprite; }
			set { currentSprite = value; }
		}
		
		
		
		public BrumeQuadGridMeshTextured (Brume brume, string name, float fWidth,
		 float fHeight, float textureWidth, float textureHeight, int nbrSprites):base(brume, name)
		{
			this.fWidth = fWidth;
			this.fHeight = fHeight;
			this.textureWidth = textureWidth;
			this.textureHeight = textureHeight;
			this.nbrSprites = nbrSprites;
				currentSprite = 0;
			NbrVertices = nbrSprites * 4;
			
			VertexDeclaration = brume.GraphicApi.CreateVertexDeclaration();
			VertexDeclaration.AddElement (0, BrumeVertexElementType.Position);
			VertexDeclaration.AddElement (0, BrumeVertexElementType.Normal);			
			VertexDeclaration.AddElement (0, BrumeVertexElementType.TexCoords, 0);	

			PrimitiveType = BrumePrimitiveType.TriangleStrip;
			PrimitiveCount = 2;
			
			brume.Meshes.Add (name, this);

		
			vertices = new BrumeVertex_PosNormTex1 [NbrVertices];
			
			float u1, v1, u2, v2;
	
			// Sprites per row of the sheet. This must be at least 1, since i % max throws
			// DivideByZeroException when fWidth exceeds textureWidth.
			int max = (int)(textureWidth / fWidth);	
			int offset = 0;
			
			for (int i = 0 ; i < nbrSprites ; i++)
			{				
				// Sprite i sits at column i % max and row i / max. For a 256 x 256 sheet of 64 x
				// 64 sprites, max is 4 and sprite 5 covers u 0.25 to 0.5 and v 0.25 to 0.5.
				u1 = ((i % max) * this.fWidth) / textureWidth;
				u2 = u1 + this.fWidth / textureWidth;
				v1 = ((i / max) * this.fHeight) / textureHeight;
				v2 = v1 + this.fHeight / textureHeight;
				
				float size;
		
				if (this.fWidth > this.fHeight)
					size = this.fWidth;
				else
					size = this.fHeight;
					
				// The longer side is scaled to 1 and the other keeps the ratio, so 64 x 32 gives a
				// 1 x 0.5 quad centred on the origin.
				float confFWidth = this.fWidth / size;
				float confFHeight = this.fHeight / size;
				
				
				// Vertices go bottom-left, top-left, bottom-right, top-right, the order that makes
				// the two triangles of a strip. v2 is the bottom edge of the sprite in the
				// texture.
				vertices[offset].Position = new BrumeVector(-confFWidth / 2, -confFHeight / 2, 0);
				vertices[offset].Normal = new BrumeVector(0, 0, -1);
				vertices[offset].Tu = u1;
				vertices[offset].Tv = v2;
							
				vertices[offset+1].Position = new BrumeVector(-confFWidth / 2, confFHeight / 2, 0); 
				vertices[offset+1].Normal = new BrumeVector(0, 0, -1);
				vertices[offset+1].Tu = u1;
				vertices[offset+1].Tv = v1;
				
				vertices[offset+2].Position = new BrumeVector(confFWidth / 2, -confFHeight / 2, 0);	
				vertices[offset+2].Normal = new BrumeVector(0, 0, -1);
				vertices[offset+2].Tu = u2;
				vertices[offset+2].Tv = v2;
				
				vertices[offset+3].Position = new BrumeVector(confFWidth / 2, confFHeight / 2, 0); 
				vertices[offset+3].Normal = new BrumeVector(0, 0, -1);
				vertices[offset+3].Tu = u2;
				vertices[offset+3].Tv = v1;
				
				
				offset += 4;
			}

		}
		
		public override void Render()
		{			
			// Each sprite owns four consecutive vertices and PrimitiveCount is 2, so only the
			// current sprite is drawn. CurrentSprite must be below NbrSprites.
			StartVertex = this.currentSprite * 4 ;
			base.Render();
		}
		
		
		public override void Init()
		{
			// There is no index buffer; the strip is drawn straight from the vertices.
			Init(vertices, null);
		}
		
	}//BrumeQuadGridMeshTextured
}

namespace Brume
{
	public class BrumeRenderStates
	{
		
		public BrumeTexture[] Texture;			// current texture for each stage
		public BrumeTextureStates[] TextureStates;	// All texture states for each stage

		public BrumeMaterial material; //Global material for the querry
		
		// Render On Texture
		public bool RenderOnTexture;
		
		//Light
		public bool UseOwnAmbientLight;
		public System.Drawing.Color AmbientLight;

		// Perspecetive
		public BrumeRenderParams Perspective;
		
		// Render Params
		public bool ZBuffered;
		public bool ZWriting;
		public bool Lighted;
		public BrumeRenderParams SpecularLighting;
		
		public BrumeRenderParams FillMode;
		public BrumeRenderParams Culling;
		public BrumeRenderParams Shading;
		
		public BrumeRenderParams AlphaBlending;
		
		public BrumeRenderParams AlphaTesting;
		public int AlphaTestingValue;
		
		public bool PointSprite;
		public float PointSpriteSize;
		
		public System.Drawing.Color TexturesFactor;
		
		public BrumeRenderParams MaterialAmbientColorSource;
		public BrumeRenderParams MaterialDiffuseColorSource;
		public BrumeRenderParams MaterialSpecularColorSource;
		public BrumeRenderParams MaterialEmissiveColorSource;
		
		public BrumeRenderParams StencilBuffer;

		public BrumeRenderStates()
		{
			
		}
		
		// Copy constructor
		public BrumeRenderStates (BrumeRenderStates states)
		{
			this.RenderOnTexture = states.RenderOnTexture;
			// Texture and TextureStates both take the source's Texture length, so the source
			// TextureStates must be at least that long.
			this.Texture = new BrumeTexture[states.Texture.Length];
			this.TextureStates = new BrumeTextureStates [states.Texture.Length];
			
			this.Perspective = states.Perspective;
			this.UseOwnAmbientLight = states.UseOwnAmbientLight;
			this.AmbientLight = states.AmbientLight;
			
			this.material = states.material;
			
			for(int i = 0 ; i < states.Texture.Length ; i ++)
			{
				// Textures and material are shared by reference. Only each stage's texture states
				// are cloned, and that clone is shallow.
				Texture [i] = states.Texture [i];
				TextureStates [i] = (BrumeTextureStates)states.TextureStates[i].MemberwiseClone ();
			}		

			this.ZBuffered = states.ZBuffered;
			this.ZWriting = states.ZWriting;
			this.Lighted = states.Lighted;
			this.SpecularLighting = states.SpecularLighting;
			
			this.FillMode = states.FillMode;
			this.Culling = states.Culling;
			this.Shading = states.Shading;
			
			this.AlphaBlending = states.AlphaBlending;
			this.AlphaTesting = states.AlphaTesting;
			this.AlphaTestingValue = states.AlphaTestingValue;
			
			this.PointSprite = states.PointSprite;
			this.PointSpriteSize = states.PointSpriteSize;
			
			this.TexturesFactor = states.TexturesFactor;
			
			this.MaterialAmbientColorSource = states.MaterialAmbientColorSource;
			this.MaterialDiffuseColorSource = states.MaterialDiffuseColorSource;
			this.MaterialEmissiveColorSource = states.MaterialEmissiveColorSource;                     
			this.MaterialSpecularColorSource = states.MaterialSpecularColorSource;                     
			
			this.StencilBuffer = states.StencilBuffer;
		}
		
		public void Init(BrumeInitStates initStates, int maxNbrOfTextures)
		{
			// Render on texture
			RenderOnTexture = true;
			
			// Both arrays get one slot per texture stage, and every texture is empty until set.
			Texture = new BrumeTexture[maxNbrOfTextures];
			TextureStates = new BrumeTextureStates[maxNbrOfTextures];

			Perspective = BrumeRenderParams.PERSPECTIVE_DEFAULT;
			
			//Light
			UseOwnAmbientLight = false;
			AmbientLight = System.Drawing.Color.White;
			
			material = null;
			
			for(int i = 0 ; i < Texture.Length ; i ++)
			{
				Texture [i] = null;
				// Each stage's states are given their stage index.
				TextureStates [i] = new BrumeTextureStates (i);
			}	
			
			// Render Params
			ZBuffered = true;
			ZWriting = true;
			Lighted = false;
			SpecularLighting = BrumeRenderParams.SPECULAR_NONE;
			
			FillMode = BrumeRenderParams.FILL_SOLID;
			Culling = BrumeRenderParams.CULLING_COUNTERCLOCK;
			Shading = BrumeRenderParams.SHADING_GOURAUD;
			
			AlphaBlending = BrumeRenderParams.ALPHABLENDING_NO;
			
			AlphaTesting = BrumeRenderParams.ALPHATESTING_NO;
			AlphaTestingValue = 0;
			
			PointSprite = false;
			PointSpriteSize = 0f;
			
			TexturesFactor = System.Drawing.Color.BlueViolet;
			
			MaterialAmbientColorSource = BrumeRenderParams.COLOR_SOURCE_COLOR1;
			MaterialDiffuseColorSource = BrumeRenderParams.COLOR_SOURCE_COLOR1;
			MaterialSpecularColorSource = BrumeRenderParams.COLOR_SOURCE_COLOR2;                     
			MaterialEmissiveColorSource = BrumeRenderParams.COLOR_SOURCE_MATERIAL;                     

			StencilBuffer = BrumeRenderParams.STENCIL_NO;                     
		}
		
	}//class BrumeRenderStates
}

namespace Brume
{
	public class BrumeBoundingAABB
	{
		private BrumeVector min;
		private BrumeVector max;
		private BrumeVector transformedMin;
		private BrumeVector transformedMax;

		
		public BrumeVector Min
		{
			get { return min; }
			set { min = value; }
		}

		public BrumeVector Max
		{
			get { return max; }
			set { max = value; }
		}

		public BrumeVector TransformedMin
		{
			get { return transformedMin; }
			set { transformedMin = value; }
		}

		public BrumeVector TransformedMax
		{
			get { return transformedMax; }
			set { transformedMax = value; }
		}
		
		public BrumeBoundingAABB()
		{
			min = new BrumeVector(0, 0, 0);			
			max = new BrumeVector(0, 0, 0);			
		}
		
		public BrumeBoundingAABB(BrumeVector min, BrumeVector max)
		{
			this.min = min;			
			this.max = max;
			transformedMin = new BrumeVector(0, 0, 0);
			transformedMax = new BrumeVector(0, 0, 0);
			
		}
	}
}

 namespace Brume
{
	public class BrumeVectorColored: BrumeLightedObject
	{
		public BrumeVectorColored(Brume brume, string name, BrumeVector v) : this(brume, name, v, Color.White)
		{			
		}
		
		private static int count = 0;
		
		public BrumeVectorColored (Brume brume, string name, BrumeVector v, Color color) : base (brume, name)
		{
			// The bounding sphere is centred on the midpoint of v with half its length as radius,
			// enclosing the segment from the origin to v. For example, v = (4, 0, 0) gives centre
			// (2, 0, 0) and radius 2.
			BrumeVector center = v;
			center.X = center.X / 2;
			center.Y = center.Y / 2;
			center.Z = center.Z / 2;
			float radius = center.Length();

			AddBoundingSphere (
			new BrumeBoundingSphere(center, radius));
			
			// The counter is shared by all instances, so each generated mesh name is distinct.
			Mesh = new BrumeVectorMeshColored (brume, "BrumeVectorMeshColored" + count++, v, color);
		}
	}
}

namespace Brume
{
	public class BrumeSphereTextured : BrumeLightedObject
	{
		public BrumeSphereTextured(Brume brume, string name): this(brume, name, 0.5f, 20, 20)
		{
		}
		
		private static int count = 0;
		
		public BrumeSphereTextured (Brume brume, string name, float radius, int slices, int stacks): base (brume, name)
		{
			

			AddBoundingSphere (
			new BrumeBoundingSphere(new BrumeVector(0, 0, 0), radius));
						
			// slices becomes Rings and stacks becomes Segments.
			Mesh = new BrumeSphereMeshTextured (brume, "BrumeSphereMeshTextured" + count++, radius, slices, stacks);
		}

	}//class BrumeSphereTextured
}

namespace Brume
{
	public class BrumeAngle
	{
		public BrumeAngle()
		{
		}
		/// <summary>
		/// This is a truncated value; the conversions below use System.Math.PI in double precision
		/// instead.
		/// </summary>
		public const float PI = 3.141592653589f;
		
		  public  static float ToRadian(float angleInDegrees)
                {
                        // 180 degrees gives PI radians.
                        return (float) ( angleInDegrees * System.Math.PI / 180.0f );
                }
        
                  public static float ToDegree(float angleInRadians)
                {
                        return (float) ( angleInRadians * 180.0f / System.Math.PI );
                }
	}
}
