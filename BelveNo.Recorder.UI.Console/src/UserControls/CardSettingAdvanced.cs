/*
 * Edits a card's advanced settings: assigning Card loads six named entries of its CardSettings
 * into two check boxes and four up-down boxes, and UpdateModel writes the control values back
 * under the same names. Edits stay only in the controls until UpdateModel runs. The two idle-graph
 * check boxes exclude each other. With no card they are cleared and disabled.
 */
using System;
using System.Windows.Forms;

using BelveNo.DataContracts;
using BelveNo.Recorder.ServiceAgents;
using BelveNo.Recorder.ServiceContracts;
using BelveNo.Recorder.DataContracts;

namespace BelveNo.Recorder.UI.Console.UserControls
{
    public partial class CardSettingAdvanced : UserControl
    {
        private Card _card;

        public CardSettingAdvanced()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Setting this reloads the controls at once, so any edits not yet copied back by
        /// UpdateModel are lost; assigning null clears and disables the check boxes.
        /// </summary>
        public Card Card
        {
            get { return _card; }
            set
            {
                _card = value;
                UpdateControls();
            }
        }

        public void UpdateControls()
        {
            EnableDisableControls(_card != null);
            // With no card only the check boxes are reset; the up-down boxes keep whatever values
            // they last showed.
            if (_card == null)
            {
                ClearControls();
                return;
            }

            // These string keys must match those in UpdateModel, or a value loaded here is written
            // back under another name.
            Utility.CardSettingToControl(_card.CardSettings, "PauseGraphWhenIdle", _pauseGraphWhenIdleCheckBox);
            Utility.CardSettingToControl(_card.CardSettings, "ResetGraphWhenIdle", _resetGraphWhenIdleCheckBox);
            Utility.CardSettingToControl(_card.CardSettings, "TimeoutNoSignalSeconds", _waitSignalUpDown);
            Utility.CardSettingToControl(_card.CardSettings, "TimeoutServiceDiscoverySeconds", _waitServiceUpDown);
            Utility.CardSettingToControl(_card.CardSettings, "TimeoutDescrambleSeconds", _waitDecryptionUpDown);
            Utility.CardSettingToControl(_card.CardSettings, "TimeoutScanTransponderSeconds", _scanTimeoutUpDown);
            _pauseGraphWhenIdleCheckBox.Enabled = true;
            _resetGraphWhenIdleCheckBox.Enabled = true;
        }

        /// <summary>
        /// Copies the control values back into _card.CardSettings under the same six keys, and does
        /// nothing when no card is set. Call it before saving the card, because the controls are
        /// not bound to the settings.
        /// </summary>
        public void UpdateModel()
        {
            if (_card != null)
            {
                Utility.CardSettingFromControl(_card.CardSettings, "PauseGraphWhenIdle", _pauseGraphWhenIdleCheckBox);
                Utility.CardSettingFromControl(_card.CardSettings, "ResetGraphWhenIdle", _resetGraphWhenIdleCheckBox);
                Utility.CardSettingFromControl(_card.CardSettings, "TimeoutNoSignalSeconds", _waitSignalUpDown);
                Utility.CardSettingFromControl(_card.CardSettings, "TimeoutServiceDiscoverySeconds", _waitServiceUpDown);
                Utility.CardSettingFromControl(_card.CardSettings, "TimeoutDescrambleSeconds", _waitDecryptionUpDown);
                Utility.CardSettingFromControl(_card.CardSettings, "TimeoutScanTransponderSeconds", _scanTimeoutUpDown);
            }
        }

        private void ClearControls()
        {
            _pauseGraphWhenIdleCheckBox.Checked = false;
            _resetGraphWhenIdleCheckBox.Checked = false;
        }

        private void EnableDisableControls(bool enabled)
        {
            _pauseGraphWhenIdleCheckBox.Enabled = enabled;
            _resetGraphWhenIdleCheckBox.Enabled = enabled;
        }

        /// <summary>
        /// Checking either idle option unchecks the other, so at most one is ticked. Code that sets
        /// Checked also raises CheckedChanged, so loading Reset as true after Pause leaves only
        /// Reset ticked. Unchecking does not cascade, because both handlers act only when a box
        /// becomes checked.
        /// </summary>
        private void _pauseGraphWhenIdleCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (_pauseGraphWhenIdleCheckBox.Checked)
            {
                _resetGraphWhenIdleCheckBox.Checked = false;
            }
        }

        private void _resetGraphWhenIdleCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (_resetGraphWhenIdleCheckBox.Checked)
            {
                _pauseGraphWhenIdleCheckBox.Checked = false;
            }
        }
    }
}
