/*
 * COM class behind IManageAppReboots: each method hands its arguments to the TranslaterHandler
 * created with this object and returns that result.
 */
using System.Runtime.InteropServices;

namespace EvteTo.WUA.ComLibrary.SystemReboot
{
    /// <summary>
    /// COM clients find the class by this ProgId and Guid, and ClassInterfaceType.None exposes it
    /// only through its interfaces.
    /// </summary>
    [ProgId("EvteToManageAppReboots")]
    [Guid("5A450419-F769-4CA8-8860-C6F55D881497")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(IManageAppReboots))]
    [ComVisible(visibility: true)]
    public class ManageAppRebootHandler : IManageAppReboots
    {
        private readonly ITranslateRebootData translater = new TranslaterHandler();

        public bool AppsRequireReboot(App[] apps, uint count, uint flags, uint timeout, ulong deadline)
        {
            return translater.TranslateAppRebootData(apps, count, flags, timeout, deadline);
        }

        public void AppsInstalledOnReboot(App[] apps, uint count)
        {
            translater.TranslateAppInstallationData(apps, count);
        }

        public bool CancelAppsReboot(App[] apps, uint count, uint reasonCode)
        {
            return translater.TranslateAppInstallCancellationData(apps, count);
        }
    }
}
