/*
 * Checks that MySettings properties persist through the Settings table. Setting a value twice
 * updates the single row for its SettingID instead of adding a second one, and writing another
 * setting in between leaves it unchanged.
 */
using BargeIn.Data;
using Xunit;

namespace Backend.Tests.BargeInData
{
    public class MySettingsTests
    {
        public MySettingsTests() => StandIns.StartSql();

        [Fact]
        public void Setting_IsInsertedThenUpdatedInTheSettingsTable()
        {
            MySettings.Address3 = "first";
            Assert.Equal("first", MySettings.Address3);
            MySettings.Licenses = 5;
            MySettings.Address3 = "second";

            Assert.Equal("second", MySettings.Address3);
            Assert.Equal(5, MySettings.Licenses);
            Assert.Equal(1, StandIns.Scalar(StandIns.RecordingBeep, "SELECT COUNT(*) FROM Settings WHERE SettingID = @id", "@id", "Address3"));
        }
    }
}
