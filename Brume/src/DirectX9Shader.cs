using System;
using System.Collections.Generic;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;

namespace Brume
{
    /// <summary>
    /// Shader implementation over a Direct3D effect file (.fx). Variables bound to an object
    /// attribute are read again at each Begin, so they follow the object as it moves.
    /// </summary>
    public class DirectX9Shader : BrumeShaderImplementation
    {
        private Brume brume;
        private Effect effect;
        private Dictionary<string, BrumeShaderMappedParam> mappedParams = new Dictionary<string, BrumeShaderMappedParam>();

        public DirectX9Shader(Brume brume, string name, string path)
        {
            this.brume = brume;
            this.effect = Effect.FromFile(((DirectX9GraphicApi)brume.GraphicApi).device, path, null, ShaderFlags.None, null);
        }

        /// <summary>
        /// Sets a constant now: a BrumeMatrix, BrumeVector (w = 1), float, int, bool, Color
        /// (as r, g, b, a from 0 to 1) or BrumeTexture.
        /// </summary>
        public void SetVariable(string name, object value)
        {
            if (value is BrumeMatrix)
                effect.SetValue(name, ToDirectX((BrumeMatrix)value));
            else if (value is BrumeVector)
                effect.SetValue(name, ToDirectX((BrumeVector)value, 1f));
            else if (value is float)
                effect.SetValue(name, (float)value);
            else if (value is int)
                effect.SetValue(name, (int)value);
            else if (value is bool)
                effect.SetValue(name, (bool)value);
            else if (value is System.Drawing.Color)
            {
                System.Drawing.Color c = (System.Drawing.Color)value;
                effect.SetValue(name, new Vector4(c.R / 255f, c.G / 255f, c.B / 255f, c.A / 255f));
            }
            else if (value is BrumeTexture)
                effect.SetValue(name, ((DirectX9Texture)((BrumeTexture)value).GetInternal()).GetBaseTexture());
            else
                throw new BrumeException("DirectX9Shader.SetVariable : type of " + name + " not supported (" + value + ")");
        }

        /// <summary>
        /// Binds a constant to an attribute of an object, read at each Begin. With SELF the
        /// object is the one being rendered, with NULL the value is objectToUse itself.
        /// </summary>
        public void SetVariable(string name, object objectToUse, BrumeShaderParams objectAttribute)
        {
            mappedParams[name] = new BrumeShaderMappedParam(objectToUse, objectAttribute);
        }

        public void SetTechnique(string name)
        {
            effect.Technique = name;
        }

        /// <summary>
        /// Sets the bound constants for self and starts the effect; returns the number of passes.
        /// </summary>
        public int Begin(BrumeObject self)
        {
            foreach (KeyValuePair<string, BrumeShaderMappedParam> param in mappedParams)
            {
                object obj = (param.Value.Object == null || param.Value.ObjectAttribute == BrumeShaderParams.SELF) ? self : param.Value.Object;
                SetVariable(param.Key, GetAttribute(obj, param.Value.ObjectAttribute));
            }
            return effect.Begin(FX.None);
        }

        public void End()
        {
            effect.End();
        }

        public void BeginPass(int i)
        {
            effect.BeginPass(i);
        }

        public void EndPass()
        {
            effect.EndPass();
        }

        /// <summary>
        /// The value of an object's attribute: its matrices and vectors for a BrumeObject, the
        /// camera's view and projection for VIEW and PROJECTION.
        /// </summary>
        private object GetAttribute(object obj, BrumeShaderParams attribute)
        {
            BrumeObject bobj = obj as BrumeObject;
            BrumeCamera camera = brume.ActiveCamera;
            switch (attribute)
            {
                case BrumeShaderParams.WORLD: return bobj.WorldTransformation;
                case BrumeShaderParams.VIEW: return camera.ViewMatrix;
                case BrumeShaderParams.PROJECTION: return camera.ProjectionMatrix;
                case BrumeShaderParams.RIGHT: return bobj.Right;
                case BrumeShaderParams.UP: return bobj.Up;
                case BrumeShaderParams.DIR: return bobj.Dir;
                case BrumeShaderParams.POSITION: return new BrumeVector(bobj.WorldTransformation.M41, bobj.WorldTransformation.M42, bobj.WorldTransformation.M43);
                case BrumeShaderParams.WORLD_VIEW: return bobj.WorldTransformation * camera.ViewMatrix;
                case BrumeShaderParams.WORLD_VIEW_PROJECTION: return bobj.WorldTransformation * camera.ViewMatrix * camera.ProjectionMatrix;
                case BrumeShaderParams.WORLD_INVERT_TRANSPOSE:
                    BrumeMatrix m = bobj.WorldTransformation;
                    m.Invert();
                    return Transpose(m);
                default: return obj;
            }
        }

        private static BrumeMatrix Transpose(BrumeMatrix m)
        {
            BrumeMatrix t = m;
            t.M12 = m.M21; t.M13 = m.M31; t.M14 = m.M41;
            t.M21 = m.M12; t.M23 = m.M32; t.M24 = m.M42;
            t.M31 = m.M13; t.M32 = m.M23; t.M34 = m.M43;
            t.M41 = m.M14; t.M42 = m.M24; t.M43 = m.M34;
            return t;
        }

        private static Matrix ToDirectX(BrumeMatrix m)
        {
            Matrix d = new Matrix();
            d.M11 = m.M11; d.M12 = m.M12; d.M13 = m.M13; d.M14 = m.M14;
            d.M21 = m.M21; d.M22 = m.M22; d.M23 = m.M23; d.M24 = m.M24;
            d.M31 = m.M31; d.M32 = m.M32; d.M33 = m.M33; d.M34 = m.M34;
            d.M41 = m.M41; d.M42 = m.M42; d.M43 = m.M43; d.M44 = m.M44;
            return d;
        }

        private static Vector4 ToDirectX(BrumeVector v, float w)
        {
            return new Vector4(v.X, v.Y, v.Z, w);
        }
    }
}
