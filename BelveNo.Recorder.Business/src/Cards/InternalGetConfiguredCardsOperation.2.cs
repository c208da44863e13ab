/*
 * Loads every configured card ordered by card number, optionally with its settings eager-loaded,
 * and returns them after calling Detach on each. The overload without a context opens and disposes
 * its own, then delegates to the overload that takes one. When both flags are set, missing
 * settings get default values in memory only, since nothing here calls SubmitChanges.
 */
using System.Collections.Generic;
using System.Data.Linq;
using System.Linq;
using BelveNo.Recorder.BusinessEntities;
using BelveNo.Recorder.Business.Common;

namespace BelveNo.Recorder.Business.Cards
{
    internal class InternalGetConfiguredCardsOperation : DbOperation
    {
        public List<Card> Execute(bool includeCardSettings, bool ensureCardSettings)
        {
            RecorderTunerEntities db;
            using (db = new RecorderTunerEntities())
            {
                return Execute(db, includeCardSettings, ensureCardSettings);
            }
        }

        public List<Card> Execute(RecorderTunerEntities db, bool includeCardSettings, bool ensureCardSettings)
        {
            if (includeCardSettings)
            {
                // LINQ to SQL only accepts LoadOptions before a context runs its first query, so
                // this is set ahead of the Cards query; a supplied context that has already
                // queried would reject the assignment.
                DataLoadOptions dlos = new DataLoadOptions();
                dlos.LoadWith<Card>(c => c.CardSettings);
                db.LoadOptions = dlos;
            }

            List<Card> cards = (from c in db.Cards orderby c.CardNumber select c).ToList<Card>();

            if (includeCardSettings)
            {
                if (ensureCardSettings)
                {
                    // Defaults are added only when settings were loaded, so ensureCardSettings
                    // true with includeCardSettings false leaves settings untouched.
                    this.EnsureCardSettings(cards);
                }
            }

            cards.ForEach(c => c.Detach());
            return cards;
        }

        private void EnsureCardSettings(List<Card> cards)
        {
            foreach (Card card in cards)
            {
                this.EnsureCardSetting(card, "TimeshiftFolder", string.Empty);
                this.EnsureCardSetting(card, "RecordingFolder", string.Empty);
                this.EnsureCardSetting(card, "PauseGraphWhenIdle", false.ToString());
                this.EnsureCardSetting(card, "ResetGraphWhenIdle", false.ToString());
                this.EnsureCardSetting(card, "TimeoutNoSignalSeconds", "1.5");
                this.EnsureCardSetting(card, "TimeoutServiceDiscoverySeconds", "10");
                this.EnsureCardSetting(card, "TimeoutDescrambleSeconds", "10");
                this.EnsureCardSetting(card, "TimeoutScanTransponderSeconds", "10");
            }
        }

        private void EnsureCardSetting(Card card, string settingName, string defaultValue)
        {
            // The name check is exact string equality. A card holding only TimeshiftFolder gets
            // the other seven defaults, and its existing value is kept.
            if (!card.CardSettings.Any<CardSetting>(cs => cs.Name == settingName))
            {
                card.CardSettings.Add(new CardSetting() { Name = settingName, Value = defaultValue });
            }
        }
    }
}
