/*
 * File logger fixed to ComExecution.log, used by the COM settings and reboot handlers.
 */
using EvteTo.Hub.Common;

namespace EvteTo.WUA.ComLibrary.ComLogs
{
    [System.Runtime.InteropServices.ComVisible(visibility: false)]
    public class ComLogger : CommonFileLogger
    {
        public ComLogger() : base(fileName: "ComExecution.log")
        {
        }
    }
}
