namespace Brume
{
    /// <summary>
    /// Represents a square textured object.
    /// </summary>
    public class BrumeSquareTextured : BrumeLightedObject
    {
        /// <summary>
        /// Counts the number of objects to create unique names.
        /// </summary>
        static int count;
        /// <summary>
        /// Class BrumeSquareTextured non subdivided constructor.
        /// </summary>
        /// <param name="brume">Reference to a Brume object instance</param>
        /// <param name="name">The object's name</param>
        public BrumeSquareTextured(Brume brume, string name)
            :
            this( brume, name, 0 )
        {}
        /// <summary>
        /// Class BrumeSquareTextured regular constructor.
        /// </summary>
        /// <param name="brume">Reference to a Brume object instance</param>
        /// <param name="name">The object's name</param>
        /// <param name="nbrSubdiv">The number of subdivisition (one square is splitted into (n-1)^2 squares</param>
        public BrumeSquareTextured(Brume brume, string name, int nbrSubdiv)
            :
            this( brume, name, nbrSubdiv, nbrSubdiv)
        {}
        /// <summary>
        /// Class BrumeSquareTextured regular constructor.
        /// </summary>
        /// <param name="brume">Reference to a Brume object instance</param>
        /// <param name="name">The object's name</param>
        /// <param name="xSubdiv">The number of subdivisition on x</param>
        /// <param name="ySubdiv">The number of subdivisition on y</param>
        public BrumeSquareTextured(Brume brume, string name, int xSubdiv, int ySubdiv)
            : base( brume, name )
        {
            // The bounding sphere covers a unit square centred at the origin: the corner (0.5,
            // 0.5) gives a radius of about 0.707.
            BrumeVector v1 = new BrumeVector( 0.5f, 0.5f, 0 );
            float radius = v1.Length();
            this.AddBoundingSphere( new BrumeBoundingSphere( new BrumeVector( 0, 0, 0 ), radius ) );
            //Mesh's name must be unique
            this.Mesh = new BrumeSquareMeshTextured( brume, "BrumeSquareMeshTextured" + count++, xSubdiv, ySubdiv );
        }
    }
}
