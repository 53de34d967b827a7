using System.Collections.Generic;
using Ode;

namespace Brume
{
    public class BrumeCollisions
    {
        /// <summary>
        /// Held in a field so the same delegate instance is passed to every Collide call instead of
        /// a new one built from the method group each step.
        /// </summary>
        Ode.CollideHandler collideCallback;
        Brume brume;

        public BrumeCollisionSpace CollisionSpace
        {
            get { return collisionSpace; }
            set { collisionSpace = value; }
        } BrumeCollisionSpace collisionSpace;

        JointGroup contactGroup = new JointGroup();

        /// <summary>
        /// Objects queued here get their shapes recomputed once the current collision pass has
        /// finished.
        /// </summary>
        protected List<BrumeObject> rollbackShapes = new List<BrumeObject>(1);



        /// <summary>
        /// Creates a new instance of BrumeCollisions.
        /// </summary>
        /// <param name="brume">A reference to the Brume instance.</param>
        public BrumeCollisions(Brume brume)
        {
            this.brume = brume;
            collisionSpace = new BrumeCollisionSpace();
            collideCallback = CollideCallback;
        }


        /// <summary>
        /// Performs collision detection.
        /// </summary>
        public void Move()
        {
            // Rollback must follow Collide, so shapes moved for this pass are restored only after
            // every pair has been tested.
            CollisionSpace.Collide(collideCallback);
            RollbackShapes();
        }


        /// <summary>
        /// Clears the contact group of the current dynamics step of the simulation.
        /// </summary>
        public void ResetCollisions()
        {
            // Joints created by CollideCallback stay in this group until it is emptied, so this
            // must run before each new step or contacts accumulate.
            contactGroup.Empty();
        }


        /// <summary>
        /// Calculates the world space shapes of a BrumeObject.
        /// </summary>
        /// <param name="obj">The object whose collision shapes are moved.</param>
        public void MoveShapes(BrumeObject obj)
        {
            List<BrumeCollisionShape> collisionShapes = obj.GetCollisionShapes();
            if (collisionShapes != null && collisionShapes.Count > 0)
            {
                foreach (BrumeCollisionShape cs in collisionShapes)
                {
                    cs.MoveAsSource();
                }
            }
        }


        protected virtual void CollideCallback(Geom o1, Geom o2)
        {
            // if the bodies of these geoms are connected, return without checking
            if (o1.Body != null && o2.Body != null && o1.Body.IsConnectedTo(o2.Body))
            {
                return;
            }

            // if these geoms are attached to the same body, return
            if (o1.Body != null && o2.Body != null && o1.Body == o2.Body)
            {
                return;
            }

            // get collisions
            ContactGeom[] contacts = o1.Collide(o2, 4);

            // do things with collision data
            if (contacts.Length > 0)
            {
                // Stays null when neither shape asks for contact info, so OnCollision may receive
                // null.
                List<BrumeCollisionContact> contactArray = null;

                BrumeCollisionShape shape1 = (BrumeCollisionShape)o1.UserData;
                BrumeCollisionShape shape2 = (BrumeCollisionShape)o2.UserData;

                // trigger collide callbacks
                if (shape1.SourceObject != null)
                {
                    // Built at most once per pair; shape2 reuses this list if it was already built
                    // for shape1.
                    if (shape1.GenerateContactInfo) contactArray = GenerateContactArray(contacts);
                    shape1.SourceObject.OnCollision(shape2, contactArray);
                }
                if (shape2.SourceObject != null)
                {
                    if (contactArray == null && shape2.GenerateContactInfo) contactArray = GenerateContactArray(contacts);
                    shape2.SourceObject.OnCollision(shape1, contactArray);
                }

                // create collisions if this is real collision
                if (o1.Body == null && o2.Body == null)
                {
                    // nothing to do
                    return;
                }

                // get physics surfaces
                BrumePhysicsSurface bPhysics1 = shape1.SufacePhysics;
                BrumePhysicsSurface bPhysics2 = shape2.SufacePhysics;

                // convert contact geoms
                Contact[] odeContacts = Contact.FromContactGeomArray(contacts);

                // calculate and set contact surface parameters for all points
                for (int i = 0; i < odeContacts.Length; i++)
                {
                    // if no slip, then set friction in all directions
                    if (bPhysics1.Slip <= 0 || bPhysics2.Slip <= 0)
                        odeContacts[i].Surface.mode = SurfaceMode.Mu2 | SurfaceMode.Approx1;
                    else
                        odeContacts[i].Surface.mode = SurfaceMode.Mu2 | SurfaceMode.Slip1 | SurfaceMode.Slip2 | SurfaceMode.Approx1;

                    // setup collision surface; bounce = average(bounce1, bounce2)
                    float bounce = 0;
                    float bounce_vel = 0;
                    if (bPhysics1.Bouncy)
                    {
                        // add bounce params
                        odeContacts[i].Surface.mode = odeContacts[i].Surface.mode | SurfaceMode.Bounce;
                        bounce += bPhysics1.BounceValue;
                        bounce_vel += bPhysics1.MinimumBounceVelocity;
                        if (bPhysics2.Bouncy)
                        {
                            // add bounce params
                            bounce += bPhysics2.BounceValue;
                            bounce_vel += bPhysics2.MinimumBounceVelocity;
                            // calculate averages
                            bounce *= 0.5f;
                            bounce_vel *= 0.5f;
                        }
                    }
                    else if (bPhysics2.Bouncy)
                    {
                        // set bouncing mode
                        odeContacts[i].Surface.mode = odeContacts[i].Surface.mode | SurfaceMode.Bounce;
                        // add bounce params
                        bounce += bPhysics2.BounceValue;
                        bounce_vel += bPhysics2.MinimumBounceVelocity;
                    }
                    // if it's not a bouncy surface, add soft params
                    else if (brume.PhysicsWorld.SoftERP != 0 && brume.PhysicsWorld.SoftCFM != 0)
                    {
                        // set softness
                        odeContacts[i].Surface.mode = odeContacts[i].Surface.mode | SurfaceMode.SoftERP | SurfaceMode.SoftCFM;
                    }
                    // apply calculated values to the contact
                    odeContacts[i].Surface.mu = bPhysics1.Friction;
                    odeContacts[i].Surface.mu2 = bPhysics2.Friction;
                    // Soft and slip values are always written; they affect the contact only when
                    // the matching mode flags were set above.
                    odeContacts[i].Surface.soft_erp = brume.PhysicsWorld.SoftERP;
                    odeContacts[i].Surface.soft_cfm = brume.PhysicsWorld.SoftCFM;
                    odeContacts[i].Surface.slip1 = bPhysics1.Slip;
                    odeContacts[i].Surface.slip2 = bPhysics2.Slip;
                    odeContacts[i].Surface.bounce = bounce;
                    odeContacts[i].Surface.bounce_vel = bounce_vel;

                    // create the contact joint
                    ContactJoint contact = new ContactJoint(brume.PhysicsWorld.PhysicsWorld, contactGroup, odeContacts[i]);
                    // A null body on one side attaches the joint to the static environment.
                    contact.Attach(odeContacts[i].Geom.Geom1.Body, odeContacts[i].Geom.Geom2.Body);
                }
            }
        }


        #region Conversion functions

        public static Ode.Vector3 Brume2OdeVector(BrumeVector v)
        {
            return new Ode.Vector3(v.X, v.Y, v.Z);
        }


        public static BrumeVector Ode2BrumeVector(Ode.Vector3 v)
        {
            return new BrumeVector(v.X, v.Y, v.Z);
        }


        /// <summary>
        /// Generate a BrumeCollisionContact array from a contact array
        /// </summary>
        /// <param name="contacts">The contacts reported by collision detection.</param>
        /// <returns>The list of collision contacts.</returns>
        protected static List<BrumeCollisionContact> GenerateContactArray(ContactGeom[] contacts)
        {
            // create array of collision contacts
            List<BrumeCollisionContact> list = new List<BrumeCollisionContact>(contacts.Length);
            for (int i = 0; i < contacts.Length; ++i)
            {
                list.Add(new BrumeCollisionContact());
                list[i].Depth = contacts[i].Depth;
                list[i].Normal = Ode2BrumeVector(contacts[i].Normal);
                list[i].Position = Ode2BrumeVector(contacts[i].Position);
                list[i].Shape1 = (BrumeCollisionShape)contacts[i].Geom1.UserData;
                list[i].Shape2 = (BrumeCollisionShape)contacts[i].Geom2.UserData;
            }
            return list;
        }

        #endregion

        /// <summary>
        /// Adds a BrumeObject to shapes list to be rolled back after collision detection
        /// </summary>
        /// <param name="obj">The object whose shapes are rolled back.</param>
        public void AddShapesToRollback(BrumeObject obj)
        {
            rollbackShapes.Add(obj);
        }

        /// <summary>
        /// Rolls back all shapes list (that must be rolled back after collision detection)
        /// </summary>
        public void RollbackShapes()
        {
            // The list is cleared after replay, so each queued object is moved back only once per
            // pass.
            if (rollbackShapes.Count > 0)
            {
                foreach (BrumeObject obj in rollbackShapes)
                {
                    MoveShapes(obj);
                }
                rollbackShapes.Clear();
            }
        }
    }
}
