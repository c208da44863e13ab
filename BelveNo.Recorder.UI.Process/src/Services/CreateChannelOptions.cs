/*
 * Holds the user's choices for creating channels and puts them back to their defaults whenever the
 * service type changes.
 */
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.Entities;

namespace BelveNo.Recorder.UI.Process.Services
{
    public class CreateChannelOptions
    {
        public CreateChannelOptions()
        {
            ServiceType = ServiceType.None;
            // Defaults: not defined, option ServiceProviderName, empty group name.
            Reset();
        }

        public ServiceType ServiceType { get; set; }

        public TargetGroupNameOption TargetGroupNameOption { get; set; }

        public string TargetGroupName { get; set; }

        public bool IsDefined { get; set; }

        public void Reset(ServiceType serviceType)
        {
            // Passing the current type keeps the user's choices; only a different type clears
            // them.
            if (ServiceType != serviceType)
            {
                ServiceType = serviceType;
                Reset();
            }
        }

        private void Reset()
        {
            IsDefined = false;
            TargetGroupNameOption = TargetGroupNameOption.ServiceProviderName;
            TargetGroupName = string.Empty;
        }
    }
}
