/*
 * The engine's main form publishes itself as the static Engine that entities, GUI and managers
 * reach through. It owns the entity, projectile and trigger managers and the monster maker. Each
 * scene move updates entities, then projectiles, then triggers, then the base engine.
 */
using System.Windows.Forms;

using Brume;

using RTSEngine.GameLogic;
using RTSEngine.Entities.Moveable.MoveableEntities;
using RTSEngine.Entities;
using RTSEngine.Entities.Static.Buildings.Towers;
using RTSEngine.Entities.Moveable;
using RTSEngine.Entities.Projectiles;
using RTSEngine.Triggers;
using RTSEngine.GUI;


namespace RTSEngine
{
    public class RTSEngineForm : Brume.Brume
    {
        public static RTSEngineForm Engine;

        protected GameMap _gameMap;
        
        Brume.BrumeVector initialCameraPos = new Brume.BrumeVector(2.0f,14.0f, -1.5f);

        MonstersMaker monstersMaker = new MonstersMaker();

        private ProjectilesManager _projectilesManager = new ProjectilesManager();
        private WorldEntitiesManager _worldEntitiesManager = new WorldEntitiesManager();
        private TriggersManager      _triggersManager      = new TriggersManager();

        public ProjectilesManager ProjectilesManager
        {
            get { return _projectilesManager; }
            set { _projectilesManager = value; }
        }

        public WorldEntitiesManager WorldEntitiesManager
        {
            get { return _worldEntitiesManager; }
            set { _worldEntitiesManager = value; }
        }

        public TriggersManager TriggersManager
        {
            get { return _triggersManager; }
            set { _triggersManager = value; }
        }


        public MonstersMaker MonstersMaker
        { 
            get { return monstersMaker; }
        }

        public GameMap GameMap
        {
            get { return _gameMap; }
        }

        public RTSEngineForm()
        {

            // Any code that reads RTSEngineForm.Engine, such as entity constructors, needs this
            // form constructed first. Constructing a second form would replace the reference.
            Engine = this;

            this.Text = "RTSEngine";

        }

        protected override void GameInit()
        {
            // The monster maker is set up here, when the engine calls GameInit, rather than in the
            // constructor.
            monstersMaker.Initialize();
        }

        protected override void MoveScene(float fElapsedTime)
        {
            // Entities update before projectiles, so projectiles see this frame's positions.
            // Triggers run after both.
            _worldEntitiesManager.Update(_gameMap, fElapsedTime);
            _projectilesManager.Update(fElapsedTime, _gameMap);
            _triggersManager.Update(fElapsedTime, _gameMap);
            base.MoveScene(fElapsedTime);
        }

        protected override void AfterRendering()
        {
            base.AfterRendering();
        }
    }
}
