/*
 * An abstract base that exposes a public particle array, which subclasses allocate and then
 * initialize, move and render.
 */
namespace Brume {
	public abstract class BrumeParticleSystem : BrumeObject {
		public BrumeParticle[] Particles;

		public BrumeParticleSystem(Brume brume, string name) : base(brume, name) {
		}
	}
}
