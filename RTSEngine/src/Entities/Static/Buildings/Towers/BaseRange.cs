/*
 * A tower's range stores its tower and a distance. Subclasses decide how to pick the closest enemy
 * from a list and how to test one enemy, and the test returns the distance through an out
 * parameter. A subclass may create _model. SetPosition moves the model only when it exists, and
 * HideRange removes it from the engine.
 */
using System.Collections.Generic;
using Brume;
using RTSEngine.Entities;

namespace RTSEngine.Entities.Static.Buildings.Towers
{
    public abstract class BaseRange
    {
        protected BrumeObject _model;
        protected Tower _tower;
        protected int _iRangeDistance;

        public Tower Tower
        {
            get { return _tower; }
            set { _tower = value; }
        }

        public int RangeDistance
        {
            get { return _iRangeDistance; }
            set { _iRangeDistance = value; }
        }

        public BaseRange (int pRangeDistance, Tower pTower)
        {
            _tower = pTower;
            _iRangeDistance = pRangeDistance;
        }

        /// <summary>
        /// The tower is passed in explicitly, even though the range also keeps _tower.
        /// </summary>
        public abstract WorldEntity GetClosestEnnemyInRange (Tower pTower, List<WorldEntity> pListEnnemies);
        public abstract bool IsInRange (WorldEntity pEnnemy, out int pDistance);

        /* pListEnnemies : the list of all ennemies entities alive in the GameMap */

        public virtual void ShowRange ()
        {
        }

        public virtual void HideRange ()
        {
            // Hiding is done by removing the model from the engine, not by toggling its
            // visibility.
            Remove();
        }

        public virtual void SetPosition(BrumeVector pLocation)
        {
            // The base ShowRange creates nothing, so _model can still be null here.
            if (_model != null)
            {
                _model.Pos = pLocation;
            }
        }

        public virtual void Remove ()
        {
            RTSEngineForm.Engine.RemoveObject(_model);
        }
    }
}
