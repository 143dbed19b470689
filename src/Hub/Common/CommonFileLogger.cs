using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;

namespace EvteTo.Hub.Common
{
    [ComVisible(false)]
    public class CommonFileLogger : ICommonLogger
    {
        private static readonly object fileLock = new object();
        private readonly string filePath;

        /// <summary>
        /// The log file lies in the folder of the assembly that holds this class.
        /// </summary>
        public CommonFileLogger(string fileName)
        {
            this.filePath = Path.Combine(Path.GetDirectoryName(typeof(CommonFileLogger).Assembly.Location), fileName);
        }

        /// <summary>
        /// Appends one line: the time, the level's description and the message.
        /// </summary>
        public void Log(LogLevel logLevel, string logMessage)
        {
            string level = typeof(LogLevel).GetField(logLevel.ToString()).GetCustomAttribute<DescriptionAttribute>().Description;
            lock (fileLock)
            {
                File.AppendAllText(filePath, $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{level}] {logMessage}{Environment.NewLine}");
            }
        }
    }
}
