/*
 * Drives the whole app through text commands on a simulated phone, then checks what it prints, the
 * rows in its database and which screen is on top. PhoneTests gives each test a freshly installed
 * app. Phone state carries over between Run calls within a test, so later commands see the rows,
 * settings and screens that earlier ones left. Run returns only what its own commands printed. The
 * last test instead starts the device program as a separate process with its own storage folder
 * and feeds it commands on standard input, to check that storage survives between runs.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using StandIn;
using Xunit;

namespace MyBatteryMonitor.Tests
{
    /// <summary>
    /// Each job of the app, driven as the phone and a person drive it.
    /// </summary>
    public class JobTests : PhoneTests
    {
        /// <summary>
        /// After boot (the phone starts at 100%): a level at 90, then an hour of deep sleep with the
        /// screen off down to 85, a standby interval. Rows get a rate only when real time passed
        /// between them, so each level waits a little first.
        /// </summary>
        static readonly string[] StandByDrain = { "boot", "wait 0.01", "battery 90 300", "screen off", "deepsleep 3600", "wait 0.01", "battery 85 310", "screen on" };

        [Fact]
        public void BootStartsMonitorServiceInTheForeground()
        {
            // Turning the screen off cancels the app's notifications, all but the foreground service's.
            var shown = Run("boot", "screen off", "show");

            Assert.Contains("notification: MyBatteryMonitor | Battery monitor service is running", Lines(shown));
        }

        [Fact]
        public void BootStartsMonitorServiceThatLogsEachNewBatteryLevel()
        {
            // The second 80 changes only the temperature and adds no row, so only a new level is
            // logged. The 100 row at 250 is the phone's level at boot.
            Run("boot", "launch", "battery 80 300", "battery 80 310", "battery 79 305");

            Assert.Equal(new[] { (100, 250), (80, 300), (79, 305) }, LoggedRows().Select(x => (x.BatteryLevel, x.BatteryTemperature)));
            // The main screen was told of the new rows.
            Assert.Contains(" | 79 | 30.5 | ", Run("show"));
        }

        [Fact]
        public void ScreenOnTimeIsCountedIntoTheNextRow()
        {
            // The one-second wait happens while the screen is still on, so it belongs to the
            // interval that ends at the 79 row.
            Run("boot", "battery 80 300", "wait 1", "screen off", "deepsleep 600", "battery 79 300");

            var rows = LoggedRows();
            // rows[1] is the 80 row and rows[2] the 79 row. One second should add about 1000 to
            // the counter, and the range leaves room for slow runs.
            Assert.InRange(rows[2].ScreenOnCounter.Value - rows[1].ScreenOnCounter.Value, 900, 5000);
        }

        [Fact]
        public void MainScreenListsRowsNewestFirstUnderTheLiveRowWithBothPanels()
        {
            Run(StandByDrain);
            // A reading of -250000 is large enough to be taken as microamps, and its sign is
            // flipped: -250000 / 1000 = -250, shown as 250 mA.
            var lines = Lines(Run("current -250000", "launch", "show"));

            // From the top: the current, the stand-by and screen-on panels, the yellow live row,
            // then the logged rows newest first.
            Assert.Equal("250 mA", lines[0]);
            Assert.Matches(@"^Standby: [\d.]+ %/h, \w+ left$", lines[1]);
            Assert.Equal("Screen On: not enough data", lines[2]);
            Assert.StartsWith("(Yellow) ", lines[3]);
            Assert.Contains(" | 85 | 31.0 | ", lines[4]);
            Assert.Contains(" | 90 | 30.0 | ", lines[5]);
            Assert.Contains(" | 100 | 25.0 | ", lines[6]);
        }

        [Fact]
        public void TapAndPressLeavesARowOutOfTheEstimates()
        {
            Run(StandByDrain);
            // Item 1 is the newest logged row, 85, just under the live row at position 0.
            var dialog = Run("launch", "tap 1", "show");
            Assert.Contains("[Ignore in estimates]", dialog);

            var lines = Lines(Run("press Ignore in estimates", "show"));

            Assert.True(LoggedRows().Single(x => x.BatteryLevel == 85).IgnoreInEstimates);
            // That was the only stand-by interval, so leaving it out empties the estimate, greys
            // the row and closes the dialog.
            Assert.Contains("Standby: not enough data", lines);
            Assert.StartsWith("(DarkGray) ", lines.Single(l => l.Contains(" | 85 | ")));
            Assert.DoesNotContain(lines, l => l.StartsWith("-- dialog"));
        }

        [Fact]
        public void StatisticsShowBothPeriods()
        {
            Run(StandByDrain);
            var lines = Lines(Run("wait 0.01", "battery 80 300", "launch", "menu Statistics", "show"));

            Assert.Contains("Since Last Charge", lines);
            Assert.Contains("Since Full Charge", lines);
            // Drain from the oldest row in the period (90) to the newest (80).
            Assert.Matches(@"^10% \([\d.]+ %/h\)$", lines[lines.IndexOf("Drain :") + 1]);
        }

        [Fact]
        public void StatisticsWithTooLittleDataToastAndClose()
        {
            // The two rows come with no wait between them, so neither has a rate. The Statistics
            // screen toasts and closes, leaving the main screen on top.
            var shown = Run("boot", "battery 90 300", "launch", "menu Statistics", "show");

            Assert.Contains("toast: Not enough data for statistics view", Lines(shown));
            Assert.IsType<MainActivity>(Phone.Top);
        }

        [Fact]
        public void SettingsShowEachValueInItsSummary()
        {
            Run("boot", "wait 0.01", "battery 90 300", "wait 0.01", "battery 80 300");
            // Setting BatteryCapacityKey with no value clears it again, which its summary shows as
            // no override.
            var lines = Lines(Run("launch", "menu Settings", "set MaxRecordsInViewKey 2", "set BatteryCapacityKey 3000", "set BatteryCapacityKey",
                "set BatteryTemperatureScaleKey Fahrenheit", "show"));

            Assert.Contains("Maximum Records in Main View: 2", lines);
            Assert.Contains("Override Battery Capacity (mAh): No Auto Detection", lines);
            Assert.Contains("Battery Temperature Scale: Fahrenheit", lines);

            // Back on the main screen the list follows the new settings: the two newest rows, in Fahrenheit.
            lines = Lines(Run("back", "show"));
            // 30.0 °C is 30 × 9 / 5 + 32 = 86.0 °F. Only the two newest logged rows remain under
            // the panels and the live row.
            Assert.Contains(" | 80 | 86.0 | ", lines[4]);
            Assert.Contains(" | 90 | 86.0 | ", lines[5]);
            Assert.DoesNotContain(lines, l => l.Contains(" | 100 | "));
        }

        [Fact]
        public void NotificationIconShowsTheFlow()
        {
            Run("current -500000", "boot", "launch", "menu Settings");

            // -500000 reads as 500 mA and is drawn on the icon as +500.
            Assert.Contains("notification: MyBatteryMonitor | 500 mA | icon: +500 (White), maH (White)", Lines(Run("set ShowNotificationKey true", "show")));
            // With 4000 mAh, 500 mA is 500 / 4000 = 12.5 % per hour, rounded to +13 on the icon.
            // The one-second update interval lets the notification redraw.
            Assert.Contains("notification: MyBatteryMonitor | 12.5 %h | icon: +13 (White), %h (White)",
                Lines(Run("set BatteryCapacityKey 4000", "set NotificationUpdateIntervalKey 1 Second", "show")));
        }

        [Fact]
        public void WidgetIsDrawnAndRefreshedByTheServiceTimer()
        {
            Run("current -500000", "boot", "battery 80 450", "launch", "menu Settings", "set BatteryCapacityKey 4000", "set BatteryCurrentAutoUpdateIntervalKey 200", "back");

            // A temperature of 450 is 45.0 °C, and the 4000 capacity turns the 500 mA flow into
            // 12.5 %h.
            Assert.Contains("widget: 12.5 %h (Green), 500 mAh (Green), 45.0 °C (Red)", Lines(Run("widget add", "show")));
            // Flipping the reading's sign makes the flow negative and red. The three-second wait
            // gives the service's timer, set to 200, time to redraw the widget.
            Assert.Contains("widget: -12.5 %h (Red), -500 mAh (Red), 45.0 °C (Red)", Lines(Run("current 500000", "wait 3", "show")));
            Assert.DoesNotContain("widget:", Run("widget remove", "show"));
        }

        [Fact]
        public void CurrentFollowsPolarityAndScale()
        {
            // -5000 is below the microamp threshold, so it stays as milliamps and only its sign
            // flips.
            Assert.Equal("5000 mA", Lines(Run("current -5000", "boot", "launch", "show"))[0]);

            var lines = Lines(Run("menu Settings", "set BatteryPolarityKey Reverse", "set BatteryScaleKey 0.1", "back", "show"));

            // Reverse polarity and a scale of 0.1 turn 5000 into -500.
            Assert.Equal("-500 mA", lines[0]);
        }

        [Fact]
        public void DeviceProgramDetectsTheCapacityAndKeepsItsStorage()
        {
            // The device process keeps its data in a folder of its own, emptied here because the
            // test checks that this data persists.
            if (Directory.Exists(Storage + "-device"))
                Directory.Delete(Storage + "-device", true);
            // The app has no capacity set, so 12.50 %h comes from the device's detected 4000 mAh:
            // 500 / 4000.
            Assert.StartsWith("500 mA  12.50 %h", StartDevice("capacity 4000", "current -500000", "boot", "battery 80 300", "launch", "show"));

            // A second process on the same folder still lists the 80 row.
            Assert.Contains(" | 80 | 30.0 | ", StartDevice("launch", "show"));
        }

        static string StartDevice(params string[] commands)
        {
            var device = Process.Start(new ProcessStartInfo("dotnet", new[] { typeof(Device).Assembly.Location, Storage + "-device" })
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            });
            // Standard error is read and discarded so that a full error pipe cannot stall the
            // process.
            device.ErrorDataReceived += (sender, e) => { };
            device.BeginErrorReadLine();
            device.StandardInput.Write(string.Join("\n", commands) + "\n");
            // Closing standard input ends the command list so the program can exit. Its output is
            // read to the end before waiting for exit.
            device.StandardInput.Close();
            var output = device.StandardOutput.ReadToEnd();
            device.WaitForExit();
            return output;
        }
    }
}
