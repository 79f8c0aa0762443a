/*
 * Enumerations of display settings, each member tagged with a Description attribute that holds its
 * display text. The interval's values are milliseconds, and the other enums count up from zero.
 */
using System.ComponentModel;

namespace MyBatteryMonitor
{
    public enum BatteryTemperatureScale
    {
        [Description("Celsius")]
        Celsius = 0,
        [Description("Fahrenheit")]
        Fahrenheit,
    }
    public enum BatteryCurrentPolarity
    {
        [Description("Default")]
        Default = 0,
        [Description("Reverse")]
        Reverse,
    }
    /// <summary>
    /// Each Description is the factor shown for that member. Default is 0 and the others follow in
    /// the order listed, so DivideBythousand is 1 and MultiplyBythousand is 6.
    /// </summary>
    public enum BatteryCurrentScale
    {
        [Description("Default")]
        Default = 0,
        [Description("0.001")]
        DivideBythousand,
        [Description("0.01")]
        DivideByHundred,
        [Description("0.1")]
        DivideByTen,
        [Description("10.0")]
        MultiplyByTen,
        [Description("100.0")]
        MultiplyByHundred,
        [Description("1000.0")]
        MultiplyBythousand,
    }

    /// <summary>
    /// Each value is the period in milliseconds that matches its description, so OneAndHalfSecond
    /// is 1500 and TenSeconds is 10000.
    /// </summary>
    public enum NotificationIconUpdateInterval
    {
        [Description("1 Second")]
        OneSecond = 1000,
        [Description("1.5 Second")]
        OneAndHalfSecond = 1500,
        [Description("2 Seconds")]
        TwoSeconds = 2000,
        [Description("2.5 Seconds")]
        TwoAndHalfSecond = 2500,
        [Description("3 Seconds")]
        ThreeSeconds = 3000,
        [Description("5 Seconds")]
        FiveSeconds = 5000,
        [Description("10 Seconds")]
        TenSeconds = 10000,
    }
}
