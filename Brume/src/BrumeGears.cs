/*
 * Chooses a car gear from its speed along its facing direction and applies a change only after a
 * minimum delay. Gears are registered by number with a speed range through AddGear. Each
 * UpdateGear call picks the first range holding the current speed as the target, then shifts to it
 * once the timer reaches GearChangeTime.
 */
namespace Brume {
    using System.Collections.Generic;

    public class BrumeGears
    {
        private Dictionary<int,BrumeGearLimits> gears = new Dictionary<int, BrumeGearLimits>(5);
        private float gearTimer;
        private float gearChangeTime;
        private int currentGear;
        private int targetGear;

        public float GearTimer { get { return this.gearTimer; } set { this.gearTimer = value; } }
        public float GearChangeTime { get { return this.gearChangeTime; } set { this.gearChangeTime = value; } }
        public int CurrentGear { get { return this.currentGear; } set { this.currentGear = value; } }
        public int TargetGear { get { return this.targetGear; } set { this.targetGear = value; } }

        public void UpdateGear(float fElapsedTime, BrumeVector carDir, BrumeVector carSpeed)
        {
            // The speed component along the normalized direction is negated, so motion opposite
            // carDir counts as positive: carDir (0,0,2) with speed (0,0,-5) gives 5.
            float perc = -BrumeVector.Dot(BrumeVector.Normalize(carDir), carSpeed);
            BrumeGearLimits gearLimits = null;
            foreach (int key in this.gears.Keys)
            {
                gearLimits = this.gears[key];
                // Ranges exclude Min and include Max. The first match in the dictionary's
                // enumeration order wins, and if none matches, the previous target is kept.
                if (perc > gearLimits.Min && perc <= gearLimits.Max)
                {
                    this.targetGear = key;
                    break;
                }
            }
            // With a change time of 0.5 and frames of 0.2, the timer reads 0, 0.2, 0.4 and 0.6, so
            // the shift happens on the fourth call.
            if (this.gearTimer >= this.gearChangeTime)
            {
                // The timer restarts after a shift too, so the next one waits the change time.
                if (this.currentGear != this.targetGear)
                    this.currentGear = this.targetGear;
                this.gearTimer = 0.0f;
            }
            else
                this.gearTimer += fElapsedTime;
        }

        public void AddGear(int gearNo, float minFactor, float maxFactor)
        {
            BrumeGearLimits gear = new BrumeGearLimits(minFactor, maxFactor);
            // Registering a number that already exists replaces its limits.
            if (this.gears.ContainsKey(gearNo))
                this.gears[gearNo] = gear;
            else
                this.gears.Add(gearNo, gear);
        }
    }

    /// <summary>
    /// Speed range for one gear, read by UpdateGear as above Min and up to Max.
    /// </summary>
    public class BrumeGearLimits
    {
        private float min;
        private float max;

        public BrumeGearLimits(float minFactor, float maxFactor)
        {
            this.min = minFactor;
            this.max = maxFactor;
        }

        public float Min { get { return this.min; } set { this.min = value; } }
        public float Max { get { return this.max; } set { this.max = value; } }
    }
}
