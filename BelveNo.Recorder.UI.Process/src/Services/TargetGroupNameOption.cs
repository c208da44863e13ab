/*
 * Lists the three ways a target group name can be chosen.
 */
namespace BelveNo.Recorder.UI.Process.Services
{
    public enum TargetGroupNameOption
    {
        ServiceProviderName,
        AllChannels,
        Specific
    }
}
