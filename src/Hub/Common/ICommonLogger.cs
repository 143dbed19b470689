using System.Runtime.InteropServices;

namespace EvteTo.Hub.Common
{
    [ComVisible(false)]
    public interface ICommonLogger
    {
        /// <summary>
        /// Callers may hold a null logger and guard their calls.
        /// </summary>
        void Log(LogLevel logLevel, string logMessage);
    }
}
