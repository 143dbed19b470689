/*
 * Tests that RequestSettingHandler refuses bad or unsendable requests, read through ComLog, which
 * returns only the text ComExecution.log gains while an action runs.
 */
using System.IO;
using EvteTo.Hub.Common;
using EvteTo.WUA.ComLibrary.Hub;
using Xunit;

namespace EvteTo.Tests
{
    public class RequestSettingsTests
    {
        [Fact]
        public void EmptyRequestIsRefusedAndLogged()
        {
            IRequestSettings settings = new RequestSettingHandler();

            string logged = ComLog.During(() => Assert.False(settings.RequestSettings(string.Empty)));

            Assert.Contains("[error] Request setting is empty.", logged);
        }

        [Fact]
        public void RequestWithoutAgentIsRefusedAndLogged()
        {
            IRequestSettings settings = new RequestSettingHandler();

            // This test expects no AgentService process to be running and fails on a machine where
            // one is.
            string logged = ComLog.During(() => Assert.False(settings.RequestSettings("{\"Setting\":\"Value\"}")));

            Assert.Contains("[information] AgentService not running", logged);
        }
    }

    /// <summary>
    /// Reads what ComExecution.log gains while an action runs.
    /// </summary>
    public static class ComLog
    {
        /// <summary>
        /// This is the same folder that CommonFileLogger writes into.
        /// </summary>
        private static readonly string LogPath = Path.Combine(Path.GetDirectoryName(typeof(CommonFileLogger).Assembly.Location), "ComExecution.log");

        public static string During(System.Action action)
        {
            // The file's length before the action marks where the new text starts, and a missing
            // file counts as 0.
            long start = File.Exists(LogPath) ? new FileInfo(LogPath).Length : 0;
            action();
            using (var reader = new StreamReader(LogPath))
            {
                // The seek happens before any read, so the reader's buffer starts at the new text.
                reader.BaseStream.Seek(start, SeekOrigin.Begin);
                return reader.ReadToEnd();
            }
        }
    }
}
