/*
 * Translates card settings, which are simple name and value pairs, between the contract and entity
 * types. The collection methods are also used by CardTranslators to carry a card's settings across
 * with it. Null in gives null out, both for single objects and for collections.
 */
using System.Collections.Generic;
using System.Data.Linq;
using BelveNo.Recorder.BusinessEntities;

namespace BelveNo.Recorder.EntityTranslators
{
  public static class CardSettingTranslators
  {
    /// <summary>
    /// Copies only Name and Value. For null it returns null, which the collection method below
    /// relies on when an element is null.
    /// </summary>
    public static CardSetting ToBusinessEntity(this DataContracts.CardSetting toTranslate)
    {
      CardSetting retVal = null;

      if (toTranslate != null)
      {
        retVal = new CardSetting();
        retVal.Name = toTranslate.Name;
        retVal.Value = toTranslate.Value;
      }

      return retVal;
    }

    /// <summary>
    /// Produces an EntitySet in the list's order. Card.ToBusinessEntity calls this method to fill a
    /// card's CardSettings.
    /// </summary>
    public static EntitySet<CardSetting> ToBusinessEntities(this IList<DataContracts.CardSetting> toTranslate)
    {
      EntitySet<CardSetting> retVal = null;

      if (toTranslate != null)
      {
        retVal = new EntitySet<CardSetting>();
        foreach (DataContracts.CardSetting entityInList in toTranslate)
        {
          retVal.Add(entityInList.ToBusinessEntity());
        }
      }

      return retVal;
    }

    public static DataContracts.CardSetting ToDataContract(this CardSetting toTranslate)
    {
      DataContracts.CardSetting retVal = null;

      if (toTranslate != null)
      {
        retVal = new DataContracts.CardSetting();
        retVal.Name = toTranslate.Name;
        retVal.Value = toTranslate.Value;
        // Set last, so every contract this method creates reports IsModified false, whatever the
        // entity held.
        retVal.IsModified = false;
      }

      return retVal;
    }

    /// <summary>
    /// Chosen over the IList overload when the argument's static type is EntitySet. Null elements
    /// become null entries in the list.
    /// </summary>
    public static List<DataContracts.CardSetting> ToDataContracts(this EntitySet<CardSetting> toTranslate)
    {
      List<DataContracts.CardSetting> retVal = null;

      if (toTranslate != null)
      {
        retVal = new List<DataContracts.CardSetting>();
        foreach (CardSetting entityInList in toTranslate)
        {
          retVal.Add(entityInList.ToDataContract());
        }
      }

      return retVal;
    }

    /// <summary>
    /// Same result as the EntitySet overload, for entities held in an ordinary list.
    /// </summary>
    public static List<DataContracts.CardSetting> ToDataContracts(this IList<CardSetting> toTranslate)
    {
      List<DataContracts.CardSetting> retVal = null;

      if (toTranslate != null)
      {
        retVal = new List<DataContracts.CardSetting>();
        foreach (CardSetting entityInList in toTranslate)
        {
          retVal.Add(entityInList.ToDataContract());
        }
      }

      return retVal;
    }  
  }
}
