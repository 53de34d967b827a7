/*
 * Abstract base for monsters. Its constructor fills the movement and health fields, with both
 * current values starting at their maximums, and its Dir setter turns the model to face the new
 * direction.
 */
using RTSEngine.Utils;

using Brume;

namespace RTSEngine.Entities.Moveable.MoveableEntities
{
    public abstract class BasicMonster : MoveableEntity
    {
        public override BrumeVector Dir
        {
            get
            {
                return base.Dir;
            }
            set
            {
                base.Dir = value;

                BrumeVector vec = Dir;
                // Z is mirrored before orienting, so a direction of (1,0,2) turns the model toward
                // (1,0,-2).
                vec.Z = -vec.Z;

                _object.Orient(vec, new BrumeVector(0, 1, 0));
            }
        }

        public BasicMonster(BrumeVector pLocation, float pSpeedMax, int pConsitutionMax, int pOwnerId)
        {
            _Location = pLocation;
            _iConstitution = pConsitutionMax;
            _iConstitutionMax = pConsitutionMax;
            _fMaxSpeed = pSpeedMax;
            _fSpeed = pSpeedMax;
            _iOwnerId = pOwnerId;
        }
    }
}
