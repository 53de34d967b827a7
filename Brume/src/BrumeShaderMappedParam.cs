using System;

namespace Brume {
	/// <summary>
	/// Internal class used to memorize the link of shader constant and object variable.
	/// </summary>
	internal class BrumeShaderMappedParam {
		/// <summary>
		/// Object whose value is read into the shader constant, paired with the attribute that
		/// selects which value.
		/// </summary>
		public object Object;
		public BrumeShaderParams ObjectAttribute;

		public BrumeShaderMappedParam(object obj, BrumeShaderParams objAttribute) {
			Object = obj;
			ObjectAttribute = objAttribute;
		}

	}
}
