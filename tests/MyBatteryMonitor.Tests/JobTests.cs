using System.Linq;
using Xunit;

namespace MyBatteryMonitor.Tests
{
    public class JobTests : PhoneTests
    {
        [Fact]
        public void BootStartsMonitorServiceThatLogsBatteryLevel()
        {
            Run("boot", "battery 80 300");

            var row = Assert.Single(LoggedRows());
            Assert.Equal(80, row.BatteryLevel);
            Assert.Equal(300, row.BatteryTemperature);
        }
    }
}
