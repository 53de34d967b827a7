/*
 * Map entities keep a position in _Location and a lighted model. The constructor registers the
 * entity with its PhysicMap. Subclasses create _model. Remove takes the model out of its renderer
 * before the base WorldEntity removal runs.
 */
using System.Collections.Generic;
using Brume;

namespace RTSEngine.Entities
{
    public class MapEntity : WorldEntity
    {
        /*================================INSTANCE VARIABLES/METHODS==========================================*/

        protected BrumeLightedObject _model;

        public MapEntity (PhysicMap pMapOwner, BrumeVector pPosition)
        {
            _Location = pPosition;

            // The base constructor runs before any subclass constructor body, so _model is still
            // null when the map receives this entity.
            pMapOwner.AddMapEntity(this);
        }

        public virtual void SetPosition(BrumeVector pPosition)
        {
            _Location = pPosition;
        }

        public virtual BrumeVector GetPosition()
        {
            return _Location;
        }

        /// <summary>
        /// Both highlight methods need a subclass to have set _model first. They toggle the drawing
        /// of the model's bounding volumes.
        /// </summary>
        public void HighLightForEditor ()
        {
            _model.ShowBoundingVolumes = true;
        }

        public void UnHighLightForEditor ()
        {
            _model.ShowBoundingVolumes = false;
        }


        public override void Remove ()
        {
            _model.brume.RemoveObject(_model);

            base.Remove();
        }

        public virtual void Destroy ()
        {
        }
    }
}
