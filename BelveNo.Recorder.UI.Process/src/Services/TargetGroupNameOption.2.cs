namespace BelveNo.Recorder.UI.Process.Services
{
  /// <summary>
  /// Ways to name the target group: the provider's name, all channels, or a specific name.
  /// </summary>
  public enum TargetGroupNameOption
  {
    ServiceProviderName,

    AllChannels,

    Specific,

    // The screens name the same choices these ways; None gives no group name.
    ProviderName = ServiceProviderName,
    None = AllChannels,
    NamedGroup = Specific,
    Custom = Specific
  }
}
