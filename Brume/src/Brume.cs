using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;

using System.Windows.Forms;
using System.ComponentModel;

namespace Brume
{
    /// <summary> Brume is a general purpose 3D engine. It uses several libraries as :
    /// DirectX3D SDK / DirectX9, ODE for collision and physics.
    /// </summary>
    public abstract class Brume : Form
	{
		#region PInvoke

		/// <summary>
		/// Mirrors the Win32 MSG layout so PeekMessage can fill it. Only the return value is used;
		/// the contents are never read.
		/// </summary>
		[StructLayout (LayoutKind.Sequential, CharSet=CharSet.Auto)]
		public struct Message
		{
			public IntPtr hWnd;
			public IntPtr msg;
			public IntPtr wParam;
			public IntPtr lParam;
			public uint   time;
			public Point  p;
		}
		[DllImport("User32.dll", CharSet=CharSet.Auto)]
		public static extern bool PeekMessage(out Message msg, IntPtr hWnd, uint messageFilterMin, uint messageFilterMax, uint flags);

		/// <summary>
		/// Win32 WS_* style bits for SetStyle. Several names share a value (Group and MinimizeBox,
		/// TabStop and MaximizeBox), so flag names printed from a combined value can be misleading.
		/// </summary>
		[Flags]
		public enum WindowStyles : uint
		{
			Overlapped = 0x00000000,
			Popup = 0x80000000,
			Child = 0x40000000,
			Minimize = 0x20000000,
			Visible = 0x10000000,
			Disabled = 0x08000000,
			ClipSiblings = 0x04000000,
			ClipChildren = 0x02000000,
			Maximize = 0x01000000,
			Caption = 0x00C00000,
			Border = 0x00800000,
			DlgFrame = 0x00400000,
			VScroll = 0x00200000,
			HScroll = 0x00100000,
			SystemMenu = 0x00080000,
			ThickFrame = 0x00040000,
			Group = 0x00020000,
			TabStop = 0x00010000,
			MinimizeBox = 0x00020000,
			MaximizeBox = 0x00010000,
			Tiled = Overlapped,
			Iconic = Minimize,
			SizeBox = ThickFrame,
			/// <summary>
			/// Declared before OverlappedWindow yet refers to it. C# resolves enum members
			/// regardless of order, so this is legal.
			/// </summary>
			TiledWindow = OverlappedWindow,
			OverlappedWindow = Overlapped | Caption | SystemMenu | ThickFrame | MinimizeBox | MaximizeBox,
			PopupWindow = Popup | Border | SystemMenu,
			ChildWindow = Child
		}

		[DllImport("User32.dll", EntryPoint="SetWindowLong", CharSet=CharSet.Auto)]
		private static extern IntPtr SetWindowLongStyle(IntPtr hWnd, int index, WindowStyles style);

		[DllImport("User32.dll", EntryPoint="GetWindowLong", CharSet=CharSet.Auto)]
		private static extern long GetWindowLongStyle(IntPtr hWnd, int index);

		#endregion
		/// <summary> Flag meaning the application runs/renders in fullscreen mode, or the other way around. </summary>
        public const int BRUME_FULLSCREEN   =  0;
		/// <summary> Flag meaning the application runs/renders in window mode, or the other way around. </summary>
        public const int BRUME_WINDOWED     =  1;

		/// <summary> Flag meaning the 3D engine won't handle Full Screen Antialiasing. </summary>
		public const int BRUME_FSA_NONE             = 0;
		/// <summary> Flag meaning the 3D engine will use Full Screen Antialiasing with non maskable level. </summary>
		public const int BRUME_FSA_NON_MASKABLE_1   = 1;
	
#pragma warning disable 1591
		// Fps display attributes
		float fpsRecordTime;
		int currentFps;
		public int             FPS;

		// Stats...
		/// <summary> Statistical data. </summary>
		public BrumeStatistics Statistics        = new BrumeStatistics();
		/// <summary> Not to be used. </summary>
        public BrumeStatistics CurrentStatistics = new BrumeStatistics();
			
		// Times attributes
		protected float lastRenderStartTimeMs;
		protected float renderStartTimeMs;
		protected float elapsedTimeMs;
		protected float pauseStartTimeMs;	// used to handle pauses in the game

		protected float physicsTimeMs;
		protected float lastPhysicsTimeMs;

	
		protected bool  paused;			// means the game is paused
		protected bool  doStats = false;// display statistics or not
		bool            pause;			// execution flag

		// Brume initialisation states
		/// <summary> Brume window/screen width. </summary>
		public int            BrumeWidth  = 800;
		/// <summary> Brume window/screen height. </summary>
		public int			  BrumeHeight = 600;
        /// <summary> Description of initial states of the 3D engine. </summary>
		public BrumeInitStates InitStates = new BrumeInitStates();

		// Brume rendering states
		/// <summary> Contains the current renderstates, valid in rendering calls. </summary>
		public BrumeRenderStates EngineRenderStates = new BrumeRenderStates();

        // Device state
		public bool DeviceLost;
		bool minimized;
		/// <summary> Debug console to display logs, console entries, statistics, etc. </summary>
		public BrumeDebug DebugConsole;


		// Objects
		/// <summary> Array of BrumeObject representing camera and its states. See BrumeObject definition. </summary>
		public List<BrumeObject>         Cameras   = new List<BrumeObject>(10);

	    List<BrumeObject> objects = new List<BrumeObject>(20);
	    
		// This list of objects permit persistant internal objects to get rendered in a loop
		/// <summary> Internal objects, rendered with the internal renderer. </summary>
		public List<BrumeObject> Internals              = new List<BrumeObject>(10);
		// Meshes / Materials / Textures
		/// <summary> Contains all loaded meshes. </summary>
		public Dictionary<string, BrumeMesh>     Meshes    = new Dictionary<string, BrumeMesh>(20);
		/// <summary> Contains all created materials. </summary>
		public Dictionary<string, BrumeMaterial> Materials = new Dictionary<string, BrumeMaterial>(20);
		/// <summary> Contains all loaded textures. </summary>
		public Dictionary<string, BrumeTexture>  Textures  = new Dictionary<string, BrumeTexture>(20);
       
		// RenderTexture :
		// The dictionnary keeps track of all the rendertextures created
		// The dictionnary keys contains all the textures created to render on
		// The dictionnary content is the plane where the texture is visible
		/// <summary> Dictionary containing all the render-to-texture. BrumeTexture key is the texture created to render on, BrumePlane is the associated object where it will be rendered. </summary>
		public Dictionary<BrumeTexture,BrumePlane> RenderTextures = new Dictionary<BrumeTexture,BrumePlane>(1);
		// Internals
		List<BrumeObject> _lstObjectToAdd    = new List<BrumeObject>(10);
		List<BrumeObject> _lstObjectToRemove = new List<BrumeObject>(10);
        
		// System static elements

		/// <summary> Brume reference to the debug font. </summary>
		public BrumeFont DebugFont;
		/// <summary> Brume reference to the comic font. </summary>
		public BrumeFont ComicFont;
        /// <summary> String containing the characters available in comic font. </summary>
        string COMIC_FONT_MAP   = "1234567890abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ&é\"'(-è_à)=°+^¨$ù%*,?;.:/!|~#{[\\@";

        /// <summary> Brume reference to the arial font. </summary>
        public BrumeFont ArialFont;
        /// <summary> String containing the characters available in arial font. </summary>
        string ARIAL_FONT_MAP   = "1234567890abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ&é\"'(-è_çà)=°+^¨$£ù%*µ,?;.:/!§~#{[|`\\@]}¤²<>€";

        /// <summary> No image to be displayed, used for producing text... unused. </summary>
		public static string NO_IMAGE = "no_image.tga";

		/// <summary> Default material used for rendering. </summary>
        public BrumeMaterial DefaultMaterial;
		/// <summary> Global ambient light. </summary>
        public Color GlobalAmbientLight;
		/// <summary> Fill color of the rendering buffer. </summary>
		public Color BufferClearColor;

		/// <summary> Not used. </summary>
		public BrumeShader GlobalShader;
		/// <summary> Brume window and components rendering on any container control, you could use a panel for example. </summary>
        public Control ControlToRender
        {
            get { return _ctrlToRender; }
            set { _ctrlToRender = value; }
        }

		// 3D device interface
		/// <summary> Reference to the 3D engine. For now, it is DirectX9. </summary>
        public BrumeGraphicApi GraphicApi;
        /// <summary> Description of the graphic card capabilities. See Brume3DCardCaps for details. </summary>
		public Brume3DCardCaps  GraphicCardCaps;

		/// <summary> Rendering algorithm used for the scene objects. </summary>
		public BrumeRenderer GlobalRenderer;
		/// <summary> Used for rendering internal components. </summary>
		public BrumeRenderer InternalRenderer;

		/// <summary> Pointer to the plane where a texture is currently rendered. </summary>
		public BrumePlane CurrentRenderToTexturePlane;

		/// <summary> Self explained. </summary>
        public bool EngineStarted;		// Used to know if Window.Draw can be called
        
		/// <summary> Represents the camera currently used for rendering. </summary>
        public BrumeCamera  ActiveCamera;

		// Mouse attributes
        /// <summary> Mouse X position in window's client area. </summary>
		public int         WindowMouseX;
		/// <summary> Mouse Y position in window's client area. </summary>
		public int         WindowMouseY;
		/// <summary> Mouse X position on the screen. </summary>
		public int         ScreenMouseX;
		/// <summary> Mouse Y position on the screen. </summary>
		public int         ScreenMouseY;
		/// <summary> Self describing. </summary>
		public int         MouseDeltaX;
		/// <summary> Self describing. </summary>
		public int         MouseDeltaY;
		/// <summary> Mouse's wheel. </summary>
		public int         MouseDeltaZ;
		// Physics
		/// <summary> Reference to the physics world, uses the Ode library. </summary>
		public BrumePhysics PhysicsWorld {
			get { return physicsWorld; }
			set { physicsWorld = value; }
		}
		/// <summary> Collision detection / handling. </summary>
		public BrumeCollisions CollisionWorld {
			get { return collisionWorld; }
			set { collisionWorld = value; }
		}
		BrumePhysics physicsWorld;
		BrumeCollisions collisionWorld;
		// Render to texture
		Control _ctrlToRender;
		Message msg = new Message();
#pragma warning restore 1591

		/// <summary> Default Brume constructor, needed by game constructor. </summary>
		protected Brume()
		{
			Text = "Brume";

			// Renderers and physics are created here, before InitStates may be replaced. The
			// device itself is only created later, in BrumeInit.
			GraphicApi    = new DirectX9GraphicApi(this);  
			GlobalRenderer = new BrumeAlphaLastSortedSubsetRenderer(this);
			InternalRenderer = new BrumeAlphaLastSortedRenderer(this);

			PhysicsWorld = new BrumePhysics(this);

			ControlToRender = this;
		}
		/// <summary> Constructor to be called from game constructor with a personalised BrumeInitStates. It could be custom graphic card caps, window size, fullscreen parameters, window style, etc.</summary>
		/// <param name="initStates">Parameters to initialize the 3D engine with.</param>
		protected Brume(BrumeInitStates initStates) : this()
		{
			InitStates = initStates;
		}
		
		// Initialisation and finalisation of the Brume system
		/// <summary> Initializes the Brume 3D engine. Needed in Play(). </summary>
		/// <returns>True if the initialization succeeded.</returns>
		protected bool BrumeInit()
		{
			// A null InitStates, for example passed to the second constructor, is replaced with
			// defaults.
			if(InitStates == null) { InitStates = new BrumeInitStates(); }

			GraphicApi.InitEngineMode(InitStates);

			if(GraphicApi.IsInitialized())
			{
				collisionWorld = new BrumeCollisions(this);

				GlobalAmbientLight = Color.Gray;
				BufferClearColor   = Color.Black;
				GlobalShader = null;

				// Texture state arrays are sized to the card's texture stage count, which the
				// BrumeRestore loop and ComputeObjectStates then iterate.
				EngineRenderStates.Init(InitStates, GraphicCardCaps.MaxNbrOfTextures);

				InitDefaultObjects();

				// GameInit runs after the default meshes exist but before FirstInits. Meshes the
				// game creates here still get FirstInit.
				GameInit();

				// DebugConsole is only created on success. If init fails, the event handlers that
				// use it without a null check will throw.
				DebugConsole = new BrumeDebug(this);
				DebugConsole.InitDebugConsole();

				FirstInits();
				// Pushes every render state to the device and initializes all meshes and objects.
				// The device-reset handler runs the same step.
				BrumeRestore();
			}

			return GraphicApi.IsInitialized();

		}


	    /// <summary> Destroys the Brume 3D engine. Called on closing. </summary>
		protected void BrumeDestroy()
		{
			// Marked uninitialized first so the idle loop stops rendering while resources are
			// released.
			GraphicApi.SetInitialized(false);
			BrumeLost();
			LastDestroys();
			PhysicsWorld.Destroy();
			PhysicsWorld = null;
			GraphicApi.Dispose();
		}

		/// <summary> Game specific initialization, to be implemented in final class. </summary>
		protected abstract void GameInit();

		/// <summary> Called at the end at the end of Brume initialization. To be implemented in final class. </summary>
		protected virtual void AfterFirstInit()
		{
		}
		/// <summary> Called when rendering is done. To be implemented in final class. </summary>
		protected virtual void AfterRendering()
		{
		}

        #region Play
		/// <summary> Starts Brume application. </summary>
        protected void Play()
        {
			if(BrumeLog.isInfo) 
			{
				BrumeLog.info(this,  "--------------------------------------------------------------------------------");
				BrumeLog.info(this, "Brume is playing !");
				BrumeLog.info(this,  "--------------------------------------------------------------------------------");
			}

            try
            {
                BrumeKeyboard.Init(this, 200);
                BrumeMouse.Init(this);
                BrumeSound.Init(this);
                BrumeVideo.Init(this);

                // The result is ignored. If initialization fails, the form still runs, and the
                // idle loop just never renders.
                BrumeInit();

                AfterFirstInit();

                EngineStarted = true;

				lastRenderStartTimeMs = AvgStatTimer.TimeMs();
				lastPhysicsTimeMs = 0;

                // The Idle handler is attached just before Application.Run, after EngineStarted
                // and the timers have been set.
                Application.Idle += new System.EventHandler(OnApplicationIdle);

                // This runs and executes this Brume application
                Application.Run(this);
            }
            catch (Exception e)
            {
				BrumeLog.error(this, "Brume error : " + e);
                MessageBox.Show("Brume error : " + e);
				// Rethrowing with throw e resets the stack trace to this line.
				throw e;
            }
			finally
			{
				if(BrumeLog.isInfo) 
				{
					BrumeLog.info(this, "--------------------------------------------------------------------------------");
					BrumeLog.info(this,  "Brume vanishes !");
					BrumeLog.info(this, "--------------------------------------------------------------------------------");
				}
			}
        }


		void OnApplicationIdle(object sender, System.EventArgs e)
		{
			// Runs back-to-back frames for as long as the message queue stays empty. When a
			// message arrives the loop returns, WinForms handles it, and the next Idle event comes
			// back here.
			while(IsAppStillIdle())
			{
				if(doStats)
				{
					AvgStatTimer.Start("main loop");
				}

				// Device lost from alt-tab
				if(DeviceLost)
					GraphicApi.AttemptGraphicCardRecovery();

				// Render scene if exclusive mode and not minimized
				if(GraphicApi.IsInitialized() && !DeviceLost && !minimized)
				{
					// Get current time and reset console's consumed time
					if(doStats)
					{
						renderStartTimeMs = AvgStatTimer.Start("move & render");
					}
					else
					{
						renderStartTimeMs = AvgStatTimer.TimeMs();
					}


					// Publishes the number of frames counted over the last second or more. The
					// counter then restarts from this frame's start time. For example, 61 frames
					// inside 1003 ms gives FPS = 61.
					if(renderStartTimeMs - fpsRecordTime >= 1000f)
					{
						FPS = currentFps;
						fpsRecordTime = renderStartTimeMs;
						currentFps = 0;
					}

					// Copy statistical data
					Statistics.CopyTo(CurrentStatistics);
					Statistics.Reset();

					// Time elapsed since the last time Draw() was called
					elapsedTimeMs = renderStartTimeMs - lastRenderStartTimeMs;
					lastRenderStartTimeMs = renderStartTimeMs;

					// Move objects according to elpased time
					if(doStats)
					{
						AvgStatTimer.Start("move scene");
					}

					MoveScene(elapsedTimeMs);

					if(doStats)
					{
						AvgStatTimer.Stop("move scene");
					}

					// Time taken by the physics step itself is measured here. The next frame
					// subtracts it from its elapsed time.
					physicsTimeMs = AvgStatTimer.TimeMs();

					// Move Physics
					PhysicsWorld.Move(elapsedTimeMs - lastPhysicsTimeMs);

					lastPhysicsTimeMs = AvgStatTimer.TimeMs() - physicsTimeMs;

					// Render scene with debug console
					if(doStats)
					{
						AvgStatTimer.Start("render scene");
					}

					// The frame is counted only after it is rendered. Skipped frames (lost device,
					// minimized or deactivated) never add to FPS.
					Render(elapsedTimeMs, true);

					if(doStats)
					{
						AvgStatTimer.Stop("render scene");
					}
					
					currentFps ++;

					if(doStats)
					{
						AvgStatTimer.Stop("move & render");
					}

					// Present the backbuffer content to the display
					GraphicApi.PresentBackBuffer();

					AfterRendering();
				}
				else
				{
					// Added for the case where the debug console was pressed, then units were selected with the mouse
					// doStats was on, so it was working on phantom units for several seconds so, it's
					// too seconds of time to compensate...
					System.Threading.Thread.Sleep(500);

					// On alt+tabbing the demo definitely !
					lastRenderStartTimeMs = AvgStatTimer.TimeMs();
					// Zero makes the first frame back give physics the full elapsed time, with
					// nothing subtracted.
					lastPhysicsTimeMs = 0;
				}

				if(doStats)
				{
					AvgStatTimer.Stop("main loop");
				}
			}
		}

		/// <summary> Called on form closing to destroy the Brume application. </summary>
		/// <param name="e">Handed to the Closing handlers; when one cancels, the application keeps running.</param>
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			base.OnClosing(e);
			if(e.Cancel)
				return;

			// The window is hidden before teardown so no more frames appear on a device being
			// destroyed.
			this.Hide();
			BrumeDestroy();
			BrumeKeyboard.Free();
			BrumeSound.Destroy();
			BrumeVideo.Destroy();

			if(BrumeLog.isInfo)
			{
				BrumeLog.info(this,  "Average times :\n" + AvgStatTimer.Dump());
			}
		}

		/// <summary>
		/// True only when the form exists and no message of any kind is waiting. Flags 0 means
		/// PeekMessage only looks and leaves the message in the queue for WinForms.
		/// </summary>
		bool IsAppStillIdle()
		{
			// Only return if the form has been created
			if (!Created)
				return false;
    
			// Check the PeekMessage thingie
			return !PeekMessage(out msg, System.IntPtr.Zero, 0, 0, 0);
		}
		#endregion		

		/// <summary> Sets the window's style. See Brume.WindowStyles enumeration. </summary>
		/// <param name="window">Window handler, this.Handle for example.</param>
		/// <param name="newStyle">New style of the window, see Brume.WindowStyles.</param>
		public static void SetStyle(IntPtr window, WindowStyles newStyle)
		{
			// -16 is the GWL_STYLE index. It replaces the whole style with newStyle instead of
			// adding bits to it.
			SetWindowLongStyle(window, -16, newStyle);
		}
		
		/// <summary> Gets the window's style. See Brume.WindowStyles enumeration. </summary>
		/// <param name="window">Window handler, this.Handle for example.</param>
		/// <returns>Window's style, see Brume.WindowStyles.</returns>
		public static int GetStyle(IntPtr window)
		{
			// Reads the same GWL_STYLE index as SetStyle, and the result is cast down to int.
			return (int) GetWindowLongStyle(window, -16);
		}

		/// <summary> Get the amount of BrumeObject at this moment. </summary>
		/// <returns>Amount of BrumeObject at this moment.</returns>
		public int GetNbrObjects() 
		{
			return objects.Count;
		}
		/// <summary> Add a BrumeObject to Brume. </summary>
		/// <param name="obj">Any object from an inherited class of this one.</param>
		public void AddObject(BrumeObject obj) 
		{ 
			// Objects are not added straight away. They wait in a queue that MoveScene moves into
			// objects at the start of the next frame, so callers can add objects while the list is
			// being iterated.
			_lstObjectToAdd.Add(obj);
		}
		
		/// <summary> Remove a BrumeObject from brume rendering. </summary>
		/// <param name="obj">Object to remove.</param>
		/// <returns>True if object was removed.</returns>
		public bool RemoveObject(BrumeObject obj) 
		{
			// Also deferred until the next MoveScene. The return value is always true, whether or
			// not obj was ever in the list. The object still moves and renders until then.
			_lstObjectToRemove.Add(obj);

			return true;
		}
		
		/// <summary> Return the whole list of BrumeObject and it's sons recursively. </summary>
		/// <returns>A list containing all created instances of BrumeObject.</returns>
		public List<BrumeObject> GetObjects()
		{
			// Returns the live list, not a copy. Other code here locks this same list while
			// iterating it.
			return objects;
		}
		#region DestroyInits and restoring objects
		void FirstInits()
		{
			foreach(BrumeMesh mesh in Meshes.Values)
			{
				mesh.FirstInit();
				// Marks each mesh so InitObject does not repeat FirstInit for it.
				mesh.firstInitDone = true;
			}

			InitStates.FirstTimeInitialized = true;
		}
		void LastDestroys()
		{	
			foreach(BrumeMesh mesh in Meshes.Values)
			{
				mesh.LastDestroy();
			}
		}

		/// <summary> Init BrumeObject, BrumeObject's functions Init. </summary>
		/// <param name="obj">The BrumeObject to init. </param>
		public void InitObject(BrumeObject obj)
		{
			if(obj.Mesh != null)
			{
				// Meshes are shared, so the flags make sure FirstInit and Init each run once per
				// mesh, whichever object arrives first.
				if(!obj.Mesh.firstInitDone)
				{
					obj.Mesh.FirstInit();
					obj.Mesh.firstInitDone = true;
				}
				if(!obj.Mesh.initDone)
				{
					obj.Mesh.Init();
					obj.Mesh.initDone = true;
				}
			}

			if(!obj.IsInitDone)
			{
				obj.Init();
				obj.IsInitDone = true;
			}
		}
		
		/// <summary> Destroy an BrumeObject, not just its references. Should only be called from BrumeObject, use RemoveObject to remove it from rendering. </summary>
		/// <param name="obj">Object to be destroyed.</param>
		public void DestroyObject(BrumeObject obj)
		{
			if(obj.Mesh != null)
			{
				obj.Mesh.Destroy();
				obj.Mesh.LastDestroy();

				// Removes by the mesh's name. Other objects that share this mesh keep a reference
				// to it after it is destroyed.
				Meshes.Remove(obj.Mesh.name);
			}

			obj.Destroy();

			// Removal is queued, so the destroyed object stays in objects until the next
			// MoveScene.
			RemoveObject(obj);
		}
		
		// Restore objects render states
		void BrumeRestore()
		{
			// Notify the engine not to render on Texture
			EngineRenderStates.RenderOnTexture = false;

			// Driver states
			GraphicApi.SetAmbientLight(GlobalAmbientLight);
			GraphicApi.SetPerspective(EngineRenderStates.Perspective);
			GraphicApi.SetZbuffered(EngineRenderStates.ZBuffered);
			GraphicApi.SetZwriting(EngineRenderStates.ZWriting);
			GraphicApi.SetLighted(EngineRenderStates.Lighted);
			GraphicApi.SetSpecularLighting(EngineRenderStates.SpecularLighting);
			GraphicApi.SetFillMode(EngineRenderStates.FillMode);
			GraphicApi.SetCulling(EngineRenderStates.Culling);    
			GraphicApi.SetShading(EngineRenderStates.Shading);
			GraphicApi.SetAlphaTesting(EngineRenderStates.AlphaTesting, EngineRenderStates.AlphaTestingValue);
			GraphicApi.SetAlphaBlending(EngineRenderStates.AlphaBlending);
			GraphicApi.SetMaterial(EngineRenderStates.material);
			GraphicApi.SetTexturesFactor(EngineRenderStates.TexturesFactor);
			GraphicApi.SetMaterialAmbientColorSource(EngineRenderStates.MaterialAmbientColorSource);
			GraphicApi.SetMaterialDiffuseColorSource(EngineRenderStates.MaterialDiffuseColorSource);
			GraphicApi.SetMaterialEmissiveColorSource(EngineRenderStates.MaterialEmissiveColorSource);
			GraphicApi.SetMaterialSpecularColorSource(EngineRenderStates.MaterialSpecularColorSource);
            GraphicApi.SetStencilBuffer(EngineRenderStates.StencilBuffer);

			// Texture states
            for(int i = 0; i < EngineRenderStates.Texture.Length; i++)
            {
				GraphicApi.SetTexture(i, EngineRenderStates.Texture[i]);
				GraphicApi.SetTextureAlphaArg1(i, EngineRenderStates.TextureStates[i].AlphaArg1, EngineRenderStates.TextureStates[i].AlphaArg1Invert);
				GraphicApi.SetTextureAlphaArg2(i, EngineRenderStates.TextureStates[i].AlphaArg2, EngineRenderStates.TextureStates[i].AlphaArg2Invert);
				GraphicApi.SetTextureAlphaOperation(i, EngineRenderStates.TextureStates[i].AlphaOperation);
				GraphicApi.SetTextureColorArg1(i, EngineRenderStates.TextureStates[i].ColorArg1, EngineRenderStates.TextureStates[i].ColorArg1Invert, EngineRenderStates.TextureStates[i].ColorArg1ReplaceByAlpha);
				GraphicApi.SetTextureColorArg2(i, EngineRenderStates.TextureStates[i].ColorArg2, EngineRenderStates.TextureStates[i].ColorArg2Invert, EngineRenderStates.TextureStates[i].ColorArg2ReplaceByAlpha);
				GraphicApi.SetTextureColorOperation(i, EngineRenderStates.TextureStates[i].ColorOperation);
				GraphicApi.SetTextureConstantColor(i, EngineRenderStates.TextureStates[i].ConstantColor);
				GraphicApi.SetTextureResultDestination(i, EngineRenderStates.TextureStates[i].ResultDestination);
				GraphicApi.SetTextureCoordinatesIndex(i, EngineRenderStates.TextureStates[i].TextureCoordinatesIndex);
				// Bump-environment values are reset to zero rather than taken from
				// EngineRenderStates.
				GraphicApi.SetBumpEnvironmentLuminanceOffset(i, 0);
				GraphicApi.SetBumpEnvironmentLuminanceScale(i, 0);
				GraphicApi.SetBumpEnvironmentMaterial00(i, 0);
				GraphicApi.SetBumpEnvironmentMaterial01(i, 0);
				GraphicApi.SetBumpEnvironmentMaterial10(i, 0);
				GraphicApi.SetBumpEnvironmentMaterial11(i, 0);
				GraphicApi.SetTextureTransform(i, EngineRenderStates.TextureStates[i].TextureTransform, EngineRenderStates.TextureStates[i].TextureTransformMatrix);
				GraphicApi.SetTextureFiltering(i, EngineRenderStates.TextureStates[i].Filtering);
				GraphicApi.SetTextureAddressingU(i, EngineRenderStates.TextureStates[i].AddressingU);
				GraphicApi.SetTextureAddressingV(i, EngineRenderStates.TextureStates[i].AddressingV);
			}

			// Init objects
			foreach(BrumeMesh BrumeM in Meshes.Values)
			{
				BrumeM.Init();
				BrumeM.initDone = true;
			}

			lock(objects) 
			{
				foreach(BrumeObject BrumeObj in objects)
				{
					BrumeObj.Init();
					BrumeObj.IsInitDone = true;
				}
			}

			foreach(BrumeObject BrumeObj in Internals)
			{
				BrumeObj.Init();
				BrumeObj.IsInitDone = true;
			}

			DebugConsole.ResetDebugConsole();
		}
	
		/// <summary>
		/// The device-lost and shutdown counterpart of BrumeRestore: it releases the same set of
		/// meshes and objects. Cameras recompute their projection here.
		/// </summary>
		protected virtual void BrumeLost()
		{
			foreach(BrumeMesh BrumeM in Meshes.Values)
			{
				BrumeM.Destroy();
			}
			lock(objects) 
			{
				foreach(BrumeObject BrumeObj in objects)
				{
					BrumeObj.Destroy();
				}
            }

			foreach(BrumeObject BrumeObj in Internals)
			{
				BrumeObj.Destroy();
			}

			foreach(BrumeCamera Cam in Cameras)
			{
				Cam.ComputeProjection();
			}		
		}

		// Initialisation of all static objects
		private void InitDefaultObjects()
		{
			// Shapes
            DefaultMaterial = new BrumeMaterial(this, "defaultMaterial");
            BrumeMaterial material_1 = new BrumeMaterial(this, "redMaterial");
            material_1.SetGlobalReflection(255, 0, 0);
            material_1 = new BrumeMaterial(this, "greenMaterial");
            material_1.SetGlobalReflection(0, 255, 0);
            material_1 = new BrumeMaterial(this, "blueMaterial");
            material_1.SetGlobalReflection(0, 0, 255);

            // Sphere mesh instance
            new BrumeSphereMeshTextured(this, "sphereMesh", 1, 10, 10);
			new BrumeSphereMeshTextured(this, "smallSphereMesh", 0.01f, 10, 10);
			
			// Cube mesh instance
			new BrumeCubeMeshTextured(this, "cubeMesh");

			// x for directx
			new BrumeXMesh(this, "camera", "camera.x", false);

			new BrumeVectorMeshColored(this, "vector", Color.Green);

			BrumeCubeMeshTextured FrustumMesh = new BrumeCubeMeshTextured(this, "frustumMesh");
			FrustumMesh.VbDynamic = true;

			new BrumeQuadGridMeshTextured(this, "simpleQuadMesh", 1, 1, 1, 1, 1);

			GetTexture("frustum.jpg");  

            BrumeTexture base_tex = this.GetTexture("comics.png");
			BrumeQuadGridMeshTextured comicFontMesh = new BrumeQuadGridMeshTextured(this, "comicFontMesh", 24, 30, base_tex.TextureWidth, base_tex.TextureHeight, COMIC_FONT_MAP.Length);

			ComicFont = new BrumeFont(this, "Comic Font", comicFontMesh, COMIC_FONT_MAP);
			// The font's constructor is assumed to add it through AddObject. This queued removal
			// moves it from the scene list to Internals.
			RemoveObject(ComicFont);
			Internals.Add(ComicFont);
			ComicFont.RenderStates.Texture[0] = base_tex;
			ComicFont.RenderStates.Perspective = BrumeRenderParams.PERSPECTIVE_HUD;
			ComicFont.RenderStates.UseOwnAmbientLight = true;
			ComicFont.Size = 15;
			ComicFont.Pos.Z = 0.02f;

            base_tex = this.GetTexture("arial.png");
			BrumeQuadGridMeshTextured arialFontMesh = new BrumeQuadGridMeshTextured(this, "arialFontMesh", 32, 32, base_tex.TextureWidth, base_tex.TextureHeight, ARIAL_FONT_MAP.Length);

            ArialFont = new BrumeFont(this, "Arial Font", arialFontMesh, ARIAL_FONT_MAP);
            RemoveObject(ArialFont);
			Internals.Add(ArialFont);
            ArialFont.RenderStates.Texture[0] = base_tex;
            ArialFont.RenderStates.Perspective = BrumeRenderParams.PERSPECTIVE_HUD;
            ArialFont.RenderStates.UseOwnAmbientLight = true;
            ArialFont.Size = 16;

			new BrumeQuadGridMeshTextured(this, "debugFontMesh", 32, 32, base_tex.TextureWidth, base_tex.TextureHeight, ARIAL_FONT_MAP.Length);

			// DebugFont reuses arialFontMesh. The debugFontMesh created above is only registered,
			// never used here.
			DebugFont = new BrumeFont(this, "Arial Font", arialFontMesh, ARIAL_FONT_MAP);
			RemoveObject(DebugFont);
			Internals.Add(DebugFont);
			DebugFont.RenderStates.Texture[0] = base_tex;
			DebugFont.RenderStates.Perspective = BrumeRenderParams.PERSPECTIVE_HUD;
			DebugFont.RenderStates.Lighted = false;
			DebugFont.Size = 14;
		}
		#endregion

		#region Scene Display

		// Scene management and Render methods
		/// <summary> Moves the scene according to the elapsed time. Should not be used. </summary>
		/// <param name="fElapsedTime">Time elapsed since last call.</param>
		protected virtual void MoveScene(float fElapsedTime)
		{
            BrumeMouse.GetMouseDelta(out MouseDeltaX, out MouseDeltaY, out MouseDeltaZ);
            ScreenMouseX = Control.MousePosition.X;
            ScreenMouseY = Control.MousePosition.Y;

			// Adds are applied before removes. An object added and removed in the same frame
			// therefore ends up not in the list.
			foreach(BrumeObject obj in _lstObjectToAdd)
			{
				InitObject(obj);
				lock(objects)
				{
					objects.Add(obj);
				}
			}

			// Beware : it's not at the beginning of the loop because of the REMOVE
			// of the demos made in scene which activates/desactivates an object
			foreach(BrumeObject obj in _lstObjectToRemove)
			{
				lock(objects)
				{
					objects.Remove(obj);
				}
			}

			// Both queues are cleared only after they have been applied. Anything queued during
			// the move calls below waits for the next frame.
			_lstObjectToAdd.Clear();
			_lstObjectToRemove.Clear();

			BrumeAnimationManager.Move(fElapsedTime);
			
			// Cameras move first, so objects that billboard see this frame's camera matrix in
			// MoveObject.
			MoveObjects(Cameras, fElapsedTime);
			MoveObjects(objects, fElapsedTime);
			MoveObjects(Internals, fElapsedTime);

			DebugConsole.Move(fElapsedTime);
		}

		/// <summary> Renders the scene. Should not be used, as Render should be used. </summary>
		protected virtual void RenderScene()
		{
			// Ensure that the 3D device is ready
			EngineRenderStates.Perspective = BrumeRenderParams.PERSPECTIVE_RESET;

			if (ActiveCamera != null)
			{
				ActiveCamera.Render();
			}

			GlobalRenderer.Render(objects);
			InternalRenderer.Render(Internals);
		}

		/// <summary> Render scene, clears buffers, start and end scene drawing. </summary>
		/// <param name="fElapsedTime">The time elapsed since last call.</param>
		/// <param name="withConsole">Render the debug console or not.</param>
		public void Render(float fElapsedTime, bool withConsole)
		{
			// While rendering into a texture, the render-to-texture pass is skipped to prevent
			// nested passes.
			if(!EngineRenderStates.RenderOnTexture)
			{
				RenderToTextures(fElapsedTime);
			}

			// Ensure that the 3D device is ready
			GraphicApi.ClearBuffers(true, true, true, BufferClearColor, 1f, 0);

			GraphicApi.BeginSceneDrawing();

			GraphicApi.SetMaterial(DefaultMaterial);

			RenderScene();

			// Should be eliminated
			if(withConsole)
				DebugConsole.Render(fElapsedTime);

			GraphicApi.EndSceneDrawing();

			// Pic grabbers
			if(withConsole)
				if(BrumeKeyboard.IsPressedDelayed(BrumeKey.SysRq, fElapsedTime))
				{
					DebugConsole.TakeScreenShot("Screenshot");
				}
		}
		#endregion

		#region Objects Manipulation

		/// <summary> Calculate world transformation for each BrumeObject and moves it. </summary>
		/// <param name="list">BrumeObject list to manipulate.</param>
		/// <param name="fElapsedTime">Time to pass during movement.</param>
		protected void MoveObjects(List<BrumeObject> list, float fElapsedTime)
		{
			lock(list)
			{ 
				foreach(BrumeObject obj in list)
				{
					ComputeObjectWorldTransform(obj, fElapsedTime, true);
				}
			}
		}
		
		/// <summary> Calculate world transformation of a given BrumeObject.</summary>
		/// <param name="obj">BrumeObject to manipulate.</param>
		/// <param name="fElapsedTime">Time elapsed.</param>
		/// <param name="recurse">Must call its childs methods.</param>
		protected void ComputeObjectWorldTransform(BrumeObject obj, float fElapsedTime, bool recurse)
		{
			// Saves the previous transforms before any change, so code further on can compare this
			// frame with the last one.
			obj.LastLocalTransformation = obj.LocalTransformation;
			obj.LastWorldTransformation = obj.WorldTransformation;
			
			// Call Physics engine to move object
			if(obj.PhysicsBody != null) { PhysicsWorld.MoveObject(obj); }

			obj.Move(fElapsedTime);

			// Once a static object has been transformed one time, its matrix is frozen. Later
			// changes to Pos or Size have no effect until AlreadyTransformed is cleared.
			if (!obj.AlreadyTransformed)
			{
				MoveObject(obj);
			}

			// Children are handled after the parent's world matrix is computed, because MoveObject
			// multiplies by Parent.WorldTransformation.
			if(recurse && (obj.Childs.Count > 0) )
				MoveObjects(obj.Childs, fElapsedTime);

			// Call Collision engine to move object
			if(obj.HasCollisionShapes()) 
			{ 
				CollisionWorld.MoveShapes(obj);
			}
		}

		/// <summary> Calculate world transformation for each BrumeCamera and moves it. </summary>
		/// <param name="list">BrumeCamera list to manipulate.</param>
		/// <param name="fElapsedTime">Time to pass during movement.</param>
		protected void MoveCameras(List<BrumeCamera> list, float fElapsedTime)
		{
			foreach(BrumeCamera obj in list)
			{
				obj.Move(fElapsedTime);

				if (!obj.AlreadyTransformed)
				{
					MoveObject(obj);
				}
			}
		}
		
		/// <summary> Calculate world transformation of a given BrumeObject.</summary>
		/// <param name="obj">BrumeObject concerned by the computing.</param>
		public void MoveObject(BrumeObject obj)
		{
			// Builds local = Scale × Rotation, then writes the translation into row 4, in DirectX
			// row-vector convention. The matrix rows are the object's Right, Up and Dir axes.
			BrumeMatrix rotationMatrix = BrumeMatrix.Identity;

			// Beware of some problems due to Right/Up/Dir modifications...
            if(obj.Billboarding)
            {
                // Billboarding needs ActiveCamera to be set, or this line throws a null reference.
                // The translation is cleared so only the camera's orientation is kept.
                rotationMatrix = ActiveCamera.BillboardMatrix;
                rotationMatrix.M41 = 0.0f;
                rotationMatrix.M42 = 0.0f;
                rotationMatrix.M43 = 0.0f;
                rotationMatrix.M44 = 1.0f;
            }
            else
            {
				rotationMatrix.M11 = obj.Right.X;
				rotationMatrix.M12 = obj.Right.Y;
				rotationMatrix.M13 = obj.Right.Z;

				rotationMatrix.M21 = obj.Up.X;
				rotationMatrix.M22 = obj.Up.Y;
				rotationMatrix.M23 = obj.Up.Z;

				rotationMatrix.M31 = obj.Dir.X;
				rotationMatrix.M32 = obj.Dir.Y;
				rotationMatrix.M33 = obj.Dir.Z;
            }

			if(obj.HasGlobalSize) 
			{
				// Scale goes on the left of the product, so it is applied along the object's local
				// axes before the rotation.
				rotationMatrix = BrumeMatrix.Scaling(obj.Size, obj.Size, obj.Size) * rotationMatrix;
			}
			else
			{
				rotationMatrix = BrumeMatrix.Scaling(obj.XSize, obj.YSize, obj.ZSize) * rotationMatrix;
			}
			
			rotationMatrix.M41 = obj.Pos.X;		
			rotationMatrix.M42 = obj.Pos.Y;		
			rotationMatrix.M43 = obj.Pos.Z;		

			obj.LocalTransformation = rotationMatrix;
			// TransformedSize keeps only the uniform Size, even when XSize, YSize and ZSize are
			// used. Bounding sphere radii are scaled by it.
			obj.TransformedSize = obj.Size;

			if(obj.Parent != null && obj.ComputeParentTransformation)
			{
				// HUD children are placed in screen space. They take only the parent's X and Y
				// translation and ignore its rotation, scale and Z.
				if(obj.RenderStates.Perspective == BrumeRenderParams.PERSPECTIVE_HUD)
				{
					BrumeMatrix mat = obj.LocalTransformation;
					mat.M41 += obj.Parent.WorldTransformation.M41;
					mat.M42 += obj.Parent.WorldTransformation.M42;
					
					obj.WorldTransformation = mat;
				}
				else
				{
					obj.WorldTransformation = obj.LocalTransformation*obj.Parent.WorldTransformation;
					// Sizes multiply down the hierarchy. For example, a child of Size 2 under a
					// parent with TransformedSize 3 gets 6.
					obj.TransformedSize = obj.Size * obj.Parent.TransformedSize;
				}

			}
			else
			{
				obj.WorldTransformation = obj.LocalTransformation;
			}

			// Update BV
			if(obj.HasBoundingVolume)
			{
				// Sphere BV
				if(obj.BoundingSphere != null)
				{
					obj.BoundingSphere.TransformedCenter = BrumeVector.Transform(obj.BoundingSphere.Center,
						obj.WorldTransformation);
					// The radius is scaled by the uniform size only. With non-uniform XSize, YSize
					// and ZSize the sphere may not enclose the scaled mesh.
					obj.BoundingSphere.TransformedRadius = obj.BoundingSphere.Radius
						*	obj.TransformedSize;
				}
	
				// BBox BV
				if(obj.BoundingBox != null)
				{
					// Transforms all 8 box corners, so the transformed box can follow rotation. It
					// does not stay axis-aligned.
					for(int j = 0; j < 8; j++)
					{
						obj.BoundingBox.TransformedPts[j] = BrumeVector.Transform(obj.BoundingBox.Pts[j],
							obj.WorldTransformation);
					}

				}	
			}

			// If static object do only one move
			if(obj.StaticObject)
			{
				obj.AlreadyTransformed = true;
			}

		}
	
		/// <summary> Calculate states (render, global) of a given BrumeObject.</summary>
		/// <param name="obj">BrumeObject concerned by the clearing.</param>
		public void ComputeObjectStates(BrumeObject obj)
		{
			// Update render states of the driver
			if(obj.RenderStates.UseOwnAmbientLight)
			{
				if(obj.RenderStates.AmbientLight != EngineRenderStates.AmbientLight)
				{
					GraphicApi.SetAmbientLight(obj.RenderStates.AmbientLight);
				}
			}
			else
			{
				if(EngineRenderStates.AmbientLight != GlobalAmbientLight)
				{
					GraphicApi.SetAmbientLight(GlobalAmbientLight);
				}
			}
			if(obj.RenderStates.Perspective != EngineRenderStates.Perspective)
			{
				GraphicApi.SetPerspective(obj.RenderStates.Perspective);
			}
			if(obj.RenderStates.ZBuffered != EngineRenderStates.ZBuffered)
			{
				GraphicApi.SetZbuffered(obj.RenderStates.ZBuffered);
			}
			if(obj.RenderStates.ZWriting != EngineRenderStates.ZWriting)
			{
				GraphicApi.SetZwriting(obj.RenderStates.ZWriting);
			}
			if(obj.RenderStates.Lighted != EngineRenderStates.Lighted)
			{
				GraphicApi.SetLighted(obj.RenderStates.Lighted);
			}
			if(obj.RenderStates.SpecularLighting != EngineRenderStates.SpecularLighting)
			{
				GraphicApi.SetSpecularLighting(obj.RenderStates.SpecularLighting);
			}
			if(obj.RenderStates.FillMode != EngineRenderStates.FillMode)
			{
				GraphicApi.SetFillMode(obj.RenderStates.FillMode);
			}
			// Needed for render to texture, when the plane is intersecting with the camera plane
			if(EngineRenderStates.RenderOnTexture || obj.RenderStates.Culling != EngineRenderStates.Culling)
			{
				GraphicApi.SetCulling(obj.RenderStates.Culling);
			}
			if(obj.RenderStates.Shading != EngineRenderStates.Shading)
			{
				GraphicApi.SetShading(obj.RenderStates.Shading);
			}
			if(obj.RenderStates.AlphaBlending != EngineRenderStates.AlphaBlending)
			{
				GraphicApi.SetAlphaBlending(obj.RenderStates.AlphaBlending);
			}
			// The reference value counts only when alpha testing is on. A change in the value
			// alone, with testing off, sends nothing.
			if(
				(obj.RenderStates.AlphaTesting != EngineRenderStates.AlphaTesting) 
				||  ((obj.RenderStates.AlphaTesting != BrumeRenderParams.ALPHATESTING_NO) 
				&&  (obj.RenderStates.AlphaTestingValue != EngineRenderStates.AlphaTestingValue))
				)
			{
				GraphicApi.SetAlphaTesting(obj.RenderStates.AlphaTesting, obj.RenderStates.AlphaTestingValue);
			}
			// Point sprite state is re-sent on every object that uses it, so its size is always
			// applied, even when the flag itself has not changed.
			if(obj.RenderStates.PointSprite || (obj.RenderStates.PointSprite != EngineRenderStates.PointSprite))
			{
				GraphicApi.SetPointSprite(obj.RenderStates.PointSprite, obj.RenderStates.PointSpriteSize);
			}
			if(obj.RenderStates.MaterialAmbientColorSource != EngineRenderStates.MaterialAmbientColorSource)
			{
				GraphicApi.SetMaterialAmbientColorSource(obj.RenderStates.MaterialAmbientColorSource);
			}
			if(obj.RenderStates.MaterialDiffuseColorSource != EngineRenderStates.MaterialDiffuseColorSource)
			{
				GraphicApi.SetMaterialDiffuseColorSource(obj.RenderStates.MaterialDiffuseColorSource);
			}
			if(obj.RenderStates.MaterialSpecularColorSource != EngineRenderStates.MaterialSpecularColorSource)
			{
				GraphicApi.SetMaterialSpecularColorSource(obj.RenderStates.MaterialSpecularColorSource);
			}
			if(obj.RenderStates.MaterialEmissiveColorSource != EngineRenderStates.MaterialEmissiveColorSource)
			{
				GraphicApi.SetMaterialEmissiveColorSource(obj.RenderStates.MaterialEmissiveColorSource);
			}
            if(obj.RenderStates.StencilBuffer != EngineRenderStates.StencilBuffer)
            {
				GraphicApi.SetStencilBuffer(obj.RenderStates.StencilBuffer);
            }

			// Complex meshes skip material and texture setup here. Nothing below sets those states
			// for them.
			if(obj.Mesh != null  && !(obj.Mesh is BrumeComplexMesh))
			{
				if(obj.RenderStates.material != EngineRenderStates.material)
				{
					GraphicApi.SetMaterial(obj.RenderStates.material);
				}
				if(obj.RenderStates.TexturesFactor != EngineRenderStates.TexturesFactor)
				{
					GraphicApi.SetTexturesFactor(obj.RenderStates.TexturesFactor);
				}
				for(int i = 0; i < EngineRenderStates.Texture.Length; i++)
				{
					ComputeObjectTextureStates(i,
						obj.RenderStates.Texture[i],
						EngineRenderStates.Texture[i],
						obj.RenderStates.TextureStates[i],
						EngineRenderStates.TextureStates[i]);
	
				}
			}
		}

		/// <summary> Calculate states (render, global) of a given BrumeTexture.</summary>
		/// <param name="index">Rank of theBrumeTexture in the BrumeObject's texture array.</param>
		/// <param name="tex">The BrumeTexture to be checked.</param>
		/// <param name="engineTex">Brume current BrumeTexture at this moment.</param>
		/// <param name="tstates">BrumeTexture state.</param>
		/// <param name="engineTStates">Brume's BrumeTexture state.</param>
		public void ComputeObjectTextureStates(int index, BrumeTexture tex, BrumeTexture engineTex, BrumeTextureStates tstates, BrumeTextureStates engineTStates)
		{
			// Compares by reference. A different BrumeTexture instance for the same file still
			// counts as a change.
			if(tex != engineTex)
			{
				GraphicApi.SetTexture(index, tex);
			}
			
			if(tstates.AlphaArg1 != engineTStates.AlphaArg1
			|| tstates.AlphaArg1Invert != engineTStates.AlphaArg1Invert)
			{
				GraphicApi.SetTextureAlphaArg1(index, tstates.AlphaArg1, tstates.AlphaArg1Invert);
			}
			if(tstates.AlphaArg2 != engineTStates.AlphaArg2 
			|| tstates.AlphaArg2Invert != engineTStates.AlphaArg2Invert)
			{
				GraphicApi.SetTextureAlphaArg2(index, tstates.AlphaArg2, tstates.AlphaArg2Invert);
			}
			if(tstates.AlphaOperation != engineTStates.AlphaOperation)
			{
				GraphicApi.SetTextureAlphaOperation(index, tstates.AlphaOperation);
			}
			if(tstates.ColorArg1 != engineTStates.ColorArg1
			|| tstates.ColorArg1Invert != engineTStates.ColorArg1Invert
			|| tstates.ColorArg1ReplaceByAlpha != engineTStates.ColorArg1ReplaceByAlpha)
			{
				GraphicApi.SetTextureColorArg1(index, tstates.ColorArg1, tstates.ColorArg1Invert, tstates.ColorArg1ReplaceByAlpha);
			}
			if(tstates.ColorArg2 != engineTStates.ColorArg2
			|| tstates.ColorArg2Invert != engineTStates.ColorArg2Invert
			|| tstates.ColorArg2ReplaceByAlpha != engineTStates.ColorArg2ReplaceByAlpha)
			{
				GraphicApi.SetTextureColorArg2(index, tstates.ColorArg2, tstates.ColorArg2Invert, tstates.ColorArg2ReplaceByAlpha);
			}
			if(tstates.ColorOperation != engineTStates.ColorOperation)
			{
				GraphicApi.SetTextureColorOperation(index, tstates.ColorOperation);
			}
			if(tstates.ConstantColor != engineTStates.ConstantColor)
			{
				GraphicApi.SetTextureConstantColor(index, tstates.ConstantColor);
			}
			if(tstates.ResultDestination != engineTStates.ResultDestination)
			{
				GraphicApi.SetTextureResultDestination(index, tstates.ResultDestination);
			}
			if(tstates.TextureCoordinatesIndex != engineTStates.TextureCoordinatesIndex)
			{
				GraphicApi.SetTextureCoordinatesIndex(index, tstates.TextureCoordinatesIndex);
			}
			if(tstates.BumpEnvironmentLuminanceOffset != engineTStates.BumpEnvironmentLuminanceOffset)
			{
				GraphicApi.SetBumpEnvironmentLuminanceOffset(index, tstates.BumpEnvironmentLuminanceOffset);
			}
			if(tstates.BumpEnvironmentLuminanceScale != engineTStates.BumpEnvironmentLuminanceScale)
			{
				GraphicApi.SetBumpEnvironmentLuminanceScale(index, tstates.BumpEnvironmentLuminanceScale);
			}
			if(tstates.BumpEnvironmentMaterial00 != engineTStates.BumpEnvironmentMaterial00)
			{
				GraphicApi.SetBumpEnvironmentMaterial00(index, tstates.BumpEnvironmentMaterial00);
			}
			if(tstates.BumpEnvironmentMaterial01 != engineTStates.BumpEnvironmentMaterial01)
			{
				GraphicApi.SetBumpEnvironmentMaterial01(index, tstates.BumpEnvironmentMaterial01);
			}
			if(tstates.BumpEnvironmentMaterial10 != engineTStates.BumpEnvironmentMaterial10)
			{
				GraphicApi.SetBumpEnvironmentMaterial10(index, tstates.BumpEnvironmentMaterial10);
			}
			if(tstates.BumpEnvironmentMaterial11 != engineTStates.BumpEnvironmentMaterial11)
			{
				GraphicApi.SetBumpEnvironmentMaterial11(index, tstates.BumpEnvironmentMaterial11);
			}
			// Only the transform mode is compared. A new TextureTransformMatrix with the same mode
			// is not sent.
			if(tstates.TextureTransform != engineTStates.TextureTransform)
			{
				GraphicApi.SetTextureTransform(index, tstates.TextureTransform, tstates.TextureTransformMatrix);
			}

			if(tstates.Filtering != engineTStates.Filtering)
			{
				GraphicApi.SetTextureFiltering(index, tstates.Filtering);
			}
			if(tstates.AddressingU != engineTStates.AddressingU)
			{
				GraphicApi.SetTextureAddressingU(index, tstates.AddressingU);
			}
			if(tstates.AddressingV != engineTStates.AddressingV)
			{
				GraphicApi.SetTextureAddressingV(index, tstates.AddressingV);
			}
		}

		#endregion

		#region Render to texture
		/// <summary>
		/// Called only when not already rendering on a texture, so one render-to-texture pass
		/// cannot start another.
		/// </summary>
		void RenderToTextures(float fElapsedTime)
		{
			if(RenderTextures.Count > 0) 
			{
				foreach(BrumeTexture texture in RenderTextures.Keys)
				{
					if(RenderTextures[texture] != null)
					{
						// Publishes the plane being rendered so code called during the pass can
						// find it. It is reset to null afterwards.
						CurrentRenderToTexturePlane = RenderTextures[texture];
						GraphicApi.RenderToTexture(fElapsedTime, texture, RenderTextures[texture]);
					}
				}
				CurrentRenderToTexturePlane = null;
			}
		}

		#endregion

        #region Various state setters
		/// <summary> Set texture coordinates of the stages.
		/// Stage 0 get COORD_TEXTURE0, stage 1 get COORD_TEXTURE1, and so on.</summary>
        /// <param name="obj">BrumeObject to set stages to.</param>
		public void InitTextureStatesForShaders(BrumeObject obj)
        {
			// Stage i uses texture coordinates i, up to 7. Any stage above that uses vertex-based
			// coordinates.
			for(int i = 0; i < obj.RenderStates.Texture.Length; i++)
			{
				switch(i)
				{
					case  0: obj.RenderStates.TextureStates[i].TextureCoordinatesIndex = BrumeTextureParams.COORD_TEXTURE0; break;
					case  1: obj.RenderStates.TextureStates[i].TextureCoordinatesIndex = BrumeTextureParams.COORD_TEXTURE1; break;
					case  2: obj.RenderStates.TextureStates[i].TextureCoordinatesIndex = BrumeTextureParams.COORD_TEXTURE2; break;
					case  3: obj.RenderStates.TextureStates[i].TextureCoordinatesIndex = BrumeTextureParams.COORD_TEXTURE3; break;
					case  4: obj.RenderStates.TextureStates[i].TextureCoordinatesIndex = BrumeTextureParams.COORD_TEXTURE4; break;
					case  5: obj.RenderStates.TextureStates[i].TextureCoordinatesIndex = BrumeTextureParams.COORD_TEXTURE5; break;
					case  6: obj.RenderStates.TextureStates[i].TextureCoordinatesIndex = BrumeTextureParams.COORD_TEXTURE6; break;
					case  7: obj.RenderStates.TextureStates[i].TextureCoordinatesIndex = BrumeTextureParams.COORD_TEXTURE7; break;
					default: obj.RenderStates.TextureStates[i].TextureCoordinatesIndex = BrumeTextureParams.COORD_VERTEX; break;
				}
			}
		}

		/// <summary> Set texture capaibilities for a BrumeObject.
		/// All BrumeTexture are associated with COORD_TEXTURE0. </summary>
        /// <param name="obj">BrumeObject to set stages to.</param>
        public void InitTextureStatesForFixedPipeline(BrumeObject obj)
        {
			for(int i = 0; i < obj.RenderStates.Texture.Length; i++)
			{
				obj.RenderStates.TextureStates[i].TextureCoordinatesIndex = BrumeTextureParams.COORD_TEXTURE0;
			}
		}
		#endregion
          
		#region Various system Event handlers

		/// <summary> Called when DirectX device is reset. </summary>
		/// <param name="sender">Not used.</param>
		/// <param name="e">Not used.</param>
		public void OnDeviceReset(object sender, EventArgs e)
		{
			BrumeRestore();
		}

		/// <summary> Called when DirectX device is lost. </summary>
		/// <param name="sender">Not used.</param>
		/// <param name="e">Not used.</param>
		public void OnDeviceLost(object sender, EventArgs e)
		{
			BrumeLost();
		}

		/// <summary> Called when form is resized. </summary>
		/// <param name="e">Not used.</param>
		protected override void OnResize(System.EventArgs e)
		{
			// Only this flag is written here; the idle loop reads minimized, which OnActivated and
			// OnDeactivate set.
			pause = (WindowState == FormWindowState.Minimized) || (Visible == false);
		}

		/// <summary> Called when form is reactivated. </summary>
		/// <param name="e">Not used.</param>
		protected override void OnActivated(System.EventArgs e)
		{
			minimized = false;
			BrumeMouse.Acquire();

			if (DebugConsole != null)
				DebugConsole.EvtActivated(e);
		}

		/// <summary> Called when form is deactivated. </summary>
		/// <param name="e">Not used.</param>
		protected override void OnDeactivate(System.EventArgs e)
		{
			minimized = true;
			// As in OnActivated, DebugConsole is null until BrumeInit succeeds.
			if (DebugConsole != null)
				DebugConsole.EvtDeactivate(e);
		}
		
		/// <summary> Called when mouse moves. </summary>
		/// <param name="e">Contains mouse informations.</param>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			WindowMouseX = e.X;
			WindowMouseY = e.Y;

			if (DebugConsole != null)
				DebugConsole.EvtMouseMove(e);
		}

		/// <summary> Called when mouse buttoons are pressed. </summary>
		/// <param name="e">Contains mouse informations.</param>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (DebugConsole != null)
				DebugConsole.EvtMouseDown(e);
		}
		
		/// <summary> Called when mouse buttoons are released. </summary>
		/// <param name="e">Contains mouse informations.</param>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (DebugConsole != null)
				DebugConsole.EvtMouseUp(e);
		}

		/// <summary> Called when a mouse button is double clicked. </summary>
		/// <param name="e">Contains mouse informations.</param>
		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
			if (DebugConsole != null)
				DebugConsole.EvtMouseDoubleClick(e);
		}

		/// <summary> Called when mouse wheel moves. </summary>
		/// <param name="e">Contains mouse informations.</param>
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			if (DebugConsole != null)
				DebugConsole.EvtMouseWheel(e);
		}

		/// <summary> Called on KeyDown. </summary>
		/// <param name="e">Not used.</param>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (DebugConsole != null)
				DebugConsole.EvtKeyDown(e);
		}
	
		/// <summary> Called on KeyUp. </summary>
		/// <param name="e">Not used.</param>
		protected override void OnKeyUp(KeyEventArgs e)
		{
			if (DebugConsole != null)
				DebugConsole.EvtKeyUp(e);
		}		
		#endregion

		/// <summary> Set size of the window. Note that the menu bar will take space in height. </summary>
        public void UpdateClientSize()
        {
            // Sets the client area, so the outer window is larger by its caption and borders.
            SetClientSizeCore(BrumeWidth, BrumeHeight);
        }
		
		/// <summary> Return X coord of the given pixel. Allows bottom left origin reference. </summary>
		/// <param name="x">Position to be converted.</param>
		/// <returns>The converted position.</returns>
		public float HUDX(int x)
        {
			 // Moves the origin to the screen centre. With BrumeWidth 800, x = 0 gives -400 and x
			 // = 400 gives 0.
			 return (float)x - (float)(BrumeWidth / 2);
        }

		/// <summary> Return Y coord of the given pixel. Allows bottom left origin reference. </summary>
		/// <param name="y">Position to be converted.</param>
		/// <returns>The converted position.</returns>
		public float HUDY(int y)
        {
			// Flips Y so it grows upward from the centre. With BrumeHeight 600, y = 0 gives 300.
			return - (float)y + (BrumeHeight / 2);				
        }

		/// <summary> Check the position of the mouse pointer (on screen) to know if it's contained in the application window </summary>
		/// <returns> True if is contained inside the window.</returns>
		public bool IsMouseInBrume()
        {
            // Uses the form's outer Location with the client size, so the tested rectangle is
            // offset by the border and caption.
            if(this.ScreenMouseX >= Location.X)
            {
                if(this.ScreenMouseX < Location.X + BrumeWidth)
                {
                    if(this.ScreenMouseY >= Location.Y)
                    {
                        if(this.ScreenMouseY < Location.Y + BrumeHeight)
                        {
                            return true;
                        }
                    }
                }
            }
           
            return false;
        }
        
		/// <summary> Sets active camera. </summary>
		/// <param name="cam">Reference of the BrumeCamera to use.</param>
        public void SetActiveCamera(BrumeCamera cam)
        {
            // Sets the new camera active before the old one is deactivated. If cam is already the
            // active camera, it stays active.
            if(!cam.Active) { cam.Active = true; }
            if(ActiveCamera != null && ActiveCamera != cam) { ActiveCamera.Active = false;  }

            ActiveCamera = cam;
        }

		/// <summary> Get or loads a texture. </summary>
		/// <param name="filename">Texture filename, should not contain the complete path, this will be completed by Brume engine.</param>
		/// <returns> The created texture or a reference to an already loaded texture.</returns>
        public BrumeTexture GetTexture(string filename)
        {
            BrumeTexture texture = null;

            // Looks up by the exact filename string. BrumeTexture's constructor is expected to
            // register itself in Textures, since nothing here adds it.
            if(!Textures.ContainsKey(filename))
            {
                texture = new BrumeTexture(this, filename);
            }
            else
            {
                texture = Textures[filename];
            }

            return texture;
        }
        
		/// <summary> Set linear fogging vertex based.</summary>
		/// <param name="color">Color of the fog.</param>
		/// <param name="start">Starting distance from the camera.</param>
		/// <param name="end">Ending distance from the camera.</param>
		/// <param name="rangeFog">Use range fog or not.</param>
		public void SetVertexLinearFog(System.Drawing.Color color, float start, float end, bool rangeFog)
		{
			GraphicApi.SetVertexLinearFog(color, start, end, rangeFog);
		}

		/// <summary> Turns off fog. </summary>
		public void SetNoFog()
		{
			GraphicApi.SetNoFog();
		}
		
		/// <summary> Set linear fogging pixel based.</summary>
		/// <param name="color">Color of the fog.</param>
		/// <param name="start">Starting distance from the camera.</param>
		/// <param name="end">Ending distance from the camera.</param>
		public void SetPixelLinearFog(System.Drawing.Color color, float start, float end)
		{
			GraphicApi.SetPixelLinearFog(color, start, end);
		}

		/// <summary> Set exponential fogging pixel based.</summary>
		/// <param name="color">Color of the fog.</param>
		/// <param name="density">Density of the fog.</param>
		public void SetPixelExponentalFog(System.Drawing.Color color, float density)
		{
			GraphicApi.SetPixelExponentalFog(color, density);
		}
		
		/// <summary> Set exponential squared fogging pixel based.</summary>
		/// <param name="color">Color of the fog.</param>
		/// <param name="density">Density of the fog.</param>
		public void SetPixelSquaredExponentalFog(System.Drawing.Color color, float density)
		{
			GraphicApi.SetPixelSquaredExponentalFog(color, density);
		}
		
		// Picking
		/// <summary> Picking one object in brume given a ray. </summary>
		/// <param name="ray">Ray from the camera.</param>
		/// <param name="brumeObject">Return object picked.</param>
		/// <param name="nbrIntersections">Returns the number of intersections found.</param>
		public void PickObject(BrumeRay ray, out BrumeObject brumeObject, out int nbrIntersections)
		{
			PickObject(GetObjects(), ray, out brumeObject, out nbrIntersections);
		}
		
		/// <summary> Picking one object in a given BrumeObject list given a ray. </summary>
		/// <param name="list">List containing BrumeObject to be picked.</param>
		/// <param name="ray">Ray from the camera.</param>
		/// <param name="brumeObject">Return object picked.</param>
		/// <param name="nbrIntersections">Returns zero or one given the number of intersections.</param>
		public void PickObject(List<BrumeObject> list, BrumeRay ray, out BrumeObject brumeObject, out int nbrIntersections)
		{
			List<BrumeObject> objects = new List<BrumeObject>();
			List<float> distances = new List<float>();

			brumeObject = null;
			
			int nbr = PickObjects(list, ray, ref objects, ref distances);

			// Returns the closest hit by distance. Ties keep the first one found. nbrIntersections
			// counts hits, not objects.
			if(nbr > 0)
			{
				int minIndex = 0;

				for(int i=0; i < objects.Count; i++)
				{
					if(distances[i] < distances[minIndex])
					{
						minIndex = i;
					}
				}
				brumeObject = objects[minIndex];
			}

			nbrIntersections = nbr;
		}
		
		/// <summary> Picking whole list of objects in brume given a ray. </summary>
		/// <param name="ray">Ray from the camera.</param>
		/// <param name="objects">Returned object picked list.</param>
		/// <param name="distances">Distances between hit point and ray origin.</param>
		/// <returns>Returns the number of intersections found.</returns>
		public int PickObjects(BrumeRay ray, ref List<BrumeObject> objects, ref List<float> distances)
		{
			return PickObjects(GetObjects(), ray, ref objects, ref distances);
		}

		/// <summary> Picking whole list of objects given a BrumeObject list and a ray. </summary>
		/// <param name="list">List containing BrumeObject to be picked.</param>
		/// <param name="ray">Ray from the camera.</param>
		/// <param name="objects">Returned object picked list.</param>
		/// <param name="distances">Distances between hit point and ray origin.</param>
		/// <returns>Returns the number of intersections found.</returns>
		public int PickObjects(List<BrumeObject> list, BrumeRay ray, ref List<BrumeObject> objects, ref List<float> distances)
		{
			int nbrIntersections = 0;

			lock(list) 
			{
				foreach(BrumeObject brumeObject in list)
				{
					// HUD and infinite-perspective objects, invisible objects and objects without
					// a mesh are not tested. Their children are still walked further down.
					if( brumeObject.RenderStates.Perspective != BrumeRenderParams.PERSPECTIVE_HUD
						&& brumeObject.RenderStates.Perspective != BrumeRenderParams.PERSPECTIVE_INFINITE
						&& brumeObject.GetVisibility() && brumeObject.Mesh != null)
					{
						// Mesh test
						if((brumeObject.Mesh is BrumeComplexMesh) 
							&& brumeObject.MeshFrame != null)
						{
							// Recursively pick each geometry
							for(BrumeMeshGeometry geometry = brumeObject.MeshFrame.Geometry; geometry != null; geometry = geometry.nextGeometry)
							{
								if( geometry.skinningInfo == null )
								{				
									// The ray is moved into object space by inverting the world
									// matrix. Only the direction is normalized, so distances are
									// in object units, not world units.
									BrumeMatrix toObjectMatrix = brumeObject.WorldTransformation;
									toObjectMatrix.Invert();
						
									BrumeVector rayObjectStart = BrumeVector.Transform(ray.Pos,toObjectMatrix) ;
									BrumeVector rayObjectPoint = ray.Pos + ray.Dir;
									rayObjectPoint = BrumeVector.Transform(rayObjectPoint,toObjectMatrix);
									rayObjectPoint -= rayObjectStart;
									rayObjectPoint.Normalize();
						
									// Intersect the ray with the mesh
									BrumeIntersectionInfo objectInfo;
									BrumeIntersectionInfo[] hits;
						
									if(GraphicApi.IntersectGeometry(geometry,rayObjectStart, rayObjectPoint, out objectInfo, out hits))
									{
										// A hit adds one entry to objects and distances.
										// nbrIntersections adds every hit face, so the count can
										// be larger than objects.Count.
										nbrIntersections += hits.Length;
										objects.Add(brumeObject);
										distances.Add(objectInfo.Dist);
									}
								}
								else
								{
									SkinningInfo skinningInfo = geometry.skinningInfo;

									// Loop through attribgroup to get correct vertices
									for(int i = 0; i < skinningInfo.boneCombinationTable.Length; ++i)
									{
										// Each bone-combination subset is tested in the space of
										// its first bone only.
										int matixIndex = skinningInfo.boneCombinationTable[i].BoneId[0];
										BrumeMatrix toObjectMatrix = skinningInfo.offsetMatrices[matixIndex] * brumeObject.SkinningBuffer[matixIndex].WorldTransformation;
										toObjectMatrix.Invert();
						
										BrumeVector rayObjectStart = BrumeVector.Transform(ray.Pos,toObjectMatrix) ;
										BrumeVector rayObjectPoint = ray.Pos + ray.Dir;
										rayObjectPoint = BrumeVector.Transform(rayObjectPoint,toObjectMatrix);
										rayObjectPoint -= rayObjectStart;
										rayObjectPoint.Normalize();
						
										// Intersect the ray with the mesh
										BrumeIntersectionInfo objectInfo;
										BrumeIntersectionInfo[] hits;
						
										if(GraphicApi.IntersectGeometrySubset(geometry, i, rayObjectStart, rayObjectPoint, out objectInfo, out hits))
										{
											nbrIntersections += hits.Length;
											objects.Add(brumeObject);
											distances.Add(objectInfo.Dist);
										}			
									}
								}
							}
						}
						else if((brumeObject.Mesh is BrumeSimpleMesh) && brumeObject.HasBoundingVolume && brumeObject.BoundingSphere != null)
						{						
							BrumeMatrix toObjectMatrix = brumeObject.WorldTransformation;

							///////////

							BrumeMatrix tmpBoundingTransform = BrumeMatrix.Identity;
							tmpBoundingTransform.M41 = brumeObject.BoundingSphere.Center.X;
							tmpBoundingTransform.M42 = brumeObject.BoundingSphere.Center.Y;
							tmpBoundingTransform.M43 = brumeObject.BoundingSphere.Center.Z;

							// Shifts the space to the bounding sphere centre, so the test below is
							// against a sphere at the origin with the unscaled Radius.
							toObjectMatrix *= tmpBoundingTransform;

							///////////

							// Return objects whose bounding volume intersects
							toObjectMatrix.Invert();

							BrumeVector rayObjectStart = BrumeVector.Transform(ray.Pos,toObjectMatrix) ;
							BrumeVector rayObjectPoint = ray.Pos + ray.Dir;

							rayObjectPoint = BrumeVector.Transform(rayObjectPoint,toObjectMatrix);
							
							rayObjectPoint -= rayObjectStart;
							rayObjectPoint.Normalize();

							// Ray–sphere quadratic a·t² + b·t + c = 0. The direction is
							// normalized, so a is 1.
							float a = BrumeVector.Dot(rayObjectPoint, rayObjectPoint);
							float b = 2 * BrumeVector.Dot(rayObjectStart, rayObjectPoint);
							float c = BrumeVector.Dot( rayObjectStart, rayObjectStart) - 
								brumeObject.BoundingSphere.Radius * 
								brumeObject.BoundingSphere.Radius;
								
							float d = b * b - 4 * a * c;
							
							if( d >= 0 )
							{
								objects.Add(brumeObject);

								// The ray intersects at 1 point( the ray is tangent to the bv )
								if( d == 0 )
								{
									nbrIntersections ++;
									// The parsing means (-b/2)·a, not -b/(2a). This gives the
									// right tangent distance only because a is 1.
									distances.Add(- b/2 * a );
								}
								else
								{
									nbrIntersections += 2;
									// The nearer root. With a = 1, for example b = -10 and c = 16
									// give d = 36 and a distance of (10 - 6)/2 = 2.
									distances.Add( (- b - (float)Math.Sqrt( (double) d)) /2 * a );
								}
							}
						}
					}

					// Children are searched whether or not the parent was tested or hit.
					if(brumeObject.Childs.Count > 0)
					{
						nbrIntersections += PickObjects(brumeObject.Childs, ray, ref objects, ref distances);
					}
				}
			}
			return nbrIntersections;
		}

		/// <summary> Generate ODE collision shapes from a given object. </summary>
		/// <param name="obj">Object to be collision shaped created from.</param>
		/// <returns>A generic list corresponding to the newly created collision shapes.</returns>
		public List<BrumeCollisionShape> GenerateCollisionShapes(BrumeObject obj)
		{
			// Should not happen
			if(obj == null || obj.Mesh == null) { return null; }

			List<BrumeCollisionShape> shapes = new List<BrumeCollisionShape>(1);

			if(obj.Mesh is BrumeCubeMeshTextured || obj.Mesh is BrumeCubeMeshColored)
			{
				if(obj.HasGlobalSize) { shapes.Add(new BrumeCollisionBox(CollisionWorld.CollisionSpace, obj.Size, obj.Size, obj.Size, obj));    }
				else			      { shapes.Add(new BrumeCollisionBox(CollisionWorld.CollisionSpace, obj.XSize, obj.YSize, obj.ZSize, obj)); }
			}
			else if(obj.Mesh is BrumeSphereMeshTextured || obj.Mesh is BrumeSphereMeshColored)
			{
				// The sphere mesh is taken to have diameter Size, so the radius is Size / 2.
				shapes.Add(new BrumeCollisionSphere(CollisionWorld.CollisionSpace, (obj.Size / 2f), obj));
			}
			else if(obj.Mesh is BrumeCylinderMeshTextured)
			{
				// The cast assumes the object class matches the mesh type. Any other object type
				// with this mesh throws InvalidCastException.
				shapes.Add(new BrumeCollisionCylinder(CollisionWorld.CollisionSpace, ((BrumeCylinderTextured)obj).Radius, ((BrumeCylinderTextured)obj).Height, obj));
			}
			else if(obj.Mesh is BrumeCylinderMeshColored)
			{
				shapes.Add(new BrumeCollisionCylinder(CollisionWorld.CollisionSpace, ((BrumeCylinderColored)obj).Radius, ((BrumeCylinderColored)obj).Height, obj));
			}
			
			// Complex mesh
			else if(obj.Mesh is BrumeComplexMesh)
			{
				GenerateTriMeshShapes(obj, ref shapes);
			}
			
			return shapes;
		}
		
		/// <summary> Creates specific ODE trimesh collision shapes given an object. </summary>
		/// <param name="obj">Object to manipulate.</param>
		/// <param name="shapes">New created shapes.</param>
		private void GenerateTriMeshShapes(BrumeObject obj, ref List<BrumeCollisionShape> shapes)
		{
			// Walks the object and its children, making one trimesh per first geometry of each
			// frame. Needs MeshFrame to be non-null on every node.
			if(obj.MeshFrame.Geometry != null && obj.MeshFrame.Geometry.mesh != null) 
			{
				shapes.Add(new BrumeCollisionTriMesh(CollisionWorld.CollisionSpace, obj.MeshFrame.Geometry.mesh, obj));
			}

			if(obj.Childs != null) 
			{ 
				for(int i=0; i < obj.Childs.Count; i++)
				{
					GenerateTriMeshShapes(obj.Childs[i], ref shapes);
				}
			}
		}
		
		/// <summary> Creates specific ODE collision shapes from a given object and given collision shapes property. </summary>
		/// <param name="obj">Object to manipulate.</param>
		/// <param name="shapeFrom">Info to fit newly created bodies with.</param>
		/// <returns>A generic list corresponding to the newly created collision shapes.</returns>
		public List<BrumeCollisionShape> GenerateCollisionShapes(BrumeObject obj, BrumeCollisionParams shapeFrom)
		{
			List<BrumeCollisionShape> shapes = new List<BrumeCollisionShape>(1);
			BrumeVector min, max;
			
			switch(shapeFrom)
			{
				case BrumeCollisionParams.SHAPE_FROM_BOUNDING_BOX:
					if(obj.BoundingBox != null) 
					{
						// Pts[0] and Pts[1] are treated as the box's min and max corners. The
						// extents are multiplied by size, for example (2-(-2)) × 0.5 = 2.
						min = obj.BoundingBox.Pts[0];
						max = obj.BoundingBox.Pts[1];
					
						if(obj.HasGlobalSize) { shapes.Add(new BrumeCollisionBox(CollisionWorld.CollisionSpace, (max.X - min.X) * obj.Size, (max.Y - min.Y) * obj.Size, (max.Z - min.Z) * obj.Size, obj)); }
						else				   { shapes.Add(new BrumeCollisionBox(CollisionWorld.CollisionSpace, (max.X - min.X) * obj.XSize, (max.Y - min.Y) * obj.YSize, (max.Z - min.Z) * obj.ZSize, obj)); }
					}

					break;
				case BrumeCollisionParams.SHAPE_FROM_BOUNDING_SPHERE:
					if(obj.BoundingSphere != null) { shapes.Add(new BrumeCollisionSphere(CollisionWorld.CollisionSpace, obj.BoundingSphere.Radius * obj.Size, obj)); }
					break;

				default:
					// Any other parameter falls back to mesh-based shapes.
					return GenerateCollisionShapes(obj);
			}

			return shapes;
		}

		/// <summary> Creates a specific ODE body and returns a BrumePhysicsObject. </summary>
		/// <param name="obj">Object to manipulate.</param>
		/// <returns>A new specific physics body.</returns>
		public BrumePhysicsObject GeneratePhysicsBody(BrumeObject obj)
		{
			BrumePhysicsObject body = null;

			if(obj.Mesh == null)
				return null;

			#region Primitives meshes

			if(obj.Mesh is BrumeCubeMeshTextured || obj.Mesh is BrumeCubeMeshColored)
			{
				float x = obj.Size;
				float y = obj.Size;
				float z = obj.Size;

				if(!obj.HasGlobalSize)
				{
					x = obj.XSize;
					y = obj.YSize;
					z = obj.ZSize;
				}

				body = new BrumePhysicsBox(this, PhysicsWorld, x, y, z);

				// Retrieve initial position and rotation
				BrumeMatrix mat = obj.GetLocalMatrix() * obj.GetToWorldMatrix()	;				
				
				// Set initial orientation and pos
				body.Rotation = mat;
				body.Position = new BrumeVector(mat.M41, mat.M42, mat.M43);
			}
			else if(obj.Mesh is BrumeSphereMeshTextured || obj.Mesh is BrumeSphereMeshColored)
			{
				body = new BrumePhysicsSphere(this, PhysicsWorld, obj.Size / 2.0f);

				// Retrieve initial position and rotation
				BrumeMatrix mat = obj.GetLocalMatrix() * obj.GetToWorldMatrix()	;				
				
				// Set initial orientation and pos
				body.Rotation = mat;
				body.Position = new BrumeVector(mat.M41, mat.M42, mat.M43);
			}
			else if(obj.Mesh is BrumeCylinderMeshTextured)
			{
				body = new BrumePhysicsCylinder(this, PhysicsWorld, ((BrumeCylinderTextured)obj).Radius, ((BrumeCylinderTextured)obj).Height);

				// Retrieve initial position and rotation
				BrumeMatrix mat = obj.GetLocalMatrix() * obj.GetToWorldMatrix()	;				
				
				// Set initial orientation and pos
				body.Rotation = mat;
				body.Position = new BrumeVector(mat.M41, mat.M42, mat.M43);
			}
			else if(obj.Mesh is BrumeCylinderMeshColored)
			{
				body = new BrumePhysicsCylinder(this, PhysicsWorld, ((BrumeCylinderColored)obj).Radius, ((BrumeCylinderColored)obj).Height);

				// Retrieve initial position and rotation
				BrumeMatrix mat = obj.GetLocalMatrix() * obj.GetToWorldMatrix()	;				
				
				// Set initial orientation and pos
				body.Rotation = mat;
				body.Position = new BrumeVector(mat.M41, mat.M42, mat.M43);
			}
			#endregion
		
			#region Complex Mesh
			else if(obj.Mesh is BrumeComplexMesh)
			{
				// Complex meshes use the bounding sphere if there is one, otherwise the box.
				// Without either, null is returned.
				if(obj.BoundingSphere != null) { body = GeneratePhysicsBody(obj, BrumePhysicsParams.BODY_FROM_BOUNDING_SPHERE); }
				else if(obj.BoundingBox != null) { body = GeneratePhysicsBody(obj, BrumePhysicsParams.BODY_FROM_BOUNDING_BOX); }
			}
			#endregion

			return body;
		}

		/// <summary> Creates a specific ODE body and returns a BrumePhysicsObject. </summary>
		/// <param name="obj">Object to manipulate.</param>
		/// <param name="bodyFrom">Info to fit newly created bodies with.</param>
		/// <returns>A new specific physics body.</returns>
		public BrumePhysicsObject GeneratePhysicsBody(BrumeObject obj, BrumePhysicsParams bodyFrom)
		{
			BrumePhysicsObject aBoundingObject = null;
            BrumeVector min, max;
            float x, y, z;
			
			switch(bodyFrom)
			{
				case BrumePhysicsParams.BODY_FROM_BOUNDING_BOX:
					if(obj.BoundingBox != null)
					{
						min = obj.BoundingBox.Pts[0];
						max = obj.BoundingBox.Pts[1];
					
						x = (max.X - min.X) * obj.Size;
						y = (max.Y - min.Y) * obj.Size;
						z = (max.Z - min.Z) * obj.Size;

						if(!obj.HasGlobalSize)
						{
							x = (max.X - min.X) * obj.XSize;
							y = (max.Y - min.Y) * obj.YSize;
							z = (max.Z - min.Z) * obj.ZSize;
						}

						aBoundingObject = new BrumePhysicsBox(this, PhysicsWorld, x, y, z);
		
						// Retrieve initial position and rotation
						BrumeMatrix mat = obj.GetLocalMatrix() * obj.GetToWorldMatrix()	;				
						
						// Set initial orientation and pos
						aBoundingObject.Rotation = mat;
						aBoundingObject.Position = new BrumeVector(mat.M41, mat.M42, mat.M43);
					}
					break;

				case BrumePhysicsParams.BODY_FROM_BOUNDING_SPHERE:
					if(obj.BoundingSphere != null)
					{
						aBoundingObject = new BrumePhysicsSphere(this, PhysicsWorld, obj.BoundingSphere.Radius * obj.Size);
		
						// Retrieve initial position and rotation
						BrumeMatrix mat = obj.GetLocalMatrix() * obj.GetToWorldMatrix()	;				
						
						// Set initial orientation and pos
						aBoundingObject.Rotation = mat;
						// The sphere centre is added without rotation or scale, so it is offset
						// correctly only for unrotated, unscaled objects.
						aBoundingObject.Position = new BrumeVector(
							obj.BoundingSphere.Center.X + mat.M41, 
							obj.BoundingSphere.Center.Y + mat.M42, 
							obj.BoundingSphere.Center.Z + mat.M43);
					}
					break;

				default:
					// Other parameters fall back to mesh-based bodies. A complex mesh with neither
					// volume returns null, so the two overloads cannot recurse forever.
					return GeneratePhysicsBody(obj);
			}
			return aBoundingObject;

		}		
	}
}
