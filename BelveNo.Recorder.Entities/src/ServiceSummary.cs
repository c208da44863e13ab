/*
 * Compact service row: ID, optional logical channel number, display and provider names, tuning
 * flags and service type.
 */
using System;

using BelveNo.Recorder.Constants;

namespace BelveNo.Recorder.Entities
{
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
