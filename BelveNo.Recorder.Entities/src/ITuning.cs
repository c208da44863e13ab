using BelveNo.Recorder.Constants;

namespace BelveNo.Recorder.Entities
{
  /// <summary>
  /// Extends the transponder with service fields, so one object carries both tuning and service
  /// data. Nullable members may be left unset.
  /// </summary>
  public interface ITuning : ITransponder
  {
    string Name { get; set; }

    string ProviderName { get; set; }

    bool IsFreeToAir { get; set; }

    /// <summary>
    /// Gets or sets the logical channel number.
    /// </summary>
    /// <value>
    /// The logical channel number.
    /// </value>
    int? LogicalChannelNumber { get; set; }

    int ONID { get; set; }
    int TSID { get; set; }
    int SID { get; set; }

    bool GrabEpg { get; set; }
    bool IncludeInEpg { get; set; }

    int EpgPid { get; set; }

    int? TextEncodingCodePage { get; set; }
  }
} 
