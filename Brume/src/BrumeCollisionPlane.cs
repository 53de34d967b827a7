/*
 * Creates an ODE plane geometry from coefficients a, b, c and d in a collision space and links it
 * back to this wrapper through UserData.
 */
namespace Brume {
	/// <summary>
	/// The collision plane.
	/// </summary>
	public class BrumeCollisionPlane : BrumeCollisionShape {
		public BrumeCollisionPlane(Brume brume, float a, float b, float c, float d, BrumeObject obj) : this(brume.CollisionWorld.CollisionSpace, a,b,c,d,obj) {}
		
		public BrumeCollisionPlane(BrumeCollisionSpace space, float a, float b, float c, float d, BrumeObject obj) : base(space, obj) {
			CollisionShape = new Ode.PlaneGeom(space, a,b,c,d);
			CollisionShape.UserData = this;
		}
	}
}
