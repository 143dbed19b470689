/*
 * Reports whether any local process has one of two fixed names, found by a lookup on the process
 * name, and logs the answer at debug level when a logger is given.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace EvteTo.Hub.Common
{
    [ComVisible(false)]
    public static class ClientSetupHelpers
    {
        public static bool IsAgentRunning(ICommonLogger logger)
        {
            return IsProcessRunning("AgentService", logger);
        }

        public static bool IsHubTestHostRunning(ICommonLogger logger)
        {
            return IsProcessRunning("HubTestHost", logger);
        }

        private static bool IsProcessRunning(string processName, ICommonLogger logger)
        {
            // A single matching process is enough to report true.
            bool running = Process.GetProcessesByName(processName).Length > 0;
            logger?.Log(LogLevel.Debug, $"{processName} running: {running}.");
            return running;
        }
    }
}
