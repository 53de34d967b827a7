/*
 * Base for per-frame movement behaviors; the default Update does nothing.
 */
using RTSEngine.GameLogic;

namespace RTSEngine.Entities.Moveable
{
    public abstract class MoveableEntityBehavior
    {
        public virtual void Update(GameMap pGameMap, float pElapsedTime)
        { 
        }
    }
}
