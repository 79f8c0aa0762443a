using SQLite;
using System;

namespace MyBatteryMonitor.Model
{
    public class BatteryLogItem
    {              
        /// <summary>
        /// SQLite-net assigns the ID on insert.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }


        public DateTime DateTime { get; set; }

        public virtual int BatteryLevel { get; set; } = 0;

        public virtual int BatteryTemperature { get; set; } = 0;
        

        /// <summary>
        /// Not stored; filled in when the list is built, negative while draining and positive while
        /// charging.
        /// </summary>
        [Ignore]
        public double? LevelDifferencePerHour { get; set; } = null;

        
        /// <summary>
        /// Time since last boot, including time spent in Deep Sleep mode.
        /// </summary>
        public long SystemElapsedRealtime { get; set; } =0 ;


        /// <summary>
        /// Time since last boot, with Deep Sleep time not counted.
        /// </summary>        
        public long SystemUptimeMillis { get; set; } = 0;

        /// <summary>
        /// Nullable so rows without a screen-on reading stay distinguishable from a zero count.
        /// </summary>
        public long? ScreenOnCounter { get; set; } = null;


        // Calculated Values

        [Ignore]
        public decimal? DeepSleepPercent { get; set; } = null;

        /// <summary>
        /// The Ignore properties below are derived per entry and are never written to the database.
        /// </summary>
        [Ignore]
        public decimal? AwakePercent { get; set; } = null;

        [Ignore]
        public TimeSpan AwakeTime { get; set; } = new TimeSpan();


        [Ignore]
        public TimeSpan DeepSleepTime { get; set; } = new TimeSpan();


        [Ignore]
        public TimeSpan ScreenOnTime { get; set; } = new TimeSpan();

        [Ignore]
        public bool HasScreenOnCalculation { get; set; } = false;

        public bool IgnoreInEstimates { get; set; } = false;
    }    
}
