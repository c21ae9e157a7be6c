using System;
using AgentGreetingUtils;
using Xunit;

namespace Backend.Tests.AgentGreetingUtilsTests
{
    public class CFDUtilsTests
    {
        private readonly string workingDir = AppDomain.CurrentDomain.BaseDirectory;

        public CFDUtilsTests() => StandIns.StartSql();

        [Fact]
        public void PendingRecording_GivesItsFileName_IsMarkedDone_AndIsNoLongerPending()
        {
            // The extension is "5" followed by the tick count modulo 100000, e.g. 4213 gives
            // "54213", so rows from earlier runs rarely share it.
            string extension = "5" + DateTime.Now.Ticks % 100000;
            StandIns.Scalar(StandIns.AgentGreeting, "INSERT INTO AgentAudio (Extension, FileName) VALUES (@e, 'older')", "@e", extension);
            // OUTPUT INSERTED.Id returns the new row's id; this later 'greeting' row, not the
            // 'older' one, is the one the assertions expect.
            int id = Convert.ToInt32(StandIns.Scalar(StandIns.AgentGreeting, "INSERT INTO AgentAudio (Extension, FileName) OUTPUT INSERTED.Id VALUES (@e, 'greeting')", "@e", extension));

            Assert.Equal(extension + "_" + id + ".wav", CFDUtils.GetFileName(StandIns.AgentGreeting, workingDir, extension));
            Assert.Equal(id.ToString(), CFDUtils.UpdateAudioStatus(StandIns.AgentGreeting, workingDir, extension));
            Assert.Equal("Done", StandIns.Scalar(StandIns.AgentGreeting, "SELECT Status FROM AgentAudio WHERE Id = @id", "@id", id));
            // Once UpdateAudioStatus has marked the row Done, GetID must no longer return its id.
            Assert.NotEqual(id, CFDUtils.GetID(StandIns.AgentGreeting, workingDir, extension));

            CFDUtils.DeleteFileName(StandIns.AgentGreeting, workingDir, extension);
            // DeleteFileName must remove the pending 'older' row but keep the row marked Done.
            Assert.Equal(0, StandIns.Scalar(StandIns.AgentGreeting, "SELECT COUNT(*) FROM AgentAudio WHERE Extension = @e AND Status IS NULL", "@e", extension));
            Assert.Equal(1, StandIns.Scalar(StandIns.AgentGreeting, "SELECT COUNT(*) FROM AgentAudio WHERE Extension = @e", "@e", extension));
        }

        [Fact]
        public void NothingPending_GivesNoNameAndStatusZero()
        {
            // An extension with no rows gives an empty file name and the status text "0".
            Assert.Equal(string.Empty, CFDUtils.GetFileName(StandIns.AgentGreeting, workingDir, "no-such-extension"));
            Assert.Equal("0", CFDUtils.UpdateAudioStatus(StandIns.AgentGreeting, workingDir, "no-such-extension"));
        }
    }
}
