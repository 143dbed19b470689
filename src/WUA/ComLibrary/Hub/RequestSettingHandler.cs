/*
 * COM-creatable entry point for settings requests. It logs the request, rejects an empty one and
 * hands the JSON to SettingHandler. Any exception becomes false, so none crosses the COM boundary.
 */
using System;
using System.Runtime.InteropServices;
using EvteTo.Hub.Common;
using EvteTo.WUA.ComLibrary.ComLogs;

namespace EvteTo.WUA.ComLibrary.Hub
{
    [ProgId("WS1HubRequestSetting")]
    [Guid("C1ABD0A2-2ADF-4B4B-BF7B-8F42C20F535B")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(IRequestSettings))]
    [ComVisible(visibility: true)]
    public class RequestSettingHandler : IRequestSettings
    {
        public bool RequestSettings(string request)
        {
            var logger = new ComLogger();
            try
            {
                // A null request makes string.Copy throw, so null ends in the catch block and
                // returns false rather than reaching the empty check.
                string req = string.Copy(request);
                logger.Log(LogLevel.Information, "Received request for communication setting. Request: " + request);

                if (string.IsNullOrEmpty(request))
                {
                    logger.Log(LogLevel.Error, "Request setting is empty.");
                    return false;
                }

                SettingHandler service = new SettingHandler(logger);
                // The return value is SettingHandler's parsed answer from the agent.
                return service.UpdateCommunicationSetting(settingRequestJson: req);
            }
            catch (Exception ex)
            {
                logger.Log(LogLevel.Error, $"Failed to process request for communication setting {ex}.");
                return false;
            }
        }
    }
}
