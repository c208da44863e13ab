namespace BelveNo.Recorder.InternalContracts
{
  public static class InternalServiceUrl
  {
    /// <summary>
    /// Named pipes do not work under Mono, so the callback listens on net.tcp on localhost.
    /// </summary>
    public const string CardCallback = "net.tcp://localhost:49945/BelveNo.Recorder.CardCallback";
  }
}
