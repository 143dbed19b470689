/*
 * Severity scale passed to ICommonLogger.Log, ordered from Debug at 1 up to Error at 4, each with
 * a lowercase description.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace EvteTo.Hub.Common
{
    [ComVisible(visibility: false)]
    public enum LogLevel
    {
        [Description("debug")]
        Debug = 1,

        [Description("information")]
        Information = 2,

        [Description("warning")]
        Warning = 3,

        [Description("error")]
        Error = 4
    }
}
