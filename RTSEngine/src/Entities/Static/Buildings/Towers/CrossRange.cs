/*
 * Implements a tower range shaped like a plus sign centred on the tower. ShowRange builds a visual
 * model of four arms of textured squares around Location, and SetPosition lifts that model
 * slightly above the ground. IsInRange accepts only targets lined up with the tower on X or Z
 * within half the range distance. GetClosestEnnemyInRange runs IsInRange over a list of candidates
 * and keeps the nearest hit.
 */
using Brume;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace RTSEngine.Entities.Static.Buildings.Towers
{
    public class CrossRange : BaseRange
    {
        private Color _color;
        private BrumeVector _location;
        public Color Color
        {
            get { return _color; }
            set { _color = value; }
        }
        public BrumeVector Location
        {
            get { return _location; }
            set { _location = value; }
        }

        /// <summary>
        /// Location only places the drawn arms; range tests read the tower's own X and Z.
        /// </summary>
        public CrossRange(int pRangeDistance, Tower pTower, BrumeVector pLocation, Color pColor)
            : base(pRangeDistance, pTower)
        {
            this._tower = pTower;
            this._iRangeDistance = pRangeDistance;
            this._location = pLocation;
            this._color = pColor;
        }

        /// <summary>
        /// The height override applies only once ShowRange has created the model; before that, only
        /// the base positioning runs.
        /// </summary>
        public override void SetPosition(Brume.BrumeVector pLocation)
        {
            base.SetPosition(pLocation);
            if (_model != null)
                _model.Pos.Y = 0.1f;
        }


        private void _model_MoveEvent(BrumeObject obj, float fElapsedTime)
        {
            
        }

        /// <summary>
        /// Each arm holds _iRangeDistance / 2 squares at offsets 0, 1, 2 and so on from Location,
        /// along +X, -X, -Z and +Z, so the centre gets one square per arm. Range 6 gives three
        /// squares per arm, 12 in all; range 1 gives none. Each call creates a new model and
        /// replaces the reference to any earlier one.
        /// </summary>
        public override void ShowRange()
        {

            _model = new BrumeObject(RTSEngineForm.Engine, "crossRange");
            // Every square is one unit in size and uses the same texture, alpha blending and
            // yellow ambient light; the four loops differ only in which coordinate they offset.
            for (int i = 0; i < _iRangeDistance / 2; ++i)
            {
                BrumeSquareTextured oSquare = new BrumeSquareTextured(RTSEngineForm.Engine, "d");
                oSquare.Mesh.Init();
                oSquare.Pos.X = Location.X + i;
                oSquare.Pos.Y = Location.Y;
                oSquare.Pos.Z = Location.Z;
                oSquare.RenderStates.Texture[0] = RTSEngineForm.Engine.GetTexture("stary.jpg");
                oSquare.Size = 1;
                oSquare.Orient(new BrumeVector(0, -1, 0), new BrumeVector(0, 0, 1));
                oSquare.RenderStates.AlphaBlending = BrumeRenderParams.ALPHABLENDING_INVERTSOURCE;
                oSquare.RenderStates.UseOwnAmbientLight = true;
                oSquare.RenderStates.AmbientLight = Color.Yellow;
                _model.AddChild(oSquare);
            }
            for (int i = 0; i < _iRangeDistance / 2; ++i)
            {
                BrumeSquareTextured oSquare = new BrumeSquareTextured(RTSEngineForm.Engine, "d");
                oSquare.Mesh.Init();
                oSquare.Pos.X = Location.X - i;
                oSquare.Pos.Y = Location.Y;
                oSquare.Pos.Z = Location.Z;
                oSquare.RenderStates.Texture[0] = RTSEngineForm.Engine.GetTexture("stary.jpg");
                oSquare.Size = 1;
                oSquare.Orient(new BrumeVector(0, -1, 0), new BrumeVector(0, 0, 1));
                oSquare.RenderStates.AlphaBlending = BrumeRenderParams.ALPHABLENDING_INVERTSOURCE;
                oSquare.RenderStates.UseOwnAmbientLight = true;
                oSquare.RenderStates.AmbientLight = Color.Yellow;
                _model.AddChild(oSquare);
            }
            for (int i = 0; i < _iRangeDistance / 2; ++i)
            {
                BrumeSquareTextured oSquare = new BrumeSquareTextured(RTSEngineForm.Engine, "d");
                oSquare.Mesh.Init();
                oSquare.Pos.X = Location.X;
                oSquare.Pos.Y = Location.Y;
                oSquare.Pos.Z = Location.Z - i;
                oSquare.RenderStates.Texture[0] = RTSEngineForm.Engine.GetTexture("stary.jpg");
                oSquare.Size = 1;
                oSquare.Orient(new BrumeVector(0, -1, 0), new BrumeVector(0, 0, 1));
                oSquare.RenderStates.AlphaBlending = BrumeRenderParams.ALPHABLENDING_INVERTSOURCE;
                oSquare.RenderStates.UseOwnAmbientLight = true;
                oSquare.RenderStates.AmbientLight = Color.Yellow;
                _model.AddChild(oSquare);
            }
            for (int i = 0; i < _iRangeDistance / 2; ++i)
            {
                BrumeSquareTextured oSquare = new BrumeSquareTextured(RTSEngineForm.Engine, "d");
                oSquare.Mesh.Init();
                oSquare.Pos.X = Location.X;
                oSquare.Pos.Y = Location.Y;
                oSquare.Pos.Z = Location.Z + i;
                oSquare.RenderStates.Texture[0] = RTSEngineForm.Engine.GetTexture("stary.jpg");
                oSquare.Size = 1;
                oSquare.Orient(new BrumeVector(0, -1, 0), new BrumeVector(0, 0, 1));
                oSquare.RenderStates.AlphaBlending = BrumeRenderParams.ALPHABLENDING_INVERTSOURCE;
                oSquare.RenderStates.UseOwnAmbientLight = true;
                oSquare.RenderStates.AmbientLight = Color.Yellow;
                _model.AddChild(oSquare);
            }
        }

        /// <summary>
        /// A target counts as lined up when its X, or failing that its Z, is within 0.25 of the
        /// tower's. The distance along the other axis is truncated to an int and must not exceed
        /// half the range. With range 6, a tower at (5,5) and a target at (5.1, 8.9), X differs by
        /// 0.1 and the distance is (int)3.9 = 3, which is within 3, so the target is in range. The
        /// X test runs first, so a target near on both axes is measured along Z.
        /// </summary>
        public override bool IsInRange(WorldEntity pEntity, out int pDistance)
        {
            float x, z, xOther, zOther;
            x = Tower.X;
            z = Tower.Z;
            xOther = pEntity.X;
            zOther = pEntity.Z;

            if (Math.Abs(x - xOther) < 0.25)
            {
                pDistance = (int)Math.Abs(z - zOther);                
                if (pDistance <= this._iRangeDistance / 2)
                    return true;
                return false;
            }
            if (Math.Abs(z - zOther) < 0.25)
            {
                pDistance = (int)Math.Abs(x - xOther);
                if (pDistance <= _iRangeDistance / 2)
                    return true;
                return false;
            }
            // Targets off both lines report int.MaxValue together with false.
            pDistance = int.MaxValue;
            return false;
        }

        /// <summary>
        /// Returns null for an empty list or when nothing is in range. Distances come from this
        /// range's Tower, while pTower only serves to skip candidates whose Location equals its own
        /// under ==. The strict comparison keeps the first candidate found when two share the
        /// smallest distance.
        /// </summary>
        public override WorldEntity GetClosestEnnemyInRange(Tower pTower, List<WorldEntity> pListEnnemies)
        {
            int closestDistance = int.MaxValue;
            WorldEntity closestEnnemyEntity = null;
            foreach (WorldEntity be in pListEnnemies)
            {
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
            return closestEnnemyEntity;
        }
    }
}
