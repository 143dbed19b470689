/*
 * Internal counterpart of IManageAppReboots with nullable scalars. TranslaterHandler implements it
 * to validate app lists and forward them over a pipe.
 */
namespace EvteTo.WUA.ComLibrary.SystemReboot
{
    [System.Runtime.InteropServices.ComVisible(visibility: false)]
    public interface ITranslateRebootData
    {
        bool TranslateAppRebootData(App[] appsToReboot, uint? count, uint? flags, uint? timeout, ulong? deadline);

        void TranslateAppInstallationData(App[] appsInstalled, uint? count);

        bool TranslateAppInstallCancellationData(App[] appsCancelled, uint? count);
    }
}
