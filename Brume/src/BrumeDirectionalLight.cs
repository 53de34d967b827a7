/*
 * Creates a named light that is oriented by direction and up vectors and given a diffuse color.
 */
using System.Drawing;

using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace Brume
{
    /// <summary>
    /// A directional, lamperlike light
    /// </summary>
    public class BrumeDirectionalLight : BrumeLight
    {
        public BrumeDirectionalLight(Brume brume, string name, BrumeVector dir, BrumeVector up, Color diffuse) : base(brume, name)
        {
            Orient(dir, up);
            // diffuse is an inherited field; no other light color is set here.
            this.diffuse = diffuse;
        }
    }
}
