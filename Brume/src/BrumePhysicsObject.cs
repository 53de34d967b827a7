/*
 * Wraps an ODE rigid body so callers use Brume vector, matrix and quaternion types, and keeps a
 * list of collision shapes in step with the body's Geoms and the shared collision space. The
 * constructor creates the body in the physics world and sets density to 1 but computes no mass;
 * subclasses do that in UpdateMass, which the Density setter reruns.
 */
using System;
using System.Collections.Generic;
using Ode;

namespace Brume
{
    public abstract class BrumePhysicsObject
    {
        /// <summary>
        /// Kept only to reach the collision space when a shape is removed.
        /// </summary>
        private Brume brume;

        protected Body odeBody;
        protected Mass odeBodyMass;
        protected float density;
        /// <summary>
        /// Null until the first shape is added; index 0 is the first shape added.
        /// </summary>
        protected List<BrumeCollisionShape> collisionShapes;

        /// <summary>
        /// Must rebuild odeBodyMass from density and shape size and apply it to odeBody; the
        /// Density setter calls it, and subclass constructors must too.
        /// </summary>
        protected abstract void UpdateMass();

        public Body OdeBody
        {
            get
            {
                return this.odeBody;
            }
        }

        public Mass OdeBodyMass
        {
            get
            {
                return this.odeBodyMass;
            }
        }

        public float Density
        {
            get
            {
                return this.density;
            }
            set
            {
                this.density = value;

                UpdateMass();
            }
        }

        public BrumeVector Position
        {
            get
            {
                return BrumePhysics.Ode2BrumeVector(this.odeBody.Position);
            }
            set
            {
                this.OdeBody.Position = BrumePhysics.Brume2OdeVector(value);
            }
        }

        public BrumeMatrix Rotation
        {
            get
            {
                return BrumePhysics.Ode2BrumeMatrix(this.OdeBody.Rotation);
            }
            set
            {
                this.OdeBody.Rotation = BrumePhysics.DirectX2OdeMatrix(value);
            }
        }

        public BrumeQuaternion Quaternion
        {
            get
            {
                return BrumePhysics.Ode2BrumeQuaternion(this.OdeBody.Quaternion);
            }
            set
            {
                this.OdeBody.Quaternion = BrumePhysics.Brume2OdeQuaternion(value);
            }
        }

        public BrumePhysicsObject(Brume brume, BrumePhysics physics)
        {
            this.brume = brume;
            this.density = 1.0f;

            this.odeBody = new Body(physics.PhysicsWorld);
            this.odeBodyMass = new Mass();

            // Lets code that only holds the ODE body find its way back to this wrapper.
            this.OdeBody.UserData = this ;
        }

        public void AddForce(BrumeVector force)
        {
            this.odeBody.AddForce(BrumePhysics.Brume2OdeVector(force));
        }

        public BrumeCollisionShape GetCollisionShape()
        {
            return this.GetCollisionShape(0);
        }

        public BrumeCollisionShape GetCollisionShape(int index)
        {
            // Gives null instead of throwing when there are no shapes or the index is past the
            // end, e.g. index 1 with one shape.
            if (collisionShapes != null && collisionShapes.Count > index)
            {
                return collisionShapes[index];
            }

            return null;
        }

        public List<BrumeCollisionShape> GetCollisionShapes()
        {
            // Returns the live list, null before any shape is added; editing it directly skips the
            // body's Geoms update.
            return this.collisionShapes;
        }

        public void AddCollisionShape(BrumeCollisionShape shape)
        {
            if (this.collisionShapes == null)
            {
                this.collisionShapes = new List<BrumeCollisionShape>(1);
            }
            this.collisionShapes.Add(shape);

            // add the collision shape to the ode body

            this.OdeBody.Geoms.Add(shape.CollisionShape);
        }

        public void AddCollisionShapes(List<BrumeCollisionShape> shapes)
        {
            if (this.collisionShapes == null)
            {
                // Sizes the list for the batch; AddCollisionShape then finds it non-null and keeps
                // it.
                this.collisionShapes = new List<BrumeCollisionShape>(shapes.Count);
            }
            foreach (BrumeCollisionShape shape in shapes)
            {
                this.AddCollisionShape(shape);
            }
        }

        public void RemoveCollisionShape(BrumeCollisionShape shape)
        {
            // Shapes this object does not hold are ignored.
            if (this.collisionShapes != null && this.collisionShapes.Contains(shape))
            {
                this.collisionShapes.Remove(shape);

                brume.CollisionWorld.CollisionSpace.RemoveCollisionShape(shape);

                this.OdeBody.Geoms.Remove(shape.CollisionShape);
            }
        }

        public void RemoveCollisionShapes()
        {
            if (this.collisionShapes != null)
            {
                // Always takes element 0 because each removal shrinks the list, which a foreach
                // could not survive.
                while (this.collisionShapes.Count > 0)
                {
                    this.RemoveCollisionShape(this.collisionShapes[0]);
                }
            }
        }
    }
}
