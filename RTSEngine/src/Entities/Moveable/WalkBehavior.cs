/*
 * Walks an entity along a list of grid waypoints. Each Update asks WalkManager to move toward the
 * first waypoint and drops that waypoint once Move returns false. CheckPath then re-plans to the
 * final waypoint if either of the next two is no longer walkable. GoToPosition and
 * GoToPositionFast replace the whole list with a new path from the entity's current tile.
 */
using System;
using System.Collections.Generic;

using RTSEngine.IA.Pathfinding;
using System.Drawing;
using Brume;
using RTSEngine.GameLogic;

namespace RTSEngine.Entities.Moveable
{
    public class WalkBehavior : MoveableEntityBehavior
    {
        private List<Point> _lstDestinations = new List<Point>();
        public List<Point> Destinations
        {
            get { return _lstDestinations; }
            set { _lstDestinations = value; }
        }
        
        private MoveableEntity _entity;
        public MoveableEntity Entity
        {
            get { return _entity; }
            set { _entity = value; }
        }

        /// <summary>
        /// Registers itself as the entity's behavior, replacing whatever behavior the entity held
        /// before.
        /// </summary>
        public WalkBehavior(MoveableEntity pEntity)
        {
            _entity = pEntity;
            this._entity.Behavior = this;
        }

        public override void Update(GameMap pGameMap, float pElapsedTime)
        {
            if (_lstDestinations == null) return;
            if(_lstDestinations.Count == 0) return;
            
            if (!WalkManager.Move(_entity, pGameMap, _lstDestinations[0], pElapsedTime))
            {
                _lstDestinations.RemoveAt(0);
            }
            CheckPath(pGameMap);
        }

        /// <summary>
        /// Waypoint X and Y index Walkable, with Y standing for the world Z axis. A re-plan
        /// replaces the list inside the loop, so the second check reads the new path.
        /// </summary>
        public void CheckPath(GameMap pGameMap)
        {
            for (int i = 0; i < 2; ++i)
            {
                if (_lstDestinations.Count <= i) return;
                Point p = _lstDestinations[i];
                if (!pGameMap.Walkable[p.X, p.Y])
                    GoToPosition(_lstDestinations[_lstDestinations.Count - 1].X, _lstDestinations[_lstDestinations.Count - 1].Y, pGameMap);
            }
        }

        /// <summary>
        /// The start tile truncates the entity's X and Z, so a position of 3.9 starts from tile 3.
        /// </summary>
        public void GoToPosition(int x, int y, GameMap pGameMap)
        {
            Pathfinder p = new Pathfinder();
            _lstDestinations = p.GetPath((int)Entity.X, (int)Entity.Z, x, y, pGameMap);
        }

        public void GoToPositionFast(int x, int y, GameMap pGameMap)
        {
            Pathfinder p = new Pathfinder();
            _lstDestinations = p.GetFastPath((int)Entity.X, (int)Entity.Z, x, y, pGameMap);
        }
    }
}
