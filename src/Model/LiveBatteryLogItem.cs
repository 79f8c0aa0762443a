/*
 * A log entry that carries a Time span and whose battery level and temperature always read -1000,
 * whatever is assigned.
 */
using System;

namespace MyBatteryMonitor.Model
{
    public class LiveBatteryLogItem : BatteryLogItem
    {
        private const int EmptyLevels = -1000;

        public TimeSpan Time { get; set; }

        public override int BatteryLevel
        {
            get => EmptyLevels;            
        }        

        public override int BatteryTemperature
        {
            get => EmptyLevels;          
        }
    }
}
