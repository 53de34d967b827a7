using System;
using System.Text;

using Microsoft.DirectX;


namespace Brume
{
    /// <summary>
    /// Brume library utilities class
    /// </summary>
    public class BrumeTools
    {
        public static BrumeVector X_AXIS = new BrumeVector(1.0f, 0.0f, 0.0f);
        public static BrumeVector Y_AXIS = new BrumeVector(0.0f, 1.0f, 0.0f);
        public static BrumeVector Z_AXIS = new BrumeVector(0.0f, 0.0f, 1.0f);

        /// <summary>
        /// converts byte array to string
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static string BytesToString(byte[] bytes) {
            // Each byte becomes the char with the same code, 0 to 255, so no text encoding is
            // applied.
            StringBuilder sb = new StringBuilder(bytes.Length);

            for (int i = 0; i < bytes.Length; i++)
                sb.Append((char)bytes[i]);

            // Example: bytes 65, 66, 0, 67 give "AB". An array with no zero byte keeps every byte.
            string s = sb.ToString();

            // Removes all 'zero' value after the end of the string
            if (s.IndexOf('\0') != -1)
                s = s.Substring(0, s.IndexOf('\0'));

            return s;
        }

        /// <summary>
        /// adapts a matrix from a model coming from a renderWare environment
        /// </summary>
        /// <param name="rwMatrix"></param>
        /// <returns></returns>
        public static BrumeMatrix fromRenderwareMatrix(BrumeMatrix rwMatrix)
        {
            BrumeMatrix m = rwMatrix;
            m.M13 = -rwMatrix.M13; m.M23 = -rwMatrix.M23; m.M31 = -rwMatrix.M31; m.M32 = -rwMatrix.M32; m.M41 = -rwMatrix.M41; m.M43 = -rwMatrix.M43;
            
            return m;
        }

        /// <summary>
        /// converts quaternion to euler angles (roll,pitch,yaw)
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="z"></param>
        /// <param name="w"></param>
        /// <param name="roll"></param>
        /// <param name="pitch"></param>
        /// <param name="yaw"></param>
        public static void QuatToEuler(float x, float y, float z, float w, out float roll, out float pitch, out float yaw)
        {
            // quaternion to euler angles conversion

            float test = 2 * w * y - 2 * x * z;

            float sinRoll, cosRoll;
            float cosPitch;
            float sinYaw, cosYaw;

            // test is sin(pitch), so tmp is cos²(pitch). At 1e-3 or less, which is pitch within
            // about 1.8 degrees of ±90, cosPitch is taken as 0. A quaternion far from unit length
            // can push tmp below -1e-3, and Math.Sqrt then gives NaN.
            float tmp = 1 - test * test;
            if (Math.Abs(tmp) > 1e-3f)
                cosPitch = (float) Math.Sqrt(tmp);
            else
                cosPitch = 0.0f;

            // cosPitch is either 0 or at least about 0.0316 here, so this test only separates the
            // clamped case.
            if (Math.Abs(cosPitch) > 1e-3f)
            {
                sinRoll = (2 * y * z + 2 * w * x) / cosPitch;
                cosRoll = (1 - 2 * x * x - 2 * y * y) / cosPitch;

                sinYaw = (2 * x * y + 2 * w * z) / cosPitch;
                cosYaw = (1 - 2 * y * y - 2 * z * z) / cosPitch;
            }
            else
            {
                // Near ±90 degrees of pitch, roll and yaw turn about the same axis, so yaw is
                // fixed at 0 and the whole turn goes into roll.
                sinRoll = 2 * w * x - 2 * y * z;
                cosRoll = 1 - 2 * x * x - 2 * z * z;
                sinYaw = 0.0f;
                cosYaw = 1.0f;
            }

            roll = (float) Math.Atan2(sinRoll, cosRoll);
            // When cosPitch is 0, Atan2 gives exactly ±π/2, following the sign of test.
            pitch = (float) Math.Atan2((double) test, cosPitch);
            yaw = (float) Math.Atan2(sinYaw, cosYaw);
        }
    }
}
