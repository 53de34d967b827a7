using System;
using System.Drawing;
using System.Collections.Generic;
using Microsoft.DirectX;
using Microsoft.DirectX.Direct3D;
using System.Windows.Forms;

namespace Brume
{
    /// <summary>
    /// Api for Directx9 graphic API management
    /// </summary>
    public class DirectX9GraphicApi : BrumeGraphicApi
    {
        /// <summary>
        /// DirectX graphic card device
        /// </summary>
        public Device device;
        /// <summary>
        /// Present parameters built by the latest InitEngineMode, kept so that ResetDevice can
        /// reset the device with the same mode after a loss.
        /// </summary>
        private PresentParameters pres;
        /// <summary>
        /// Engine object this API serves: it supplies the window handle, resolution, active camera
        /// and the EngineRenderStates record that the setters update, and it holds the DeviceLost
        /// flag set and cleared here.
        /// </summary>
        private Brume brume;
        /// <summary>
        /// Becomes true only at the very end of InitEngineMode, so an exception during device
        /// creation or reset leaves it false; SetInitialized lets outside code override it
        /// directly.
        /// </summary>
        private bool initialized = false;
        /// <summary>
        /// Last Brume matrix passed to SetWorld, kept in Brume form so GetWorld can return it
        /// without converting back from the DirectX matrix; SetWorldMatrixByIndex does not change
        /// it.
        /// </summary>
        private BrumeMatrix currentWorld;
        /// <summary>
        /// Selects the LH or RH variants of Matrix.Ortho and Matrix.PerspectiveFov in the HUD and
        /// infinite perspectives; the default 3D perspective takes its projection from the camera,
        /// so this flag does not affect it.
        /// </summary>
        public bool leftHanded = true;
        /// <summary>
        /// Slot i holds the Brume light currently occupying device light i, or null when free; the
        /// 16 entries cap how many enabled lights UpdateLight can place, independently of the
        /// card's MaxActiveLights.
        /// </summary>
        private object[] internalLights = new object[16];

        /// <summary>
        /// Only stores the engine; device stays null until InitEngineMode runs, so any method
        /// touching device before then throws NullReferenceException.
        /// </summary>
        public DirectX9GraphicApi(Brume brume)
        {
            this.brume=brume;
        }

        /// <summary>
        /// Resets with the parameters stored by the last InitEngineMode; it is called from
        /// AttemptGraphicCardRecovery, which swallows a DeviceLostException raised here so the
        /// reset can be tried again later.
        /// </summary>
        private void ResetDevice()
        {
            this.device.Reset(pres);
        }

        /// <summary>
        /// Set a texture
        /// Note: You can provide NULL as input for the texture
        /// </summary>
        /// <param name="index">texture stage (0..maxTextures-1)</param>
        /// <param name="texture">Texture to render</param>
        public void SetTexture(int index, BrumeTexture texture)
        {
            // A null Brume texture unbinds the stage; the null is still recorded below, so
            // EngineRenderStates.Texture[index] becomes null as well.
            if(texture==null) device.SetTexture(index,null);
            else
            {
                // The implementation is cast to DirectX9Texture without a check; a Brume texture
                // whose implementation is null also unbinds the stage, yet the non-null Brume
                // object is what gets recorded.
                DirectX9Texture dxtext=(DirectX9Texture) texture.GetInternal();
                if(dxtext==null) device.SetTexture(index, null);
                else device.SetTexture(index, dxtext.GetTexture());
            }
            // The record holds the Brume wrapper, not the DirectX texture, whichever branch ran
            // above.
            brume.EngineRenderStates.Texture[index]=texture;
        }

        /// <summary>
        /// To know if the graphic API is left handed or not
        /// </summary>
        /// <returns>true if left handed</returns>
        public bool IsLeftHanded()
        {
            return leftHanded;
        }

        /// <summary>
        /// To know if the graphic API is initialized or not
        /// </summary>
        /// <returns>true if initialized</returns>
        public bool IsInitialized()
        {
            return initialized;
        }

        /// <summary>
        /// Set if the graphic API is initialized or not
        /// </summary>
        /// <param name="value">initialized or not</param>
        public void SetInitialized(bool value)
        {
            // Overrides the flag that InitEngineMode manages, without creating or resetting
            // anything.
            initialized=value;
        }

        /// <summary>
        /// To get current DirectX device
        /// </summary>
        /// <returns>current graphic DirectX device</returns>
        public Device GetDevice()
        {
            return device;
        }


        /// <summary>
        /// Engine initialisation routine
        /// </summary>
        /// <param name="initStates">Engine initialization params</param>
        public void InitEngineMode(BrumeInitStates initStates)
        {
            // Cleared first so IsInitialized reports false while the device is being built or
            // reset, and stays false if any step below throws.
            initialized=false;
            AdapterInformation adapterInfo;
            CreateFlags flags;

            // resolution
            switch (initStates.Resolution)
            {
                // Resolution is decided before the mode switch because the fullscreen branch
                // copies BrumeWidth and BrumeHeight into the back buffer size; a value matching
                // none of the four cases leaves the engine's previous width and height in place.
                case BrumeInitParams.RESOLUTION_800x600:
                    brume.BrumeWidth = 800;
                    brume.BrumeHeight = 600;
                    break;
                case BrumeInitParams.RESOLUTION_1024x768:
                    brume.BrumeWidth = 1024;
                    brume.BrumeHeight = 768;
                    break;
                case BrumeInitParams.RESOLUTION_1280x1024:
                    brume.BrumeWidth = 1280;
                    brume.BrumeHeight = 1024;
                    break;
                case BrumeInitParams.RESOLUTION_1600x1200:
                    brume.BrumeWidth = 1600;
                    brume.BrumeHeight = 1200;
                    break;
            }

            // Engine mode
            pres = new PresentParameters();
            // A fresh PresentParameters object is built on each call, so settings from a previous
            // mode do not carry over into a reset.
            switch (initStates.Mode)
            {
                case BrumeInitParams.MODE_WINDOW:
                    // Windowed mode: Discard lets the driver drop back buffer contents after each
                    // present, Immediate presents without waiting for vertical retrace, and the
                    // window gets a bordered, resizable frame with a system menu.
                    brume.UpdateClientSize();
                    pres.Windowed = true;
                    pres.SwapEffect = SwapEffect.Discard;
                    pres.PresentationInterval = PresentInterval.Immediate;
                    Brume.SetStyle(brume.Handle, Brume.WindowStyles.ClipSiblings | Brume.WindowStyles.ClipChildren | Brume.WindowStyles.Border | Brume.WindowStyles.DlgFrame | Brume.WindowStyles.SystemMenu | Brume.WindowStyles.ThickFrame | Brume.WindowStyles.Group | Brume.WindowStyles.TabStop);
                    break;
                case BrumeInitParams.MODE_FULLSCREEN:
                    // Fullscreen uses Flip swapping and a back buffer of the chosen resolution,
                    // e.g. RESOLUTION_1024x768 gives a 1024x768 buffer, and the window becomes a
                    // borderless popup.
                    pres.Windowed = false;
                    pres.SwapEffect = SwapEffect.Flip;
                    pres.BackBufferWidth = brume.BrumeWidth;
                    pres.BackBufferHeight = brume.BrumeHeight;
                    pres.PresentationInterval = PresentInterval.Immediate;
                    Brume.SetStyle(brume.Handle, Brume.WindowStyles.PopupWindow);
                    break;
            }

            // Depth and Stencil
            pres.EnableAutoDepthStencil = true;
            // Automatic depth-stencil is switched on before this switch and only
            // DEPTH_NONE_STENCIL_NONE turns it off again.
            switch (initStates.DepthBufferStencilBuffer)
            {
                case BrumeInitParams.DEPTH_NONE_STENCIL_NONE:
                    pres.EnableAutoDepthStencil = false;
                    break;
                case BrumeInitParams.DEPTH_24_STENCIL_4:
                    pres.AutoDepthStencilFormat = DepthFormat.D24S8;
                    break;
            }

            // Full scene antialiasing
            switch (initStates.Fsa)
            {
                // Only the multisample type is chosen here; the MultiSampleAntiAlias render state
                // is switched on after the device exists, since render states can only be set on a
                // live device.
                case BrumeInitParams.FSA_NONE:
                    pres.MultiSample = MultiSampleType.None;
                    break;
                case BrumeInitParams.FSA_NON_MASKABLE_1:
                    pres.MultiSample = MultiSampleType.NonMaskable;
                    pres.MultiSampleQuality = 1;
                    break;
            }

            // other params
            adapterInfo = Manager.Adapters[0];
            pres.BackBufferFormat = adapterInfo.CurrentDisplayMode.Format;
            pres.BackBufferCount = 1;
            // Width and height are assigned here for both modes, after the mode switch, so
            // windowed mode also gets a back buffer of the chosen resolution rather than one sized
            // from the window.
            pres.BackBufferWidth = brume.BrumeWidth;
            pres.BackBufferHeight = brume.BrumeHeight;

            // Physical rendering type
            flags = CreateFlags.SoftwareVertexProcessing;

            // Creating the device
            if (device == null)
            {
                // The device is created once, on ControlToRender's handle with hardware
                // rasterization and software vertex processing; the lost and reset handlers are
                // attached only at creation, so later calls take the Reset branch and never
                // subscribe them twice.
                device = new Device(0, DeviceType.Hardware, brume.ControlToRender.Handle, flags, pres);
                device.DeviceLost += new EventHandler(brume.OnDeviceLost);
                device.DeviceReset += new EventHandler(brume.OnDeviceReset);
            }
            else device.Reset(pres);
            // Checked after creation or reset because a Direct3D reset returns render states to
            // their defaults; the FSA setting is read from brume.InitStates.
            if (brume.InitStates.Fsa != BrumeInitParams.FSA_NONE)
                device.RenderState.MultiSampleAntiAlias = true;

            brume.WindowState = FormWindowState.Normal;

            // The caps object is built only once the device exists, since InitCaps reads
            // device.DeviceCaps and needs a live device.
            brume.GraphicCardCaps = new Brume3DCardCaps(brume);


            // Reached only when every step above has succeeded.
            initialized = true;
        }


        /// <summary>
        /// Computes the graphic caps of the system
        /// </summary>
        /// <param name="brumeCaps">Brume caps class to initialize</param>
        public void InitCaps(Brume3DCardCaps brumeCaps)
        {
            // Copies device limits into the engine's caps object; nothing here changes device
            // state, so it can run at any time after InitEngineMode.
            Caps d3dCaps = device.DeviceCaps;

            brumeCaps.MaxLights = d3dCaps.MaxActiveLights;
            brumeCaps.MaxNbrOfTextures = d3dCaps.MaxSimultaneousTextures;
            brumeCaps.MaxNbrOfBlendMatrices = d3dCaps.MaxVertexBlendMatrices;
            // Shader versions collapse Major and Minor into one float by dividing the minor by
            // ten, e.g. version 2.0 gives 2.0f and version 1.1 gives 1.1f, so they can be compared
            // numerically below.
            brumeCaps.MaxVertexShaderVersion = d3dCaps.VertexShaderVersion.Major + (float)d3dCaps.VertexShaderVersion.Minor / 10;
            brumeCaps.MaxPixelShaderVersion = d3dCaps.PixelShaderVersion.Major + (float)d3dCaps.PixelShaderVersion.Minor / 10;
            brumeCaps.MaxAnisotropicFiltering = d3dCaps.MaxAnisotropy;
            brumeCaps.MaxUserClipPlanes = d3dCaps.MaxUserClipPlanes;
            brumeCaps.MaxPrimitiveCount = d3dCaps.MaxPrimitiveCount;

            // Stencil support is inferred from support for the increment stencil operation rather
            // than from a dedicated flag.
            brumeCaps.IsStencilBuffer = d3dCaps.StencilCaps.SupportsIncrement;
            brumeCaps.IsAutoMipMapping = d3dCaps.DriverCaps.CanAutoGenerateMipMap;
            brumeCaps.IsDot3BumpMapping = d3dCaps.TextureOperationCaps.SupportsDotProduct3;
            brumeCaps.IsCubeMapping = d3dCaps.TextureCaps.SupportsCubeMap;
            // A card reporting shader version 0.0 yields false; any version of 1.0 or more, such
            // as 1.1 or 3.0, yields true.
            brumeCaps.IsVertexShader = brumeCaps.MaxVertexShaderVersion >= 1.0f;
            brumeCaps.IsPixelShader = brumeCaps.MaxPixelShaderVersion >= 1.0f;
            brumeCaps.IsAnisotropicFiltering = d3dCaps.RasterCaps.SupportsAnisotropy;
            brumeCaps.IsTwoSidedStencil = d3dCaps.StencilCaps.SupportsTwoSided;
            brumeCaps.IsScissorTest = d3dCaps.RasterCaps.SupportsScissorTest;
            // Wrapping stencil is reported only when both the increment and the decrement
            // operations are supported.
            brumeCaps.IsStencilWrap = (d3dCaps.StencilCaps.SupportsIncrement && d3dCaps.StencilCaps.SupportsDecrement);
            brumeCaps.IsWBuffer = d3dCaps.RasterCaps.SupportsWBuffer;
            // Derived from the count copied above: zero planes means no user clip planes.
            brumeCaps.IsUserClipPlanes = (brumeCaps.MaxUserClipPlanes > 0);

            // Same device value as MaxNbrOfBlendMatrices, stored under a second field of the caps
            // object.
            brumeCaps.MaxVertexBlendMatrices=d3dCaps.MaxVertexBlendMatrices;
        }


        /// <summary>
        /// Updates the world matrix
        /// </summary>
        /// <param name="world">Updates world matrix</param>
        public void SetWorld(BrumeMatrix world)
        {
            // Converted element by element through BrumeToDirectXMatrix; the Brume matrix is
            // cached only after the device call returns, so GetWorld matches what was last sent.
            device.Transform.World = BrumeToDirectXMatrix(world);
            this.currentWorld = world;
        }


        /// <summary>
        /// Updates the world matrix by index
        /// </summary>
        /// <param name="i">index of the world matrix</param>
        /// <param name="world">Updates world matrix</param>
        public void SetWorldMatrixByIndex(int i, BrumeMatrix world)
        {
            // Sets one of the indexed world matrices used for vertex blending; currentWorld is
            // left unchanged, so GetWorld reports only the matrix from SetWorld.
            device.Transform.SetWorldMatrixByIndex(i,BrumeToDirectXMatrix(world));
        }


        /// <summary>
        /// Return the current world matrix of the graphic api
        /// </summary>
        /// <returns>current world matrix</returns>
        public BrumeMatrix GetWorld()
        {
            // Returns whatever SetWorld last stored; before any SetWorld call it holds the field's
            // default value.
            return currentWorld;
        }

        /// <summary>
        /// Change the current perspective
        /// </summary>
        /// <param name="perspective">perspective type</param>
        public void SetPerspective(BrumeRenderParams perspective)
        {
            // Dispatches to one of three projection setups; an unrecognised value changes no
            // matrices but is still recorded as the current perspective below.
            switch (perspective)
            {
                case BrumeRenderParams.PERSPECTIVE_DEFAULT:
                    Set3DPerspective();
                    break;
                case BrumeRenderParams.PERSPECTIVE_HUD:
                    SetHUDPerspective();
                    break;
                case BrumeRenderParams.PERSPECTIVE_INFINITE:
                    SetInfinitePerspective();
                    break;
            }
            brume.EngineRenderStates.Perspective = perspective;
        }

        /// <summary>
        /// sets the default 3D perspective
        /// </summary>
        public void Set3DPerspective()
        {
            BrumeMatrix viewMatrix;
            BrumeMatrix projectionMatrix;

            // Without an active camera both view and projection fall back to identity, so vertices
            // pass straight through to clip space.
            if (brume.ActiveCamera != null)
            {
                viewMatrix = brume.ActiveCamera.ViewMatrix;
                projectionMatrix = brume.ActiveCamera.ProjectionMatrix;
            }
            else
            {
                viewMatrix = BrumeMatrix.Identity;
                projectionMatrix = BrumeMatrix.Identity;
            }


            // While RenderToTexture is drawing, the camera's reflected view matrix replaces the
            // normal one so the scene is seen mirrored in the plane; the projection is the
            // camera's own in both cases.
            if (brume.EngineRenderStates.RenderOnTexture)
                this.device.Transform.View = BrumeToDirectXMatrix(brume.ActiveCamera.ReflectedViewMatrix);
            else
                this.device.Transform.View = BrumeToDirectXMatrix(viewMatrix);
            this.device.Transform.Projection = BrumeToDirectXMatrix(projectionMatrix);
        }


        /// <summary>
        /// sets the default 2D Hud perspective
        /// </summary>
        public void SetHUDPerspective()
        {
            // Identity view with an orthographic projection whose volume is BrumeWidth by
            // BrumeHeight units centered on the origin, depth 0 to 1; at 800x600, x runs from -400
            // to 400 and y from -300 to 300, so one unit matches one back buffer pixel.
            BrumeMatrix viewMatrix = BrumeMatrix.Identity;
            Matrix projectionMatrix;

            if (leftHanded) projectionMatrix = Matrix.OrthoLH((float)brume.BrumeWidth, (float)brume.BrumeHeight, 0.0f, 1.0f);
            else projectionMatrix = Matrix.OrthoRH((float)brume.BrumeWidth, (float)brume.BrumeHeight, 0.0f, 1.0f);

            this.device.Transform.View = BrumeToDirectXMatrix(viewMatrix);
            this.device.Transform.Projection = projectionMatrix;
        }


        /// <summary>
        /// sets the default Infinite perspective
        /// </summary>
        public void SetInfinitePerspective()
        {
            // compute a view matrix which has the same rotation but without translation
            BrumeMatrix viewMatrix = brume.ActiveCamera.ViewMatrix;
            // DirectX matrices use row vectors, so translation sits in M41, M42 and M43; zeroing
            // them keeps the camera's rotation but puts the eye at the origin, so geometry drawn
            // this way does not shift when the camera moves, only when it turns.
            viewMatrix.M41=viewMatrix.M42=viewMatrix.M43=0.0f;

            // compute a projection matrix with a far view distance
            Matrix projectionMatrix;
            // Fixed 45-degree field of view (PI/4), 4:3 aspect ratio, near plane 0.25 and far
            // plane 10000; these values are constants and depend on neither the camera nor the
            // resolution.
            if (leftHanded) projectionMatrix = Matrix.PerspectiveFovLH((float)(Math.PI/4), 1.33333f, 0.25f, 10000.0f);
            else projectionMatrix = Matrix.PerspectiveFovRH((float)(Math.PI / 4), 1.33333f, 0.25f, 10000.0f);

            // Apply
            this.device.Transform.View = BrumeToDirectXMatrix(viewMatrix);
            this.device.Transform.Projection = projectionMatrix;

        }


        /// <summary>
        /// To update the view matrix to a custom matrix
        /// </summary>
        /// <param name="matrix">matrix to set</param>
        public void SetView(BrumeMatrix matrix)
        {
            // Replaces only the view matrix and records nothing in EngineRenderStates; the next
            // SetPerspective call overwrites it.
            device.Transform.View = BrumeToDirectXMatrix(matrix);
        }


        /// <summary>
        /// Change the z buffer state
        /// </summary>
        /// <param name="value">state</param>
        public void SetZbuffered(bool value)
        {
            // Depth testing is independent of SetZwriting, so a pass can test against depth
            // without writing it, or write without testing.
            device.RenderState.ZBufferEnable=value;
            brume.EngineRenderStates.ZBuffered=value;
        }


        /// <summary>
        /// Change the z writing state
        /// </summary>
        /// <param name="value">state</param>
        public void SetZwriting(bool value)
        {
            // Controls only whether pixels that are drawn update the depth buffer.
            device.RenderState.ZBufferWriteEnable=value;
            brume.EngineRenderStates.ZWriting=value;
        }


        /// <summary>
        /// Change the engine lighting mode
        /// </summary>
        /// <param name="value">lighting mode</param>
        public void SetLighted(bool value)
        {
            // When off, the fixed-function pipeline skips lighting and uses vertex colors
            // directly, so lights placed by UpdateLight and the material have no effect.
            device.RenderState.Lighting=value;
            brume.EngineRenderStates.Lighted=value;
        }


        /// <summary>
        /// Change the culling mode
        /// </summary>
        /// <param name="value">culling mode</param>
        public void SetCulling(BrumeRenderParams value)
        {
            // The Brume winding is what gets recorded, not the device value, which lets
            // RenderToTexture reapply it afterwards and obtain the normal direction again.
            switch(value)
            {
                case BrumeRenderParams.CULLING_NO:
                    device.RenderState.CullMode=Cull.None;
                    break;
                case BrumeRenderParams.CULLING_CLOCK:
                    // A reflection mirrors the winding of every triangle, so the device direction
                    // is swapped: CULLING_CLOCK culls counterclockwise faces during
                    // RenderToTexture and clockwise faces otherwise, and CULLING_COUNTERCLOCK does
                    // the opposite.
                    if(brume.EngineRenderStates.RenderOnTexture)
                        device.RenderState.CullMode=Cull.CounterClockwise;
                    else
                        device.RenderState.CullMode=Cull.Clockwise;
                    break;
                case BrumeRenderParams.CULLING_COUNTERCLOCK:
                    if(brume.EngineRenderStates.RenderOnTexture)
                        device.RenderState.CullMode=Cull.Clockwise;
                    else
                        device.RenderState.CullMode=Cull.CounterClockwise;
                    break;
            }
            brume.EngineRenderStates.Culling=value;
        }


        /// <summary>
        /// Change the shading mode
        /// </summary>
        /// <param name="value">shading mode</param>
        public void SetShading(BrumeRenderParams value)
        {
            // A value outside the three cases leaves the device shade mode unchanged but is still
            // recorded below, the same pattern the other enum setters follow.
            switch(value)
            {
                case BrumeRenderParams.SHADING_FLAT:
                    device.RenderState.ShadeMode=ShadeMode.Flat;
                    break;
                case BrumeRenderParams.SHADING_GOURAUD:
                    device.RenderState.ShadeMode=ShadeMode.Gouraud;
                    break;
                case BrumeRenderParams.SHADING_PHONG:
                    device.RenderState.ShadeMode=ShadeMode.Phong;
                    break;
            }
            brume.EngineRenderStates.Shading=value;
        }

        /// <summary>
        /// Enables or not vertex alpha tests
        /// </summary>
        /// <param name="value">test</param>
        /// <param name="alpha">alpha test reference</param>
        public void SetAlphaTesting(BrumeRenderParams value, int alpha)
        {
            // With GREATHEREQUAL, pixels whose alpha is below the 0..255 reference are discarded,
            // e.g. reference 128 keeps a texel of alpha 200 and drops one of 100; the reference is
            // recorded even when testing is turned off.
            switch (value)
            {
                case BrumeRenderParams.ALPHATESTING_NO:
                    device.RenderState.AlphaTestEnable = false;
                    break;
                case BrumeRenderParams.ALPHATESTING_GREATHEREQUAL:
                    device.RenderState.AlphaTestEnable = true;
                    device.RenderState.ReferenceAlpha = alpha;
                    device.RenderState.AlphaFunction = Compare.GreaterEqual;
                    break;
            }
            brume.EngineRenderStates.AlphaTesting = value;
            brume.EngineRenderStates.AlphaTestingValue = alpha;

        }


        /// <summary>
        /// Change the Alpha blending mode
        /// </summary>
        /// <param name="value">alpha blending mode</param>
        public void SetAlphaBlending(BrumeRenderParams value)
        {
            // INVERTSOURCE blends as src*srcAlpha + dest*(1-srcAlpha), so srcAlpha 0.25 gives 25%
            // new color and 75% existing color; TEXTUREALPHA weights the destination by its own
            // alpha, src*srcAlpha + dest*destAlpha. Factors are set before blending is enabled,
            // and ALPHABLENDING_NO leaves them as they were.
            switch(value)
            {
                case BrumeRenderParams.ALPHABLENDING_NO:
                    device.RenderState.AlphaBlendEnable=false;
                    break;
                case BrumeRenderParams.ALPHABLENDING_INVERTSOURCE:
                    device.RenderState.SourceBlend=Blend.SourceAlpha;
                    device.RenderState.DestinationBlend=Blend.InvSourceAlpha;
                    device.RenderState.AlphaBlendEnable=true;
                    break;
                case BrumeRenderParams.ALPHABLENDING_TEXTUREALPHA:
                    device.RenderState.SourceBlend=Blend.SourceAlpha;
                    device.RenderState.DestinationBlend=Blend.DestinationAlpha;
                    device.RenderState.AlphaBlendEnable=true;
                    break;
            }
            brume.EngineRenderStates.AlphaBlending=value;
        }


        /// <summary>
        /// Change the point spriting mode
        /// </summary>
        /// <param name="value">point spriting mode</param>
        /// <param name="size">point size</param>
        public void SetPointSprite(bool value, float size)
        {
            // Point size reaches the device only when enabling, but the size argument is recorded
            // in both cases.
            if (value)
            {
                device.RenderState.PointSize=size;
                device.RenderState.PointSpriteEnable = true;
            }
            else
                device.RenderState.PointSpriteEnable = false;
            brume.EngineRenderStates.PointSprite = value;
            brume.EngineRenderStates.PointSpriteSize = size;
        }


        /// <summary>
        /// Change the polygon rasterisation mode
        /// </summary>
        /// <param name="value">polygon rasterisation mode</param>
        public void SetFillMode(BrumeRenderParams value)
        {
            // FILL_WIREFRAME draws only triangle edges and FILL_POINT only vertices; other values
            // leave the device unchanged.
            switch(value)
            {
                case BrumeRenderParams.FILL_POINT:
                    device.RenderState.FillMode=FillMode.Point;
                    break;
                case BrumeRenderParams.FILL_WIREFRAME:
                    device.RenderState.FillMode=FillMode.WireFrame;
                    break;
                case BrumeRenderParams.FILL_SOLID:
                    device.RenderState.FillMode=FillMode.Solid;
                    break;
            }
            brume.EngineRenderStates.FillMode=value;
        }


        /// <summary>
        /// Change the ambient color source mode
        /// </summary>
        /// <param name="value">ambient color source mode</param>
        public void SetMaterialAmbientColorSource(BrumeRenderParams value)
        {
            // The four color-source setters choose where lighting takes each material color from:
            // vertex color 1, vertex color 2 or the current material; these sources matter only
            // while lighting is enabled through SetLighted.
            switch(value)
            {
                case BrumeRenderParams.COLOR_SOURCE_COLOR1:
                    device.RenderState.AmbientMaterialSource = ColorSource.Color1;
                    break;
                case BrumeRenderParams.COLOR_SOURCE_COLOR2:
                    device.RenderState.AmbientMaterialSource = ColorSource.Color2;
                    break;
                case BrumeRenderParams.COLOR_SOURCE_MATERIAL:
                    device.RenderState.AmbientMaterialSource = ColorSource.Material;
                    break;
            }
            brume.EngineRenderStates.MaterialAmbientColorSource=value;
        }


        /// <summary>
        /// Change the diffuse color source mode
        /// </summary>
        /// <param name="value">diffuse color source mode</param>
        public void SetMaterialDiffuseColorSource(BrumeRenderParams value)
        {
            // With COLOR_SOURCE_COLOR1, per-vertex diffuse colors tint lit geometry in place of
            // the material's diffuse color.
            switch(value)
            {
                case BrumeRenderParams.COLOR_SOURCE_COLOR1:
                    device.RenderState.DiffuseMaterialSource = ColorSource.Color1;
                    break;
                case BrumeRenderParams.COLOR_SOURCE_COLOR2:
                    device.RenderState.DiffuseMaterialSource = ColorSource.Color2;
                    break;
                case BrumeRenderParams.COLOR_SOURCE_MATERIAL:
                    device.RenderState.DiffuseMaterialSource = ColorSource.Material;
                    break;
            }
            brume.EngineRenderStates.MaterialDiffuseColorSource=value;
        }


        /// <summary>
        /// Change the specular color source mode
        /// </summary>
        /// <param name="value">specular color source mode</param>
        public void SetMaterialSpecularColorSource(BrumeRenderParams value)
        {
            // SetSpecularLighting also writes SpecularMaterialSource, so whichever of the two runs
            // last decides the device value, while each records into its own EngineRenderStates
            // field.
            switch(value)
            {
                case BrumeRenderParams.COLOR_SOURCE_COLOR1:
                    device.RenderState.SpecularMaterialSource = ColorSource.Color1;
                    break;
                case BrumeRenderParams.COLOR_SOURCE_COLOR2:
                    device.RenderState.SpecularMaterialSource = ColorSource.Color2;
                    break;
                case BrumeRenderParams.COLOR_SOURCE_MATERIAL:
                    device.RenderState.SpecularMaterialSource = ColorSource.Material;
                    break;
            }
            brume.EngineRenderStates.MaterialSpecularColorSource=value;
        }


        /// <summary>
        /// Change the emissive color source mode
        /// </summary>
        /// <param name="value">emissive color source mode</param>
        public void SetMaterialEmissiveColorSource(BrumeRenderParams value)
        {
            // Emissive color is added regardless of lights, so choosing a vertex color here lets
            // vertices glow individually.
            switch(value)
            {
                case BrumeRenderParams.COLOR_SOURCE_COLOR1:
                    device.RenderState.EmissiveMaterialSource = ColorSource.Color1;
                    break;
                case BrumeRenderParams.COLOR_SOURCE_COLOR2:
                    device.RenderState.EmissiveMaterialSource = ColorSource.Color2;
                    break;
                case BrumeRenderParams.COLOR_SOURCE_MATERIAL:
                    device.RenderState.EmissiveMaterialSource = ColorSource.Material;
                    break;
            }
            brume.EngineRenderStates.MaterialEmissiveColorSource=value;
        }


        /// <summary>
        /// Converts a Brume material in a DirectX one
        /// </summary>
        /// <param name="mat">material</param>
        private Material BrumeToDirectXMaterial(BrumeMaterial mat)
        {
            // Brume's Power becomes SpecularSharpness, the exponent of the specular highlight; the
            // four colors are copied unchanged.
            Material dxmat=new Material();
            dxmat.Ambient=mat.Ambient;
            dxmat.Diffuse=mat.Diffuse;
            dxmat.Emissive=mat.Emissive;
            dxmat.Specular=mat.Specular;
            dxmat.SpecularSharpness=mat.Power;
            return dxmat;
        }

        /// <summary>
        /// Change the current usefull material
        /// </summary>
        /// <param name="mat">material</param>
        public void SetMaterial(BrumeMaterial mat)
        {
            // A null material stands for the engine's DefaultMaterial, which is pushed to the
            // device only when the recorded material is not already DefaultMaterial; the argument
            // itself, null included, is what gets recorded, e.g. after SetMaterial(m),
            // SetMaterial(null) pushes the default and records null.
            if (mat == null)
            {
                if (brume.EngineRenderStates.material != brume.DefaultMaterial)
                    this.device.Material = BrumeToDirectXMaterial(brume.DefaultMaterial);
            }
            else
            {
                this.device.Material = BrumeToDirectXMaterial(mat);
            }
            brume.EngineRenderStates.material = mat;
        }



        /// <summary>
        /// Draws a mesh geometry
        /// </summary>
        /// <param name="geo">mesh geometry to render</param>
        /// <param name="subset">subset</param>
        public void DrawMeshSubset(BrumeMeshGeometry geo, int subset)
        {
            ((BaseMesh)geo.mesh).DrawSubset(subset);
        }


        /// <summary>
        /// Changes the ambient light
        /// </summary>
        /// <param name="light">ambient color</param>
        public void SetAmbientLight(Color light)
        {
            // Global ambient color, combined with each material's ambient color while lighting is
            // on.
            this.device.RenderState.Ambient = light;
            brume.EngineRenderStates.AmbientLight = light;
        }


        /// <summary>
        /// Setting the specular lighting param
        /// </summary>
        /// <param name="specularLighting">new specular lighting param</param>
        public void SetSpecularLighting(BrumeRenderParams specularLighting)
        {
            // SPECULAR_NONE turns specular highlights off; any other value turns them on and, when
            // it is one of the three color-source values, also picks the specular source, while a
            // value that is neither keeps the previous source.
            if (specularLighting == BrumeRenderParams.SPECULAR_NONE)
            {
                this.device.RenderState.SpecularEnable = false;
            }
            else
            {
                this.device.RenderState.SpecularEnable = true;
                switch (specularLighting)
                {
                    case BrumeRenderParams.COLOR_SOURCE_MATERIAL:
                        this.device.RenderState.SpecularMaterialSource = ColorSource.Material;
                        break;
                    case BrumeRenderParams.COLOR_SOURCE_COLOR1:
                        this.device.RenderState.SpecularMaterialSource = ColorSource.Color1;
                        break;
                    case BrumeRenderParams.COLOR_SOURCE_COLOR2:
                        this.device.RenderState.SpecularMaterialSource = ColorSource.Color2;
                        break;
                }
            }
            brume.EngineRenderStates.SpecularLighting = specularLighting;
        }


        /// <summary>
        /// Get Directx internal light index (hidden from API)
        /// </summary>
        /// <param name="brumeLight">Brume light</param>
        /// <returns>internal light index</returns>
        private int GetLightIndex(BrumeLight brumeLight)
        {
            // Linear scan over the 16 slots; the cast to object makes == a reference comparison,
            // so a light matches only its own slot even if BrumeLight defines its own equality,
            // and -1 means the light holds no slot.
            for (int i = 0; i < this.internalLights.Length; i++)
                if (this.internalLights[i] == (object)brumeLight)
                    return i;
            return -1;
        }

        /// <summary>
        /// Get Directx internal Empty light index (hidden from API)
        /// </summary>
        /// <returns>empty internal light index</returns>
        private int GetLightEmptySlot()
        {
            // Returns the first free slot in index order, e.g. with slots 0 and 1 taken and slot 2
            // freed earlier, it returns 2; -1 when all 16 are occupied.
            for (int i = 0; i < this.internalLights.Length; i++)
                if (this.internalLights[i] == null)
                    return i;
            return -1;
        }


        /// <summary>
        /// Update a light
        /// </summary>
        /// <param name="brumeLight">light to update</param>
        public void UpdateLight(BrumeLight brumeLight)
        {
            int index;

            // get the light in Directx internal list of lights
            index = GetLightIndex(brumeLight);

            // an internal Directx light is associated to this Brume light
            if(index>=0)
            {
                // A light already holding a slot is rewritten in place even when it has just been
                // disabled, so SetLight turns the device light off before the slot is released
                // below.
                SetLight(index, brumeLight);

                // remove the light from the lights list if it's not enabled
                if (brumeLight.Enabled == false) this.internalLights[index] = null;
            }
            else
            {
                // A light without a slot is placed only if enabled; disabled lights without a slot
                // are ignored. With all 16 slots held by enabled lights, a seventeenth enabled
                // light finds no free slot and throws, while disabling one of them first frees its
                // slot for reuse.
                if(brumeLight.Enabled)
                {
                    index = GetLightEmptySlot();
                    if(index>=0)
                        SetLight(index, brumeLight);
                    else
                        throw new Exception("Maximum lights number reached !");
                }
            }
        }

        /// <summary>
        /// Set a light to a given index
        /// </summary>
        /// <param name="index">index used by the device</param>
        /// <param name="brumeLight">the light to transform</param>
        public void SetLight(int index, BrumeLight brumeLight)
        {
            // Slot ownership is recorded before any device write; the device light is disabled
            // first and re-enabled, according to the Brume light's Enabled flag, only after every
            // field has been written.
            this.internalLights[index] = brumeLight;
            this.device.Lights[index].Enabled = false;

            // Type is chosen by runtime class; a light that is none of the three subclasses keeps
            // whatever type the slot had before.
            if (brumeLight is BrumeDirectionalLight)
                this.device.Lights[index].Type = LightType.Directional;
            else if (brumeLight is BrumeSpotLight)
                this.device.Lights[index].Type = LightType.Spot;
            else if (brumeLight is BrumePointLight)
                this.device.Lights[index].Type = LightType.Point;

            this.device.Lights[index].Ambient = brumeLight.Ambient;
            this.device.Lights[index].Diffuse = brumeLight.Diffuse;
            this.device.Lights[index].Specular = brumeLight.Specular;
            // Direction and position are both copied whatever the type; Direct3D ignores the one
            // the light type does not use.
            this.device.Lights[index].Direction = BrumeToDirectXVector(brumeLight.Dir);
            this.device.Lights[index].Range = brumeLight.Range;
            this.device.Lights[index].Position = BrumeToDirectXVector(brumeLight.Pos);
            // Attenuation0, 1 and 2 are the constant, linear and quadratic distance terms for
            // point and spot lights; Falloff and the two cone angles apply to spot lights only.
            this.device.Lights[index].Attenuation0 = brumeLight.Attenuation0;
            this.device.Lights[index].Attenuation1 = brumeLight.Attenuation1;
            this.device.Lights[index].Attenuation2 = brumeLight.Attenuation2;
            this.device.Lights[index].Falloff = brumeLight.Falloff;
            this.device.Lights[index].InnerConeAngle = brumeLight.InnerConeAngle;
            this.device.Lights[index].OuterConeAngle = brumeLight.OuterConeAngle;
            this.device.Lights[index].Enabled = brumeLight.Enabled;
        }

        /// <summary>
        /// Change a skinned mesh object to a blended one
        /// </summary>
        /// <param name="geo">current mesh geometry</param>
        public void TransformToSkinnedMesh(BrumeMeshGeometry geo)
        {
            SkinInformation skinInfo;

            // Skinning data is sized from the current mesh's vertex count and vertex format, with
            // one entry per bone.
            skinInfo = new SkinInformation(((BaseMesh)geo.mesh).NumberVertices, ((BaseMesh)geo.mesh).VertexFormat, geo.skinningInfo.bones.Length);

            // Each bone lists the vertices it moves and one weight per listed vertex; the count
            // comes from verticesIds, so weights must be at least as long.
            for (int i = 0; i < geo.skinningInfo.bones.Length; i++)
                skinInfo.SetBoneInfluence(i, geo.skinningInfo.bones[i].verticesIds.Length, geo.skinningInfo.bones[i].verticesIds, geo.skinningInfo.bones[i].weights);

            // Adjacency holds three entries per face, one per edge, e.g. a 500-face mesh needs
            // 1500 ints; epsilon 0 treats only exactly coincident vertices as shared.
            int[] faceAdjacency = new int[((BaseMesh)geo.mesh).NumberFaces * 3];
            ((BaseMesh)geo.mesh).GenerateAdjacency(0, faceAdjacency);

            // The conversion writes the maximum bone influences per face and the bone combination
            // table straight into geo.skinningInfo; it still reads the source mesh, so that mesh
            // is disposed only afterwards.
            Mesh outMesh = skinInfo.ConvertToBlendedMesh(geo.mesh, MeshFlags.Managed, faceAdjacency, out geo.skinningInfo.MaxFaceInfl, out geo.skinningInfo.boneCombinationTable);

            geo.mesh.Dispose();
            geo.mesh = outMesh;
        }

        /// <summary>
        /// Change a skinned mesh object to a blended one (called by bmx serializer)
        /// </summary>
        /// <param name="geo">current mesh geometry</param>
        /// <param name="skinInfo">skinning info</param>
        public void GenerateSkinnedMesh(BrumeMeshGeometry geo, SkinInformation skinInfo)
        {
            // Same conversion as TransformToSkinnedMesh, but the SkinInformation comes from the
            // caller and vertex cache optimization is added to the mesh flags.
            int[] faceAdjacency = new int[((BaseMesh)geo.mesh).NumberFaces * 3];
            ((BaseMesh)geo.mesh).GenerateAdjacency(0, faceAdjacency);
            geo.mesh = skinInfo.ConvertToBlendedMesh(geo.mesh, MeshFlags.Managed | MeshFlags.OptimizeVertexCache, faceAdjacency, out geo.skinningInfo.MaxFaceInfl, out geo.skinningInfo.boneCombinationTable);
        }

        /// <summary>
        /// Change fogging Parameters
        /// </summary>
        /// <param name="color">Color of fog</param>
        /// <param name="start">Start of fog</param>
        /// <param name="end">End of fog</param>
        /// <param name="rangeFog">Vertex fog defines the distance from the camera used to calculate fog coord</param>
        public void SetVertexLinearFog(Color color, float start, float end, bool rangeFog)
        {
            // Vertex fog: FogTableMode is set to None because a table mode takes precedence over
            // vertex fog; linear fog from start 100 to end 300 gives a vertex at distance 200 a
            // factor of (300-200)/(300-100) = 0.5, half fogged, and rangeFog measures true eye
            // distance instead of depth.
            device.RenderState.FogEnable = true;
            device.RenderState.FogTableMode = FogMode.None;
            device.RenderState.FogVertexMode = FogMode.Linear;
            device.RenderState.FogColor = color;
            device.RenderState.FogStart = start;
            device.RenderState.FogEnd = end;
            device.RenderState.FogDensity = 0;
            device.RenderState.RangeFogEnable = rangeFog;
        }

        /// <summary>
        /// Change fogging Parameters
        /// </summary>
        public void SetNoFog()
        {
            // Clears both fog modes; FogEnable itself is left as it was.
            device.RenderState.FogTableMode = FogMode.None;
            device.RenderState.FogVertexMode = FogMode.None;
        }


        /// <summary>
        /// Change fogging Parameters
        /// </summary>
        /// <param name="color">Color of fog</param>
        /// <param name="start">Start of fog</param>
        /// <param name="end">End of fog</param>
        public void SetPixelLinearFog(Color color, float start, float end)
        {
            // Table mode is set here and the shared helper sets the rest, turning vertex fog off
            // so the per-pixel mode applies alone.
            device.RenderState.FogTableMode = FogMode.Linear;
            SetPixelFog(color, start, end, 0);
        }


        /// <summary>
        /// Change fogging Parameters
        /// </summary>
        /// <param name="color">Color of fog</param>
        /// <param name="density">Density of fog</param>
        public void SetPixelExponentalFog(Color color, float density)
        {
            // Exponential modes use only density, so start and end are passed as 0; the fog factor
            // is 1/e^(d*density), e.g. density 0.01 at depth 100 gives about 0.37.
            device.RenderState.FogTableMode = FogMode.Exp;
            SetPixelFog(color, 0, 0, density);
        }


        /// <summary>
        /// Change fogging Parameters
        /// </summary>
        /// <param name="color">Color of fog</param>
        /// <param name="density">Density of fog</param>
        public void SetPixelSquaredExponentalFog(Color color, float density)
        {
            // Squared exponential fog uses 1/e^((d*density)^2): density 0.01 gives about 0.37 at
            // depth 100 like plain Exp, but about 0.78 at depth 50 where Exp gives about 0.61.
            device.RenderState.FogTableMode = FogMode.Exp2;
            SetPixelFog(color, 0, 0, density);
        }

        /// <summary>
        /// Shared by the three pixel fog setters, each of which assigns FogTableMode before calling
        /// it; RangeFogEnable is turned off because range fog applies only to vertex fog.
        /// </summary>
        private void SetPixelFog(Color color, float start, float end, float density)
        {
            device.RenderState.FogEnable = true;
            device.RenderState.FogVertexMode = FogMode.None;
            device.RenderState.FogColor = color;
            device.RenderState.FogStart = start;
            device.RenderState.FogEnd = end;
            device.RenderState.FogDensity = density;
            device.RenderState.RangeFogEnable = false;
        }

        /// <summary>
        /// Render a scene to a texture (reflection, etc...)
        /// </summary>
        /// <param name="fElapsedTime">elapsed time between two frames</param>
        /// <param name="texture">texture to render</param>
        /// <param name="plane">clipping vector</param>
        public void RenderToTexture(float fElapsedTime, BrumeTexture texture, BrumePlane plane)
        {
            // current render target
            Surface old = device.GetRenderTarget(0);

            // change render target to reflection texture
            Texture dxtexture = ((DirectX9Texture) texture.GetInternal()).GetTexture();
            // Render target textures live in the default pool, which a device reset releases; if
            // the DirectX object has been disposed, a new render target texture with the stored
            // size and mip count is created through RestoreTexture and fetched again.
            if (dxtexture.Disposed)
            {
                brume.GraphicApi.RestoreTexture(texture, BrumeTextureParams.FORMAT_RENDER_TARGET);
                dxtexture = ((DirectX9Texture) texture.GetInternal()).GetTexture();
            }
            // Mip level 0 becomes render target 0, so the scene is drawn straight into the
            // texture; the previous target saved in old is put back afterwards.
            Surface reflectionSurface = dxtexture.GetSurfaceLevel(0);
            device.SetRenderTarget(0, reflectionSurface);

            // do the rendering
            brume.EngineRenderStates.RenderOnTexture = true;
            // Order matters: RenderOnTexture is raised before Render so that Set3DPerspective
            // picks the reflected view and SetCulling swaps winding; the camera's reflection is
            // computed from the plane first, and clip plane 0 clips geometry against the same
            // plane only for this render.
            brume.ActiveCamera.ComputeReflection(plane);
            this.SetClipPlane(0, plane);
            brume.Render(fElapsedTime, false);
            this.DisableClipPlane(0);
            brume.EngineRenderStates.RenderOnTexture = false;

            // restaure state
            reflectionSurface.Dispose();
            // Surfaces obtained from GetSurfaceLevel and GetRenderTarget are disposed once no
            // longer bound, releasing the references those calls took.
            device.SetRenderTarget(0, old);
            old.Dispose();
            // Culling was last applied while RenderOnTexture was true, with swapped winding;
            // calling SetCulling with the recorded Brume value now that the flag is false restores
            // the normal direction.
            this.SetCulling(brume.EngineRenderStates.Culling);
        }

        /// <summary>
        /// Set a user defined clip plane
        /// </summary>
        /// <param name="index">user defined plane index</param>
        /// <param name="plane">clipping plane</param>
        public void SetClipPlane(int index, BrumePlane plane)
        {
            // Direct3D keeps points where A*x + B*y + C*z + D >= 0, e.g. the plane (0, 1, 0, 0)
            // keeps everything with y at or above zero.
            this.device.ClipPlanes[index].Plane = new Plane(plane.A, plane.B, plane.C, plane.D);
            this.device.ClipPlanes[index].Enabled = true;
        }

        /// <summary>
        /// Disables user defined clip plane
        /// </summary>
        /// <param name="index">user defined plane index</param>
        public void DisableClipPlane(int index)
        {
            this.device.ClipPlanes[index].Enabled = false;
        }

        /// <summary>
        /// Sets an array of clipping planes
        /// </summary>
        /// <param name="ClipPlanes">clipping planes</param>
        public void SetClipPlanes(List<BrumePlane> ClipPlanes)
        {
            // Every plane is disabled first so planes left over from a longer earlier list do not
            // stay on; planes 0 to Count-1 are then set and enabled, and a null or empty list
            // leaves all planes off.
            device.ClipPlanes.DisableAll();
            if (ClipPlanes != null && ClipPlanes.Count > 0)
            {
                for (int i = 0; i < ClipPlanes.Count; i++)
                {
                    device.ClipPlanes[i].Plane = new Plane(ClipPlanes[i].A, ClipPlanes[i].B, ClipPlanes[i].C, ClipPlanes[i].D);
                    device.ClipPlanes[i].Enabled = true;
                }
            }
            
        }

        /// <summary>
        /// Disable clipping planes
        /// </summary>
        public void DisableClipPlanes()
        {
            device.ClipPlanes.DisableAll();
        }


        /// <summary>
        /// Creates the DirectX 9 vertex declaration type bound to the same engine.
        /// </summary>
        public BrumeVertexDeclaration CreateVertexDeclaration()
        {
            return new DirectX9VertexDeclaration(brume);
        }


        /// <summary>
        /// The argument is cast to DirectX9VertexDeclaration without a check; Init runs the first
        /// time the declaration is set, and Declaration is read only after that.
        /// </summary>
        public void SetVertexDeclaration(BrumeVertexDeclaration decl)
        {
            DirectX9VertexDeclaration dxdecl=(DirectX9VertexDeclaration)decl;
            if (dxdecl.Initialized == false)
            {
                // lazy initialization
                dxdecl.Init();
            }
            device.VertexDeclaration = dxdecl.Declaration;
        }


        /// <summary>
        /// Compute an intersection between a ray and a geometry and return
        /// all the hits
        /// </summary>
        /// <param name="geo">Geometry</param>
        /// <param name="rayPos">ray position</param>
        /// <param name="rayDir">ray direction</param>
        /// <param name="closestHit">closest hit</param>
        /// <param name="allHits">all hits</param>
        /// <returns>true if an intersection is found</returns>
        public bool IntersectGeometry(BrumeMeshGeometry geo, BrumeVector rayPos, BrumeVector rayDir,  out BrumeIntersectionInfo closestHit, out BrumeIntersectionInfo[] allHits)
        {
            bool b;
            IntersectInformation closest;
            IntersectInformation[] all;
            // The ray is converted to DirectX vectors and tested against the whole mesh; the
            // closest hit is copied out even when nothing is hit, Dist is the distance along the
            // ray and U, V locate the hit inside face FaceIndex.
            b = geo.mesh.Intersect(this.BrumeToDirectXVector(rayPos), this.BrumeToDirectXVector(rayDir), out closest, out all);
            closestHit.Dist = closest.Dist;
            closestHit.FaceIndex = closest.FaceIndex;
            closestHit.U = closest.U;
            closestHit.V = closest.V;
            // BrumeIntersectionInfo must be a value type: a new array already holds default
            // elements whose fields can be written, and the out parameter is filled field by
            // field; allHits gets one entry per DirectX hit, possibly none.
            allHits = new BrumeIntersectionInfo[all.Length];
            for (int i = 0; i < all.Length; i++)
            {
                allHits[i].Dist = all[i].Dist;
                allHits[i].FaceIndex = all[i].FaceIndex;
                allHits[i].U = all[i].U;
                allHits[i].V = all[i].V;
            }
            return b;
        }


        /// <summary>
        /// Compute an intersection between a ray and a geometry subset and return
        /// all the hits
        /// </summary>
        /// <param name="geo">Geometry</param>
        /// <param name="subsetId">id of the subgeometry </param>
        /// <param name="rayPos">ray position</param>
        /// <param name="rayDir">ray direction</param>
        /// <param name="closestHit">closest hit</param>
        /// <param name="allHits">all hits</param>
        /// <returns>true if an intersection is found</returns>
        public bool IntersectGeometrySubset(BrumeMeshGeometry geo, int subsetId, BrumeVector rayPos, BrumeVector rayDir, out BrumeIntersectionInfo closestHit, out BrumeIntersectionInfo[] allHits)
        {
            bool b;
            IntersectInformation closest;
            IntersectInformation[] all;
            // Same copying as IntersectGeometry, but only the faces of attribute subset subsetId
            // are tested.
            b = geo.mesh.IntersectSubset(subsetId, this.BrumeToDirectXVector(rayPos), this.BrumeToDirectXVector(rayDir), out closest, out all);
            closestHit.Dist = closest.Dist;
            closestHit.FaceIndex = closest.FaceIndex;
            closestHit.U = closest.U;
            closestHit.V = closest.V;
            allHits = new BrumeIntersectionInfo[all.Length];
            for (int i = 0; i < all.Length; i++)
            {
                allHits[i].Dist = all[i].Dist;
                allHits[i].FaceIndex = all[i].FaceIndex;
                allHits[i].U = all[i].U;
                allHits[i].V = all[i].V;
            }
            return b;
        }

    /// <summary>
    /// Saves the Back Buffer to a JPEG file
    /// </summary>
    /// <param name="filename">Filename of the saved image</param>
    public void SaveBackBufferToJPG(string filename)
    {
      // Back buffer 0 of swap chain 0, with Mono as the type for non-stereo rendering; the image
      // is written as JPEG whatever the filename extension, and the surface reference is released
      // after saving.
      Surface s=device.GetBackBuffer(0,0,BackBufferType.Mono);
      SurfaceLoader.Save(filename, ImageFileFormat.Jpg,s);
      s.Dispose();
    }


    /// <summary>
    /// Changes the current vertex blending mode
    /// </summary>
    /// <param name="vertexBlend">integer value of the mode</param>
    public void SetVertexBlend(int vertexBlend)
    {
      // The integer is cast directly to the DirectX VertexBlend enum, so callers pass that enum's
      // numeric values; nothing is recorded in EngineRenderStates.
      device.RenderState.VertexBlend= (VertexBlend)vertexBlend;
    }

    /// <summary>
    /// Changes alpha testing
    /// </summary>
    /// <param name="value">alpha testing enabled or not</param>
    public void SetAlphaTest(bool value)
    {
      // Toggles alpha testing without touching the reference value or compare function and without
      // updating EngineRenderStates, unlike SetAlphaTesting.
      device.RenderState.AlphaTestEnable = value;
    }

    /// <summary>
    /// Enables or Disables active clipping planes
    /// </summary>
    /// <param name="enable">choosing</param>
    public void EnableClipPlanes(bool enable)
    {
      // Switches all user clip planes at once and keeps each plane's stored equation.
      if (enable) device.ClipPlanes.EnableAll();
      else device.ClipPlanes.DisableAll();
    }

    /// <summary>
    /// Enables or not the stencil buffer
    /// </summary>
    /// <param name="value">test</param>
    public void SetStencilBuffer(BrumeRenderParams value)
    {
      // STENCIL_ALWAYS_INCREMENT makes the stencil test always pass and increments the value
      // wherever the depth test also passes, so the stencil counts drawn surfaces per pixel: a
      // pixel covered by three surfaces that pass depth ends at 3 after clearing to 0.
      switch (value)
      {
        case BrumeRenderParams.STENCIL_NO:
          device.RenderState.StencilEnable = false;
          break;
        case BrumeRenderParams.STENCIL_ALWAYS_INCREMENT:
          device.RenderState.StencilEnable = true;
          device.RenderState.StencilFunction = Compare.Always;
          device.RenderState.StencilPass = StencilOperation.Increment;
          break;
      }
      brume.EngineRenderStates.StencilBuffer = value;
    }

    /// <summary>
    /// Builds a shader to use with the graphic API
    /// </summary>
    /// <param name="shaderName">name of the shader</param>
    /// <param name="shaderFile">file which contains the shader effect</param>
    /// <returns>the created shader</returns>
    public BrumeShaderImplementation GetShader(string shaderName, string shaderFile)
    {
      // The shader file name is resolved to a full data path before it is handed to
      // DirectX9Shader.
      string path = BrumeFileManager.GetFullPathForData(shaderFile);
      return new DirectX9Shader(brume, shaderName, path);
    }



        /// <summary>
        /// Create a new texture
        /// </summary>
        /// <param name="width">texture height</param>
        /// <param name="height">texture width</param>
        /// <param name="mipmapLevels">texture number of mipmaps levels</param>
        /// <param name="textureFormat">texture format</param>
        /// <returns>texture</returns>
        public BrumeTextureImplementation CreateTexture(int width, int height, int mipmapLevels, BrumeTextureParams textureFormat)
        {
            // Defaults are the managed pool with no usage flags; the format is overwritten from
            // the Brume format just below, so an unmapped Brume format yields Format.Unknown.
            Usage usage = Usage.None;
            Format format = Format.A8R8G8B8;
            Pool pool = Pool.Managed;

            format = DirectX9GraphicApi.GetDirectXTextureFormat(textureFormat);

            switch (textureFormat)
              {
                  // RenderToTexture
                  case BrumeTextureParams.FORMAT_RENDER_TARGET:
                      // Direct3D 9 does not allow render targets in the managed pool, so they go
                      // to the default pool with RenderTarget usage; such textures are released on
                      // device reset, which is why RenderToTexture checks for a disposed texture.
                      pool = Pool.Default;
                      usage = Usage.RenderTarget;
                      break;
            }

            // Created on this API's device with the requested mipmap count; the wrapper receives
            // the width and height as given.
            Texture texture = new Texture(this.GetDevice(), width, height, mipmapLevels, usage, format, pool);

            return new DirectX9Texture(texture, width, height);
        }

        /// <summary>
        /// Recreate a texture (useful when the texture is lost because of a bad graphic card mode swithing)
        /// </summary>
        /// <param name="texture">texture</param>
        /// <param name="textureFormat">format of the texture</param>
        public void RestoreTexture(BrumeTexture texture, BrumeTextureParams textureFormat)
        {
            // Builds a new DirectX texture from the size and mip count stored on the Brume texture
            // and swaps it in as its implementation; none of the old contents carry over.
            BrumeTextureImplementation text = CreateTexture(texture.TextureWidth, texture.TextureHeight, texture.MipmapLevels, textureFormat);
            texture.SetInternal(text);
        }

        /// <summary>
        /// Load a texture
        /// </summary>
        /// <param name="filename">texture file name</param>
        /// <param name="path">path of the texture (complete path if a global texture path is given as input)</param>
        /// <param name="textureWidth">texture width</param>
        /// <param name="textureHeight">texture height</param>
        /// <param name="mipmapLevels">texture number of mipmaps levels</param>
        /// <param name="hasAlpha">texture has an alpha channel ?</param>
        /// <param name="textureFormat">texture format</param>
        /// <returns>texture</returns>
        public BrumeTextureImplementation LoadTexture(string filename, ref string path, ref int textureWidth, ref int textureHeight, ref int mipmapLevels, ref bool hasAlpha, ref BrumeTextureParams textureFormat)
        {
            ImageInformation texinfo;
            try
            {
                // path is an in/out argument: once resolution succeeds it holds the full path, so
                // the caller learns which file was tried even if loading then fails.
                path = BrumeFileManager.GetFullPathForTexture(filename);
                // Only the file's image information is read first, to pick the loader that matches
                // its resource type: 2D, cube or volume.
                texinfo = TextureLoader.ImageInformationFromFile(path);
                BaseTexture texture = null;

                if (texinfo.ResourceType == ResourceType.Texture)
                {
                    texture = TextureLoader.FromFile(this.device, path);
                }
                else if (texinfo.ResourceType == ResourceType.CubeTexture)
                {
                    texture = TextureLoader.FromCubeFile(this.device, path);
                }
                else if (texinfo.ResourceType == ResourceType.VolumeTexture)
                {
                    texture = TextureLoader.FromVolumeFile(this.device, path);
                }
                else
                {
                    // Any other resource type shows a message box and returns null, leaving the
                    // size, mip, alpha and format arguments unchanged.
                    MessageBox.Show("Texture " + path + " format not supported : " + texinfo.ResourceType);
                    return null;
                }

                // Size and mip count come from the image information read above; hasAlpha is set
                // false for every format, and the Brume format is mapped back from the file's
                // DirectX format, becoming FORMAT_UNKNOWN when unmapped.
                textureWidth = texinfo.Width;
                textureHeight = texinfo.Height;
                mipmapLevels = texinfo.MipLevels;
                hasAlpha = false;
                textureFormat = DirectX9GraphicApi.GetBrumeTextureFormat(texinfo.Format);

                return new DirectX9Texture(texture, texinfo.Width, texinfo.Height);
            }
            catch (Exception ex)
            {
                // Any failure from path resolution to loading is logged with the file name and
                // exception text and reported as null instead of being thrown.
                BrumeLog.error(this, "Error loading texture file : " + filename + " (reason:"+ex+")");
                return null;
            }
        }


        /// <summary>
        /// Load bump mapping image and computes it in normal map
        /// </summary>
        /// <param name="filename">image file</param>
        /// <param name="amplitude">bumping amplitude</param>
        /// <returns>converted image</returns>
        public BrumeTexture LoadBumpMapToNormalMap(string filename, float amplitude)
        {
            // A regular Brume texture is built from the file first; its DirectX texture serves as
            // the source height map.
            BrumeTexture tex = new BrumeTexture(brume, filename);
            Texture text = ((DirectX9Texture)tex.GetInternal()).GetTexture();

            try
            {
                // The destination is a single-level A8R8G8B8 texture of the same size in the
                // managed pool; ComputeNormalMap derives normals from slopes of the red channel
                // scaled by amplitude, with InvertSign reversing each normal's direction, and the
                // Brume texture then wraps the result instead of the original image.
                Texture texture = new Texture(this.GetDevice(), tex.TextureWidth, tex.TextureHeight, 1, Usage.None, Format.A8R8G8B8, Pool.Managed);
                TextureLoader.ComputeNormalMap(texture, text, NormalMap.InvertSign, Channel.Red, amplitude);
                ((DirectX9Texture)tex.GetInternal()).SetTexture(texture);
            }
            catch (Exception ex)
            {
                // On failure null is returned and the Brume texture built above is not handed
                // back.
                BrumeLog.error(this, "Error LoadBumpMapToNormalMap texture file : " + filename + " (reason:" + ex + ")");
                return null;
            }

            return tex;
        }





        /// <summary>
        /// Change texture filtering
        /// </summary>
        /// <param name="index">index of texture stage</param>
        /// <param name="value">filtering mode</param>
        public void SetTextureFiltering(int index, BrumeTextureParams value)
        {
            // Only the minification and magnification filters are set, leaving the mip filter
            // unchanged; FILTERING_NO and FILTERING_POINT both select point sampling.
            switch (value)
            {
                case BrumeTextureParams.FILTERING_NO:
                    device.SamplerState[index].MinFilter = TextureFilter.Point;
                    device.SamplerState[index].MagFilter = TextureFilter.Point;
                    break;
                case BrumeTextureParams.FILTERING_LINEAR:
                    device.SamplerState[index].MinFilter = TextureFilter.Linear;
                    device.SamplerState[index].MagFilter = TextureFilter.Linear;
                    break;
                case BrumeTextureParams.FILTERING_POINT:
                    device.SamplerState[index].MinFilter = TextureFilter.Point;
                    device.SamplerState[index].MagFilter = TextureFilter.Point;
                    break;
                case BrumeTextureParams.FILTERING_GAUSSIAN_QUAD:
                    device.SamplerState[index].MinFilter = TextureFilter.GaussianQuad;
                    device.SamplerState[index].MagFilter = TextureFilter.GaussianQuad;
                    break;
                case BrumeTextureParams.FILTERING_PYRAMIDAL_QUAD:
                    device.SamplerState[index].MinFilter = TextureFilter.PyramidalQuad;
                    device.SamplerState[index].MagFilter = TextureFilter.PyramidalQuad;
                    break;
                case BrumeTextureParams.FILTERING_ANISOTROPIC:
                    device.SamplerState[index].MinFilter = TextureFilter.Anisotropic;
                    device.SamplerState[index].MagFilter = TextureFilter.Anisotropic;
                    break;
            }
            brume.EngineRenderStates.TextureStates[index].Filtering = value;
        }


        /// <summary>
        /// Change texture addressing
        /// </summary>
        /// <param name="index">index of texture stage</param>
        /// <param name="value">addressing mode</param>
        public void SetTextureAddressingU(int index, BrumeTextureParams value)
        {
            // Addressing decides how U coordinates outside 0..1 are resolved: Wrap repeats (1.25
            // samples like 0.25), Mirror flips every other repeat (1.25 samples like 0.75), Clamp
            // uses the edge texel, MirrorOnce mirrors once around 0 and then clamps, and Border
            // uses the border color.
            switch (value)
            {
                case BrumeTextureParams.ADDRESSING_BORDER:
                    device.SamplerState[index].AddressU = TextureAddress.Border;
                    break;
                case BrumeTextureParams.ADDRESSING_CLAMP:
                    device.SamplerState[index].AddressU = TextureAddress.Clamp;
                    break;
                case BrumeTextureParams.ADDRESSING_MIRROR:
                    device.SamplerState[index].AddressU = TextureAddress.Mirror;
                    break;
                case BrumeTextureParams.ADDRESSING_MIRROR_ONCE:
                    device.SamplerState[index].AddressU = TextureAddress.MirrorOnce;
                    break;
                case BrumeTextureParams.ADDRESSING_WRAP:
                    device.SamplerState[index].AddressU = TextureAddress.Wrap;
                    break;
            }
            brume.EngineRenderStates.TextureStates[index].AddressingU = value;
        }


        /// <summary>
        /// Change texture addressing
        /// </summary>
        /// <param name="index">index of texture stage</param>
        /// <param name="value">addressing mode</param>
        public void SetTextureAddressingV(int index, BrumeTextureParams value)
        {
            // Same mapping as the U setter, applied to the V coordinate and recorded in
            // AddressingV.
            switch (value)
            {
                case BrumeTextureParams.ADDRESSING_BORDER:
                    device.SamplerState[index].AddressV = TextureAddress.Border;
                    break;
                case BrumeTextureParams.ADDRESSING_CLAMP:
                    device.SamplerState[index].AddressV = TextureAddress.Clamp;
                    break;
                case BrumeTextureParams.ADDRESSING_MIRROR:
                    device.SamplerState[index].AddressV = TextureAddress.Mirror;
                    break;
                case BrumeTextureParams.ADDRESSING_MIRROR_ONCE:
                    device.SamplerState[index].AddressV = TextureAddress.MirrorOnce;
                    break;
                case BrumeTextureParams.ADDRESSING_WRAP:
                    device.SamplerState[index].AddressV = TextureAddress.Wrap;
                    break;
            }
            brume.EngineRenderStates.TextureStates[index].AddressingV = value;
        }

        /// <summary>
        /// Converts a Brume vector in a microsoft one
        /// </summary>
        /// <param name="vector">brume vector</param>
        /// <returns>microsoft vector</returns>
        private Vector3 BrumeToDirectXVector(BrumeVector vector)
        {
            // Component-wise copy with no handedness conversion, so positions keep the Brume
            // vector's axes.
            return new Vector3(vector.X, vector.Y, vector.Z);
        }


        /// <summary>
        /// To dispose all graphic API data
        /// </summary>
        public void Dispose()
        {
            device.Dispose();
        }


        /// <summary>
        /// Clear the backBuffer, Zbuffer and Stencil buffer
        /// </summary>
        /// <param name="clearBackBuffer">deletes back buffer</param>
        /// <param name="clearZBuffer">deletes Z buffer</param>
        /// <param name="clearStencilBuffer">deletes stencil buffer</param>
        /// <param name="backBufferColor">default color of back buffer</param>
        /// <param name="zBufferValue">default depth value</param>
        /// <param name="stencilValue">default stencil value</param>
        public void ClearBuffers(bool clearBackBuffer, bool clearZBuffer, bool clearStencilBuffer, Color backBufferColor, float zBufferValue, int stencilValue)
        {
            // Flags start empty and each requested buffer adds its bit, e.g. back buffer and Z
            // buffer without stencil give Target | ZBuffer; the color, depth and stencil values
            // are always passed, but only flagged buffers use them.
            ClearFlags flags=(ClearFlags)0;
            if (clearBackBuffer) flags |= ClearFlags.Target;
            if (clearZBuffer) flags |= ClearFlags.ZBuffer;
            if (clearStencilBuffer) flags |= ClearFlags.Stencil;

            device.Clear(flags,backBufferColor,zBufferValue,stencilValue);
        }

        /// <summary>
        /// Tells the engine all the primitives of a frame are beginning to be rendered
        /// </summary>
        public void BeginSceneDrawing()
        {
            // Must pair with EndSceneDrawing around the draw calls of a frame, and both must come
            // before PresentBackBuffer.
            device.BeginScene();
        }


        /// <summary>
        /// Tells the engine all the primitives of a frame are finishing to be rendered
        /// </summary>
        public void EndSceneDrawing()
        {
            device.EndScene();
        }


        /// <summary>
        /// To present the Back buffer on the front buffer
        /// </summary>
        public void PresentBackBuffer()
        {
            try
            {
                // A lost device is not treated as an error: the exception is caught, logged only
                // on the change from not lost to lost so repeated failing frames log once, and
                // DeviceLost stays true until AttemptGraphicCardRecovery resets the device.
                device.Present();
            }
            catch (DeviceLostException)
            {
                if (brume.DeviceLost == false)
                    if (BrumeLog.isInfo)
                        BrumeLog.info(this, "DirectX Device was lost");
                brume.DeviceLost = true;
            }
        }

        /// <summary>
        /// Method to recovering the device after a lost when using Exclusive 3D style
        /// </summary>
        public void AttemptGraphicCardRecovery()
        {
            int hr;
            // Polls the cooperative level into hr; one of the two codes checked leaves the device
            // as it is for a later poll, the other triggers ResetDevice, and any other result does
            // nothing.
            device.CheckCooperativeLevel(out hr);
            if (hr == -2005530520)
            {
            }
            else if (hr == -2005530519)
            {
                try
                {
                    // Only a reset that completes clears DeviceLost and logs success; a
                    // DeviceLostException is swallowed, leaving DeviceLost true so a later call
                    // tries again.
                    ResetDevice();
                    brume.DeviceLost = false;
                    BrumeLog.info(this, "Device successfully reset");
                }
                catch (DeviceLostException) { }
            }
        }

        /// <summary>
        /// Converts a Brume matrix in a microsoft one
        /// </summary>
        /// <param name="matrix">brume matrix</param>
        /// <returns>microsoft matrix</returns>
        private Matrix BrumeToDirectXMatrix(BrumeMatrix matrix)
        {
            // All sixteen elements are copied under the same row and column names, so no transpose
            // happens, e.g. a translation stored in the Brume M41, M42, M43 stays in M41, M42,
            // M43.
            Matrix dxmatrix = new Matrix();
            dxmatrix.M11 = matrix.M11;
            dxmatrix.M12 = matrix.M12;
            dxmatrix.M13 = matrix.M13;
            dxmatrix.M14 = matrix.M14;
            dxmatrix.M21 = matrix.M21;
            dxmatrix.M22 = matrix.M22;
            dxmatrix.M23 = matrix.M23;
            dxmatrix.M24 = matrix.M24;
            dxmatrix.M31 = matrix.M31;
            dxmatrix.M32 = matrix.M32;
            dxmatrix.M33 = matrix.M33;
            dxmatrix.M34 = matrix.M34;
            dxmatrix.M41 = matrix.M41;
            dxmatrix.M42 = matrix.M42;
            dxmatrix.M43 = matrix.M43;
            dxmatrix.M44 = matrix.M44;
            return dxmatrix;
        }

        /// <summary>
        /// Return the DirectX texture format given a Brume texture format
        /// </summary>
        /// <param name="format">Brume texture format</param>
        /// <returns>DirectX texture format</returns>
        public static Format GetDirectXTextureFormat(BrumeTextureParams format)
        {
            // Maps each Brume format to the DirectX format of the same name; FORMAT_RENDER_TARGET
            // maps to A8R8G8B8, and any value not listed gives Format.Unknown, the same result
            // FORMAT_UNKNOWN gets.
            switch (format)
            {
                case BrumeTextureParams.FORMAT_UNKNOWN:
                    return Format.Unknown;
                case BrumeTextureParams.FORMAT_RENDER_TARGET:
                    return Format.A8R8G8B8;
                case BrumeTextureParams.FORMAT_R8G8B8:
                    return Format.R8G8B8;
                case BrumeTextureParams.FORMAT_A8R8G8B8:
                    return Format.A8R8G8B8;
                case BrumeTextureParams.FORMAT_X8R8G8B8:
                    return Format.X8R8G8B8;
                case BrumeTextureParams.FORMAT_R5G6B5:
                    return Format.R5G6B5;
                case BrumeTextureParams.FORMAT_X1R5G5B5:
                    return Format.X1R5G5B5;
                case BrumeTextureParams.FORMAT_A1R5G5B5:
                    return Format.A1R5G5B5;
                case BrumeTextureParams.FORMAT_A4R4G4B4:
                    return Format.A4R4G4B4;
                case BrumeTextureParams.FORMAT_R3G3B2:
                    return Format.R3G3B2;
                case BrumeTextureParams.FORMAT_A8:
                    return Format.A8;
                case BrumeTextureParams.FORMAT_A8R3G3B2:
                    return Format.A8R3G3B2;
                case BrumeTextureParams.FORMAT_X4R4G4B4:
                    return Format.X4R4G4B4;
                case BrumeTextureParams.FORMAT_A2B10G10R10:
                    return Format.A2B10G10R10;
                case BrumeTextureParams.FORMAT_A8B8G8R8:
                    return Format.A8B8G8R8;
                case BrumeTextureParams.FORMAT_X8B8G8R8:
                    return Format.X8B8G8R8;
                case BrumeTextureParams.FORMAT_G16R16:
                    return Format.G16R16;
                case BrumeTextureParams.FORMAT_A2R10G10B10:
                    return Format.A2R10G10B10;
                case BrumeTextureParams.FORMAT_A16B16G16R16:
                    return Format.A16B16G16R16;
                case BrumeTextureParams.FORMAT_A8P8:
                    return Format.A8P8;
                case BrumeTextureParams.FORMAT_P8:
                    return Format.P8;
                case BrumeTextureParams.FORMAT_L8:
                    return Format.L8;
                case BrumeTextureParams.FORMAT_A8L8:
                    return Format.A8L8;
                case BrumeTextureParams.FORMAT_A4L4:
                    return Format.A4L4;
                case BrumeTextureParams.FORMAT_V8U8:
                    return Format.V8U8;
                case BrumeTextureParams.FORMAT_L6V5U5:
                    return Format.L6V5U5;
                case BrumeTextureParams.FORMAT_X8L8V8U8:
                    return Format.X8L8V8U8;
                case BrumeTextureParams.FORMAT_Q8W8V8U8:
                    return Format.Q8W8V8U8;
                case BrumeTextureParams.FORMAT_V16U16:
                    return Format.V16U16;
                case BrumeTextureParams.FORMAT_A2W10V10U10:
                    return Format.A2W10V10U10;
                case BrumeTextureParams.FORMAT_D16Lockable:
                    return Format.D16Lockable;
                case BrumeTextureParams.FORMAT_D32:
                    return Format.D32;
                case BrumeTextureParams.FORMAT_D15S1:
                    return Format.D15S1;
                case BrumeTextureParams.FORMAT_D24S8:
                    return Format.D24S8;
                case BrumeTextureParams.FORMAT_D24X8:
                    return Format.D24X8;
                case BrumeTextureParams.FORMAT_D24X4S4:
                    return Format.D24X4S4;
                case BrumeTextureParams.FORMAT_D16:
                    return Format.D16;
                case BrumeTextureParams.FORMAT_L16:
                    return Format.L16;
                case BrumeTextureParams.FORMAT_D32SingleLockable:
                    return Format.D32SingleLockable;
                case BrumeTextureParams.FORMAT_D24SingleS8:
                    return Format.D24SingleS8;
                case BrumeTextureParams.FORMAT_VertexData:
                    return Format.VertexData;
                case BrumeTextureParams.FORMAT_Q16W16V16U16:
                    return Format.Q16W16V16U16;
                case BrumeTextureParams.FORMAT_R16F:
                    return Format.R16F;
                case BrumeTextureParams.FORMAT_G16R16F:
                    return Format.G16R16F;
                case BrumeTextureParams.FORMAT_A16B16G16R16F:
                    return Format.A16B16G16R16F;
                case BrumeTextureParams.FORMAT_R32F:
                    return Format.R32F;
                case BrumeTextureParams.FORMAT_G32R32F:
                    return Format.G32R32F;
                case BrumeTextureParams.FORMAT_A32B32G32R32F:
                    return Format.A32B32G32R32F;
                case BrumeTextureParams.FORMAT_CxV8U8:
                    return Format.CxV8U8;
                case BrumeTextureParams.FORMAT_Multi2Argb8:
                    return Format.Multi2Argb8;
                case BrumeTextureParams.FORMAT_Dxt1:
                    return Format.Dxt1;
                case BrumeTextureParams.FORMAT_Dxt2:
                    return Format.Dxt2;
                case BrumeTextureParams.FORMAT_Yuy2:
                    return Format.Yuy2;
                case BrumeTextureParams.FORMAT_Dxt3:
                    return Format.Dxt3;
                case BrumeTextureParams.FORMAT_Dxt4:
                    return Format.Dxt4;
                case BrumeTextureParams.FORMAT_Dxt5:
                    return Format.Dxt5;
                case BrumeTextureParams.FORMAT_G8R8G8B8:
                    return Format.G8R8G8B8;
                case BrumeTextureParams.FORMAT_R8G8B8G8:
                    return Format.R8G8B8G8;
                case BrumeTextureParams.FORMAT_Uyvy:
                    return Format.Uyvy;
            }
            return Format.Unknown;
        }

        /// <summary>
        /// Return the Brume texture format given a DirectX texture format
        /// </summary>
        /// <param name="format">DirectX texture format</param>
        /// <returns>Brume texture format</returns>
        public static BrumeTextureParams GetBrumeTextureFormat(Format format)
        {
            // Inverse of GetDirectXTextureFormat, except that no DirectX format maps back to
            // FORMAT_RENDER_TARGET: a render target created as A8R8G8B8 comes back as
            // FORMAT_A8R8G8B8. Unlisted formats give FORMAT_UNKNOWN.
            switch (format)
            {
                case Format.Unknown:
                    return BrumeTextureParams.FORMAT_UNKNOWN;
                case Format.R8G8B8:
                    return BrumeTextureParams.FORMAT_R8G8B8;
                case Format.A8R8G8B8:
                    return BrumeTextureParams.FORMAT_A8R8G8B8;
                case Format.X8R8G8B8:
                    return BrumeTextureParams.FORMAT_X8R8G8B8;
                case Format.R5G6B5:
                    return BrumeTextureParams.FORMAT_R5G6B5;
                case Format.X1R5G5B5:
                    return BrumeTextureParams.FORMAT_X1R5G5B5;
                case Format.A1R5G5B5:
                    return BrumeTextureParams.FORMAT_A1R5G5B5;
                case Format.A4R4G4B4:
                    return BrumeTextureParams.FORMAT_A4R4G4B4;
                case Format.R3G3B2:
                    return BrumeTextureParams.FORMAT_R3G3B2;
                case Format.A8:
                    return BrumeTextureParams.FORMAT_A8;
                case Format.A8R3G3B2:
                    return BrumeTextureParams.FORMAT_A8R3G3B2;
                case Format.X4R4G4B4:
                    return BrumeTextureParams.FORMAT_X4R4G4B4;
                case Format.A2B10G10R10:
                    return BrumeTextureParams.FORMAT_A2B10G10R10;
                case Format.A8B8G8R8:
                    return BrumeTextureParams.FORMAT_A8B8G8R8;
                case Format.X8B8G8R8:
                    return BrumeTextureParams.FORMAT_X8B8G8R8;
                case Format.G16R16:
                    return BrumeTextureParams.FORMAT_G16R16;
                case Format.A2R10G10B10:
                    return BrumeTextureParams.FORMAT_A2R10G10B10;
                case Format.A16B16G16R16:
                    return BrumeTextureParams.FORMAT_A16B16G16R16;
                case Format.A8P8:
                    return BrumeTextureParams.FORMAT_A8P8;
                case Format.P8:
                    return BrumeTextureParams.FORMAT_P8;
                case Format.L8:
                    return BrumeTextureParams.FORMAT_L8;
                case Format.A8L8:
                    return BrumeTextureParams.FORMAT_A8L8;
                case Format.A4L4:
                    return BrumeTextureParams.FORMAT_A4L4;
                case Format.V8U8:
                    return BrumeTextureParams.FORMAT_V8U8;
                case Format.L6V5U5:
                    return BrumeTextureParams.FORMAT_L6V5U5;
                case Format.X8L8V8U8:
                    return BrumeTextureParams.FORMAT_X8L8V8U8;
                case Format.Q8W8V8U8:
                    return BrumeTextureParams.FORMAT_Q8W8V8U8;
                case Format.V16U16:
                    return BrumeTextureParams.FORMAT_V16U16;
                case Format.A2W10V10U10:
                    return BrumeTextureParams.FORMAT_A2W10V10U10;
                case Format.D16Lockable:
                    return BrumeTextureParams.FORMAT_D16Lockable;
                case Format.D32:
                    return BrumeTextureParams.FORMAT_D32;
                case Format.D15S1:
                    return BrumeTextureParams.FORMAT_D15S1;
                case Format.D24S8:
                    return BrumeTextureParams.FORMAT_D24S8;
                case Format.D24X8:
                    return BrumeTextureParams.FORMAT_D24X8;
                case Format.D24X4S4:
                    return BrumeTextureParams.FORMAT_D24X4S4;
                case Format.D16:
                    return BrumeTextureParams.FORMAT_D16;
                case Format.L16:
                    return BrumeTextureParams.FORMAT_L16;
                case Format.D32SingleLockable:
                    return BrumeTextureParams.FORMAT_D32SingleLockable;
                case Format.D24SingleS8:
                    return BrumeTextureParams.FORMAT_D24SingleS8;
                case Format.VertexData:
                    return BrumeTextureParams.FORMAT_VertexData;
                case Format.Q16W16V16U16:
                    return BrumeTextureParams.FORMAT_Q16W16V16U16;
                case Format.R16F:
                    return BrumeTextureParams.FORMAT_R16F;
                case Format.G16R16F:
                    return BrumeTextureParams.FORMAT_G16R16F;
                case Format.A16B16G16R16F:
                    return BrumeTextureParams.FORMAT_A16B16G16R16F;
                case Format.R32F:
                    return BrumeTextureParams.FORMAT_R32F;
                case Format.G32R32F:
                    return BrumeTextureParams.FORMAT_G32R32F;
                case Format.A32B32G32R32F:
                    return BrumeTextureParams.FORMAT_A32B32G32R32F;
                case Format.CxV8U8:
                    return BrumeTextureParams.FORMAT_CxV8U8;
                case Format.Multi2Argb8:
                    return BrumeTextureParams.FORMAT_Multi2Argb8;
                case Format.Dxt1:
                    return BrumeTextureParams.FORMAT_Dxt1;
                case Format.Dxt2:
                    return BrumeTextureParams.FORMAT_Dxt2;
                case Format.Yuy2:
                    return BrumeTextureParams.FORMAT_Yuy2;
                case Format.Dxt3:
                    return BrumeTextureParams.FORMAT_Dxt3;
                case Format.Dxt4:
                    return BrumeTextureParams.FORMAT_Dxt4;
                case Format.Dxt5:
                    return BrumeTextureParams.FORMAT_Dxt5;
                case Format.G8R8G8B8:
                    return BrumeTextureParams.FORMAT_G8R8G8B8;
                case Format.R8G8B8G8:
                    return BrumeTextureParams.FORMAT_R8G8B8G8;
                case Format.Uyvy:
                    return BrumeTextureParams.FORMAT_Uyvy;
            }
            return BrumeTextureParams.FORMAT_UNKNOWN;
        }

        /// <summary>
        /// Return the DirectX texture argument method given a Brume texture argument method
        /// </summary>
        /// <param name="arg">Brume texture argument method</param>
        /// <returns>DirectX texture argument method</returns>
        private TextureArgument GetDirectXTextureArgument(BrumeTextureParams arg)
        {
            // Maps Brume argument sources to stage arguments; an unlisted value falls back to
            // Current, the output of the previous stage.
            switch (arg)
            {
                case BrumeTextureParams.ARG_CONSTANT:
                    return TextureArgument.Constant;
                case BrumeTextureParams.ARG_CURRENT:
                    return TextureArgument.Current;
                case BrumeTextureParams.ARG_DIFFUSE:
                    return TextureArgument.Diffuse;
                case BrumeTextureParams.ARG_SPECULAR:
                    return TextureArgument.Specular;
                case BrumeTextureParams.ARG_TEMP_REGISTER:
                    return TextureArgument.Temp;
                case BrumeTextureParams.ARG_TEXTURE:
                    return TextureArgument.TextureColor;
                case BrumeTextureParams.ARG_TEXTURE_FACTOR:
                    return TextureArgument.TFactor;
            }
            return TextureArgument.Current;
        }

        /// <summary>
        /// Return the DirectX texture operation given a Brume texture operation
        /// </summary>
        /// <param name="op">Brume texture operation</param>
        /// <returns>DirectX texture operation</returns>
        private TextureOperation GetDirectXTextureOperation(BrumeTextureParams op)
        {
            // Maps Brume stage operations, e.g. OP_MODULATE gives Arg1*Arg2 so 0.5 and 0.8 give
            // 0.4, and OP_MODULATE_2X doubles that to 0.8; an unlisted value falls back to
            // SelectArg1, which passes argument 1 through unchanged.
            switch (op)
            {
                case BrumeTextureParams.OP_ADD:
                    return TextureOperation.Add;
                case BrumeTextureParams.OP_ADD_SIGNED:
                    return TextureOperation.AddSigned;
                case BrumeTextureParams.OP_ADD_SIGNED_2X:
                    return TextureOperation.AddSigned2X;
                case BrumeTextureParams.OP_ADD_SMOOTH:
                    return TextureOperation.AddSmooth;
                case BrumeTextureParams.OP_BLEND_CURRENT_ALPHA:
                    return TextureOperation.BlendCurrentAlpha;
                case BrumeTextureParams.OP_BLEND_DIFFUSE_ALPHA:
                    return TextureOperation.BlendDiffuseAlpha;
                case BrumeTextureParams.OP_BLEND_FACTOR_ALPHA:
                    return TextureOperation.BlendFactorAlpha;
                case BrumeTextureParams.OP_BLEND_TEXTURE_ALPHA:
                    return TextureOperation.BlendTextureAlpha;
                case BrumeTextureParams.OP_BLEND_TEXTURE_ALPHA_PM:
                    return TextureOperation.BlendTextureAlphaPM;
                case BrumeTextureParams.OP_DISABLE:
                    return TextureOperation.Disable;
                case BrumeTextureParams.OP_DOT_PRODUCT3:
                    return TextureOperation.DotProduct3;
                case BrumeTextureParams.OP_MODULATE:
                    return TextureOperation.Modulate;
                case BrumeTextureParams.OP_MODULATE_2X:
                    return TextureOperation.Modulate2X;
                case BrumeTextureParams.OP_MODULATE_4X:
                    return TextureOperation.Modulate4X;
                case BrumeTextureParams.OP_PRE_MODULATE:
                    return TextureOperation.PreModulate;
                case BrumeTextureParams.OP_SELECT_ARG1:
                    return TextureOperation.SelectArg1;
                case BrumeTextureParams.OP_SELECT_ARG2:
                    return TextureOperation.SelectArg2;
                case BrumeTextureParams.OP_SUBSTRACT:
                    return TextureOperation.Subtract;
                case BrumeTextureParams.OPCOLOR_BUMP_ENVIRONMENT_MAP:
                    return TextureOperation.BumpEnvironmentMap;
                case BrumeTextureParams.OPCOLOR_BUMP_ENVIRONMENT_MAP_LUMINANCE:
                    return TextureOperation.BumpEnvironmentMapLuminance;
                case BrumeTextureParams.OPCOLOR_MODULATE_ALPHA_ADD_COLOR:
                    return TextureOperation.ModulateAlphaAddColor;
                case BrumeTextureParams.OPCOLOR_MODULATE_COLOR_ADD_ALPHA:
                    return TextureOperation.ModulateColorAddAlpha;
                case BrumeTextureParams.OPCOLOR_MODULATE_INVERT_ALPHA_ADD_COLOR:
                    return TextureOperation.ModulateInvAlphaAddColor;
                case BrumeTextureParams.OPCOLOR_MODULATE_INVERT_COLOR_ADD_ALPHA:
                    return TextureOperation.ModulateInvColorAddAlpha;
            }
            return TextureOperation.SelectArg1;
        }

        /// <summary>
        /// Set a Brume texture argument
        /// </summary>
        /// <param name="index">stage index</param>
        /// <param name="arg">the method</param>
        /// <param name="invert"> invert the argument color</param>
        public void SetTextureAlphaArg1(int index, BrumeTextureParams arg, bool invert)
        {
            // The source is set first and the Complement flag ORed on afterwards, so the stage
            // reads 1 minus the value, e.g. an alpha of 0.25 becomes 0.75.
            device.TextureState[index].AlphaArgument1 = GetDirectXTextureArgument(arg);
            if (invert) device.TextureState[index].AlphaArgument1 |= TextureArgument.Complement;
            brume.EngineRenderStates.TextureStates[index].AlphaArg1 = arg;
            brume.EngineRenderStates.TextureStates[index].AlphaArg1Invert = invert;
        }

        /// <summary>
        /// Set a Brume texture argument
        /// </summary>
        /// <param name="index">stage index</param>
        /// <param name="arg">the method</param>
        /// <param name="invert"> invert the argument color</param>
        public void SetTextureAlphaArg2(int index, BrumeTextureParams arg, bool invert)
        {
            // Second alpha argument, with the same inversion rule as the first.
            device.TextureState[index].AlphaArgument2 = GetDirectXTextureArgument(arg);
            if (invert) device.TextureState[index].AlphaArgument2 |= TextureArgument.Complement;
            brume.EngineRenderStates.TextureStates[index].AlphaArg2 = arg;
            brume.EngineRenderStates.TextureStates[index].AlphaArg2Invert = invert;
        }

        /// <summary>
        /// Set a Brume texture operation
        /// </summary>
        /// <param name="index">stage index</param>
        /// <param name="op">texture operation</param>
        public void SetTextureAlphaOperation(int index, BrumeTextureParams op)
        {
            // Combines the two alpha arguments of the stage; the color channel has its own
            // operation set through SetTextureColorOperation.
            device.TextureState[index].AlphaOperation = GetDirectXTextureOperation(op);
            brume.EngineRenderStates.TextureStates[index].AlphaOperation = op;
        }

        /// <summary>
        /// Set a Brume texture argument
        /// </summary>
        /// <param name="index">stage index</param>
        /// <param name="arg">the method</param>
        /// <param name="invert"> invert the argument color</param>
        /// <param name="copyAlpha">replicate the alpha to the color channels</param>
        public void SetTextureColorArg1(int index, BrumeTextureParams arg, bool invert, bool copyAlpha)
        {
            // Modifier flags are ORed onto the mapped source, e.g. ARG_TEXTURE with invert and
            // copyAlpha both true becomes TextureColor | Complement | AlphaReplicate, giving the
            // texel's alpha in every channel, inverted.
            device.TextureState[index].ColorArgument1 = GetDirectXTextureArgument(arg);
            if (invert) device.TextureState[index].ColorArgument1 |= TextureArgument.Complement;
            if (copyAlpha) device.TextureState[index].ColorArgument1 |= TextureArgument.AlphaReplicate;
            brume.EngineRenderStates.TextureStates[index].ColorArg1 = arg;
            brume.EngineRenderStates.TextureStates[index].ColorArg1Invert = invert;
            brume.EngineRenderStates.TextureStates[index].ColorArg1ReplaceByAlpha = copyAlpha;
        }

        /// <summary>
        /// Set a Brume texture argument
        /// </summary>
        /// <param name="index">stage index</param>
        /// <param name="arg">the method</param>
        /// <param name="invert"> invert the argument color</param>
        /// <param name="copyAlpha">replicate the alpha to the color channels</param>
        public void SetTextureColorArg2(int index, BrumeTextureParams arg, bool invert, bool copyAlpha)
        {
            // Second color argument, with the same inversion and alpha-replication modifiers as
            // the first.
            device.TextureState[index].ColorArgument2 = GetDirectXTextureArgument(arg);
            if (invert) device.TextureState[index].ColorArgument2 |= TextureArgument.Complement;
            if (copyAlpha) device.TextureState[index].ColorArgument2 |= TextureArgument.AlphaReplicate;
            brume.EngineRenderStates.TextureStates[index].ColorArg2 = arg;
            brume.EngineRenderStates.TextureStates[index].ColorArg2Invert = invert;
            brume.EngineRenderStates.TextureStates[index].ColorArg2ReplaceByAlpha = copyAlpha;
        }

        /// <summary>
        /// Set a Brume texture operation
        /// </summary>
        /// <param name="index">stage index</param>
        /// <param name="op">texture operation</param>
        public void SetTextureColorOperation(int index, BrumeTextureParams op)
        {
            // Setting OP_DISABLE as a color operation also turns off every later stage in
            // Direct3D.
            device.TextureState[index].ColorOperation = GetDirectXTextureOperation(op);
            brume.EngineRenderStates.TextureStates[index].ColorOperation = op;
        }

        /// <summary>
        /// Set a Brume constant color
        /// </summary>
        /// <param name="index">stage index</param>
        /// <param name="col">constant color</param>
        public void SetTextureConstantColor(int index, Color col)
        {
            // Per-stage constant that arguments set to ARG_CONSTANT read.
            device.TextureState[index].ConstantColor =col;
            brume.EngineRenderStates.TextureStates[index].ConstantColor = col;
        }

        /// <summary>
        /// Set a Brume result destination
        /// </summary>
        /// <param name="index">stage index</param>
        /// <param name="arg">the method</param>
        public void SetTextureResultDestination(int index, BrumeTextureParams arg)
        {
            // Chooses where the stage's result goes: Current feeds the next stage, Temp stores it
            // in the temporary register readable later through ARG_TEMP_REGISTER.
            device.TextureState[index].ResultArgument = GetDirectXTextureArgument(arg);
            brume.EngineRenderStates.TextureStates[index].ResultDestination = arg;
        }

        /// <summary>
        /// Set a Brume bump offset
        /// </summary>
        /// <param name="index">stage index</param>
        /// <param name="value">bump offset</param>
        public void SetBumpEnvironmentLuminanceOffset(int index, float value)
        {
            // Offset and scale apply only with the OPCOLOR_BUMP_ENVIRONMENT_MAP_LUMINANCE
            // operation, where luminance = texel luminance * scale + offset.
            device.TextureState[index].BumpEnvironmentLuminanceOffset = value;
            brume.EngineRenderStates.TextureStates[index].BumpEnvironmentLuminanceOffset = value;
        }

        /// <summary>
        /// Set a Brume bump scale
        /// </summary>
        /// <param name="index">stage index</param>
        /// <param name="value">bump scale</param>
        public void SetBumpEnvironmentLuminanceScale(int index, float value)
        {
            device.TextureState[index].BumpEnvironmentLuminanceScale = value;
            brume.EngineRenderStates.TextureStates[index].BumpEnvironmentLuminanceScale = value;
        }

        /// <summary>
        /// Set a Brume bump value
        /// </summary>
        /// <param name="index">stage index</param>
        /// <param name="value">bump matrix value</param>
        public void SetBumpEnvironmentMaterial00(int index, float value)
        {
            // The four BumpEnvironmentMaterial values form a 2x2 matrix applied to the du, dv bump
            // offsets: 00=1, 01=0, 10=0, 11=1 passes offsets unchanged, while setting 00 and 11 to
            // 2 doubles them.
            device.TextureState[index].BumpEnvironmentMaterial00 = value;
            brume.EngineRenderStates.TextureStates[index].BumpEnvironmentMaterial00 = value;
        }

        /// <summary>
        /// Set a Brume bump value
        /// </summary>
        /// <param name="index">stage index</param>
        /// <param name="value">bump matrix value</param>
        public void SetBumpEnvironmentMaterial01(int index, float value)
        {
            device.TextureState[index].BumpEnvironmentMaterial01 = value;
            brume.EngineRenderStates.TextureStates[index].BumpEnvironmentMaterial01 = value;
        }

        /// <summary>
        /// Set a Brume bump value
        /// </summary>
        /// <param name="index">stage index</param>
        /// <param name="value">bump matrix value</param>
        public void SetBumpEnvironmentMaterial10(int index, float value)
        {
            device.TextureState[index].BumpEnvironmentMaterial10 = value;
            brume.EngineRenderStates.TextureStates[index].BumpEnvironmentMaterial10 = value;
        }

        /// <summary>
        /// Set a Brume bump value
        /// </summary>
        /// <param name="index">stage index</param>
        /// <param name="value">bump matrix value</param>
        public void SetBumpEnvironmentMaterial11(int index, float value)
        {
            device.TextureState[index].BumpEnvironmentMaterial11 = value;
            brume.EngineRenderStates.TextureStates[index].BumpEnvironmentMaterial11 = value;
        }

        /// <summary>
        /// Set Texture coordinates
        /// </summary>
        /// <param name="index">stage index</param>
        /// <param name="value">texture coordinates</param>
        public void SetTextureCoordinatesIndex(int index, BrumeTextureParams value)
        {
            // The result packs the generation mode and the coordinate set: COORD_TEXTUREn gives n,
            // while generated modes add the set number to the mode value, e.g.
            // COORD_SPHERE_MAPPING_TEX2 gives SphereMap + 2; COORD_VERTEX and unlisted values both
            // give 0.
            int i = 0;
            switch (value)
            {
                case BrumeTextureParams.COORD_VERTEX:
                    i = 0;
                    break;
                case BrumeTextureParams.COORD_TEXTURE0:
                    i = 0;
                    break;
                case BrumeTextureParams.COORD_TEXTURE1:
                    i = 1;
                    break;
                case BrumeTextureParams.COORD_TEXTURE2:
                    i = 2;
                    break;
                case BrumeTextureParams.COORD_TEXTURE3:
                    i = 3;
                    break;
                case BrumeTextureParams.COORD_TEXTURE4:
                    i = 4;
                    break;
                case BrumeTextureParams.COORD_TEXTURE5:
                    i = 5;
                    break;
                case BrumeTextureParams.COORD_TEXTURE6:
                    i = 6;
                    break;
                case BrumeTextureParams.COORD_TEXTURE7:
                    i = 7;
                    break;
                case BrumeTextureParams.COORD_TEXTURE8:
                    i = 8;
                    break;
                case BrumeTextureParams.COORD_SPHERE_MAPPING_TEX0:
                    i = ((int)TextureCoordinateIndex.SphereMap);
                    break;
                case BrumeTextureParams.COORD_SPHERE_MAPPING_TEX1:
                    i = ((int)TextureCoordinateIndex.SphereMap) + 1;
                    break;
                case BrumeTextureParams.COORD_SPHERE_MAPPING_TEX2:
                    i = ((int)TextureCoordinateIndex.SphereMap) + 2;
                    break;
                case BrumeTextureParams.COORD_SPHERE_MAPPING_TEX3:
                    i = ((int)TextureCoordinateIndex.SphereMap) + 3;
                    break;
                case BrumeTextureParams.COORD_SPHERE_MAPPING_TEX4:
                    i = ((int)TextureCoordinateIndex.SphereMap) + 4;
                    break;
                case BrumeTextureParams.COORD_SPHERE_MAPPING_TEX5:
                    i = ((int)TextureCoordinateIndex.SphereMap) + 5;
                    break;
                case BrumeTextureParams.COORD_SPHERE_MAPPING_TEX6:
                    i = ((int)TextureCoordinateIndex.SphereMap) + 6;
                    break;
                case BrumeTextureParams.COORD_SPHERE_MAPPING_TEX7:
                    i = ((int)TextureCoordinateIndex.SphereMap) + 7;
                    break;
                case BrumeTextureParams.COORD_SPHERE_MAPPING_TEX8:
                    i = ((int)TextureCoordinateIndex.SphereMap) + 8;
                    break;
                case BrumeTextureParams.COORD_CAMERA_SPACE_REFL_VECTOR_TEX0:
                    i = ((int)TextureCoordinateIndex.CameraSpaceReflectionVector);
                    break;
                case BrumeTextureParams.COORD_CAMERA_SPACE_REFL_VECTOR_TEX1:
                    i = ((int)TextureCoordinateIndex.CameraSpaceReflectionVector) + 1;
                    break;
                case BrumeTextureParams.COORD_CAMERA_SPACE_REFL_VECTOR_TEX2:
                    i = ((int)TextureCoordinateIndex.CameraSpaceReflectionVector) + 2;
                    break;
                case BrumeTextureParams.COORD_CAMERA_SPACE_REFL_VECTOR_TEX3:
                    i = ((int)TextureCoordinateIndex.CameraSpaceReflectionVector) + 3;
                    break;
                case BrumeTextureParams.COORD_CAMERA_SPACE_REFL_VECTOR_TEX4:
                    i = ((int)TextureCoordinateIndex.CameraSpaceReflectionVector) + 4;
                    break;
                case BrumeTextureParams.COORD_CAMERA_SPACE_REFL_VECTOR_TEX5:
                    i = ((int)TextureCoordinateIndex.CameraSpaceReflectionVector) + 5;
                    break;
                case BrumeTextureParams.COORD_CAMERA_SPACE_REFL_VECTOR_TEX6:
                    i = ((int)TextureCoordinateIndex.CameraSpaceReflectionVector) + 6;
                    break;
                case BrumeTextureParams.COORD_CAMERA_SPACE_REFL_VECTOR_TEX7:
                    i = ((int)TextureCoordinateIndex.CameraSpaceReflectionVector) + 7;
                    break;
                case BrumeTextureParams.COORD_CAMERA_SPACE_REFL_VECTOR_TEX8:
                    i = ((int)TextureCoordinateIndex.CameraSpaceReflectionVector) + 8;
                    break;
                case BrumeTextureParams.COORD_CAMERA_SPACE_POSITION_TEX0:
                    i = ((int)TextureCoordinateIndex.CameraSpacePosition);
                    break;
                case BrumeTextureParams.COORD_CAMERA_SPACE_POSITION_TEX1:
                    i = ((int)TextureCoordinateIndex.CameraSpacePosition) + 1;
                    break;
                case BrumeTextureParams.COORD_CAMERA_SPACE_POSITION_TEX2:
                    i = ((int)TextureCoordinateIndex.CameraSpacePosition) + 2;
                    break;
                case BrumeTextureParams.COORD_CAMERA_SPACE_POSITION_TEX3:
                    i = ((int)TextureCoordinateIndex.CameraSpacePosition) + 3;
                    break;
                case BrumeTextureParams.COORD_CAMERA_SPACE_POSITION_TEX4:
                    i = ((int)TextureCoordinateIndex.CameraSpacePosition) + 4;
                    break;
                case BrumeTextureParams.COORD_CAMERA_SPACE_POSITION_TEX5:
                    i = ((int)TextureCoordinateIndex.CameraSpacePosition) + 5;
                    break;
                case BrumeTextureParams.COORD_CAMERA_SPACE_POSITION_TEX6:
                    i = ((int)TextureCoordinateIndex.CameraSpacePosition) + 6;
                    break;
                case BrumeTextureParams.COORD_CAMERA_SPACE_POSITION_TEX7:
                    i = ((int)TextureCoordinateIndex.CameraSpacePosition) + 7;
                    break;
                case BrumeTextureParams.COORD_CAMERA_SPACE_POSITION_TEX8:
                    i = ((int)TextureCoordinateIndex.CameraSpacePosition) + 8;
                    break;
                case BrumeTextureParams.COORD_CAMERA_SPACE_NORMAL_TEX0:
                    i = ((int)TextureCoordinateIndex.CameraSpaceNormal);
                    break;
                case BrumeTextureParams.COORD_CAMERA_SPACE_NORMAL_TEX1:
                    i = ((int)TextureCoordinateIndex.CameraSpaceNormal) + 1;
                    break;
                case BrumeTextureParams.COORD_CAMERA_SPACE_NORMAL_TEX2:
                    i = ((int)TextureCoordinateIndex.CameraSpaceNormal) + 2;
                    break;
                case BrumeTextureParams.COORD_CAMERA_SPACE_NORMAL_TEX3:
                    i = ((int)TextureCoordinateIndex.CameraSpaceNormal) + 3;
                    break;
                case BrumeTextureParams.COORD_CAMERA_SPACE_NORMAL_TEX4:
                    i = ((int)TextureCoordinateIndex.CameraSpaceNormal) + 4;
                    break;
                case BrumeTextureParams.COORD_CAMERA_SPACE_NORMAL_TEX5:
                    i = ((int)TextureCoordinateIndex.CameraSpaceNormal) + 5;
                    break;
                case BrumeTextureParams.COORD_CAMERA_SPACE_NORMAL_TEX6:
                    i = ((int)TextureCoordinateIndex.CameraSpaceNormal) + 6;
                    break;
                case BrumeTextureParams.COORD_CAMERA_SPACE_NORMAL_TEX7:
                    i = ((int)TextureCoordinateIndex.CameraSpaceNormal) + 7;
                    break;
                case BrumeTextureParams.COORD_CAMERA_SPACE_NORMAL_TEX8:
                    i = ((int)TextureCoordinateIndex.CameraSpaceNormal) + 8;
                    break;
            }
            // The device receives the packed integer, while the record keeps the Brume enum value.
            device.TextureState[index].TextureCoordinateIndex = i;
            brume.EngineRenderStates.TextureStates[index].TextureCoordinatesIndex = value;
        }

        /// <summary>
        /// Set Texture transforms
        /// </summary>
        /// <param name="index">stage index</param>
        /// <param name="value">texture transform</param>
        /// <param name="transform">texture transform matrix</param>
        public void SetTextureTransform(int index, BrumeTextureParams value, BrumeMatrix transform)
        {
            TransformType texType;
            switch (value)
            {
                case BrumeTextureParams.TRANSFORM_NO:
                    // Disables the stage's texture transform and leaves that stage's transform
                    // matrix as it was.
                    device.TextureState[index].TextureTransform = TextureTransform.Disable;
                    break;
                case BrumeTextureParams.TRANSFORM_PROJECT_3:
                    // Count3 | Projected makes the stage use three transformed coordinates and
                    // divide the first two by the third, e.g. (2, 4, 2) samples at (1, 2).
                    device.TextureState[index].TextureTransform = TextureTransform.Count3 | TextureTransform.Projected;
                    texType = TransformType.Texture0;
                    // The stage index selects the matching texture transform slot; an index
                    // outside 0..7 leaves Texture0.
                    switch (index)
                    {
                        case 0: texType = TransformType.Texture0; break;
                        case 1: texType = TransformType.Texture1; break;
                        case 2: texType = TransformType.Texture2; break;
                        case 3: texType = TransformType.Texture3; break;
                        case 4: texType = TransformType.Texture4; break;
                        case 5: texType = TransformType.Texture5; break;
                        case 6: texType = TransformType.Texture6; break;
                        case 7: texType = TransformType.Texture7; break;
                    }
                    device.SetTransform(texType, BrumeToDirectXMatrix(transform));
                    break;
                case BrumeTextureParams.TRANSFORM_PROJECT_4:
                    // Count4 | Projected divides the first three coordinates by the fourth, e.g.
                    // (2, 2, 2, 2) becomes (1, 1, 1).
                    device.TextureState[index].TextureTransform = TextureTransform.Count4 | TextureTransform.Projected;
                    texType = TransformType.Texture0;
                    switch (index)
                    {
                        case 0: texType = TransformType.Texture0; break;
                        case 1: texType = TransformType.Texture1; break;
                        case 2: texType = TransformType.Texture2; break;
                        case 3: texType = TransformType.Texture3; break;
                        case 4: texType = TransformType.Texture4; break;
                        case 5: texType = TransformType.Texture5; break;
                        case 6: texType = TransformType.Texture6; break;
                        case 7: texType = TransformType.Texture7; break;
                    }
                    device.SetTransform(texType, BrumeToDirectXMatrix(transform));
                    break;
            }
            brume.EngineRenderStates.TextureStates[index].TextureTransform = value;
        }


        /// <summary>
        /// Set Texture factor color
        /// </summary>
        /// <param name="col">texture factor color</param>
        public void SetTexturesFactor(Color col)
        {
            // The device takes the factor as a packed ARGB integer and the record keeps the Color;
            // stage arguments set to ARG_TEXTURE_FACTOR read it.
            device.RenderState.TextureFactor = col.ToArgb();
            brume.EngineRenderStates.TexturesFactor = col;
        }

    }
}
