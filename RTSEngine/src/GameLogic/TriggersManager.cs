/*
 * Keeps the live trigger list and updates each trigger once per Update call; Add and Remove only
 * queue changes, which Update applies after the loop, adds before removes.
 */
using System.Collections.Generic;
using RTSEngine.Triggers;

namespace RTSEngine.GameLogic
{
    public class TriggersManager
    {
        private List<BaseTrigger> _lstBaseTriggers = new List<BaseTrigger>();
        private List<BaseTrigger> _lstObjectToAdd = new List<BaseTrigger>();
        private List<BaseTrigger> _lstObjectToRemove = new List<BaseTrigger>();

        public List<BaseTrigger> BaseTriggers
        {
            get { return _lstBaseTriggers; }
        }

        public void Add(BaseTrigger pBaseTrigger)
        {
            _lstObjectToAdd.Add(pBaseTrigger);
        }

        public void Remove(BaseTrigger pBaseTrigger)
        {
            _lstObjectToRemove.Add(pBaseTrigger);
        }

        public void Update(float pElapsedTime, GameMap pGameMap)
        {
            // Changing _lstBaseTriggers inside this foreach would throw, hence the queues;
            // triggers added now are first updated on the next call.
            foreach (BaseTrigger oBaseTrigger in _lstBaseTriggers)
            {
                oBaseTrigger.Update();
            }

            _lstBaseTriggers.AddRange(_lstObjectToAdd);

            // Removes run after adds, so a trigger queued for both in one frame ends up absent.
            foreach (BaseTrigger oBaseTrigger in _lstObjectToRemove)
            {
                _lstBaseTriggers.Remove(oBaseTrigger);
            }

            _lstObjectToAdd.Clear();
            _lstObjectToRemove.Clear();
        }
    }
}
