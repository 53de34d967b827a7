// Stand-in for Managed DirectX 9 (D3DX mesh): the animation sets read from a .x file's AnimationSet
// objects and the controller that holds them. Key times are in ticks (SourceTicksPerSecond).
using System.Collections.Generic;

namespace Microsoft.DirectX.Direct3D
{
	public struct KeyQuaternion
	{
		public float Time;
		public Quaternion Value;
	}

	public struct KeyVector3
	{
		public float Time;
		public Vector3 Value;
	}

	public abstract class AnimationSet
	{
		public string Name { get; internal set; }
		/// <summary>Length in seconds.</summary>
		public abstract double Period { get; }
	}

	/// <summary>One animation per animated frame: its name is the frame's, with rotation, scale and
	/// translation keys (empty arrays when the file has none).</summary>
	public class KeyframedAnimationSet : AnimationSet
	{
		internal List<string> names = new List<string>();
		internal List<KeyQuaternion[]> rotations = new List<KeyQuaternion[]>();
		internal List<KeyVector3[]> scales = new List<KeyVector3[]>();
		internal List<KeyVector3[]> translations = new List<KeyVector3[]>();

		public double SourceTicksPerSecond { get; internal set; }
		public int NumberAnimations { get { return names.Count; } }
		public string GetAnimationName(int index) { return names[index]; }
		public KeyQuaternion[] GetRotationKeys(int animation) { return rotations[animation]; }
		public KeyVector3[] GetScaleKeys(int animation) { return scales[animation]; }
		public KeyVector3[] GetTranslationKeys(int animation) { return translations[animation]; }

		/// <summary>The last key's time, in seconds.</summary>
		public override double Period
		{
			get
			{
				float last = 0;
				for (int i = 0; i < names.Count; i++)
				{
					foreach (KeyQuaternion k in rotations[i]) last = System.Math.Max(last, k.Time);
					foreach (KeyVector3 k in scales[i]) last = System.Math.Max(last, k.Time);
					foreach (KeyVector3 k in translations[i]) last = System.Math.Max(last, k.Time);
				}
				return last / SourceTicksPerSecond;
			}
		}
	}

	public class AnimationController
	{
		internal List<AnimationSet> sets = new List<AnimationSet>();

		public int NumberAnimationSets { get { return sets.Count; } }
		public AnimationSet GetAnimationSet(int index) { return sets[index]; }
	}
}
