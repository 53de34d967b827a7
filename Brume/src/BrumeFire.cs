/*
 * Sets a particle system to blend using texture alpha. Its update, render and teardown methods
 * only guard against a null particle array and loop, doing no work.
 */
namespace Brume {
	public class BrumeFire : BrumeParticleSystem {
		public BrumeFire(Brume brume, string name) : base(brume, name) {
			RenderStates.AlphaBlending = BrumeRenderParams.ALPHABLENDING_TEXTUREALPHA;
		}

		public override void Init() {
			bool hasGlobalSize = HasGlobalSize;
			// The base class never allocates Particles, so the array stays null unless someone
			// assigns it.
			if(Particles == null) {
				return;
			}

			for(int i = 0; i < Particles.Length; i++) {
				// InitParticle has an empty body, so this loop leaves each particle unchanged.
				InitParticle(ref Particles[i]);
			}
		}

		private void InitParticle(ref BrumeParticle particle) {
		}

		public override void Move(float fElapsedTime) {
			if(Particles == null) {
				return;
			}

			for(int i = 0; i < Particles.Length; i++) {
			}
		}

		public override void Render() {
		}

		public override void Destroy() {
		}
	}
}
