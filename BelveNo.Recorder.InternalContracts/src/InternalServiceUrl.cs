namespace BelveNo.Recorder.InternalContracts
{
  public static class InternalServiceUrl
  {
    /// <summary>
    /// Named pipes do not work under Mono, so the callback listens on net.tcp on localhost (at the
    /// "CardCallbackUrl" environment variable's URL when one is given, as the card host reads it).
    /// </summary>
    public static readonly string CardCallback = System.Environment.GetEnvironmentVariable("CardCallbackUrl") ?? "net.tcp://localhost:49945/BelveNo.Recorder.CardCallback";
  }
}
