using System.Windows.Forms;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace Brume
{
	/// <summary>
	/// Main wrapper for shaders.
	/// </summary>
	public class BrumeShader
	{
		private Brume brume;
		public string Name;
		public string Filename;
		private BrumeShaderImplementation shaderImpl;

		public BrumeShader(Brume brume,string name,string filename)
		{
			this.brume = brume;
			this.Name = name;
			this.Filename = filename;
			// The back end is chosen once here; later changes to brume.GraphicApi do not affect
			// this wrapper.
			this.shaderImpl = brume.GraphicApi.GetShader(name,filename);
		}
		
		// Set a shader variable by its name
		public void SetVariable(string name, object value){
			shaderImpl.SetVariable(name,value);
		}
		
		// Set a shader variable by its object and attribute
		public void SetVariable(string name, object objectToUse, BrumeShaderParams objectAttribute){
			shaderImpl.SetVariable(name,objectToUse,objectAttribute);
		}
		
		// Sets the technique to use
		public void SetTechnique(string name){
			shaderImpl.SetTechnique(name);
		}
		
		// Begins shader
		public int Begin(BrumeObject self){
			// Returns the back end's pass count, which the caller loops over with BeginPass and
			// EndPass between Begin and End.
			return shaderImpl.Begin(self);
		}
		
		// Ends shader
		public void End(){
			shaderImpl.End();
		}
		
		// Begins a render pass
		public void BeginPass(int i){
			// Pass index should be below the count returned by Begin.
			shaderImpl.BeginPass(i);
		}
		
		// Ends a render pass
		public void EndPass(){
			shaderImpl.EndPass();
		}
		
	}
}
