/*
 * Exercises the HTTP side against a Python stub server that UpdateServer starts for each test and
 * reaches through the process-wide web proxy. Files written into the server folder decide what the
 * stub serves, and its postings.log records what the program posted. The constructor fixes
 * Program.USER_CODE because the expected posts contain it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;
using ChannelLibrary;
using DraleRen;
using Xunit;

namespace DraleRen.Tests
{
    public class ServerTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own server process and
        /// folder.
        /// </summary>
        private readonly UpdateServer server = new UpdateServer();

        public ServerTests()
        {
            Program.USER_CODE = "ABC-123";
        }

        public void Dispose()
        {
            server.Dispose();
        }

        private void Write(string file, string text)
        {
            File.WriteAllText(Path.Combine(server.Folder, file), text);
        }

        private static string[] Names()
        {
            return Program.ChannelList.ConvertAll(c => c.Name).ToArray();
        }

        [Fact]
        public void ChannelUpdatesAddNewerUnheldChannelsAndRemoveDeletedOnes()
        {
            Write("version", "5\n");
            // Trace with CHANNEL_VER "2" and server version 5: channel 2 (version 5) is added, and
            // channel 3 (version 1) is skipped. Channel 1 is already held, so the list keeps "One"
            // rather than "One again".
            Write("updates.list", "2|Two|UK|http://x/2|News||5\n3|Three|UK|http://x/3|News||1\n1|One again|UK|http://x/1|News||5\n");
            Write("deleted.list", "1\n");
            Program.CHANNEL_VER = "2";
            Program.ChannelList = new List<XMLChannel> { new XMLChannel { ID = 1, Name = "One" } };

            Assert.Equal(5, HttpUtil.GetServerChannelVersion());
            Assert.True(HttpUtil.IsUpdateAvailable());
            // With false the call only adds channels; the true call below also applies
            // deleted.list and drops ID 1.
            Assert.Equal(0, HttpUtil.GetFileChannelUpdates(false, null));
            Assert.Equal(new[] { "One", "Two" }, Names());
            Assert.Equal(0, HttpUtil.GetFileChannelUpdates(true, null));
            Assert.Equal(new[] { "Two" }, Names());

            Write("deleted.list", "");
            // An empty deleted list combined with a progress-reporting worker must still return 0.
            Assert.Equal(0, HttpUtil.GetFileChannelUpdates(true, new BackgroundWorker { WorkerReportsProgress = true }));
        }

        [Fact]
        public void ListTheServerLacksGivesMinus3()
        {
            Program.ChannelList = new List<XMLChannel>();
            // The fresh folder holds no list files, and the call is expected to return -3.
            Assert.Equal(-3, HttpUtil.GetFileChannelUpdates(false, null));
        }

        [Fact]
        public void RegistrationCheckIsRefusedAndSplashReportsIt()
        {
            // The stub refuses the code. The splash, with CheckRegCode set, stores the same NOTOK
            // in RegCode and still closes with OK.
            Assert.Equal(RegCodeResponse.NOTOK, RegistryUtil.IsRegistrationCodeValid());

            TestFiles.WriteList(server.Folder, "data", TestFiles.Channel(1, "News", DateTime.Now));
            FrmSplash splash = new FrmSplash();
            splash.CheckRegCode = true;
            Assert.Equal(DialogResult.OK, splash.ShowDialog());
            Assert.Equal(RegCodeResponse.NOTOK, splash.RegCode);
        }

        [Fact]
        public void RegistrationCheckReadsErrorThenZeroThenOne()
        {
            // AnswerOnce supplies a single reply: "1 ERROR" reads as ERROR, "10" as NOTOK, exactly
            // "1" as OK and other text as ERROR. The last call aims the proxy at a port nothing
            // listens on, so a failed connection also gives ERROR.
            Assert.Equal(RegCodeResponse.ERROR, UpdateServer.AnswerOnce("1 ERROR", RegistryUtil.IsRegistrationCodeValid));
            Assert.Equal(RegCodeResponse.NOTOK, UpdateServer.AnswerOnce("10", RegistryUtil.IsRegistrationCodeValid));
            Assert.Equal(RegCodeResponse.OK, UpdateServer.AnswerOnce("1", RegistryUtil.IsRegistrationCodeValid));
            Assert.Equal(RegCodeResponse.ERROR, UpdateServer.AnswerOnce("maybe", RegistryUtil.IsRegistrationCodeValid));
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + UpdateServer.FreePort());
            Assert.Equal(RegCodeResponse.ERROR, RegistryUtil.IsRegistrationCodeValid());
        }

        [Fact]
        public void PurchaseIsAnsweredUnpaid()
        {
            // The returned text is expected to start with "Error".
            Assert.StartsWith("Error", HttpUtil.GetServerRegistrationCode("ann@example.com", "Ann", "T-1", 1));
        }

        [Fact]
        public void UploadsPostTagsRecentAndNewChannels()
        {
            // Empty lists are expected to post nothing, so no postings.log appears.
            Assert.False(HttpUtil.UploadToServer(UploadType.TagList, new List<int>()));
            Assert.False(HttpUtil.UploadToServer(UploadType.NewChannels, new List<XMLChannel>()));
            Assert.False(File.Exists(Path.Combine(server.Folder, "postings.log")));

            Program.StartTime = DateTime.Now;
            Assert.True(HttpUtil.UploadToServer(UploadType.TagList, new List<int> { 4, -5 }));
            Assert.True(HttpUtil.UploadToServer(UploadType.RecentChannels, new List<int> { 7, 8 }));
            Assert.True(HttpUtil.UploadToServer(UploadType.NewChannels, new List<XMLChannel> { new XMLChannel("9|Nine|FR|http://x/9|Music||1") }));
            // Expected lines: tags sends the code, then "4 b" for the positive ID and "5 w" for
            // -5. Recent sends the code, a 0, then the IDs. New sends the code, an empty field,
            // name, country, URL, category and "none" for the empty InfoURL.
            Assert.Equal("tags=ABC-123|4 b|5 w\nrecent=ABC-123|0|7|8\nnew=ABC-123||Nine|FR|http://x/9|Music|none\n", server.Log);
        }

        [Fact]
        public void ErrorLogPostsErrorTraceAndCode()
        {
            try { throw new InvalidOperationException("boom"); }
            catch (Exception ex) { HttpUtil.SendErrorLog(ex); }

            // The logged line holds tab-separated fields: the message, the stack trace in Base64
            // ASCII, and the user code; the decoded trace must name this test method.
            string[] fields = server.Log.TrimEnd('\n').Split('\t');
            Assert.Equal("error=boom", fields[0]);
            Assert.Contains("ErrorLogPostsErrorTraceAndCode", Encoding.ASCII.GetString(Convert.FromBase64String(fields[1].Substring("trace=".Length))));
            Assert.Equal("code=ABC-123", fields[2]);
        }
    }
}
