/*
 * Shows a reduced ATSC tuning summary: network, transport stream and service IDs, the free-to-air
 * flag, physical channel and frequency. Setting AtscTuning stores the record and refreshes these
 * six boxes through UpdateControls, or blanks them through ClearControls when the record is null.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

namespace BelveNo.Recorder.UI.Console.UserControls
{
    public partial class AtscTuningMiniDetails : UserControl
    {
        private BelveNo.Recorder.DataContracts.AtscTuning _atscTuning;
        public AtscTuningMiniDetails()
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
                // Stored first because UpdateControls reads the field rather than the incoming
                // value.
                _atscTuning = value;
                this.UpdateControls();
            }
        }

        private void UpdateControls()
        {
            // Null goes to ClearControls so the member accesses below never run without a record.
            if (_atscTuning == null)
            {
                this.ClearControls();
                return;
            }
            _networkIdTextBox.Text = _atscTuning.ONID.ToString(CultureInfo.CurrentCulture);

            _serviceIdTextBox.Text = _atscTuning.SID.ToString(CultureInfo.CurrentCulture);
            _transportStreamIdTextBox.Text = _atscTuning.TSID.ToString(CultureInfo.CurrentCulture);
            _isFreeToAirTextBox.Text = (_atscTuning.IsFreeToAir ? "Yes" : "No");

            _physicalChannelTextBox.Text = _atscTuning.PhysicalChannel.ToString(CultureInfo.CurrentCulture);
            // The current culture decides digit grouping, so the same frequency can read
            // differently across regional settings.
            _frequencyTextBox.Text = _atscTuning.Frequency.ToString(CultureInfo.CurrentCulture);
        }

        private void ClearControls()
        {
            _networkIdTextBox.Text = String.Empty;

            _serviceIdTextBox.Text = String.Empty;
            _transportStreamIdTextBox.Text = String.Empty;
            _physicalChannelTextBox.Text = String.Empty;
            _frequencyTextBox.Text = String.Empty;
            _isFreeToAirTextBox.Text = String.Empty;
        }
    }
}
