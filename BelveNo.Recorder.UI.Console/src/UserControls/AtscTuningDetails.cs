/*
 * Shows one ATSC tuning record in the read-only text boxes laid out by the designer partial.
 * Assigning the AtscTuning property stores the record and repaints every box through
 * UpdateControls. UpdateControls copies each field into its box as text, or hands off to
 * ClearControls to blank them all when the record is null.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

namespace BelveNo.Recorder.UI.Console.UserControls
{
    public partial class AtscTuningDetails : UserControl
    {
        /// <summary>
        /// Backing field for AtscTuning and the only state here; the boxes reflect whatever was
        /// last assigned to it.
        /// </summary>
        private BelveNo.Recorder.DataContracts.AtscTuning _atscTuning;
        public AtscTuningDetails()
        {
            this.InitializeComponent();
        }

        public BelveNo.Recorder.DataContracts.AtscTuning AtscTuning
        {
            get
            {
                return _atscTuning;
            }
            set
            {
                // Stored before the refresh because UpdateControls reads this field, not the
                // incoming value; assigning the same record again still re-renders it.
                _atscTuning = value;
                this.UpdateControls();
            }
        }

        private void UpdateControls()
        {
            // A null record would throw on the first member access below, so it is routed to
            // ClearControls instead.
            if (_atscTuning == null)
            {
                this.ClearControls();
                return;
            }
            _providerNameTextBox.Text = _atscTuning.ProviderName;
            // IDs are formatted with the current culture, so digit grouping can follow the
            // machine's regional settings.
            _networkIdTextBox.Text = _atscTuning.ONID.ToString(CultureInfo.CurrentCulture);

            _serviceIdTextBox.Text = _atscTuning.SID.ToString(CultureInfo.CurrentCulture);
            _transportStreamIdTextBox.Text = this.AtscTuning.TSID.ToString(CultureInfo.CurrentCulture);
            _isFreeToAirTextBox.Text = (_atscTuning.IsFreeToAir ? "Yes" : "No");
            _frequencyTextBox.Text = _atscTuning.Frequency.ToString(CultureInfo.CurrentCulture);

            _physicalChannelTextBox.Text = _atscTuning.PhysicalChannel.ToString(CultureInfo.CurrentCulture);
            _modulationTextBox.Text = _atscTuning.Modulation.ToString();
            _symbolRateTextBox.Text = _atscTuning.SymbolRate.ToString(CultureInfo.CurrentCulture);
            _innerFecRateTextBox.Text = _atscTuning.InnerFecRate.ToString();
            // When there is no logical channel number, the box is left empty rather than showing a
            // number.
            if (_atscTuning.LogicalChannelNumber.HasValue)
            {
                _logicalChannelNumberTextBox.Text = _atscTuning.LogicalChannelNumber.Value.ToString(CultureInfo.CurrentCulture);
            }
            else
            {
                _logicalChannelNumberTextBox.Text = String.Empty;
            }
            _serviceNameTextBox.Text = _atscTuning.Name;
        }

        private void ClearControls()
        {
            _providerNameTextBox.Text = String.Empty;
            _networkIdTextBox.Text = String.Empty;

            _serviceIdTextBox.Text = String.Empty;
            _transportStreamIdTextBox.Text = String.Empty;
            _isFreeToAirTextBox.Text = String.Empty;
            _frequencyTextBox.Text = String.Empty;

            _physicalChannelTextBox.Text = String.Empty;
            _modulationTextBox.Text = String.Empty;
            _symbolRateTextBox.Text = String.Empty;
            _innerFecRateTextBox.Text = String.Empty;
            _logicalChannelNumberTextBox.Text = String.Empty;
            _serviceNameTextBox.Text = String.Empty;
        }
    }
}
