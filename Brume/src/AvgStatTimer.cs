/*
 * Keeps named timers in one static table and measures elapsed milliseconds with the Kernel32
 * performance counter. Start creates a TimerStat the first time a name is used and stamps its
 * start time. Stop stores the elapsed time in that timer's sample array and, each time the array
 * fills, averages the whole window and caches the result. ComputeAvg, PrecomputeAvg and Dump read
 * those averages. Start must come before the first Stop for a name, or Stop throws.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Collections;

namespace Brume
{
    public class AvgStatTimer
    {
        [DllImport("Kernel32.dll")]
        private static extern bool QueryPerformanceCounter(
            out long       lpPerformanceCount);

        [DllImport("Kernel32.dll")]
        private static extern bool QueryPerformanceFrequency(
           out long lpFrequency);


        /// <summary>
        /// Maps each timer name to its TimerStat; Start adds the entries and nothing here removes
        /// them.
        /// </summary>
        private static Hashtable timers = new Hashtable();

        public static float Start( string name)
        {
            //Start timer of statistiques
            if (!timers.ContainsKey(name))
            {
                timers[name] = new TimerStat();
            }

            TimerStat stat = (TimerStat)timers[name];
            // Calling Start again on an existing name only overwrites start; the samples already
            // stored are kept.
            stat.start = TimeMs();
            
            return stat.start;
        }

        public static float Stop(string name)
        {
            //Stop timer of statistiques
            if (!timers.ContainsKey(name))
                throw new Exception("StatTimer.stop : timer " + name + " does not exist !");

            object o = timers[name];

            if (!(o is TimerStat))
                throw new Exception("StatTimer.stop : timer " + name + " bad object !");

            TimerStat stat = (TimerStat)o;

            // Elapsed milliseconds since the last Start for this name; for example, a start of
            // 1200.5 and a current time of 1203.0 give 2.5.
            float dt = (TimeMs() - stat.start);

            //Store dt
            stat.values[stat.nbr_vals] = dt;
            stat.nbr_vals++;

            // When the 1000th sample lands, the mean of the full window replaces avg and nbr_vals
            // wraps to 0, so the next window overwrites from slot 0. avg_calculated stays true
            // until PrecomputeAvg clears it.
            if (stat.nbr_vals == stat.size)
            {
                //Compute avg
                stat.avg = 0;
                foreach (float f in stat.values)
                    stat.avg += f;

                stat.avg /= stat.size;
                stat.avg_calculated = true;

                //Reset number val
                stat.nbr_vals = 0;
            }
            return dt;
        }

        /// <summary>
        /// Returns the cached average if there is one, otherwise the mean of the samples stored so
        /// far.
        /// </summary>
        public static float ComputeAvg(string name)
        {
            if (!timers.ContainsKey(name))
                throw new Exception("StatTimer.precomputeAvg : timer " + name + " does not exist !");

            TimerStat stat = (TimerStat) timers[name];
            return stat.ComputeAvg();
        }

        /// <summary>
        /// Returns the current average, then clears avg_calculated so that the next ComputeAvg
        /// recomputes from the partial window instead of returning the cached value.
        /// </summary>
        public static float PrecomputeAvg(string name)
        {
            if (!timers.ContainsKey(name))
                throw new Exception("StatTimer.precomputeAvg : timer " + name + " does not exist !");

            TimerStat stat = (TimerStat)timers[name];
            float res = stat.ComputeAvg();
            stat.avg_calculated = false;
            
            return res;
        }

        //Return number of cycle per sec
        public static long GetFrequency()
        {
            long timer = 0;
            QueryPerformanceFrequency(out timer);
            return timer;
        }

        //Return current number of cycles since Start on this machine
        public static long GetCounter()
        {
            long timer =0;
            QueryPerformanceCounter(out timer);
            return timer;
        }

        /// <summary>
        /// Reads both the counter and the frequency on every call and gives milliseconds since the
        /// counter's origin, not since Start.
        /// </summary>
        public static float TimeMs()
        {
            long timer = 0; 
            QueryPerformanceCounter(out timer);
            long cyclessec = 0;
            QueryPerformanceFrequency(out cyclessec);

            // Divided as a double, so fractions of a millisecond are kept; 3,579,545 ticks at
            // 3,579,545 Hz gives 1000.
            return (float)(timer * 1000.0 / cyclessec);
        }

        public static string Dump()
        {
            StringBuilder str = new StringBuilder(100);

            foreach (string key in timers.Keys)
            {
                str.Append(key);
                str.Append(" = ");

                TimerStat s = (TimerStat)timers[key];
                // Like any other call to ComputeAvg, this may compute and cache an average for the
                // timer.
                str.Append(s.ComputeAvg());

                str.Append(" ms.\n");
            }

            return str.ToString();
        }
    }
}
