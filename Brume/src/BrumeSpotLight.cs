namespace Brume {
	using System.Drawing;

	/// <summary>
	/// A light placed at pos that shines along dir in a cone: full strength inside innerConeAngle,
	/// fading by falloff out to outerConeAngle (angles in radians).
	/// </summary>
	public class BrumeSpotLight : BrumeLight {
        public BrumeSpotLight(Brume brume, string name, BrumeVector pos, BrumeVector dir, BrumeVector up, Color diffuse, float range, float attenuation, float innerConeAngle, float outerConeAngle) : base(brume, name) {
            Orient(dir, up);
            this.Pos = pos;
            this.diffuse = diffuse;
            this.range = range;
            this.attenuation0 = attenuation;
            this.innerConeAngle = innerConeAngle;
            this.outerConeAngle = outerConeAngle;
        }
	}
}
