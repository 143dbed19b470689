/*
 * Forwards a communication-settings JSON request to the agent over IPC and reports the agent's
 * answer as a boolean. The request is sent only when the test host or the agent reports running.
 * It is tagged HubClientSettingsRequest and goes through IpcHelperLite on the pipe named by
 * PipeName, with a 20-second timeout.
 */
using System;
using System.Runtime.InteropServices;
using EvteTo.Hub.Common;
using EvteTo.WUA.ComLibrary.Entities.Ipc;
using static EvteTo.Hub.Common.ClientSetupHelpers;

namespace EvteTo.WUA.ComLibrary.Hub
{
    [ComVisible(false)]
    public class SettingHandler
    {
        public string PipeName { get; set; } = "TaskSchedulerIpcProcessor";
        private readonly ICommonLogger logger;

        public SettingHandler(ICommonLogger logger)
        {
            this.logger = logger;
        }

        public bool UpdateCommunicationSetting(string settingRequestJson)
        {
            logger?.Log(LogLevel.Information, "Processing Communication Setting.");

            if (!IsHubTestHostRunning(logger)
                   && !IsAgentRunning(logger))
            {
                logger?.Log(LogLevel.Information, "AgentService not running. Unable to retrieve settings.");

                return false;
            }

            var settingRequest = new IpcEntity<IpcTypes>()
            {
                IpcTypes = IpcTypes.HubClientSettingsRequest,
                RequestObject = settingRequestJson
            };

            IpcHelperLite<IpcEntity<IpcTypes>, IpcResponse> helper = new IpcHelperLite<IpcEntity<IpcTypes>, IpcResponse>(logger);
            int timeOutInMilliSeconds = 20000;
            var response = helper.SendIpcMessage(this.PipeName, settingRequest, timeOutInMilliSeconds);
            // The response text must parse as a boolean such as "True" or "false". Any other text
            // makes Convert.ToBoolean throw, and that exception reaches the caller.
            string result = response.Response.ToString();

            logger?.Log(LogLevel.Information, "Communication setting request served with return " + result + ".");

            return Convert.ToBoolean(result);
        }
    }
}
