/*
 * Translates DVB-C tuning records between DataContracts.DvbCTuning and
 * BusinessEntities.DvbCTuning. The property set includes OuterFecRate alongside InnerFecRate, and
 * has no physical channel field. The single-object methods copy values directly, the collection
 * methods apply them element by element in source order, and null propagates unchanged. Contracts
 * created here come out with IsModified false.
 */
using System.Collections.Generic;
using System.Data.Linq;
using BelveNo.Recorder.BusinessEntities;

namespace BelveNo.Recorder.EntityTranslators
{
  public static class DvbCTuningTranslators
  {
    /// <summary>
    /// Copies the contract's fields into a fresh entity. Given null, it returns null without
    /// throwing.
    /// </summary>
    public static DvbCTuning ToBusinessEntity(this DataContracts.DvbCTuning toTranslate)
    {
      DvbCTuning retVal = null;

      if (toTranslate != null)
      {
        retVal = new DvbCTuning();
        // Assignments here must stay in step with ToDataContract. A property copied on only one
        // side is lost whenever data passes through both directions.
        retVal.DvbCTuningId = toTranslate.DvbCTuningId;
        retVal.EpgPid = toTranslate.EpgPid;
        retVal.Frequency = toTranslate.Frequency;
        retVal.GrabEpg = toTranslate.GrabEpg;
        retVal.IncludeInEpg = toTranslate.IncludeInEpg;
        retVal.InnerFecRate = toTranslate.InnerFecRate;
        retVal.IsFreeToAir = toTranslate.IsFreeToAir;
        retVal.LogicalChannelNumber = toTranslate.LogicalChannelNumber;
        retVal.Modulation = toTranslate.Modulation;
        retVal.Name = toTranslate.Name;
        retVal.ONID = toTranslate.ONID;
        retVal.OuterFecRate = toTranslate.OuterFecRate;
        retVal.ProviderName = toTranslate.ProviderName;
        retVal.ServiceId = toTranslate.ServiceId;
        retVal.SID = toTranslate.SID;
        retVal.SymbolRate = toTranslate.SymbolRate;
        retVal.TextEncodingCodePage = toTranslate.TextEncodingCodePage;
        retVal.TSID = toTranslate.TSID;
      }

      return retVal;
    }

    /// <summary>
    /// A null list yields null, and an empty list yields an empty EntitySet. A null element is
    /// translated to null, and that null is passed to Add.
    /// </summary>
    public static EntitySet<DvbCTuning> ToBusinessEntities(this IList<DataContracts.DvbCTuning> toTranslate)
    {
      EntitySet<DvbCTuning> retVal = null;

      if (toTranslate != null)
      {
        retVal = new EntitySet<DvbCTuning>();
        foreach (DataContracts.DvbCTuning entityInList in toTranslate)
        {
          retVal.Add(entityInList.ToBusinessEntity());
        }
      }

      return retVal;
    }

    /// <summary>
    /// Reverse of ToBusinessEntity. This direction sets IsModified, which ToBusinessEntity never
    /// reads, so a round trip clears the flag.
    /// </summary>
    public static DataContracts.DvbCTuning ToDataContract(this DvbCTuning toTranslate)
    {
      DataContracts.DvbCTuning retVal = null;

      if (toTranslate != null)
      {
        retVal = new DataContracts.DvbCTuning();
        retVal.DvbCTuningId = toTranslate.DvbCTuningId;
        retVal.EpgPid = toTranslate.EpgPid;
        retVal.Frequency = toTranslate.Frequency;
        retVal.GrabEpg = toTranslate.GrabEpg;
        retVal.IncludeInEpg = toTranslate.IncludeInEpg;
        retVal.InnerFecRate = toTranslate.InnerFecRate;
        retVal.IsFreeToAir = toTranslate.IsFreeToAir;
        retVal.LogicalChannelNumber = toTranslate.LogicalChannelNumber;
        retVal.Modulation = toTranslate.Modulation;
        retVal.Name = toTranslate.Name;
        retVal.ONID = toTranslate.ONID;
        retVal.OuterFecRate = toTranslate.OuterFecRate;
        retVal.ProviderName = toTranslate.ProviderName;
        retVal.ServiceId = toTranslate.ServiceId;
        retVal.SID = toTranslate.SID;
        retVal.SymbolRate = toTranslate.SymbolRate;
        retVal.TextEncodingCodePage = toTranslate.TextEncodingCodePage;
        retVal.TSID = toTranslate.TSID;
        // Because this is the final assignment, the returned contract holds false regardless of
        // any earlier property assignments.
        retVal.IsModified = false;
      }

      return retVal;
    }

    /// <summary>
    /// Overload resolution picks this version for arguments whose static type is EntitySet.
    /// </summary>
    public static List<DataContracts.DvbCTuning> ToDataContracts(this EntitySet<DvbCTuning> toTranslate)
    {
      List<DataContracts.DvbCTuning> retVal = null;

      if (toTranslate != null)
      {
        retVal = new List<DataContracts.DvbCTuning>();
        foreach (DvbCTuning entityInList in toTranslate)
        {
          retVal.Add(entityInList.ToDataContract());
        }
      }

      return retVal;
    }

    /// <summary>
    /// Same conversion for a plain IList. Elements are added in enumeration order.
    /// </summary>
    public static List<DataContracts.DvbCTuning> ToDataContracts(this IList<DvbCTuning> toTranslate)
    {
      List<DataContracts.DvbCTuning> retVal = null;

      if (toTranslate != null)
      {
        retVal = new List<DataContracts.DvbCTuning>();
        foreach (DvbCTuning entityInList in toTranslate)
        {
          retVal.Add(entityInList.ToDataContract());
        }
      }

      return retVal;
    }  
  }
}
