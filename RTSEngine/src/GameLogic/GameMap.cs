/*
 * Building occupancy and walkability are tracked on a grid indexed by X and Z and sized to the
 * PhysicMap. Construction marks every cell walkable, then blocks the cells under trees. CanBuild
 * checks bounds, buildings and trees over a footprint. Build stamps that footprint, and
 * RemoveBuilding clears it. The grids and lists are static, so all instances share them, and each
 * new GameMap replaces the grids.
 */
using System;
using System.Collections.Generic;
using Brume;
using RTSEngine.Entities;
using RTSEngine.Entities.Static.Buildings;
using RTSEngine.Triggers;
using RTSEngine.Entities.Moveable;

namespace RTSEngine.GameLogic
{
	public class GameMap
	{
	/*========================================STATICS METHODS/VARIABLES=========================*/

		private static List <Building> _lstBuildings = new List<Building>();
		/// <summary>
		/// This list only receives buildings from Build. The removal methods take entries out of
		/// it.
		/// </summary>
		private static List<WorldEntity> _lstEntities = new List<WorldEntity>();

		public List<Building> Buildings {
            get { return _lstBuildings; }
            set { _lstBuildings = value; }
        }

		/// <summary>
		/// Each cell holds the building covering it, or null.
		/// </summary>
		private static Building[,] _buildings;

		public static Building GetBuildingAtLocation(int x, int y)
		{
			// There is no bounds check, so an off-grid cell throws IndexOutOfRangeException.
			return _buildings[x, y];
		}

	/*=======================================INSTANCES METHODS/VARIABLES========================*/

		private PhysicMap _physicMap;
		public PhysicMap PhysicMap
		{
			get { return _physicMap; }
			set { _physicMap = value; }
        }

        private static bool[,] _Walkable;
        /// <summary>
        /// This instance property reads and writes the shared static grid.
        /// </summary>
        public bool[,] Walkable
        {
            get { return _Walkable; }
            set { _Walkable = value; }
        }

        public GameMap (PhysicMap pPhysicMap)
		{

			_physicMap = pPhysicMap;
			// The grids are reallocated here, so cells marked under an earlier map are lost.
			_buildings = new Building[_physicMap.Width, _physicMap.Height];
			_Walkable = new bool[_physicMap.Width, _physicMap.Height];

			for (int i = 0; i < _physicMap.Width; i++)
				for (int j = 0; j < _physicMap.Height; j++)
					_Walkable[i, j] = true;

            foreach (MapEntity lEntity in PhysicMap.Entities)
			{
				if (lEntity is Tree)
				{
					// A tree blocks the cell nearest to it. At (3.6, 2.4) it blocks [4, 2].
					// Math.Round sends halves to the even neighbor, so 2.5 blocks row 2.
					_Walkable[(int) Math.Round(lEntity.X), (int) Math.Round(lEntity.Z)] = false;
				}
			}
		}


	/* INSTANCE METHODS */

        public void Build(Building building, BrumeVector pLocation)
        {
            // The cast truncates toward zero: 3.9 gives 3 and -0.5 gives 0. The footprint then
            // grows toward +X and +Z from that corner.
            int x = (int)pLocation.X;
            int y = (int)pLocation.Z;
            // The footprint spans Width by Height cells from the corner; it must be in bounds, as
            // CanBuild checks it.
            for (int a = x; a < x + building.Width; a++)
            {
                for (int b = y; b < y + building.Height; b++)
                {
                    _buildings[a, b] = building;
                    _Walkable[a, b] = false;
                }
            }
            // Nothing checks for duplicates, so building twice adds the building to both lists
            // twice.
            _lstBuildings.Add(building);
            _lstEntities.Add(building);
        }

        public bool CanBuild(Building building, BrumeVector pLocation)
        {
            int x = (int)pLocation.X;
            int y = (int)pLocation.Z;
            for (int a = x; a < x + building.Width; a++)
            {
                for (int b = y; b < y + building.Height; b++)
                {
                    // Any cell that is off the map or already holds a building rejects the whole
                    // footprint.
                    if (a < 0 || b < 0 || a >= _physicMap.Width || b >= _physicMap.Height || _buildings[a, b] != null)
                    {
                        return false;
                    }
                    // A cell with no entities is null. Only trees block building; other map
                    // entities do not.
                    if (PhysicMap.MapEntities[a, b] != null)
                    {
                        foreach (var lEntity in PhysicMap.MapEntities[a, b])
                        {
                            if (lEntity is Tree) return false;
                        }
                    }
                }
            }
            return true;
        }

        public void Update(Brume.Brume pBrume, float pElapsedTime)
		{
		}

        public static void RemoveBuilding (Building pBuilding)
        {
            // List.Remove takes out only the first matching entry.
            _lstBuildings.Remove(pBuilding);
            _lstEntities.Remove(pBuilding);
            // The whole footprint that Build marked is cleared, from the same truncated corner.
            for (int a = (int)pBuilding.X; a < (int)pBuilding.X + pBuilding.Width; a++)
            {
                for (int b = (int)pBuilding.Z; b < (int)pBuilding.Z + pBuilding.Height; b++)
                {
                    _buildings[a, b] = null;
                    _Walkable[a, b] = true;
                }
            }
        }

        public static void RemoveEntity (WorldEntity pEntity)
        {
            // Only the list entry is removed. The grids are left untouched.
            _lstEntities.Remove(pEntity);
        }
    }
}
