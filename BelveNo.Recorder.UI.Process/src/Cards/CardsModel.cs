/*
 * Holds the loaded cards and the ids of cards removed from that list.
 */
using System;
using System.Collections.Generic;
using BelveNo.Recorder.DataContracts;

namespace BelveNo.Recorder.UI.Process.Cards
{
    [Serializable]
    public class CardsModel
    {
        public List<Card> Cards { get; set; }
        public List<Guid> DeletedCardIds { get; set; }
    }
}
