using System;
using System.Collections.Generic;
using RTSEngine.Triggers;
using RTSEngine.GameLogic;
using RTSEngine.Entities.Moveable.MoveableEntities;
using RTSEngine.Entities.Moveable;
using RTSEngine.Entities;
using static RTSEngine.Entities.Moveable.MoveableEntities.MonstersMaker;
using RTSEngine;
using Brume;

namespace FunTD
{
    /// <summary>
    /// Spawns each level's monsters, counts how many are still alive, and starts the next level
    /// when the count reaches zero.
    /// </summary>
    class UnitsSpawner
    {
        private GameMap _gameMap;

        private int _iNbCurrentUnitsAlive = 0;
        private int _iCurrentLevel = 0;
        private int _iCurrentGoldEarned = 0;

        public UnitsSpawner(GameMap pGameMap)
        {
            this._gameMap = pGameMap;

            // Instanciate our trigger for arriving at arrival point
            RectangleAreaTrigger endArea = new RectangleAreaTrigger(7, 0, 15, 3);
            // Monsters that step into the rectangle (7, 0, 15, 3) are counted as having reached
            // the exit.
            endArea.Enter += new RTSEngine.Triggers.BaseTrigger.MoveableEntityHandler(endArea_Enter);
        }

        /// <summary>
        /// Levels are looked up by an increasing counter; once it passes the last id, no more
        /// monsters come.
        /// </summary>
        public void LaunchNextLevel()
        {
            if (!(RTSEngineForm.Engine as FunTDForm).LevelLoader.Levels.ContainsKey(++this._iCurrentLevel)) return;

            LevelLoader.Level level = (RTSEngineForm.Engine as FunTDForm).LevelLoader.Levels[this._iCurrentLevel];

            // The gold reward is stored per level and applies to every kill until the next level
            // starts.
            this._iCurrentGoldEarned = level.GoldGiven;

            // Get a random seed
            Random r = new Random();

            // Create all enemies we need
            for (int i = 0; i < level.MonsterNumber; i++)
            {
                // Get random coordinates for this path
                float randomX = r.Next(10, 20);
                // Gives a spawn depth between 28.0 and 29.9 in steps of 0.1, while X is a whole
                // number from 10 to 19.
                float randomZ = r.Next(280, 300) / 10f;

                // Spawn a new enemy at start point
                this.SpawnUnit(new BrumeVector(randomX, 0, randomZ), level);
            }
        }

        /// <summary>
        /// Spawn a monster of the given level
        /// </summary>
        /// <param name="pLocation">The spawn point for our unit. The monster's Y offset is added to its Y value.</param>
        /// <param name="pLevel">The level giving the monster type, life and walking speed</param>
        private void SpawnUnit(BrumeVector pLocation, LevelLoader.Level pLevel)
        {
            // Indicates a new unit was spawned
            this._iNbCurrentUnitsAlive++;

            // The monster type from the XML must exist as a key in the engine's monster
            // definitions, or this lookup throws.
            MonsterDefinition monsterDef = RTSEngineForm.Engine.MonstersMaker.MonstersDefinition[pLevel.MonsterType];

            // Set the right Y value
            pLocation.Y = pLocation.Y + monsterDef.OffsetY;

            // GenericMonster takes an int speed, so the level's fractional speed is set again
            // afterwards.
            BasicMonster monster = new GenericMonster(pLocation, 1, pLevel.MonsterLife, (int)pLevel.MonsterSpeed, monsterDef.MeshName, monsterDef.Lighted,
                System.Drawing.Color.LightBlue, monsterDef.Size, monsterDef.AnimationName, monsterDef.RotationType);
            monster.MaxSpeed = monster.Speed = pLevel.MonsterSpeed;

            // The counter goes down on removal, and removal only happens through this handler and
            // endArea_Enter.
            monster.Removed += new WorldEntity.WorldEntityHandler(monster_Destroy);

            // Make it walking to our "endArea"
            WalkBehavior walker = new WalkBehavior(monster);

            // Walks toward depth 0 while keeping the spawn X.
            walker.GoToPositionFast((int)pLocation.X, 0, this._gameMap);
        }

        /// <summary>
        /// When an enemy enters the arrival zone : destroy it and remove a life point from the player
        /// </summary>
        void endArea_Enter(MoveableEntity pMoveableEntity)
        {
            // A monster no longer alive was already counted, by a kill this frame or an earlier exit.
            if (!pMoveableEntity.IsAlive)
                return;
            this._iNbCurrentUnitsAlive--;

            // Remove life point to the player
            (RTSEngineForm.Engine as FunTDForm).Player.Life -= 1;

            pMoveableEntity.Remove(); // remove our monster

            if (this._iNbCurrentUnitsAlive == 0)
                this.LaunchNextLevel();
        }

        void monster_Destroy(WorldEntity pEntity)
        {
            this._iNbCurrentUnitsAlive--;

            // Add gold points to the player
            (RTSEngineForm.Engine as FunTDForm).Player.Gold += this._iCurrentGoldEarned;

            if (this._iNbCurrentUnitsAlive == 0)
                this.LaunchNextLevel();
        }
    }
}
