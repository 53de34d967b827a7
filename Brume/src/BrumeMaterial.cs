using System;
using System.Drawing;

namespace Brume
{
	/// <summary>
	/// Lighting material: how much of the ambient and diffuse light a surface reflects, the
	/// light it emits and its specular highlight. The alpha of Ambient and Diffuse is the
	/// surface's opacity (below 255 the subset is drawn with the alphas).
	/// </summary>
	public class BrumeMaterial
	{
		public string Name;
		public Color Ambient = Color.White;
		public Color Diffuse = Color.White;
		public Color Emissive = Color.Black;
		public Color Specular = Color.Black;
		public float Power;

		/// <summary> Material owned by its creator (a mesh subset), not registered. </summary>
		public BrumeMaterial()
		{
		}

		/// <summary> Material registered in brume.Materials under its name. </summary>
		public BrumeMaterial(Brume brume, string name)
		{
			this.Name = name;
			brume.Materials.Add(name, this);
		}

		/// <summary>
		/// Colour reflected from both the ambient and the diffuse light; the opacity is kept.
		/// </summary>
		public void SetGlobalReflection(int red, int green, int blue)
		{
			Ambient = Color.FromArgb(Ambient.A, red, green, blue);
			Diffuse = Color.FromArgb(Diffuse.A, red, green, blue);
		}

		/// <summary>
		/// Opacity from 0 (invisible) to 255 (opaque).
		/// </summary>
		public void SetGlobalTransparency(int alpha)
		{
			Ambient = Color.FromArgb(alpha, Ambient);
			Diffuse = Color.FromArgb(alpha, Diffuse);
		}

		public void SetEmittedLight(int red, int green, int blue)
		{
			Emissive = Color.FromArgb(red, green, blue);
		}

		/// <summary>
		/// Colour of the highlight and its sharpness (higher is a smaller, sharper spot).
		/// </summary>
		public void SetSpecularReflection(int red, int green, int blue, float power)
		{
			Specular = Color.FromArgb(red, green, blue);
			Power = power;
		}
	}
}
