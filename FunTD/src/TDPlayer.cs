/*
 * Holds the player's gold and life, both starting at 20; other code reads and changes them
 * directly.
 */
namespace FunTD
{
    public class TDPlayer
    {
        int _iGold = 20;
        int _iLife = 20;

        public int Gold
        {
            get { return this._iGold; }
            set { this._iGold = value; }
        }

        public int Life
        {
            get { return this._iLife; }
            set { this._iLife = value; }
        }
    }
}
