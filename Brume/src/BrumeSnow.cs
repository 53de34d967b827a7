/*
 * Simulates snow in a box sized from the object. Init must run after the size is set, because it
 * derives the box and scatters the particles. Move then drifts each flake down and respawns it
 * once it passes below the box bottom. Render draws the shared mesh once per particle, facing the
 * camera.
 */
namespace Brume {
	using System.Drawing;
	using Microsoft.DirectX;

	public class BrumeSnow : BrumeParticleSystem {
		private float snowTop;
		private float snowWidth;
		private float snowDepth;
		private float snowHeight;
		private float snowFade;
		public float ParticleSize;
		public float Speed;

		public BrumeSnow(Brume brume, string name, int nbrParticles, float particleSize, float speed) : base(brume, name) {
			// The array is sized here, so Init and Move never see it as null.
			Particles = new BrumeParticle[nbrParticles];
			ParticleSize = particleSize;

			RenderStates.AlphaBlending = BrumeRenderParams.ALPHABLENDING_TEXTUREALPHA;
			Speed = speed;
		}

		public override void Init() {
			if(HasGlobalSize) {
				// The box is centered on the origin: snowTop is half the height, and snowFade, its
				// negation, is the bottom plane used for respawning.
				snowTop = Size / 2;
				snowFade = -snowTop;
				snowWidth = Size;
				snowDepth = Size;
				snowHeight = Size;
			} else {
				snowTop = YSize / 2;
				snowFade = -snowTop;
				snowWidth = XSize;
				snowDepth = ZSize;
				snowHeight = YSize;
			}

			for(int i = 0; i < Particles.Length; i++) {
				InitParticle(ref Particles[i]);
			}
		}

		private void InitParticle(ref BrumeParticle particle) {
			// A random factor is scaled by the width and shifted by half the width. For width 10
			// and a factor of 0.3, x = 3 − 5 = −2.
			float x = BrumeRandom.GetFloat() * snowWidth - snowWidth / 2;
			float y = BrumeRandom.GetFloat() * snowHeight - snowHeight / 2;
			float z = BrumeRandom.GetFloat() * snowDepth - snowDepth / 2;

			particle.Enabled = true;
			particle.Position = new BrumeVector(x, y, z);
			// The y velocity is the negation of 0.0049 + 0.0049·r, so it points down for any
			// nonnegative r. x and z get a small drift of 0.001·r − 0.0005.
			particle.Velocity = new BrumeVector(BrumeRandom.GetFloat() * 0.001f - 0.0005f, -(BrumeRandom.GetFloat() * 0.0049f + 0.0049f), BrumeRandom.GetFloat() * 0.001f - 0.0005f);
			particle.Age = 0.0f;
			particle.Size = 1.0f;
			// Setting OldPosition to the new position means a respawned flake carries no stale
			// previous position.
			particle.OldPosition = particle.Position;
		}

		public override void Move(float fElapsedTime) {
			for(int i = 0; i < Particles.Length; i++) {
				Particles[i].OldPosition = Particles[i].Position;
				// The step is velocity·elapsed divided by (1/Speed + 0.00001). With Speed 2 and
				// elapsed 1, the divisor is 0.50001, so the flake moves about twice its velocity.
				// With Speed 0, 1/Speed is infinite and the flake does not move.
				Particles[i].Position = Particles[i].Position + Particles[i].Velocity * fElapsedTime / (1.0f / Speed + 0.00001f);

				if(Particles[i].Position.Y < snowFade) {
					// A respawned flake appears at a random height anywhere in the box, not only
					// at the top.
					InitParticle(ref Particles[i]);
				}
			}
		}

		public override void Render() {
			BrumeMatrix parWorld = WorldTransformation;
			// Multiplying each diagonal entry by its reciprocal turns a nonzero entry into 1, so
			// the object's scaling does not enlarge the flakes while its translation row is kept.
			parWorld.M11 = parWorld.M11 * (1 / parWorld.M11);
			parWorld.M22 = parWorld.M22 * (1 / parWorld.M22);
			parWorld.M33 = parWorld.M33 * (1 / parWorld.M33);

			BrumeMatrix billboarding = brume.ActiveCamera.BillboardMatrix;
			if(brume.EngineRenderStates.RenderOnTexture) {
				// When rendering to a texture, the camera's local matrix replaces its billboard
				// matrix.
				billboarding = brume.ActiveCamera.GetLocalMatrix();
			}

			// The translation is cleared so that only orientation remains before scaling.
			billboarding.M41 = 0.0f;
			billboarding.M42 = 0.0f;
			billboarding.M43 = 0.0f;
			billboarding.M44 = 1.0f;

			// Scaling comes first, so each flake is sized in its own plane and then turned toward
			// the camera.
			billboarding = BrumeMatrix.Scaling(ParticleSize, ParticleSize, ParticleSize) * billboarding;

			for(int i = 0; i < Particles.Length; i++) {
				// Each flake's position is written into the translation row, then combined with
				// parWorld, so positions are treated as relative to the object.
				billboarding.M41 = Particles[i].Position.X;
				billboarding.M42 = Particles[i].Position.Y;
				billboarding.M43 = Particles[i].Position.Z;

				brume.GraphicApi.SetWorld(billboarding * parWorld);
				Mesh.Render();
			}
		}

		public override void Destroy() {
		}
	}
}
