/*
 * Abstracts a shader effect: variables and technique are set by name, drawing bracketed by
 * Begin/End.
 */
using Microsoft.DirectX.Direct3D;

namespace Brume
{
    /// <summary>
    /// effect class used for complex effect rendering
    /// </summary>
    public interface BrumeShaderImplementation
    {
        void SetVariable(string name, object value);
        /// <summary>
        /// Takes an object plus a BrumeShaderParams attribute, such as WORLD or POSITION, to pick
        /// which value is set.
        /// </summary>
        void SetVariable(string name, object objectToUse, BrumeShaderParams objectAttribute);

        void SetTechnique(string name);

        int Begin(BrumeObject self);
        void End();

        void BeginPass(int i);
        void EndPass();
    }
}
