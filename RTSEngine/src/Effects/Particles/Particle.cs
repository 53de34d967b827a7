/*
 * Holds one particle's state (age, lifetime, start and end color and size, direction, position and
 * speed) as plain read-write properties. Update is its only behavior. It moves the position in a
 * straight line by speed times elapsed time along Direction. It leaves age, color and size
 * untouched, so whatever ages, fades or resizes the particle has to set those properties itself.
 */
using Brume;
using System.Drawing;

namespace RTSEngine.Effects.Particles
{
    class Particle
    {
        private int _iAge;
        public int Age
        {
            get { return _iAge; }
            set { _iAge = value; }
        }

        private int _iMaxAge;
        public int MaxAge
        {
            get { return _iMaxAge; }
            set { _iMaxAge = value; }
        }
        
        private Color _beginningColor;
        public Color BeginningColor
        {
            get { return _beginningColor; }
            set { _beginningColor = value; }
        }

        private Color _endColor;
        public Color EndColor
        {
            get { return _endColor; }
            set { _endColor = value; }
        }

        private BrumeVector _direction;
        public BrumeVector Direction
        {
            get { return _direction; }
            set { _direction = value; }
        }

        private BrumeVector _position;
        public BrumeVector Position
        {
            get { return _position; }
            set { _position = value; }
        }

        private float _fSpeed;
        public float Speed
        {
            get { return _fSpeed; }
            set { _fSpeed = value; }
        }
        
        private float _fBeginningSize;
        public float BeginningSize
        {
            get { return _fBeginningSize; }
            set { _fBeginningSize = value; }
        }

        private float _fEndSize;
        public float EndSize
        {
            get { return _fEndSize; }
            set { _fEndSize = value; }
        }

        /// <summary>
        /// Direction is not normalized here, so its length scales the step: speed 2, direction
        /// (1,0,0) and 0.5 elapsed move the particle 1 unit along X.
        /// </summary>
        public void Update(float pElapsedTime)
        {
            this._position += pElapsedTime * _fSpeed * _direction;
        }

        private void UpdateColor(float pElapsedTime)
        {
        }
    }
}
