using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MyBatteryMonitor.Model;
using SQLite;
using StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MyBatteryMonitor.Tests
{
    /// <summary>
    /// Each test gets a newly installed app on the stand-in phone. The app keeps its database path for
    /// the whole process, so every test uses the same storage folder, emptied first.
    /// </summary>
    public abstract class PhoneTests
    {
        protected static readonly string Storage = Path.Combine(Path.GetTempPath(), "MyBatteryMonitor.Tests-" + Environment.ProcessId);
        readonly StringWriter _output = new StringWriter();
        readonly Device _device;

        protected PhoneTests()
        {
            if (Directory.Exists(Storage))
                Directory.Delete(Storage, true);
            _device = new Device(Storage, _output);
        }

        /// <summary>
        /// Runs the phone's commands and returns what they printed.
        /// </summary>
        protected string Run(params string[] commands)
        {
            _output.GetStringBuilder().Clear();
            foreach (var command in commands)
            {
                _device.Run(command);
            }
            return _output.ToString();
        }

        protected static List<string> Lines(string output) => output.Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(l => l.TrimEnd('\r')).ToList();

        protected static List<BatteryLogItem> LoggedRows()
        {
            using (var db = new SQLiteConnection(Path.Combine(Storage, "battery.db")))
            {
                return db.Table<BatteryLogItem>().OrderBy(x => x.ID).ToList();
            }
        }
    }
}
