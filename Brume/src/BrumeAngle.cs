/*
 * Static helpers that convert angles between degrees and radians.
 */
namespace Brume
{
	public class BrumeAngle
	{
		public BrumeAngle()
		{
		}
		public const float PI = 3.141592653589f;
		
		  public  static float ToRadian(float angleInDegrees)
                {
                        // Uses the double System.Math.PI rather than the float PI constant, then
                        // narrows to float; 90 degrees gives about 1.5708.
                        return (float) ( angleInDegrees * System.Math.PI / 180.0f );
                }
        
                  public static float ToDegree(float angleInRadians)
                {
                        return (float) ( angleInRadians * 180.0f / System.Math.PI );
                }
	}
}
