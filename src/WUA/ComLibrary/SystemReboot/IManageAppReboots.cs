/*
 * Declares the COM surface for reboot coordination. The App struct is marshalled with BSTR
 * strings. The dual interface lets a caller request a reboot for apps, report apps installed on
 * reboot, and cancel app reboots.
 */
using System.Runtime.InteropServices;

namespace EvteTo.WUA.ComLibrary.SystemReboot
{
    [System.Serializable]
    [ComVisible(visibility: true)]
    [Guid("35D31FC6-FDB4-46FA-9201-E8F6402F66AE")]
    public struct App
    {
        [MarshalAs(UnmanagedType.BStr)]
        public string Guid;

        [MarshalAs(UnmanagedType.BStr)]
        public string Name;

        public uint InstallStatus;
    }

    [Guid("B3D2C783-37D2-448B-9798-9DB5FF005784")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(visibility: true)]
    public interface IManageAppReboots
    {
        /// <summary>
        /// SizeParamIndex 1 makes the marshaller size the apps array from count, so count must
        /// match the number of elements passed.
        /// </summary>
        [DispId(dispId: 1)]
        bool AppsRequireReboot([MarshalAs(UnmanagedType.LPArray, SizeParamIndex =1)]App[] apps, 
                      uint count, 
                      uint flags, 
                      uint timeout, 
                      ulong deadline);

        [DispId(dispId: 2)]
        void AppsInstalledOnReboot([MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)]App[] apps,
                                   uint count);


        [DispId(dispId: 3)]
        bool CancelAppsReboot([MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)]App[] apps,
                              uint count,
                              uint reasonCode);
    }
}
