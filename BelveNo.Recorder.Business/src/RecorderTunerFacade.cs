using BelveNo.Recorder.Business.RecorderTuner;

namespace BelveNo.Recorder.Business
{
    /// <summary>
    /// The recorder's link to the core services.
    /// </summary>
    public static class RecorderTunerFacade
    {
        public static bool EnsureConnectedToCoreServices(bool logFailure)
        {
            return new EnsureConnectedToCoreServicesOperation().Execute(logFailure);
        }

        public static bool ReconnectToCoreServices(string serverName, int port, out string errorMessage)
        {
            return new ReconnectToCoreServicesOperation().Execute(serverName, port, out errorMessage);
        }
    }
}
