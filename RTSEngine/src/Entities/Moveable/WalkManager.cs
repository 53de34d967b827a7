/*
 * Steps an entity straight toward a map point, with the point's Y taken as world Z; Move returns
 * false once the entity is within 0.05 of it on both axes.
 */
using System;
using RTSEngine.GameLogic;
using System.Drawing;
using RTSEngine.Utils;
using Brume;

namespace RTSEngine.Entities.Moveable
{
    static class WalkManager
    {
        private const float ATTEMPTDISTANCE = 0.05F;

        public static bool Move(MoveableEntity pEntity, GameMap pGameMap, Point pDestination, float pElapsedTime)
        {
            if(IsPointAttempt(pEntity,pDestination))
                return false;

            pEntity.Dir = new BrumeVector((pDestination.X - pEntity.Location.X), 0, (pDestination.Y - pEntity.Location.Z));
            // Dir is the unnormalized offset, so steps shrink near the target: an offset of 2,
            // speed 100 and elapsed 16 move 0.32.
            BrumeVector direction = pEntity.Dir * pEntity.Speed * 0.0001F * pElapsedTime;
            pEntity.Location += direction;
            return true;
        }

        private static bool IsPointAttempt(MoveableEntity pEntity, Point pDestination)
        {
            return (Math.Abs(pEntity.X - pDestination.X) < ATTEMPTDISTANCE && Math.Abs(pEntity.Z - pDestination.Y) < ATTEMPTDISTANCE);
        }
    }
}
