/*
 * Carries a reduced view of a service, with no tuning details: its id, optional logical channel
 * number, display and provider names, tuning flags and service type.
 */
namespace BelveNo.Recorder.DataContracts
{
   using System;

   public class ServiceSummary
   {
      public Guid ServiceId { get; set; }

      public int? LogicalChannelNumber { get; set; }

      public string DisplayName { get; set; }

      public string ProviderName { get; set; }

      public TuningFlags TuningFlags { get; set; }

      public ServiceType ServiceType { get; set; }
   }
}
