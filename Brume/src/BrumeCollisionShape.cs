using System;
using Ode;
namespace Brume
{
    /// <summary>
    /// A collsionshape. It should be derived to create collisionshape of a certain type.
    /// </summary>
    public class BrumeCollisionShape
    {
        public BrumeObject SourceObject;

        public BrumeCollisionSpace CollisionSpace;

        public bool GenerateContactInfo = false;

        private Geom collisionShape;
        private BrumePhysicsSurface sufacePhysics;

        public Geom CollisionShape
        {
            get
            {
                return collisionShape;
            }
            set
            {
                collisionShape = value;
            }
        }

        public BrumePhysicsSurface SufacePhysics
        {
            get
            {
                return sufacePhysics;
            }
            set
            {
                sufacePhysics = value;
            }
        }

        /// <summary>
        /// Base constructor is called by all collisionsshapes
        /// </summary>
        public BrumeCollisionShape(BrumeCollisionSpace space, BrumeObject sourceObject)
        {
            CollisionSpace = space;

            sufacePhysics = new BrumePhysicsSurface();

            SourceObject = sourceObject;
        }

        /// <summary>
        /// Allows the use of the collisionshape
        /// </summary>
        public void EnableCollisions()
        {
            // Throws if CollisionShape has not been set by a derived constructor yet.
            this.CollisionShape.Enabled = true;
        }

        /// <summary>
        /// Disallows the use of the collsionshape
        /// </summary>
        public void DisableCollisions()
        {
            this.CollisionShape.Enabled = false;
        }

        /// <summary>
        /// Move it, dude !
        /// </summary>
        public void MoveAsSource()
        {
            // With no source object the geom keeps its last pose.
            if (SourceObject != null)
            {
                // Only the upper 3x3 is copied, so any scale in the world transform reaches ODE as
                // part of the rotation.
                CollisionShape.Rotation = DirectX2OdeMatrix(SourceObject.WorldTransformation);
                // M41..M43 hold the translation in the row-vector layout used by Direct3D.
                CollisionShape.Position = new Ode.Vector3(
                    SourceObject.WorldTransformation.M41,
                     SourceObject.WorldTransformation.M42,
                     SourceObject.WorldTransformation.M43);
            }

        }

        /// <summary>
        /// Convert a BrumeLib Matrix into a Ode Matrix
        /// </summary>
        public static Ode.Matrix3 DirectX2OdeMatrix(BrumeMatrix mat)
        {
            // Element-by-element copy with no transpose, so both sides must use the same row
            // layout.
            Matrix3 p = new Matrix3();
            p.m11 = mat.M11;
            p.m12 = mat.M12;
            p.m13 = mat.M13;
            p.m21 = mat.M21;
            p.m22 = mat.M22;
            p.m23 = mat.M23;
            p.m31 = mat.M31;
            p.m32 = mat.M32;
            p.m33 = mat.M33;
            return p;
        }
    }
}
