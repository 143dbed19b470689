/*
 * xUnit class fixture that starts the HubTestHost executable and gathers each line it writes to
 * standard output. Lines arrive on a background thread and are added to a shared list under its
 * lock, with PulseAll waking any waiter. WaitForLine blocks until the list holds the wanted index.
 * The constructor waits for the first line to contain ready before any test runs, and Dispose
 * kills the process.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

namespace EvteTo.Tests
{
    /// <summary>
    /// Starts the agent's stand-in from its build output, waits for its ready line, and stops it
    /// after the tests that need it.
    /// </summary>
    public sealed class HubTestHostFixture : IDisposable
    {
        private readonly Process host = new Process();
        private readonly List<string> printed = new List<string>();

        public HubTestHostFixture()
        {
            string output = Path.GetDirectoryName(typeof(HubTestHostFixture).Assembly.Location);
            // For a test build in bin/Debug/<framework>, this gives Debug, so the host's build of
            // the same configuration is started.
            string configuration = Path.GetFileName(Path.GetDirectoryName(output));
            host.StartInfo = new ProcessStartInfo(Path.Combine(output, "../../../../../stubs/HubTestHost/bin", configuration, "net10.0/HubTestHost"))
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            };
            host.OutputDataReceived += (sender, line) =>
            {
                lock (printed)
                {
                    // Data is null when the output stream closes, so that event adds no line.
                    if (line.Data != null)
                    {
                        printed.Add(line.Data);
                        Monitor.PulseAll(printed);
                    }
                }
            };
            host.Start();
            host.BeginOutputReadLine();
            Assert.Contains("ready", WaitForLine(0));
        }

        /// <summary>
        /// Runs an action that makes one call to the stand-in and returns the line it printed.
        /// </summary>
        public string PrintedBy(Action action)
        {
            int index;
            lock (printed)
            {
                // The count is taken before the action runs, so the line the action causes is
                // found even if it arrives before WaitForLine starts.
                index = printed.Count;
            }

            action();
            return WaitForLine(index);
        }

        public void Dispose()
        {
            host.Kill();
            host.WaitForExit();
            host.Dispose();
        }

        private string WaitForLine(int index)
        {
            lock (printed)
            {
                while (printed.Count <= index)
                {
                    // Monitor.Wait releases the lock while it waits, and 30 seconds with no new
                    // line fails the test.
                    Assert.True(Monitor.Wait(printed, 30000), "HubTestHost printed nothing.");
                }

                return printed[index];
            }
        }
    }
}
