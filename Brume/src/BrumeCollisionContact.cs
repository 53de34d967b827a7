using Microsoft.DirectX;

namespace Brume
{
	/// <summary>
	/// Descriptor for a single contact on the surface of a body, usually in
	/// the context of a collision event.  It also contains references to the
	/// two colliding shapes.
	/// </summary>
	public class BrumeCollisionContact
	{
        /// <summary>
        /// depth from the surface of object1 to where object2 is penetrating
        /// </summary>
        public float Depth;

        /// <summary>
        /// First shape involved in collision
        /// </summary>
        public BrumeCollisionShape Shape1;

		/// <summary>
		/// Second shape involved in collision
		/// </summary>
		public BrumeCollisionShape Shape2;

        /// <summary>
        /// collision normal
        /// </summary>
        public BrumeVector Normal;

		/// <summary>
		/// contact world position
		/// </summary>
		public BrumeVector Position;  
	}
}
