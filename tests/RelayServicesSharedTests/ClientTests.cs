using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using RelayServices.Shared;
using Xunit;

namespace Backend.Tests.RelayServicesSharedTests
{
    public class ClientTests
    {
        private readonly Client client;

        public ClientTests()
        {
            StandIns.StartRelay();
            client = new Client("http", "127.0.0.1", 8800, "api");
        }

        [Fact]
        public async Task Version_AndQueueByNumber()
        {
            Assert.Equal("18.0", await client.Get3CXVersion());
            var queue = await client.GetQueueExtension("800", 3);
            Assert.Equal("800", queue.Number);
            Assert.Contains(queue.Members, m => m.Number == "101");
            // Asking for 101 as a queue must not return extension 101, so either null or another
            // number passes.
            var notAQueue = await client.GetQueueExtension("101", 3);
            Assert.True(notAQueue == null || notAQueue.Number != "101");
        }

        [Fact]
        public async Task Ivr_IsCreatedReadAndDeleted()
        {
            var created = await client.CreateIVR("Test greeting", "9301", "test_101.wav", "", "60", "60");
            Assert.Equal("test_101.wav", created.PromptFilename);
            Assert.Equal("Test greeting", (await client.GetIVR("9301")).Name);
            Assert.Contains(await client.GetIVRs(3), i => i.Number == "9301");

            await client.DeleteIVR("9301");
            // After deletion GetIVR still returns an object, one whose Number is null, rather than
            // null itself.
            Assert.Null((await client.GetIVR("9301")).Number);
        }

        [Fact]
        public async Task WavLength_IsReadFromTheFile()
        {
            // 1750 ms of 8 kHz 16-bit mono is 28000 data bytes. The duration comes back as
            // TimeSpan text that must parse to exactly 1750 ms.
            StandIns.WriteWav(StandIns.RelayFile(StandIns.PromptsPath + "length_test.wav"), 1750);

            string length = await client.FileWavDuration(StandIns.PromptsPath + "length_test.wav");

            Assert.Equal(1750, TimeSpan.Parse(length).TotalMilliseconds);
        }

        [Fact]
        public async Task UploadAndDownload_MoveTheSameBytes()
        {
            string local = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "upload_test.bin");
            // i * 7 cast to byte wraps at 256, e.g. i = 40 gives 280 - 256 = 24. The bytes
            // therefore vary, and a shift or cut in the transfer shows in the compare.
            var bytes = Enumerable.Range(0, 5000).Select(i => (byte)(i * 7)).ToArray();
            File.WriteAllBytes(local, bytes);

            Assert.True(await client.UploadFile(local, "/tmp/relaytest/upload_test.bin", true, true));
            string downloaded = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "download", "upload_test.bin");
            // The file is compared both as downloaded and where the relay stores it, which checks
            // the upload and the download separately.
            Assert.True(await client.FileDownload("/tmp/relaytest/upload_test.bin", downloaded, null));

            Assert.Equal(bytes, File.ReadAllBytes(downloaded));
            Assert.Equal(bytes, File.ReadAllBytes(StandIns.RelayFile("/tmp/relaytest/upload_test.bin")));
        }

        [Fact]
        public async Task DisposingOneClient_LeavesTheOthersWorking()
        {
            // A second client is created and disposed before the first one is used, and the first
            // must still work.
            new Client("http", "127.0.0.1", 8800, "api").Dispose();

            Assert.Equal("18.0", await client.Get3CXVersion());
        }

        [Fact]
        public void SettingsWithoutARetainedFileCount_StillGiveAClientItsLog()
        {
            string settings = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "appsettings.json");
            string original = File.ReadAllText(settings);
            // Removes the retainedFileCountLimit entry from the settings text. The finally writes
            // the original back even when the assertion fails.
            File.WriteAllText(settings, original.Replace(", \"retainedFileCountLimit\": 7", ""));
            try
            {
                // log is static, so it is cleared first to show that this constructor sets it.
                Client.log = null;
                new Client("http", "127.0.0.1", 8800, "api");
                Assert.NotNull(Client.log);
            }
            finally
            {
                File.WriteAllText(settings, original);
            }
        }

        [Fact]
        public async Task FailedRequests_AreNotTakenForAnswers()
        {
            // A PATCH that gets no answer in time, or cannot be sent at all, fails instead of coming back as 200 OK.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            // Port 0 takes a free port. The listener never answers, so the first PATCH fails at
            // the 500 ms timeout; once the listener is stopped, the second PATCH's connection is
            // refused.
            listener.Start();
            string url = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/api/SetSkillGroupByQueueAgent/";
            using (var http = new HttpClient { Timeout = TimeSpan.FromMilliseconds(500) })
                await Assert.ThrowsAnyAsync<Exception>(() => http.PatchAsync(url, new StringContent("")));
            listener.Stop();
            using (var http = new HttpClient())
                await Assert.ThrowsAnyAsync<Exception>(() => http.PatchAsync(url, new StringContent("")));

            // A request the relay does not answer with success gives no count, and no exception.
            Assert.Equal(0, await client.Get3CXSimultaneousCalls());
        }
    }
}
