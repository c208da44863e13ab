using System;
using System.Collections.Generic;
using BelveNo.DataContracts;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.ServiceContracts;

namespace BelveNo.Recorder.UI.Process.Cards
{
    /// <summary>
    /// Encapsulates all backend operations needed to perform the processing for the views.
    /// </summary>
    public class CardsController
    {
        #region Private Members

        CardsModel _model;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor.  
        /// </summary>
        /// <param name="model">Instance of a model to populate/read.</param>
        public CardsController(CardsModel model)
        {
            _model = model;
        }

        #endregion

        #region Cards Routines

        /// <summary>
        /// Initializes all variables needed by the views.
        /// </summary>
        public void Initialize(IRecorderAdminService recorderTunerAdminServiceAgent)
        {
            _model.Cards = new List<Card>(recorderTunerAdminServiceAgent.GetConfiguredCards(true));
            _model.DeletedCardIds = new List<Guid>();
        }

        /// <summary>
        /// Deletes the card.
        /// </summary>
        /// <param name="cardId">The card id.</param>
        public void DeleteCard(Guid cardId)
        {
            // Deletion is local. The card leaves the list and its id is queued in DeletedCardIds,
            // with no service call made here. An unknown id removes nothing but is still queued,
            // and repeated calls queue the id again.
            _model.Cards.RemoveAll(c => c.CardId == cardId);
            _model.DeletedCardIds.Add(cardId);
        }
       
        #endregion
    }
}
