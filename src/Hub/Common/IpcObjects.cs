/*
 * Plain shapes for IPC JSON: a typed request with its payload, and a reply's single value.
 */
using System.Runtime.InteropServices;

namespace EvteTo.Hub.Common
{
    [ComVisible(false)]
    public class IpcEntity<T>
    {
        public T IpcTypes { get; set; }

        public object RequestObject { get; set; }
    }

    [ComVisible(false)]
    public class IpcResponse
    {
        public object Response { get; set; }
    }
}
