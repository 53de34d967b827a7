/*
 * Camera tied to the running engine instance that pans by shifting its position along the X and Z
 * axes.
 */
namespace Brume
{
	/// <summary>
	/// Summary description for BrumeRTSCamera.
	/// </summary>
	public class BrumeRTSCamera : BrumeCamera
	{
		public BrumeRTSCamera (string pName) :base(RTSEngine.RTSEngineForm.Engine,pName)
		{
		}
		public BrumeRTSCamera (string pName, BrumeVector pPos, BrumeVector pDir, BrumeVector pUp) : base(RTSEngine.RTSEngineForm.Engine,pName,pPos,pDir,pUp)
		{
		}

		/// <summary>
		/// The offset is elapsed time times speed, so 20 time units at 0.05 moves the camera 1 unit
		/// and the pan rate does not depend on frame rate.
		/// </summary>
		protected void MoveUp(float pElapsedTime,float speed)
		{
			Pos.Z+=(pElapsedTime*speed);
		}
		protected void MoveDown(float pElapsedTime,float speed)
		{
			Pos.Z-=(pElapsedTime*speed);
		}

		protected void MoveRight(float pElapsedTime,float speed)
		{
			Pos.X+=(pElapsedTime*speed);
		}
		protected void MoveLeft(float pElapsedTime,float speed)
		{
			Pos.X-=(pElapsedTime*speed);
		}
	}

}
