/*
 * Converts ATSC tuning records between the service-facing DataContracts.AtscTuning type and the
 * BusinessEntities.AtscTuning type, either one at a time or as whole lists. The single-object
 * methods copy each same-named property by plain assignment, and the list methods call them once
 * per element. A null input gives a null result at each level, and an empty list gives an empty
 * collection. Only the contract direction touches IsModified, so a non-null contract sent to an
 * entity and back always comes out with IsModified false.
 */
using System.Collections.Generic;
using System.Data.Linq;
using BelveNo.Recorder.BusinessEntities;

namespace BelveNo.Recorder.EntityTranslators
{
  public static class AtscTuningTranslators
  {
    /// <summary>
    /// Returns null for a null argument instead of throwing. An extension method can be called on a
    /// null receiver, which is what lets the list methods pass null elements straight through.
    /// IsModified on the contract is not read, so any change flag it carries is dropped here.
    /// </summary>
    public static AtscTuning ToBusinessEntity(this DataContracts.AtscTuning toTranslate)
    {
      AtscTuning retVal = null;

      if (toTranslate != null)
      {
        retVal = new AtscTuning();
        // The properties are copied one-for-one with no conversion. If a property is added to
        // either type, it must also be added to ToDataContract below, or its value silently
        // disappears on a round trip.
        retVal.AtscTuningId = toTranslate.AtscTuningId;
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
        retVal.PhysicalChannel = toTranslate.PhysicalChannel;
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
    /// Builds a new EntitySet and adds the translation of each element in the list's enumeration
    /// order. A null list yields null rather than an empty set, so callers must tell the two apart.
    /// </summary>
    public static EntitySet<AtscTuning> ToBusinessEntities(this IList<DataContracts.AtscTuning> toTranslate)
    {
      EntitySet<AtscTuning> retVal = null;

      if (toTranslate != null)
      {
        retVal = new EntitySet<AtscTuning>();
        foreach (DataContracts.AtscTuning entityInList in toTranslate)
        {
          // A null element reaches ToBusinessEntity as a null receiver, and the null it returns is
          // handed to Add.
          retVal.Add(entityInList.ToBusinessEntity());
        }
      }

      return retVal;
    }

    /// <summary>
    /// Mirrors ToBusinessEntity property for property, except for the added IsModified assignment
    /// at the end.
    /// </summary>
    public static DataContracts.AtscTuning ToDataContract(this AtscTuning toTranslate)
    {
      DataContracts.AtscTuning retVal = null;

      if (toTranslate != null)
      {
        retVal = new DataContracts.AtscTuning();
        retVal.AtscTuningId = toTranslate.AtscTuningId;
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
        retVal.PhysicalChannel = toTranslate.PhysicalChannel;
        retVal.ProviderName = toTranslate.ProviderName;
        retVal.ServiceId = toTranslate.ServiceId;
        retVal.SID = toTranslate.SID;
        retVal.SymbolRate = toTranslate.SymbolRate;
        retVal.TextEncodingCodePage = toTranslate.TextEncodingCodePage;
        retVal.TSID = toTranslate.TSID;
        // Assigned after every other property, so the new contract holds false on return even if
        // an earlier assignment changed the flag.
        retVal.IsModified = false;
      }

      return retVal;
    }

    /// <summary>
    /// An argument whose static type is EntitySet binds to this overload rather than the IList one,
    /// because the type match is exact. Both overloads produce the same list.
    /// </summary>
    public static List<DataContracts.AtscTuning> ToDataContracts(this EntitySet<AtscTuning> toTranslate)
    {
      List<DataContracts.AtscTuning> retVal = null;

      if (toTranslate != null)
      {
        retVal = new List<DataContracts.AtscTuning>();
        foreach (AtscTuning entityInList in toTranslate)
        {
          // The output keeps the source's enumeration order, and a null entry in the source
          // becomes a null entry in the list.
          retVal.Add(entityInList.ToDataContract());
        }
      }

      return retVal;
    }

    /// <summary>
    /// Handles plain lists of entities. An empty list gives an empty List, and a null list gives
    /// null.
    /// </summary>
    public static List<DataContracts.AtscTuning> ToDataContracts(this IList<AtscTuning> toTranslate)
    {
      List<DataContracts.AtscTuning> retVal = null;

      if (toTranslate != null)
      {
        retVal = new List<DataContracts.AtscTuning>();
        foreach (AtscTuning entityInList in toTranslate)
        {
          retVal.Add(entityInList.ToDataContract());
        }
      }

      return retVal;
    }  
  }
}
