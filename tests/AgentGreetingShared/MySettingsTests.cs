/*
 * Checks that writing MySettings.HeaderName twice reads back each value while leaving a single
 * Settings row, so the second write updates the row instead of inserting another.
 */
using _3CXAgentGreeting.Shared;
using Xunit;

namespace Backend.Tests.AgentGreetingShared
{
    public class MySettingsTests
    {
        public MySettingsTests() => StandIns.StartSql();

        [Fact]
        public void Setting_IsInsertedThenUpdatedInTheSettingsTable()
        {
            MySettings.HeaderName = "first";
            Assert.Equal("first", MySettings.HeaderName);
            MySettings.HeaderName = "second";

            Assert.Equal("second", MySettings.HeaderName);
            Assert.Equal(1, StandIns.Scalar(StandIns.AgentGreeting, "SELECT COUNT(*) FROM Settings WHERE SettingID = @id", "@id", "HeaderName"));
        }
    }
}
