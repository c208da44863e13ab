/*
 * Shows the cards' active streams and lets an operator start manual recordings, transponder dumps
 * or timeshift live streams, and stop selected streams. On load it creates a StatusModel and a
 * StatusController, has the controller initialize from the main form's tuner admin agent, then
 * binds the model's cards, providers and services to the combo boxes. Each change of card,
 * provider, service type or encryption filter goes to the controller, which updates the model; the
 * panel then rebinds its lists from the model. While the panel rebinds, it sets _loadingData, and
 * the card and provider SelectedIndexChanged handlers ignore events raised during that time. Every
 * successful start and every stop refreshes the grid from the model.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using Microsoft.Win32;
using System.IO;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.Entities;
using BelveNo.Recorder.UI.Process;
using BelveNo.Recorder.UI.Process.Status;
using BelveNo.Recorder.Constants;

namespace BelveNo.Recorder.UI.Console.Panels
{
    public partial class StatusPanel : ContentPanel
    {
        #region ctor

        /// <summary>
        /// Applied on load as DateTime.Today plus 15 minutes. The picker then shows 00:15:00, which
        /// the record handler reads back as 900 seconds.
        /// </summary>
        private const int _defaultRecordingDurationInMinutes = 15;
        private StatusModel _model;
        private StatusController _controller;
        /// <summary>
        /// True while the panel changes data sources or selections itself. Only the card and
        /// provider SelectedIndexChanged handlers check it.
        /// </summary>
        private bool _loadingData = false;

        public StatusPanel()
        {
            this.InitializeComponent();
            // Must follow InitializeComponent, because the grid's columns exist only after it
            // runs.
            Utility.ResizeDataGridViewColumnsForCurrentDpi(_activeStreamsDataGridView);
        }

        #endregion Ctor

        #region ContentPanel overrides

        public override string Title
        {
            get { return "Status"; }
        }

        #endregion ContentPanel overrides

        #region Private methods

        private void StatusPanel_Load(object sender, EventArgs e)
        {
            try
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                _loadingData = true;
                _model = new StatusModel();
                _controller = new StatusController(_model);

                // Must run before the model's lists are read below, because the controller fills
                // the model here.
                _controller.Initialize(this.MainForm.RecorderTunerAdminAgent);

                // _loadingData is already true, so the SelectedIndexChanged raised by this binding
                // does nothing. The first card is applied explicitly below instead.
                _cardComboBox.DataSource = UiCard.ToUiCards(_model.Cards);
                _cardComboBox.ValueMember = "CardId";
                _cardComboBox.DisplayMember = "FullName";

                // With no cards, the provider and service lists stay unbound. The EnableButtons
                // call inside RefreshActiveStreams then leaves Record disabled.
                if (_model.Cards.Count > 0)
                {
                    this.ChangeSelectedCard(_model.Cards[0]);
                }

                string recordingFolder = this.MainForm.RecorderTunerAdminAgent.GetConfigurationStringValue("RecordingFolder");
                string manualRecordingsFolder = System.IO.Path.Combine(recordingFolder, "Manual Recordings");
                _recordingFolderTextBox.Text = manualRecordingsFolder;

                // The picker shows only the time of day, so the duration is encoded as time since
                // midnight and the date part is ignored.
                _durationDateTimePicker.Value = DateTime.Today.AddMinutes(_defaultRecordingDurationInMinutes);

                this.RefreshActiveStreams();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, null, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // Cleared in finally, so a failed load does not leave the card and provider
                // handlers muted.
                _loadingData = false;
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
        }

        /// <summary>
        /// Skipped during the panel's own rebinding, so binding the card list does not trigger a
        /// second controller call.
        /// </summary>
        private void _cardsComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_loadingData)
            {
                UiCard selectedUiCard = _cardComboBox.SelectedItem as UiCard;
                this.ChangeSelectedCard(selectedUiCard.Card);
                this.EnableButtons();
            }
        }

        private void _providerComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_loadingData)
            {
                // Providers are bound as plain strings, so the selected item is read as a string.
                string selectedProvider = _providerComboBox.SelectedItem as string;
                this.ChangeSelectedProvider(selectedProvider);
                this.EnableButtons();
            }
        }

        /// <summary>
        /// Moving the selection between the two buttons raises CheckedChanged on both of them. The
        /// comparison with the model's current type makes the second event do nothing.
        /// </summary>
        private void ServiceTypeChanged(object sender, EventArgs e)
        {
            ServiceType wantedType = _tvRadioButton.Checked ? ServiceType.Tv : ServiceType.Radio;
            if (_model.ServiceFilter.ServiceType != wantedType)
            {
                try
                {
                    _loadingData = true;
                    _controller.ChangeSelectedServiceType(this.MainForm.RecorderTunerAdminAgent, wantedType);
                    this.BindProvidersComboBox();
                    this.BindServiceComboBox();
                    this.EnableButtons();
                }
                finally
                {
                    _loadingData = false;
                }
            }
        }

        private void ServiceFilterChanged(object sender, EventArgs e)
        {
            // Falls back to AllServices when neither the Free To Air nor the Encrypted button is
            // checked, which is the designer default.
            EncryptionFilter encryptionFilter = EncryptionFilter.AllServices;
            if (_freeToAirChannelsRadioButton.Checked)
            {
                encryptionFilter = EncryptionFilter.FreeToAirOnly;
            }
            else if (_encryptedChannelsRadioButton.Checked)
            {
                encryptionFilter = EncryptionFilter.EncryptedOnly;
            }

            try
            {
                _loadingData = true;
                _controller.ChangeEncryptionFilter(this.MainForm.RecorderTunerAdminAgent, encryptionFilter);
                this.BindProvidersComboBox();
                this.BindServiceComboBox();
                this.EnableButtons();
            }
            finally
            {
                _loadingData = false;
            }
        }

        private void _recordButton_Click(object sender, EventArgs e)
        {
            try
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                ServiceSummary service = _channelComboBox.SelectedItem as ServiceSummary;
                if (service != null)
                {
                    // Converts the picker's time of day to whole seconds. For example, 01:30:00
                    // gives 5400, and the largest value, 23:59:59, gives 86399.
                    int duration = (int)_durationDateTimePicker.Value.TimeOfDay.TotalSeconds;

                    CardError recordingError;
                    string streamType;
                    // The check compares for equality, so only Shift on its own starts a dump, and
                    // the dump receives the folder rather than a file path. Control on its own
                    // passes true as StartRecording's flag. Combinations such as Shift+Control
                    // match neither test and start a normal recording with false.
                    if (Control.ModifierKeys == Keys.Shift)
                    {
                        CardDumpStream stream;
                        recordingError = this.MainForm.RecorderTunerAdminAgent.StartTransponderDump(_model.SelectedCard.CardId, service.ServiceId,
                            _recordingFolderTextBox.Text.Trim(), duration, out stream);
                        streamType = "transponder dump";
                    }
                    else
                    {
                        CardRecordingStream stream;
                        // Builds the file name from the current time after a 100 ms pause on the
                        // UI thread.
                        string fileName = BuildUniqueFileName();
                        string filePath = Path.Combine(_recordingFolderTextBox.Text.Trim(), fileName);
                        recordingError = this.MainForm.RecorderTunerAdminAgent.StartRecording(_model.SelectedCard.CardId, service.ServiceId,
                            filePath, duration, Control.ModifierKeys == Keys.Control, out stream);
                        streamType = "recording";
                    }

                    // The cursor is reset before any message box appears; the finally block resets
                    // it again on every path.
                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                    if (recordingError != CardError.Success)
                    {
                        MessageBox.Show(this, "The " + streamType + " could not be started:" + Environment.NewLine + Environment.NewLine +
                            Utility.GetCardError(recordingError), null, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    else
                    {
                        // Only on success is the grid refreshed, after a 200 ms pause on the UI
                        // thread.
                        System.Threading.Thread.Sleep(200);
                        this.RefreshActiveStreams();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, null, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
        }

        private void _timeshiftButton_Click(object sender, EventArgs e)
        {
            try
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                ServiceSummary service = _channelComboBox.SelectedItem as ServiceSummary;
                if (service != null)
                {
                    CardLiveStream liveStream;
                    // Starts a live stream in TimeShift mode on the model's selected card. The
                    // error handling and refresh follow the same pattern as recording.
                    CardError liveStreamError = this.MainForm.RecorderTunerAdminAgent.StartLiveStream(_model.SelectedCard.CardId, service.ServiceId, LiveStreamMode.TimeShift, out liveStream);

                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                    if (liveStreamError != CardError.Success)
                    {
                        MessageBox.Show(this, "The live stream could not be started:" + Environment.NewLine + Environment.NewLine +
                            Utility.GetCardError(liveStreamError), null, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    else
                    {
                        System.Threading.Thread.Sleep(200);
                        this.RefreshActiveStreams();
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, null, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
        }

        private void _stopStreamButton_Click(object sender, EventArgs e)
        {
            // The confirmation defaults to No. Cancelling, or having no rows selected, does
            // nothing at all.
            if (_activeStreamsDataGridView.SelectedRows.Count > 0 &&
                MessageBox.Show(this, "Are you sure you want to stop all the selected streams?", _stopStreamButton.Text,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
            {
                foreach (DataGridViewRow activeStreamRow in _activeStreamsDataGridView.SelectedRows)
                {
                    UiCardStream uiCardStream = activeStreamRow.DataBoundItem as UiCardStream;
                    try
                    {
                        _controller.StopStream(this.MainForm.RecorderTunerAdminAgent, uiCardStream.CardStream);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(this, ex.Message, null, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        // The first failing stop is reported, and the remaining selected streams
                        // are not attempted.
                        break;
                    }
                }
                // Runs even after a failure, so the grid shows whatever the agent still reports as
                // active.
                this.RefreshActiveStreams();
            }
        }

        private void _refreshButton_Click(object sender, EventArgs e)
        {
            this.RefreshActiveStreams();
        }

        private string BuildUniqueFileName()
        {
            // The name has millisecond resolution, so two calls in the same millisecond would
            // collide; the pause makes consecutive calls differ. The invariant culture keeps the
            // digits and separators the same on every locale.
            System.Threading.Thread.Sleep(100); // Prevent identical names.
            return String.Format(CultureInfo.InvariantCulture, "Argus_{0:yyyyMMdd-HHmmssfff}.ts", DateTime.Now);
        }

        private void EnableButtons()
        {
            // Record needs a selected service and non-empty folder text; text made only of
            // whitespace still counts as non-empty here. Stop needs at least one selected grid
            // row.
            bool serviceSelected = (_channelComboBox.SelectedItem != null);
            bool validRecordingFolder = _recordingFolderTextBox.Text.Length > 0;
            _recordButton.Enabled = (serviceSelected && validRecordingFolder);
            _stopStreamButton.Enabled = _activeStreamsDataGridView.SelectedRows.Count > 0;
        }

        /// <summary>
        /// The flag is set so that rebinding the provider and service lists does not re-enter the
        /// selection handlers. It is reset in finally even if the controller throws.
        /// </summary>
        private void ChangeSelectedCard(Card selectedCard)
        {
            try
            {
                _loadingData = true;
                _controller.ChangeSelectedCard(this.MainForm.RecorderTunerAdminAgent, selectedCard);
                this.BindProvidersComboBox();
                this.BindServiceComboBox();
            }
            finally
            {
                _loadingData = false;
            }
        }

        private void ChangeSelectedProvider(string selectedProvider)
        {
            try
            {
                _loadingData = true;
                _controller.ChangeSelectedProvider(this.MainForm.RecorderTunerAdminAgent, selectedProvider);
                this.BindServiceComboBox();
            }
            finally
            {
                _loadingData = false;
            }
            // Runs after the flag is cleared and picks the first service of the new provider
            // whenever the list is non-empty.
            if (_model.Services.Count > 0)
            {
                _channelComboBox.SelectedItem = _model.Services[0];
            }
        }

        private void BindProvidersComboBox()
        {
            // ResetBindings(false) makes the combo box reread the whole list, including when the
            // same list instance was changed in place. Restoring SelectedItem from the model
            // raises SelectedIndexChanged, which callers suppress with _loadingData.
            _providerBindingSource.DataSource = _model.ServiceProviders;
            _providerBindingSource.ResetBindings(false);
            _providerComboBox.SelectedItem = _model.SelectedProvider;
        }

        private void BindServiceComboBox()
        {
            // Binds the model's service list straight to the combo box, with ServiceId as the
            // value and DisplayName as the shown text.
            _channelComboBox.DataSource = _model.Services;
            _channelComboBox.ValueMember = "ServiceId";
            _channelComboBox.DisplayMember = "DisplayName";
            _channelBindingSource.ResetBindings(false);

            this.EnableButtons();
        }

        private void RefreshActiveStreams()
        {
            // The controller reloads the active streams into the model. They are then wrapped as
            // UiCardStream rows, whose Type, CardFullName, FullServiceName and TuningInfo feed the
            // grid columns. EnableButtons follows because the rebinding can change the grid
            // selection.
            _controller.RefreshActiveStreams(this.MainForm.RecorderTunerAdminAgent);
            _cardStreamBindingSource.DataSource = UiCardStream.ToUiCardStreams(_model.ActiveCardStreams);
            _cardStreamBindingSource.ResetBindings(false);
            this.EnableButtons();
        }

        private void StopActiveStream(CardStream cardStream)
        {
            _controller.StopStream(this.MainForm.RecorderTunerAdminAgent, cardStream);
        }

        private void _activeStreamsDataGridView_DoubleClick(object sender, EventArgs e)
        {
            // Uses only the first selected row, even when several rows are selected.
            if (_activeStreamsDataGridView.SelectedRows.Count > 0)
            {
                UiCardStream selectedCardStream = _activeStreamsDataGridView.SelectedRows[0].DataBoundItem as UiCardStream;
                if (selectedCardStream != null)
                {
                    string filePath = null;
                    CardRecordingStream recordingStream = selectedCardStream.CardStream as CardRecordingStream;
                    if (recordingStream != null)
                    {
                        filePath = recordingStream.FilePath;
                    }
                    else
                    {
                        CardDumpStream dumpStream = selectedCardStream.CardStream as CardDumpStream;
                        if (dumpStream != null)
                        {
                            filePath = dumpStream.FilePath;
                        }
                    }
                    // Only recording and dump streams carry a file path, so double-clicking any
                    // other stream does nothing.
                    if (!String.IsNullOrEmpty(filePath))
                    {
                        try
                        {
                            // Opens the directory that holds the file, not the file itself,
                            // through the shell; UseShellExecute is needed for a directory path to
                            // open in a window.
                            System.Diagnostics.ProcessStartInfo processStartInfo = new System.Diagnostics.ProcessStartInfo(
                                System.IO.Path.GetDirectoryName(filePath));
                            processStartInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Normal;
                            processStartInfo.UseShellExecute = true;
                            System.Diagnostics.Process.Start(processStartInfo);
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(this, ex.Message, null, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }
            }
        }

        private void _activeStreamsDataGridView_SelectionChanged(object sender, EventArgs e)
        {
            // Keeps the Stop button's enabled state in step with the grid selection.
            this.EnableButtons();
        }

        #endregion Private methods
    }
}
