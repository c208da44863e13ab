/*
 * Creates a RecorderTunerServiceHost that serves ArgusRecorderService on the given TCP port.
 */
using System.ServiceModel;

namespace BelveNo.Recorder.Business.RecorderTuner
{
  public static class RecorderTunerServiceHostFactory
  {
    public static BelveNo.Recorders.Common.RecorderTunerServiceHost Create(int tcpPort)
    {
      return new BelveNo.Recorders.Common.RecorderTunerServiceHost(typeof(ArgusRecorderService), tcpPort);
    }
  }

}
