using System;
using System.Drawing;
using System.Collections.Generic;

using Microsoft.DirectX;

namespace Brume
{
    /// <summary>
    /// classes that wraps the graphic api termes to function terms used 
    /// in brume
    /// </summary>
    public interface BrumeGraphicApi
    {
        #region Initialization stuffs

        /// <summary>
        /// Returns true if the graphic api is initialized
        /// </summary>
        /// <returns></returns>
        bool IsInitialized();

        /// <summary>
        /// Free library
        /// </summary>
        void Dispose();

        /// <summary>
        /// clears backbuffer
        /// </summary>
        /// <param name="clearBackBuffer"></param>
        /// <param name="clearZBuffer"></param>
        /// <param name="clearStencilBuffer"></param>
        /// <param name="backBufferColor"></param>
        /// <param name="zBufferValue"></param>
        /// <param name="stencilValue"></param>
        void ClearBuffers(bool clearBackBuffer, bool clearZBuffer, bool clearStencilBuffer,
                              Color backBufferColor, float zBufferValue, int stencilValue);

        /// <summary>
        /// starts drawing something
        /// </summary>
        void BeginSceneDrawing();

        /// <summary>
        /// stops drawing something
        /// </summary>
        void EndSceneDrawing();

        /// <summary>
        /// presents backBuffer on the screen
        /// </summary>
        void PresentBackBuffer();

        /// <summary>
        /// Takes no arguments and returns nothing. Readiness is queried through IsInitialized.
        /// </summary>
        void AttemptGraphicCardRecovery();

        /// <summary>
        /// set on false during the reset of the graphic card
        /// </summary>
        /// <param name="value"></param>
        void SetInitialized(bool value);

        /// <summary>
        /// determines mode, depth, stencil, resolution, multisampling
        /// </summary>
        /// <param name="initStates"></param>
        void InitEngineMode(BrumeInitStates initStates);

        /// <summary>
        /// initialize brume in function of device capacities
        /// </summary>
        /// <param name="device">the device to be checked</param>
        void InitCaps(Brume3DCardCaps brumeCaps);

        /// <summary>
        /// returns wether graphic API is left handed or not
        /// </summary>
        /// <returns></returns>
        bool IsLeftHanded();

        #endregion

        /// <summary>
        /// set the world Matrix
        /// </summary>
        /// <param name="world">world matrix</param>
        void SetWorld(BrumeMatrix world);

        /// <summary>
        /// Sets the world matrix for a special index
        /// </summary>
        /// <param name="i">worldMatrix index</param>
        /// <param name="world">the matrix to set</param>
        void SetWorldMatrixByIndex(int i, BrumeMatrix world);

        /// <summary>
        /// Returns the world matrix
        /// </summary>
        /// <param name="world">the world matrix</param>
        BrumeMatrix GetWorld();

        /// <summary>
        /// Sets 3D perspectives
        /// </summary>
        void Set3DPerspective();

        /// <summary>
        /// Sets 2D perspective
        /// </summary>
        void SetHUDPerspective();

        /// <summary>
        /// sets an "infinite" perspective
        /// </summary>
        void SetInfinitePerspective();

        #region RenderOptions

        #region SetValue

        /// <summary>
        /// sets the iPerspectives value
        /// </summary>
        /// <param name="value"></param>
        void SetPerspective(BrumeRenderParams perspective);

        /// <summary>
        /// enables or disables depth buffer testing
        /// </summary>
        /// <param name="value">true to enable</param>
        void SetZbuffered(bool value);

        /// <summary>
        /// enables or disables depth buffer writing
        /// </summary>
        /// <param name="value">true to enable</param>
        void SetZwriting(bool value);

        /// <summary>
        /// enables or disables lighting
        /// </summary>
        /// <param name="value">true to enabke</param>
        void SetLighted(bool value);

        /// <summary>
        /// determines which vertices are culled when drawing
        /// </summary>
        /// <param name="value"></param>
        void SetCulling(BrumeRenderParams value);

        /// <summary>
        /// determines how graduation color are calculated over different polygons
        /// </summary>
        /// <param name="value"></param>
        void SetShading(BrumeRenderParams value);

        /// <summary>
        /// Defines depth after which pixels are selected or refused
        /// </summary>
        /// <param name="value"></param>
        void SetAlphaTesting(BrumeRenderParams value, int alpha);

        /// <summary>
        /// sets transparent overdrawing options
        /// </summary>
        /// <param name="value"></param>
        void SetAlphaBlending(BrumeRenderParams value);

        /// <summary>
        /// enables drawing of textures according to vertices position
        /// </summary>
        /// <param name="value"></param>
        /// <param name="size"></param>
        void SetPointSprite(bool value, float size);

        /// <summary>
        /// defines how polygons of 3D object are drawn
        /// </summary>
        /// <param name="value"></param>
        void SetFillMode(BrumeRenderParams value);

        /// <summary>
        /// sets the element from which the material ambient parameter is to be taken
        /// </summary>
        /// <param name="value"></param>
        void SetMaterialAmbientColorSource(BrumeRenderParams value);

        /// <summary>
        /// sets the element from which the material diffuse parameter is to be taken
        /// </summary>
        /// <param name="value"></param>
        void SetMaterialDiffuseColorSource(BrumeRenderParams value);

        /// <summary>
        /// sets the element from which the material specular parameter is to be taken
        /// </summary>
        /// <param name="value"></param>
        void SetMaterialSpecularColorSource(BrumeRenderParams value);

        /// <summary>
        /// sets the element from which the material emissive parameter is to be taken
        /// </summary>
        /// <param name="value"></param>
        void SetMaterialEmissiveColorSource(BrumeRenderParams value);
        
        /// <summary>
        /// sets standard stencil buffer methods 
        /// </summary>
        /// <param name="value"></param>
        void SetStencilBuffer(BrumeRenderParams value);        

        /// <summary>
        /// sets materials for the drawin operations
        /// </summary>
        /// <param name="mat"></param>
        void SetMaterial(BrumeMaterial mat);
        #endregion

        #region DrawOperations
        /// <summary>
        /// draws one subset of a mesh geometry
        /// </summary>
        /// <param name="m"></param>
        void DrawMeshSubset(BrumeMeshGeometry geo, int subset);

        /// <summary>
        /// General ambient lighting parameters
        /// </summary>
        /// <param name="light"></param>
        void SetAmbientLight(Color light);

        /// <summary>
        /// Set specular properties options
        /// </summary>
        void SetSpecularLighting(BrumeRenderParams specularLighting);

        /// <summary>
        /// Updates an existing light in environment
        /// </summary>
        /// <param name="brumeLight"></param>
        void UpdateLight(BrumeLight brumeLight);

        /// <summary>
        /// Updates light at specified index or creates a new light at specified index.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="brumeLight"></param>
        void SetLight(int index, BrumeLight brumeLight);

        /// <summary>
        /// Do rendering for next modelisation of a skinned mesh
        ///  animation around a rigid skeleton
        /// </summary>
        /// <param name="m"></param>
        void TransformToSkinnedMesh(BrumeMeshGeometry geo);

        /// <summary>
        /// Generates a brumeSkinnedMesh witch will be used for
        /// drawing operation
        /// </summary>
        /// <param name="m"></param>
        void GenerateSkinnedMesh(BrumeMeshGeometry geo, Microsoft.DirectX.Direct3D.SkinInformation skinInfo);

        #endregion

        #region Fog options

        /// <summary>
        /// gradual color effect on vertice basis
        /// </summary>
        /// <param name="color">fog color used</param>
        /// <param name="start">distance from which the fog's effect begins</param>
        /// <param name="end">distance from which the fog's effect stops</param>
        /// <param name="rangeFog">true for range fog, faster algorithm than pixel</param>
        void SetVertexLinearFog(Color color, float start, float end, bool rangeFog);

        /// <summary>
        /// Stop drawing fog
        /// </summary>
        void SetNoFog();

        /// <summary>
        /// gradual color effect on pixel basis witch linear interpolation
        /// </summary>
        /// <param name="color">fog color used</param>
        /// <param name="start">distance from which the fog's effect begins</param>
        /// <param name="end">distance from which the fog's effect stops</param>
        void SetPixelLinearFog(Color color, float start, float end);

        /// <summary>
        /// gradual color effect on pixel basis with exponential interpolation
        /// </summary>
        /// <param name="color">fog color used</param>
        /// <param name="density">exponential density used on datas</param>
        void SetPixelExponentalFog(Color color, float density);

        /// <summary>
        /// gradual color effect on pixel basis with exponential square interpolation
        /// </summary>
        /// <param name="color">fog color used</param>
        /// <param name="density">exponential density used on datas</param>
        void SetPixelSquaredExponentalFog(Color color, float density);

        #endregion

        /// <summary>
        /// Dispatch a message to all textures and "render to textures"
        /// one by one.
        /// </summary>
        void RenderToTexture(float fElapsedTime, BrumeTexture texture, BrumePlane plane);
 
        #region ClipPlans
        /// <summary>
        /// Set a clip plane to hide determined parts of the rendering
        /// </summary>
        /// <param name="Index">Index to access the plane</param>
        /// <param name="Plane">Plane equation</param>
        void SetClipPlane(int index, BrumePlane plane);

        /// <summary>
        /// Remove a clip plane
        /// </summary>
        /// <param name="Index">Index to remove the plane at</param>
        void DisableClipPlane(int index);

        /// <summary>
        /// Adds clip planes
        /// </summary>
        /// <param name="ClipPlanes"></param>
        void SetClipPlanes(List<BrumePlane> ClipPlanes);
        
        /// <summary>
        /// Removes all clip planes
        /// </summary>
        void DisableClipPlanes();
        #endregion

        /// <summary>
        /// returns a new vertex declaration
        /// </summary>
        BrumeVertexDeclaration CreateVertexDeclaration();

        /// <summary>
        /// sets the used vertex decl.
        /// </summary>
        void SetVertexDeclaration(BrumeVertexDeclaration decl);

        /// <summary>
        /// checks if a mesh is intersected by a ray and returns some info about it if it's the case
        /// </summary>
        /// <returns>True or false depending if an intersection has been found or not</returns>
        bool IntersectGeometry(BrumeMeshGeometry geo, BrumeVector rayPos, BrumeVector rayDir,
                               out BrumeIntersectionInfo closestHit, out BrumeIntersectionInfo[] allHits);

        /// <summary>
        /// checks if a mesh's face is intersected by a ray and returns some info about it if it's the case
        /// </summary>
        /// <returns>True or false depending if an intersection has been found or not</returns>
        bool IntersectGeometrySubset(BrumeMeshGeometry geo, int subsetId, BrumeVector rayPos, BrumeVector rayDir,
                                     out BrumeIntersectionInfo closestHit, out BrumeIntersectionInfo[] allHits);

        /// <summary>
        /// saves the current backBuffer to a .jpg file
        /// </summary>
        void SaveBackBufferToJPG(string filename);
        #endregion

        #region TextureOptions

        /// <summary>
        /// Sets the vertex blending rendering states  
        /// </summary>
        /// <param name="vertexBlend"></param>
        /// <param name="vertexBlendType"></param>
        void SetVertexBlend(int vertexBlend);

        /// <summary>
        /// enables alpha testing
        /// </summary>
        /// <param name="value"></param>
        void SetAlphaTest(bool value);

        /// <summary>
        /// enables or disables all clip planes rendering
        /// </summary>
        /// <param name="enable"></param>
        void EnableClipPlanes(bool enable);

        /// <summary>
        /// Set view matrix
        /// </summary>
        void SetView(BrumeMatrix matrix);

        /// <summary>
        /// Sets the texture of stage to be processed
        /// </summary>
        void SetTexture(int index, BrumeTexture texture);

        /// <summary>
        /// Sets the texture's parameter used as a source : alpha
        /// </summary>
        void SetTextureAlphaArg1(int index, BrumeTextureParams arg, bool invert);

        /// <summary>
        /// Sets the texture's parameter used as a source : alpha
        /// </summary>
        void SetTextureAlphaArg2(int index, BrumeTextureParams arg, bool invert);

        /// <summary>
        /// Sets the texture's operation : alpha
        /// </summary>
        void SetTextureAlphaOperation(int index, BrumeTextureParams op);

        /// <summary>
        /// Sets the texture's parameter used as a source : color
        /// </summary>
        void SetTextureColorArg1(int index, BrumeTextureParams arg, bool invert, bool copyAlpha);

        /// <summary>
        /// Sets the texture's parameter used as a source : color
        /// </summary>
        void SetTextureColorArg2(int index, BrumeTextureParams arg, bool invert, bool copyAlpha);

        /// <summary>
        /// Sets the texture's operation : color
        /// </summary>
        void SetTextureColorOperation(int index, BrumeTextureParams op);

        /// <summary>
        /// Sets a constant color that can be used later on a per texture level basis (BrumeTextureParams.source_constant)
        /// </summary>
        void SetTextureConstantColor(int index, Color col);

        /// <summary>
        /// Sets the destination target of the texture operation output data
        /// </summary>
        void SetTextureResultDestination(int index, BrumeTextureParams arg);

        /// <summary>
        /// Sets the bump environment luminance scale
        /// </summary>
        /// <param name="value"></param>
        void SetBumpEnvironmentLuminanceOffset(int index, float value);

        /// <summary>
        /// Sets the bump environment luminance scale
        /// </summary>
        /// <param name="value"></param>
        void SetBumpEnvironmentLuminanceScale(int index, float value);

        /// <summary>
        /// Define the stage's texture bump transformation matrix
        /// </summary>
        /// <param name="value"></param>
        void SetBumpEnvironmentMaterial00(int index, float value);

        /// <summary>
        /// Define the stage's texture bump transformation matrix
        /// </summary>
        /// <param name="value"></param>
        void SetBumpEnvironmentMaterial01(int index, float value);

        /// <summary>
        /// Define the stage's texture bump transformation matrix
        /// </summary>
        /// <param name="value"></param>
        void SetBumpEnvironmentMaterial10(int index, float value);

        /// <summary>
        /// Define the stage's texture bump transformation matrix
        /// </summary>
        /// <param name="value"></param>
        void SetBumpEnvironmentMaterial11(int index, float value);

        /// <summary>
        /// Defines which texture coordinates are used by a stage
        /// </summary>
        void SetTextureCoordinatesIndex(int index, BrumeTextureParams value);

        /// <summary>
        /// Define the stage texture transformation matrix
        /// </summary>
        void SetTextureTransform(int index, BrumeTextureParams value, BrumeMatrix transform);

        /// <summary>
        /// Sets the color used for multiple-texture blending  
        /// </summary>
        void SetTexturesFactor(Color col);
        #endregion

        /// <summary>
        /// Create a new texture of defined width and height that cand be rendered to, but not locked for modification
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="mipmapLevels"></param>
        /// <returns></returns>
        BrumeTextureImplementation CreateTexture(int width, int height, int mipmapLevels, BrumeTextureParams textureFormat);

        /// <summary>
        /// loads a texture from a file and returns all info about it
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="path"></param>
        /// <param name="textureWidth"></param>
        /// <param name="textureHeight"></param>
        /// <param name="mipmapLevels"></param>
        /// <param name="hasAlpha"></param>
        BrumeTextureImplementation LoadTexture(string filename, ref string path, ref int textureWidth, ref int textureHeight, ref int mipmapLevels, ref bool hasAlpha,
                                              ref BrumeTextureParams textureFormat);

        /// <summary>
        /// BrumeTexture.SetInternal can swap in a new implementation while keeping the same
        /// wrapper. It disposes the previous implementation first.
        /// </summary>
        void RestoreTexture(BrumeTexture texture, BrumeTextureParams textureFormat);
      
        /// <summary>
        /// loads a texture
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        BrumeTexture LoadBumpMapToNormalMap(string filename, float amplitude);

        /// <summary>
        /// Select texture filtering method
        /// </summary>
        void SetTextureFiltering(int index, BrumeTextureParams value);

        /// <summary>
        /// Sets the texture addressing mode for the u coordinate 
        /// </summary>
        /// <param name="index"></param>
        /// <param name="value"></param>
        void SetTextureAddressingU(int index, BrumeTextureParams value);

        /// <summary>
        /// sets the texture addressing mode for the v coordinate 
        /// </summary>
        /// <param name="index"></param>
        /// <param name="value"></param>
        void SetTextureAddressingV(int index, BrumeTextureParams value);

        #region Shader stuffs
        /// <summary>
        /// Get a specific effect to be used in rendering
        /// </summary>
        /// <param name="name"></param>
        /// <param name="filename"></param>
        /// <returns></returns>
        BrumeShaderImplementation GetShader(string shaderName, string shaderFile);
        #endregion
    }
}
