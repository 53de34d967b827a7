/*
 * Each trigger registers itself with the engine's triggers manager when it is constructed. Update
 * scans every world entity and raises Enter for each moveable entity that the subclass's
 * IsInTrigger accepts.
 */
using RTSEngine.Entities.Moveable;

namespace RTSEngine.Triggers
{
    public abstract class BaseTrigger
    {
        #region Delegate

        public delegate void MoveableEntityHandler (MoveableEntity pMoveableEntity);

        #endregion

        protected abstract bool IsInTrigger (MoveableEntity pMoveableEntity);

        public event MoveableEntityHandler Enter;

        public BaseTrigger ()
        {
            RTSEngineForm.Engine.TriggersManager.Add(this);
        }

        public virtual void Update ()
        {
            foreach (var lEntity in RTSEngineForm.Engine.WorldEntitiesManager.WorldEntities)
            {
                // Enter is raised on every Update for as long as the entity stays inside, not just
                // once when it crosses in.
                if (lEntity is MoveableEntity)
                    if (IsInTrigger((MoveableEntity) lEntity) && Enter != null)
                        Enter((MoveableEntity) lEntity);
            }
        }
    }
}
