/*
 * Holds the world entity list that towers and splash projectiles search. Adds and removes are
 * queued so they take effect only after every current entity has been updated.
 */
using System.Collections.Generic;

using RTSEngine.Entities;

namespace RTSEngine.GameLogic
{
    public class WorldEntitiesManager
    {
        private List<WorldEntity> _lstObjectToAdd = new List<WorldEntity>();
        private List<WorldEntity> _lstObjectToRemove = new List<WorldEntity>();

        private List<WorldEntity> _lstWorldEntities = new List<WorldEntity>();
        public List<WorldEntity> WorldEntities
        {
            get { return _lstWorldEntities; }
        }

        public void Add(WorldEntity pWorldEntity)
        {
            _lstObjectToAdd.Add(pWorldEntity);
        }

        public void Remove(WorldEntity pWorldEntity)
        {
            _lstObjectToRemove.Add(pWorldEntity);
        }

        public void Update(GameMap pGameMap, float pElapsedTime)
        {
            // Changing _lstWorldEntities inside this foreach would throw, which is why Add and
            // Remove only queue. List.Remove drops one occurrence, so an entity queued for adding
            // twice is still present once after a single removal.
            foreach (WorldEntity worldEntity in _lstWorldEntities)
            {
                worldEntity.Update(pGameMap, pElapsedTime);
            }

            //On ajoute les objets
            _lstWorldEntities.AddRange(this._lstObjectToAdd);

            //On supprime les objets
            foreach (WorldEntity pWorldEntity in _lstObjectToRemove)
            {
                _lstWorldEntities.Remove(pWorldEntity);
            }

            _lstObjectToAdd.Clear();
            _lstObjectToRemove.Clear();
        }
    }
}
