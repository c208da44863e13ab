/*
 * Translates tuner card records between the contract and entity types, including the nested
 * collection of card settings. The settings travel through CardSettingTranslators, so a single
 * call converts a card and every setting in it. Scalar properties are copied by assignment. Each
 * method returns null when handed null, and contracts produced here carry IsModified false.
 */
using System.Collections.Generic;
using System.Data.Linq;
using BelveNo.Recorder.BusinessEntities;

namespace BelveNo.Recorder.EntityTranslators
{
  public static class CardTranslators
  {
    /// <summary>
    /// Copies the scalar properties and converts CardSettings through
    /// CardSettingTranslators.ToBusinessEntities. A null card gives null.
    /// </summary>
    public static Card ToBusinessEntity(this DataContracts.Card toTranslate)
    {
      Card retVal = null;

      if (toTranslate != null)
      {
        retVal = new Card();
        retVal.CamLimit = toTranslate.CamLimit;
        retVal.CardId = toTranslate.CardId;
        retVal.CardNumber = toTranslate.CardNumber;
        // This guard leaves the new Card's own default CardSettings in place when the contract has
        // none. Without it, the null returned by the translator would overwrite that default.
        if (toTranslate.CardSettings != null)
        {
          retVal.CardSettings = toTranslate.CardSettings.ToBusinessEntities();
        }
        retVal.CardType = toTranslate.CardType;
        retVal.DevicePath = toTranslate.DevicePath;
        retVal.HighOscillatorFrequency = toTranslate.HighOscillatorFrequency;
        retVal.HybridUniqueKey = toTranslate.HybridUniqueKey;
        retVal.InputType = toTranslate.InputType;
        retVal.IsEnabled = toTranslate.IsEnabled;
        retVal.IsMdapiEnabled = toTranslate.IsMdapiEnabled;
        retVal.IsPresent = toTranslate.IsPresent;
        retVal.LnbSwitchFrequency = toTranslate.LnbSwitchFrequency;
        retVal.LnbTypeKey = toTranslate.LnbTypeKey;
        retVal.LowOscillatorFrequency = toTranslate.LowOscillatorFrequency;
        retVal.Name = toTranslate.Name;
      }

      return retVal;
    }

    /// <summary>
    /// Converts a list of cards in order. Each card's settings are converted along the way, so the
    /// cost grows with the total number of settings as well as the number of cards.
    /// </summary>
    public static EntitySet<Card> ToBusinessEntities(this IList<DataContracts.Card> toTranslate)
    {
      EntitySet<Card> retVal = null;

      if (toTranslate != null)
      {
        retVal = new EntitySet<Card>();
        foreach (DataContracts.Card entityInList in toTranslate)
        {
          retVal.Add(entityInList.ToBusinessEntity());
        }
      }

      return retVal;
    }

    /// <summary>
    /// Inverse of ToBusinessEntity. Any property added to Card must be copied in both methods to
    /// survive a round trip.
    /// </summary>
    public static DataContracts.Card ToDataContract(this Card toTranslate)
    {
      DataContracts.Card retVal = null;

      if (toTranslate != null)
      {
        retVal = new DataContracts.Card();
        retVal.CamLimit = toTranslate.CamLimit;
        retVal.CardId = toTranslate.CardId;
        retVal.CardNumber = toTranslate.CardNumber;
        // As in the other direction, the settings are only assigned when present, so a missing
        // collection leaves the contract's default value untouched.
        if (toTranslate.CardSettings != null)
        {
          // Each setting produced here also gets IsModified false from
          // CardSettingTranslators.ToDataContract.
          retVal.CardSettings = toTranslate.CardSettings.ToDataContracts();
        }
        retVal.CardType = toTranslate.CardType;
        retVal.DevicePath = toTranslate.DevicePath;
        retVal.HighOscillatorFrequency = toTranslate.HighOscillatorFrequency;
        retVal.HybridUniqueKey = toTranslate.HybridUniqueKey;
        retVal.InputType = toTranslate.InputType;
        retVal.IsEnabled = toTranslate.IsEnabled;
        retVal.IsMdapiEnabled = toTranslate.IsMdapiEnabled;
        retVal.IsPresent = toTranslate.IsPresent;
        retVal.LnbSwitchFrequency = toTranslate.LnbSwitchFrequency;
        retVal.LnbTypeKey = toTranslate.LnbTypeKey;
        retVal.LowOscillatorFrequency = toTranslate.LowOscillatorFrequency;
        retVal.Name = toTranslate.Name;
        // The card itself is marked unmodified last, after all other assignments, including the
        // nested settings.
        retVal.IsModified = false;
      }

      return retVal;
    }

    /// <summary>
    /// Takes precedence over the IList overload when the argument is typed as EntitySet. The output
    /// follows the source order.
    /// </summary>
    public static List<DataContracts.Card> ToDataContracts(this EntitySet<Card> toTranslate)
    {
      List<DataContracts.Card> retVal = null;

      if (toTranslate != null)
      {
        retVal = new List<DataContracts.Card>();
        foreach (Card entityInList in toTranslate)
        {
          retVal.Add(entityInList.ToDataContract());
        }
      }

      return retVal;
    }

    /// <summary>
    /// Gives the same output as the EntitySet overload, for entities held in an ordinary list.
    /// </summary>
    public static List<DataContracts.Card> ToDataContracts(this IList<Card> toTranslate)
    {
      List<DataContracts.Card> retVal = null;

      if (toTranslate != null)
      {
        retVal = new List<DataContracts.Card>();
        foreach (Card entityInList in toTranslate)
        {
          retVal.Add(entityInList.ToDataContract());
        }
      }

      return retVal;
    }  
  }
}
