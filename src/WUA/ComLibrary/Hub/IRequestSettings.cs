/*
 * Dual COM interface through which an outside caller submits a communication-settings request
 * string and gets back a success flag.
 */
using System.Runtime.InteropServices;

namespace EvteTo.WUA.ComLibrary.Hub
{
    [ComVisible(visibility: true)]
    [Guid("03DA39B2-B940-4E46-9032-B642B469589C")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IRequestSettings
    {
        [DispId(dispId: 1)]
        bool RequestSettings(string request);
    }
}
