// Stand-in for Managed DirectX 9 (Direct3D/D3DX): effects (.fx). The file must exist; parameter
// values are kept by name, the technique runs one pass and draws nothing.
using System;
using System.Collections.Generic;
using System.IO;

namespace Microsoft.DirectX.Direct3D
{
	[Flags]
	public enum ShaderFlags { None = 0, Debug = 1, SkipValidation = 2, SkipOptimization = 4 }

	[Flags]
	public enum FX { None = 0, DoNotSaveState = 1 }

	public class Include { }

	public class EffectPool { }

	/// <summary>Names a parameter or technique.</summary>
	public class EffectHandle
	{
		internal readonly string Name;
		EffectHandle(string name) { Name = name; }
		public static implicit operator EffectHandle(string name) { return name == null ? null : new EffectHandle(name); }
		public override string ToString() { return Name; }
	}

	public class Effect : Resource
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public EffectHandle Technique { get; set; }

		Effect() { }

		public static Effect FromFile(Device device, string sourceDataFile, Include includeFile, ShaderFlags flags, EffectPool pool)
		{
			if (!File.Exists(sourceDataFile)) throw new FileNotFoundException("Effect file not found", sourceDataFile);
			return new Effect();
		}

		/// <summary>Keeps a parameter's value (matrix, vector, float, int, bool, texture, array...).</summary>
		public void SetValue(EffectHandle parameter, object value) { values[parameter.Name] = value; }

		/// <summary>A parameter's last value, null if never set.</summary>
		public object GetValue(EffectHandle parameter)
		{
			object v;
			values.TryGetValue(parameter.Name, out v);
			return v;
		}

		/// <summary>Starts the technique; returns its number of passes (1).</summary>
		public int Begin(FX flags) { return 1; }
		public void BeginPass(int pass) { }
		public void EndPass() { }
		public void End() { }
	}
}
