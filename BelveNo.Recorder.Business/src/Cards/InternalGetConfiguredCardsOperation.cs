/*
 * Loads every configured card ordered by card number, optionally with its CardSetting rows, and
 * can fill in default values for the settings a card lacks. The defaults are added only to the
 * in-memory lists and are not written to the database here. One overload owns its database, and
 * the other reuses the caller's.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NPoco;

using BelveNo.Recorder.Business.Common;
using BelveNo.Recorder.Business.Data;
using BelveNo.Recorder.DataContracts;

namespace BelveNo.Recorder.Business.Cards
{
  internal class InternalGetConfiguredCardsOperation : DbOperation
  {
    public List<Card> Execute(bool includeCardSettings, bool ensureCardSettings)
    {
      using (RecorderDatabase db = new RecorderDatabase())
      {
        return Execute(db, includeCardSettings, ensureCardSettings);
      }
    }

    public List<Card> Execute(RecorderDatabase db, bool includeCardSettings, bool ensureCardSettings)
    {
      List<Card> cards;

      if (includeCardSettings)
      {
        // FetchOneToMany groups the joined rows by card id into each card's CardSettings. The left
        // join keeps cards that have no settings row.
        cards = db.Context.FetchOneToMany<Card, CardSetting>(c => (Guid)c.CardId, s => (Guid)s.CardId,
                         NPoco.Sql.Builder.Select("Card.*,CardSetting.*")
                             .From("Card")
                             .LeftJoin("CardSetting").On("Card.CardId = CardSetting.CardId")
                             .OrderBy("Card.CardNumber"));
      }
      else
      {
        // Only Card columns are read here, so this query does not fill CardSettings.
        cards = db.Context.FetchBy<Card>((sql) => sql.OrderBy(c => c.CardNumber));
      }

      if (includeCardSettings)
      {
        // ensureCardSettings has an effect only when includeCardSettings is true, because the
        // defaults are checked against the settings loaded above.
        if (ensureCardSettings)
        {
          EnsureCardSettings(cards);
        }
      }

      return cards;
    }

    private void EnsureCardSettings(List<Card> cards)
    {
      foreach (Card card in cards)
      {
        EnsureCardSetting(card, "TimeshiftFolder", String.Empty);
        EnsureCardSetting(card, "RecordingFolder", String.Empty);
        EnsureCardSetting(card, "PauseGraphWhenIdle", Boolean.FalseString);
				EnsureCardSetting(card, "ResetGraphWhenIdle", Boolean.FalseString);
        EnsureCardSetting(card, "TimeoutNoSignalSeconds", "1.5");
        EnsureCardSetting(card, "TimeoutServiceDiscoverySeconds", "10");
        EnsureCardSetting(card, "TimeoutDescrambleSeconds", "10");
        EnsureCardSetting(card, "TimeoutScanTransponderSeconds", "10");
      }
    }

    /// <summary>
    /// The setting is added only when no setting with exactly this name exists, so a stored value
    /// is kept even if it is empty.
    /// </summary>
    private void EnsureCardSetting(Card card, string settingName, string defaultValue)
    {
      if (!card.CardSettings.Any(cs => cs.Name == settingName))
      {
        card.CardSettings.Add(new CardSetting() { CardId = card.CardId, Name = settingName, Value = defaultValue });
      }
    }
  }
}
