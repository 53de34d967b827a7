/*
 * Any two different owner ids count as enemies; an owner is never its own enemy.
 */
namespace RTSEngine.GameLogic
{
    public class AlliancesManager
    {
        public static bool IsEnnemies(int pOwnerId1, int pOwnerId2)
        {
            if(pOwnerId1==pOwnerId2)
                return false;
            return true;
        }
    }
}
