namespace BelveNo.Recorder.InternalContracts
{
  public static class InternalServiceUrl
  {
    /// <summary>
    /// Named pipes accept callers on the same machine only.
    /// </summary>
    public const string CardCallback = "net.pipe://localhost/BelveNo.Recorder.CardCallback";
  }
}
