/*
 * Decides what each tower does. A tower still cooling down does nothing. A tower without a living
 * target picks the closest enemy its range reports. Any tower that then has a target attacks.
 */
using System;
using System.Collections.Generic;

using RTSEngine.GameLogic;

namespace RTSEngine.Entities.Static.Buildings.Towers
{
    public class TowersAI
    {
        public static void UpdateTowerAI(Tower pTower, GameMap pGameMap)
        {
            if (pTower.CurrentCoolDown > 0)
                return;

            // A new target is searched for only when there is none or the current one is dead or
            // removed.
            if (pTower.Target == null || !pTower.Target.IsAlive)
            {
                // Candidates are the entities counted as enemies of owner id 0. The list is
                // rebuilt from the full world entity list each time a target is sought.
                WorldEntity closestEnnemy = pTower.Range.GetClosestEnnemyInRange(pTower, GetListOfEnnemies(pGameMap, 0));

                if (closestEnnemy == null)
                {
                    return;
                }

                pTower.Target = closestEnnemy;
            }

            pTower.Attack();
        }

        private static List<WorldEntity> GetListOfEnnemies(GameMap pGameMap, int pId)
        {
            List<WorldEntity> lstEnnemies = new List<WorldEntity>();
            foreach (WorldEntity ennemy in RTSEngineForm.Engine.WorldEntitiesManager.WorldEntities)
            {
                if (AlliancesManager.IsEnnemies(ennemy.OwnerId, pId))
                    lstEnnemies.Add(ennemy);
            }

            return lstEnnemies;
        }
    }
}
