using System.Drawing;
using System.Windows.Forms;
using Brume;
using RTSEngine.GameLogic;
using RTSEngine.Entities.Moveable;
using RTSEngine.Entities;
using RTSEngine.GUI;
using RTSEngine.Entities.Static.Buildings;
using RTSEngine.Entities.Static.Buildings.Towers;
using RTSEngine;
using RTSEngine.Environments;
using RTSEngine.Entities.Projectiles;

namespace FunTD
{
    /// <summary>
    /// Game window: sets up the data paths and levels, builds the map, camera and HUD, and charges
    /// 10 gold per tower.
    /// </summary>
    public class FunTDForm : RTSEngineForm
    {
        private PhysicMap map;
        private Sun sun;
        private BrumeVector initialCameraPos = new BrumeVector(16, 14, 15);

        public LevelLoader LevelLoader
        {
            get { return this.lvlLoader; }
        }

        TDPlayer _player = new TDPlayer();

        public TDPlayer Player
        {
            get { return _player; }
        }


        TDGuiManager gui = new TDGuiManager();

        public TDGuiManager GuiManager
        {
            get { return this.gui; }
        }

        LevelLoader lvlLoader = new LevelLoader();

        /// <summary>
        /// Initialize nos variables
        /// </summary>
        public FunTDForm() : base()
        {
            this.Text = "FunTD";

            // These settings have to be in place before the base form starts the device.
            InitStates.Resolution = BrumeInitParams.RESOLUTION_800x600; // 800x600 resolution
            InitStates.Mode = BrumeInitParams.MODE_FULLSCREEN; // fullscreen mode

            // The search directories must be registered before anything loads, because the map,
            // meshes and textures are found through them.
            BrumeFileManager.AddDirForAll("Data/Internal");
            BrumeFileManager.AddDirForMeshes("Data/Meshes");
            BrumeFileManager.AddDirForTextures("Data/Meshes");
            BrumeFileManager.AddDirForTextures("Data/GUI");
            BrumeFileManager.AddDirForTextures("Data/Textures");
            BrumeFileManager.AddDirForAll("Data/MapsTextures");

            // Levels are read in the constructor, before GameInit, since the spawner launches
            // level 1 from GameInit.
            this.lvlLoader.Initialize("funtd.xml");
        }

        /// <summary>
        /// Initialize the game scene
        /// </summary>
        protected override void GameInit()
        {
            // The base initialisation runs first so that the engine state the map, camera and GUI
            // depend on exists.
            base.GameInit();

            this.BufferClearColor = Color.Black;

            // Load our game map
            MapDocument loader = new MapDocument(this);
            this.map = loader.GetPhysicMap("FirstTD");

            // Initialize the GameMap with our physic map
            this._gameMap = new GameMap(this.map);

            // Initialize the sun, we need this class to update the sun's dir at each frame
            this.sun = new Sun();

            GameCamera cam = new GameCamera(this.initialCameraPos);
            this.SetActiveCamera(cam);

            // The GUI is initialised before subscribing, because the handlers are attached to its
            // BuildManager.
            gui.Initialize();
            gui.BuildManager.ValidatingConstruction += new RTSEngine.GUI.BuildManager.ValidatingConstructionHandler(BuildManager_ValidatingConstruction);
            gui.BuildManager.ConstructionEnd += new BuildManager.ConstructionInfoHandler(BuildManager_ConstructionEnd);

            UnitsSpawner unitsSpawner = new UnitsSpawner(this._gameMap);
            // Starts level 1; the spawner then keeps itself going through its trigger and removal
            // handlers.
            unitsSpawner.LaunchNextLevel();
        }

        /// <summary>
        /// The cost charged here has to match the check in BuildManager_ValidatingConstruction; the
        /// two are kept in step by hand.
        /// </summary>
        void BuildManager_ConstructionEnd(Building pBuilding)
        {
            this.Player.Gold -= 10;
        }

        /// <summary>
        /// Cancels the build when gold would go below zero, so with exactly 10 gold a tower can
        /// still be built, leaving 0.
        /// </summary>
        void BuildManager_ValidatingConstruction(Building pBuilding, System.ComponentModel.CancelEventArgs e)
        {
            e.Cancel = (this.Player.Gold - 10) < 0;
        }

        /// <summary>
        /// Update our scene
        /// </summary>
        /// <param name="fElapsedTime">Elapsed time since last frame updating</param>
        protected override void MoveScene(float fElapsedTime)
        {
            // The map is updated before the GUI so the HUD shows this frame's gold and life.
            this.sun.Update(fElapsedTime); // update the sun's position
            this._gameMap.Update(this, fElapsedTime); // update our game map
            this.gui.Update(this._gameMap);
            base.MoveScene(fElapsedTime);
        }

        protected override void AfterRendering()
        {
            base.AfterRendering();

            // If ECHAP key was pressed
            if (BrumeKeyboard.IsPressed(BrumeKey.Escape))
                // Then we quit the app
                this.Close();
        }

        /// <summary>
        /// The Starting point of our app : create our game form and play it
        /// </summary>
        public static void Main()
        {
            using (FunTDForm game = new FunTDForm())
            {
                game.Play();
            }
        }
    }
}
