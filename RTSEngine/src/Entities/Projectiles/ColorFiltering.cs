using System.Drawing;
using Brume;

namespace RTSEngine.Entities.Projectiles
{
	/// <summary>
	/// Fades the own ambient light of an object to a colour over a duration, then raises OnEnd.
	/// </summary>
	public class ColorFiltering
	{
		public delegate void ColorFilteringEvent();
		/// <summary>
		/// Raised once the object has the target colour
		/// </summary>
		public event ColorFilteringEvent OnEnd;

		private BrumeObject _object;
		private Color _target;
		private Color _start;
		/// <summary>
		/// Duration in ms, the unit of the elapsed time given to MoveEvent
		/// </summary>
		private float _fDuration;
		private float _fElapsed;

		public ColorFiltering(BrumeObject pObject, Color pColor, float pSeconds)
		{
			_object = pObject;
			_target = pColor;
			_fDuration = pSeconds * 1000f;
		}

		/// <summary>
		/// Starts the fade from the current colour of the object
		/// </summary>
		public void Begin()
		{
			_start = _object.RenderStates.AmbientLight;
			_fElapsed = 0f;
			_object.MoveEvent += new BrumeObjectMoveDelegate(_object_MoveEvent);
		}

		private void _object_MoveEvent(BrumeObject obj, float fElapsedTime)
		{
			_fElapsed += fElapsedTime;
			float t = _fElapsed >= _fDuration ? 1f : _fElapsed / _fDuration;
			_object.RenderStates.AmbientLight = Color.FromArgb(
				(int)(_start.A + (_target.A - _start.A) * t),
				(int)(_start.R + (_target.R - _start.R) * t),
				(int)(_start.G + (_target.G - _start.G) * t),
				(int)(_start.B + (_target.B - _start.B) * t));
			if (t >= 1f)
			{
				_object.MoveEvent -= new BrumeObjectMoveDelegate(_object_MoveEvent);
				if (OnEnd != null)
					OnEnd();
			}
		}
	}
}
