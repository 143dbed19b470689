/*
 * Sends one typed request to a local named pipe and returns the typed reply. The request is
 * serialized to JSON and written as one length-prefixed frame through StreamString, and the single
 * reply frame is deserialized into TResponse.
 */
using System;
using System.IO.Pipes;
using System.Runtime.InteropServices;
using System.Web.Script.Serialization;

namespace EvteTo.Hub.Common
{
    [ComVisible(false)]
    public class IpcHelperLite<TRequest, TResponse>
    {
        private readonly ICommonLogger logger;

        public IpcHelperLite(ICommonLogger logger)
        {
            this.logger = logger;
        }

        /// <summary>
        /// Sends the request as plain JSON in one frame and reads one reply frame. Returns the
        /// default of TResponse on any failure.
        /// </summary>
        public TResponse SendIpcMessage(string pipeName, TRequest request, int timeOutInMilliSeconds)
        {
            try
            {
                var serializer = new JavaScriptSerializer();
                using (var pipeClient = new NamedPipeClientStream(".", pipeName, PipeDirection.InOut))
                {
                    // Connect throws if no server accepts within the timeout, and the catch turns
                    // that into the default result.
                    pipeClient.Connect(timeOutInMilliSeconds);
                    using (var ss = new StreamString(pipeClient))
                    {
                        ss.WriteString(serializer.Serialize(request));
                        return serializer.Deserialize<TResponse>(ss.ReadString());
                    }
                }
            }
            catch (Exception ex)
            {
                logger?.Log(LogLevel.Error, $"Failed to send message on pipe {pipeName}. Reason : {ex}");
                // For a reference-type TResponse this is null, so callers must check the result
                // before using it.
                return default(TResponse);
            }
        }
    }
}
