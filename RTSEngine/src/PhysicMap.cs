/*
 * Holds a map's name, type, size and tile grid, plus its entities in a flat list and in a per-tile
 * grid of lists. The per-tile grid is static, so every instance shares it, and each new PhysicMap
 * replaces it with an empty grid of its own size. AddMapEntity fills both collections,
 * GetLocationFromMouse turns the mouse into a ground point, and Remove tears down the tile and
 * entity models.
 */
using System;
using System.Collections.Generic;

using RTSEngine.GameLogic;
using RTSEngine.IA.Pathfinding;
using Brume;
using RTSEngine.Entities;
using System.Drawing;
using RTSEngine.Entities.Static.Buildings;


namespace RTSEngine
{
    public class PhysicMap
    {
        private string _strMapName;
        public string MapName
        {
            get { return _strMapName; }
        }
        private string _strMapType;
        public string MapType
        {
            get { return _strMapType; }
        }

        private Tile[,] _map;
        public Tile[,] Map
        {
            get { return _map; }
        }

        private List<MapEntity> _lstEntities = new List<MapEntity>();
        public List<MapEntity> Entities
        {
            get { return _lstEntities; }
        }

        private static List<MapEntity>[,] _mapEntities;
        public static List<MapEntity>[,] MapEntities
        {
            get { return PhysicMap._mapEntities; }
            set { PhysicMap._mapEntities = value; }
        }



        private Size _size;
        public Size Size
        {
            get { return _size; }
        }
        public int Width
        {
            get { return _size.Width; }
        }
        public int Height
        {
            get { return _size.Height; }
        }

        public PhysicMap(string pMapName, string pMapType, int pWidth, int pHeight, Tile[,] pMap)
        {
            _size = new Size(pWidth, pHeight);
            PhysicMap._mapEntities = new List<MapEntity>[pWidth, pHeight];
            _strMapName = pMapName;
            _strMapType = pMapType;
            _map = pMap;
        }

        /// <summary>
        /// Grass goes into the flat list only. Other entities are filed under the tile nearest
        /// their position; a position outside the grid throws IndexOutOfRangeException.
        /// </summary>
        public void AddMapEntity(MapEntity pEntity)
        {
            _lstEntities.Add(pEntity);
            if (pEntity is Grass) return;
            Point p = GetTileFromLocation(pEntity.GetPosition());
            if (PhysicMap.MapEntities[p.X, p.Y] == null)
                PhysicMap.MapEntities[p.X, p.Y] = new List<MapEntity>();
            PhysicMap.MapEntities[p.X, p.Y].Add(pEntity);
        }

        /// <summary>
        /// Math.Round uses banker's rounding by default, so 2.6 maps to 3, 2.5 to 2 and 3.5 to 4.
        /// The world Z axis becomes the tile's Y.
        /// </summary>
        private Point GetTileFromLocation(BrumeVector pLocation)
        {
            int x = (int)Math.Round(pLocation.X);
            int y = (int)Math.Round(pLocation.Z);
            return new Point(x, y);
        }

        public bool IsValidTilePosition(int x, int y)
        {
            return !(x < -0.5f || y < -0.5f || x >= Width || y >= Height);
        }


        /// <summary>
        /// Marches the normalized mouse ray in 0.1 steps until it reaches height 0, so the result
        /// can sit up to 0.1 below the ground plane. The ray must point downward from above ground,
        /// or the loop does not end. Tiles are centred on whole coordinates, hence the -0.5 lower
        /// bound.
        /// </summary>
        public BrumeVector GetLocationFromMouse(Brume.Brume pBrume)
        {
            BrumeRay oMouseRay = pBrume.ActiveCamera.GetRayFromMouse();
            oMouseRay.Dir.Normalize();
            while (oMouseRay.Pos.Y > 0)
            {
                oMouseRay.Pos += oMouseRay.Dir * 0.1f;
            }
            // Points outside the map return BrumeVector.Empty.
            if (oMouseRay.Pos.X < -0.5 || oMouseRay.Pos.Z < -0.5f || oMouseRay.Pos.X >= Width || oMouseRay.Pos.Z >= Height)
            {
                return BrumeVector.Empty;
            }
            return oMouseRay.Pos;
        }

        public void Remove(Brume.Brume pBrume)
        {
            foreach (Tile t in _map)
                t.Remove(pBrume);
            foreach (MapEntity me in this.Entities)
                me.Remove();
        }
    }
}
