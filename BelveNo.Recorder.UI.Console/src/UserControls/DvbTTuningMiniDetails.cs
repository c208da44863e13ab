/*
 * Shows a DVB-T tuning for reading only. Assigning DvbTTuning fills disabled text boxes with its
 * network, transport stream and service IDs, its frequency and its free-to-air flag, and assigning
 * null blanks them all.
 */
using System;
using System.Windows.Forms;
using BelveNo.DataContracts;
using BelveNo.Recorder.ServiceAgents;
using BelveNo.Recorder.ServiceContracts;
using BelveNo.Recorder.DataContracts;
using System.Globalization;

namespace BelveNo.Recorder.UI.Console.UserControls
{
    public partial class DvbTTuningMiniDetails : UserControl
    {
        private DvbTTuning _dvbTTuning;

        public DvbTTuningMiniDetails()
        {
            InitializeComponent();
        }

        public DvbTTuning DvbTTuning
        {
            get { return _dvbTTuning; }
            set
            {
                _dvbTTuning = value;
                UpdateControls();
            }
        }

        /// <summary>
        /// Numbers are formatted with the current culture, and the free-to-air flag is shown as Yes
        /// or No rather than True or False.
        /// </summary>
        private void UpdateControls()
        {
            // A null tuning blanks all five boxes, so no values from an earlier tuning stay on
            // screen.
            if (_dvbTTuning == null)
            {
                ClearControls();
                return;
            }
            _networkIdTextBox.Text = DvbTTuning.ONID.ToString(CultureInfo.CurrentCulture);
            _serviceIdTextBox.Text = DvbTTuning.SID.ToString(CultureInfo.CurrentCulture);
            _transportStreamIdTextBox.Text = DvbTTuning.TSID.ToString(CultureInfo.CurrentCulture);
            _frequencyTextBox.Text = DvbTTuning.Frequency.ToString(CultureInfo.CurrentCulture);
            _isFreeToAirTextBox.Text = DvbTTuning.IsFreeToAir ? "Yes" : "No";
        }

        private void ClearControls()
        {
            _networkIdTextBox.Text = String.Empty;
            _serviceIdTextBox.Text = String.Empty;
            _transportStreamIdTextBox.Text = String.Empty;
            _frequencyTextBox.Text = String.Empty;
            _isFreeToAirTextBox.Text = String.Empty;
        }
    }
}
