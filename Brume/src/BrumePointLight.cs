/*
 * Builds a point light by setting its position, diffuse color, range and first attenuation term.
 * The other light fields keep the defaults from BrumeLight.
 */
namespace Brume {
	using System.Drawing;
	using Microsoft.DirectX;
	
	public class BrumePointLight : BrumeLight {
        public BrumePointLight(Brume brume, string name, BrumeVector pos, Color diffuse, float range, float attenuation) : base(brume, name) {
            this.Pos = pos;
            this.diffuse = diffuse;
            this.range = range;
            // Only attenuation0 is set, so attenuation1 and attenuation2 stay zero.
            this.attenuation0 = attenuation;
        }
	}
}
