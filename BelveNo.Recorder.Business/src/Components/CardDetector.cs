/*
 * Builds the list of cards that are physically present by matching DirectShow BDA devices against
 * configured cards by device path, one tuner type at a time. Each matched or newly created card is
 * marked present. New cards are also appended to the caller's newlyDetectedCards list, and every
 * probed device is recorded in allDetectedDevices, which is sorted by device path at the end. All
 * three lists belong to the caller and are filled in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DirectShowLib.BDA;

using BelveNo.Recorder.Bda;
using BelveNo.Recorder.BusinessEntities;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.Entities;
using BelveNo.Recorder.Business.Configuration;
using BelveNo.Recorder.Business.Cards;
using BelveNo.Recorder.Business.Common;

namespace BelveNo.Recorder.Business.Components
{
  internal class CardDetector : ICardDetector
  {
    public List<Card> DetectCards(List<Card> configuredCards, List<Card> newlyDetectedCards, List<BdaDeviceInfo> allDetectedDevices)
    {
      List<Card> allDetectedCards = new List<Card>();

      // Windows, and Unix through the DirectShowLib stand-in's tuners, probe BDA devices.
      // Elsewhere the first configured card is simply marked present.
      if (Environment.OSVersion.Platform == PlatformID.Win32NT || Environment.OSVersion.Platform == PlatformID.Win32Windows || Environment.OSVersion.Platform == PlatformID.Unix)
      {
        DetectAndProcessCards(configuredCards, allDetectedCards, newlyDetectedCards, allDetectedDevices, CardType.DvbS, DVBSystemType.Satellite);
        DetectAndProcessCards(configuredCards, allDetectedCards, newlyDetectedCards, allDetectedDevices, CardType.DvbC, DVBSystemType.Cable);
        DetectAndProcessCards(configuredCards, allDetectedCards, newlyDetectedCards, allDetectedDevices, CardType.DvbT, DVBSystemType.Terrestrial);
        DetectAndProcessCards(configuredCards, allDetectedCards, newlyDetectedCards, allDetectedDevices, CardType.Atsc, null);
      }
      else
      {
        // No devices are probed on this path, so newlyDetectedCards and allDetectedDevices change
        // only through the final sort.
        Card card = configuredCards.FirstOrDefault();
        if (card != null)
        {
          card.IsPresent = true;
          allDetectedCards.Add(card);
        }
      }

      // Sorts the caller's list in place, after the devices from all tuner types have been
      // appended.
      allDetectedDevices.Sort((BdaDeviceInfo d1, BdaDeviceInfo d2) => { return (d1.DevicePath.CompareTo(d2.DevicePath)); });
      return allDetectedCards;
    }

    /// <summary>
    /// ATSC devices come from their own query, so dvbSystemType is read only for the other types
    /// and must be non-null for them.
    /// </summary>
    private void DetectAndProcessCards(List<Card> configuredCards, List<Card> allDetectedCards, List<Card> newlyDetectedCards, List<BdaDeviceInfo> allDetectedDevices, CardType cardType, DVBSystemType? dvbSystemType)
    {
      var devices = cardType == CardType.Atsc ? BdaCards.GetAtscDevices() : BdaCards.GetDevices(dvbSystemType.Value);
      ProcessDetectedCards(configuredCards, allDetectedCards, newlyDetectedCards, devices, cardType);
      // Only each device's name and path are copied into BdaDeviceInfo, and the device is disposed
      // once matching is done.
      foreach (var device in devices)
      {
        allDetectedDevices.Add(new BdaDeviceInfo() { Name = device.Name, DevicePath = device.DevicePath });
        device.Dispose();
      }
    }

    /// <summary>
    /// Matching uses the device path alone. A device with no configured card gets a new card with a
    /// fresh id, type defaults and enabled set, and that card is added to newlyDetectedCards but
    /// not saved here.
    /// </summary>
    private void ProcessDetectedCards(List<Card> configuredCards, List<Card> allDetectedCards, List<Card> newlyDetectedCards, IList<DirectShowLib.DsDevice> devices, CardType cardType)
    {
      foreach (var device in devices)
      {
        Card card = configuredCards.Find((Card c) => { return (c.DevicePath == device.DevicePath); });
        if (card == null)
        {
          card = new Card();
          card.CardId = Guid.NewGuid();
          card.CardType = cardType;
          card.Name = device.Name;
          card.DevicePath = device.DevicePath;
          card.CamLimit = 0;
          if (cardType == CardType.DvbS)
          {
            // Defaults for SkyStar etc.
            card.LnbTypeKey = LnbType.KuLinearLnbTypeKey;
            card.LowOscillatorFrequency = 9750000;
            card.HighOscillatorFrequency = 10600000;
            card.LnbSwitchFrequency = 11700000;
          }
          card.IsEnabled = true;
          // Marks the empty settings as loaded, so saving the card binds no deferred loader of the
          // save's (then disposed) context to them.
          card.CardSettings.Assign(new CardSetting[0]);
          card.InputType = cardType == CardType.Atsc ? CardInputType.Antenna : CardInputType.Unknown;
          newlyDetectedCards.Add(card);
        }
        // Reached for matched and new cards alike, so allDetectedCards holds one entry per device
        // in probe order: DVB-S, DVB-C, DVB-T, then ATSC.
        card.IsPresent = true;
        allDetectedCards.Add(card);
      }
    }

  }
}
