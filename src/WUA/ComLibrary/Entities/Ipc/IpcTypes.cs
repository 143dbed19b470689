/*
 * Tags identifying each IPC request kind: reboot data or client settings.
 */
using System.Runtime.InteropServices;

namespace EvteTo.WUA.ComLibrary.Entities.Ipc
{
    [ComVisible(visibility: false)]
    public enum IpcTypes
    {
        ManageAppRebootData = 27,
        HubClientSettingsRequest = 44
    }
}
