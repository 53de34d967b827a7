/*
 * Gives a tower a round range on the X–Z plane. ShowRange builds a flat textured disc at the
 * stored location, starting at size zero, and its move-event handler grows it each frame toward
 * the range distance. IsInRange measures the straight-line distance from the tower to an entity,
 * and GetClosestEnnemyInRange uses it to pick the nearest target in range from a list. SetPosition
 * changes the disc only once ShowRange has created it.
 */
using System;
using System.Collections.Generic;

using Brume;
using System.Drawing;

namespace RTSEngine.Entities.Static.Buildings.Towers
{
    /// <summary>
    /// Round range: distance is the straight-line distance from the tower.
    /// </summary>
    public class CircularRange : BaseRange
    {
        private Color _color;
        public Color Color
        {
            get { return _color; }
            set { _color = value; }
        }

        private BrumeVector _location;
        public BrumeVector Location
        {
            get { return _location; }
            set { _location = value; }
        }

        public CircularRange(int pRangeDistance, Tower pTower, BrumeVector pLocation, Color pColor)
            : base(pRangeDistance, pTower)
        {
            this._tower = pTower;
            this._iRangeDistance = pRangeDistance;
            this._location = pLocation;
            this._color = pColor;
        }

        public override void SetPosition(Brume.BrumeVector pLocation)
        {
            base.SetPosition(pLocation);
            // Before ShowRange runs there is no model, so only the base position is set.
            if (_model != null)
                _model.Pos.Y = 0.1f;
        }


        /// <summary>
        /// Grows the range disc each frame, 0.01 per unit of elapsed time, until it reaches the
        /// range distance.
        /// </summary>
        private void _model_MoveEvent(BrumeObject obj, float fElapsedTime)
        {
            // The size is checked before it is increased, so the last step can go past the range:
            // at size 4.95, with a range of 5 and an elapsed time of 16, the size becomes 5.11.
            if (_model.Size < _iRangeDistance)
            {
                _model.Size += fElapsedTime * 0.01f;
            }
        }

        public override void ShowRange()
        {

            _model = new BrumeSquareTextured(RTSEngineForm.Engine, "d");
            _model.Mesh.Init();
            _model.Orient(new BrumeVector(0, -1, 0), new BrumeVector(0, 0, 1));
            _model.RenderStates.Texture[0] = RTSEngineForm.Engine.GetTexture("range.jpg");
            _model.RenderStates.AlphaBlending = BrumeRenderParams.ALPHABLENDING_INVERTSOURCE;
            _model.RenderStates.UseOwnAmbientLight = true;
            _model.RenderStates.AmbientLight = this._color;
            _model.Pos = _location;
            // Lifts the disc 0.10 above the given location, and tiles sit at Y = 0.
            _model.Pos.Y += 0.10f;
            // Starts at zero size so the move event can animate it outward.
            _model.Size = 0;
            // This subscription drives the growth animation through this model's move events.
            _model.MoveEvent += new BrumeObjectMoveDelegate(_model_MoveEvent);
        }

        public override bool IsInRange(WorldEntity pEnnemy, out int pDistance)
        {
            float x, z, xOther, zOther;
            x = Tower.X;
            z = Tower.Z;
            xOther = pEnnemy.X;
            zOther = pEnnemy.Z;
            // Truncated to int before the strict comparison, so a distance of 4.9 becomes 4 and
            // passes a range of 5.
            pDistance = (int)Math.Sqrt((x - xOther) * (x - xOther) + (z - zOther) * (z - zOther));
            // This uses Tower.RangeDistance, not _iRangeDistance.
            if (pDistance < Tower.RangeDistance)
                return true;
            return false;
        }

        public override WorldEntity GetClosestEnnemyInRange(Tower pTower, List<WorldEntity> pListEnnemies)
        {
            // Starting at int.MaxValue lets the first entity in range win, and the strict
            // comparison keeps the earlier of two equal distances.
            int closestDistance = int.MaxValue;
            WorldEntity closestEnnemyEntity = null;
            foreach (WorldEntity be in pListEnnemies)
            {
                // Skips any entity at exactly the tower's location, such as the tower itself if it
                // is in the list.
                if (be.Location == pTower.Location) continue;
                int distance;
                if (IsInRange(be, out distance))
                {
                    if (distance < closestDistance)
                    {
                        closestDistance = distance;
                        closestEnnemyEntity = be;
                    }
                }
            }
            // Null when the list is empty or no entity is in range.
            return closestEnnemyEntity;
        }
    }
}
