namespace Brume
{
    /// <summary>
    /// Represents a lighted object.
    /// </summary>
    public class BrumeLightedObject : BrumeObject
    {
        /// <summary>
        /// Class BrumeLightedObject constructor.
        /// </summary>
        /// <param name="brume">Reference to a Brume object instance</param>
        /// <param name="name">The object's name</param>
        public BrumeLightedObject(Brume brume, string name)
            : base(brume, name)
        {
            // Lighting is switched on for every object of this type and its subclasses.
            RenderStates.Lighted = true;
        }
    }
}
