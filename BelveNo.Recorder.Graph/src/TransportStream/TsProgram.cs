/*
 * Collects what is known about one service. Streams, CA descriptors and the PCR PID come from its
 * PMT, and the name, provider, type and network come from whichever description source is applied
 * first: tuning data, an SDT entry or VCT entries. IsComplete turns true once both the PMT and a
 * description have been applied. The internal Process methods return true only when they changed
 * the program and leave their part alone once it is filled.
 */
using System.Collections.Generic;
using BelveNo.Recorder.Entities;

namespace BelveNo.Recorder.Graph.TransportStream
{

  public class TsProgram
  {
    public TsProgram(int serviceId, int pmtPid, int transportStreamId)
    {
      ServiceId = serviceId;
      PmtPid = pmtPid;
      TransportStreamId = transportStreamId;
      Streams = new List<TsProgramStream>();
      CaDescriptors = new List<CaDescriptor>();
    }

    public bool IsComplete
    {
      get { return PmtProcessed && SdtProcessed; }
    }

    public bool PmtProcessed
    {
      get { return _pmtSection != null; }
    }
    /// <summary>
    /// The first PMT section accepted; a non-null value means the PMT part is done.
    /// </summary>
    private PmtSection _pmtSection;

    public bool SdtProcessed { get; private set; }

    public int PmtPid { get; set; }
    public int ServiceId { get; set; }
    public int TransportStreamId { get; set; }

    public int PcrPid { get; set; }

    public List<TsProgramStream> Streams { get; private set; }
    public List<CaDescriptor> CaDescriptors { get; private set; }

    public int NetworkId { get; set; }
    public int ServiceType { get; set; }
    public string ProviderName { get; set; }
    public string ServiceName { get; set; }
    public int? LogicalChannelNumber { get; set; }

    public bool FreeToAir { get; set; }
    public bool OnOtherMux { get; set; }

    public byte[] PmtRawData
    {
      get
      {
        if (_pmtSection != null)
        {
          return _pmtSection.RawData;
        }
        // Returns an empty array rather than null before a PMT has been processed.
        return new byte[0];
      }
    }

    /// <summary>
    /// Fills the description from the tuning data unconditionally, even after an SDT or VCT entry
    /// has been applied.
    /// </summary>
    public void ProcessTuningAsSdt(BelveNo.Recorder.Constants.ServiceType serviceType, ITuning channelTuning)
    {
      NetworkId = channelTuning.ONID;
      // Every service type other than Radio maps to 0x1.
      ServiceType = (serviceType == BelveNo.Recorder.Constants.ServiceType.Radio ? 0x2 : 0x1);
      ServiceName = channelTuning.Name;
      ProviderName = channelTuning.ProviderName;
      FreeToAir = channelTuning.IsFreeToAir;
      LogicalChannelNumber = channelTuning.LogicalChannelNumber;
      SdtProcessed = true;
    }

    internal bool ProcessSdtEntry(SdtEntry sdtEntry)
    {
      bool processed = false;
      if (!SdtProcessed)
      {
        // NetworkId and ServiceType are kept when already non-zero, so values set earlier take
        // precedence over the entry's.
        if (NetworkId == 0)
        {
          NetworkId = sdtEntry.NetworkId;
        }
        if (ServiceType == 0)
        {
          ServiceType = sdtEntry.ServiceType;
        }
        ProviderName = sdtEntry.ProviderName;
        ServiceName = sdtEntry.ServiceName;
        FreeToAir = sdtEntry.FreeToAir;
        OnOtherMux = sdtEntry.OnOtherMux;
        // One specific service name that arrives without a provider is replaced by fixed service
        // and provider names.
        if (ServiceName == "10510" && string.IsNullOrEmpty(ProviderName))
        {
          ServiceName = "ITV HD";
          ProviderName = "ITV";
        }
        SdtProcessed = true;
        processed = true;
      }
      return processed;
    }

    /// <summary>
    /// Applies the first entry whose service ID matches; with no match the program stays without a
    /// description.
    /// </summary>
    internal bool ProcessVctEntries(List<VctEntry> vctEntries)
    {
      bool processed = false;
      if (!SdtProcessed)
      {
        foreach (var vctEntry in vctEntries)
        {
          if (ServiceId == vctEntry.ServiceId)
          {
            // Packs both channel numbers into one value with the major number in the upper bits:
            // major 7 and minor 1 give 7 * 65536 + 1 = 458753.
            NetworkId = (vctEntry.MajorChannelNumber << 16) + vctEntry.MinorChannelNumber;
            ServiceType = vctEntry.ServiceType;
            ProviderName = "ATSC/QAM";
            ServiceName = vctEntry.ShortName;
            FreeToAir = vctEntry.FreeToAir;
            SdtProcessed = true;
            processed = true;
            break;
          }
        }
      }
      return processed;
    }

    /// <summary>
    /// Only the first PMT section is applied and later ones return false, so a changed PMT needs a
    /// new TsProgram, which TsParser builds for each section.
    /// </summary>
    internal bool ProcessPmtSection(PmtSection pmtSection)
    {
      bool processed = false;
      if (_pmtSection == null)
      {
        Streams.AddRange(pmtSection.Streams);
        CaDescriptors.AddRange(pmtSection.CaDescriptors);
        PcrPid = pmtSection.PcrPid;
        _pmtSection = pmtSection;
        processed = true;
      }
      return processed;
    }

    /// <summary>
    /// Takes the number from the first entry matching both network and service ID, so NetworkId
    /// must be set first; an existing number is never replaced.
    /// </summary>
    internal bool ProcessLogicalChannelEntries(IList<LogicalChannelEntry> logicalChannelEntries)
    {
      bool processed = false;
      if (!LogicalChannelNumber.HasValue)
      {
        foreach (LogicalChannelEntry logicalChannelEntry in logicalChannelEntries)
        {
          if (NetworkId == logicalChannelEntry.NetworkId && ServiceId == logicalChannelEntry.ServiceId)
          {
            LogicalChannelNumber = logicalChannelEntry.Number;
            processed = true;
            break;
          }
        }
      }
      return processed;
    }

  }

}
