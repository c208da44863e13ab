namespace BelveNo.Recorder.InternalContracts
{
  public static class InternalServiceUrl
  {
    /// <summary>
    /// Reached on localhost only; net.tcp stands in for the named pipe, which Mono lacks.
    /// </summary>
    public const string CardCallback = "net.tcp://localhost:49950/BelveNo.Recorder.CardCallback";
  }
}
