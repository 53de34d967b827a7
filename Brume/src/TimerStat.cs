/*
 * Holds the timing samples of one named timer; AvgStatTimer.Stop writes them, and ComputeAvg
 * averages the first nbr_vals of them and caches the result until avg_calculated is cleared.
 */
namespace Brume
{
    public class TimerStat
    {
        /// <summary>
        /// The constructor reads this once; changing it later does not resize values.
        /// </summary>
        public int size = 1000;
        public float[]      values;
        public float        avg;
        public int          nbr_vals;
        public bool         avg_calculated;
        public float        start;

        public TimerStat()
        {
            this.values  =  new float[size];
        }

        public float ComputeAvg()
        {
            if (!avg_calculated)
            {
                avg = 0;
                for (int i = 0; i < nbr_vals; i++)
                    avg = avg + values[i];

                avg = avg / nbr_vals;

                avg_calculated = true;
            }
            return avg;
        }
    }
}
