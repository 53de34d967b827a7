/*
 * Tests whether a moveable entity lies inside an axis-aligned rectangle on the ground. The
 * rectangle's Y and Height run along world Z.
 */
using RTSEngine.Entities.Moveable;

namespace RTSEngine.Triggers
{
    public class RectangleAreaTrigger : BaseTrigger
    {
        private int _width;
        private int _height;
        private int _y;
        private int _x;

        public int X { get { return _x; } set { _x = value; } }
        public int Y { get { return _y; } set { _y = value; } }
        public int Width { get { return _width; } set { _width = value; } }
        public int Height { get { return _height; } set { _height = value; } }

        public RectangleAreaTrigger(int x, int y, int width, int height)
        {
            _x = x;
            _y = y;
            _width = width;
            _height = height;
        }

        protected override bool IsInTrigger(MoveableEntity pMoveableEntity)
        {
            // The bounds are exclusive. With X at 2 and Width at 3, only X values strictly between
            // 2 and 5 count, so an entity exactly on an edge is outside.
            return ((pMoveableEntity.X > _x && pMoveableEntity.X < _x + _width)
                && (pMoveableEntity.Z > _y && pMoveableEntity.Z < _y + _height));
        }
    }
}
