/*
 * A wizard-style control for scanning channels. The user picks a tuner card, then either
 * satellites or a region depending on the card type, then frequencies, and a BackgroundWorker
 * scans them one transponder at a time through a RecorderAdminServiceAgent. The steps are four
 * child panels placed at the same spot, and each Show method or ScanTransponders makes one visible
 * and hides the rest. The worker never touches controls: text reaches the UI as ConsoleMessage
 * objects with a percentage of -1, and progress goes as SignalQuality objects with a real
 * percentage, both through ReportProgress to ProgressChanged. The two service counters are written
 * only by the worker and copied into each message. ScanPanel_Load must run first, because it
 * creates the model and controller that every later handler uses.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

using BelveNo.Recorder.Constants;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.Entities;
using BelveNo.Recorder.ServiceAgents;
using BelveNo.Recorder.ServiceContracts;
using BelveNo.Recorder.UI.Process;
using BelveNo.Recorder.UI.Process.Scan;

namespace BelveNo.Recorder.UI.Console.Panels
{
    /// <summary>
    /// Each step handler calls into the controller with this.MainForm.RecorderTunerAdminAgent,
    /// while the scan itself opens its own RecorderAdminServiceAgent on the worker thread.
    /// </summary>
    public class ScanPanel : ContentPanel
    {
        /// <summary>
        /// Passed to the agent as the frequency offset and printed as "+/- 167KHz" when the DVB-T
        /// offset option applies. A value of 0 means no offset and selects the plain "Scanning ..."
        /// line.
        /// </summary>
        private const int _dvbtFrequencyOffset = 167;

        /// <summary>
        /// Both are null until ScanPanel_Load assigns them, and the card, satellite, region and
        /// transponder handlers all read them.
        /// </summary>
        private ScanModel _model;
        private ScanController _controller;
        private Font _rtfFont;
        /// <summary>
        /// Written only on the worker thread and reset at the start of each scan. The UI reads them
        /// only through the copies carried in each ConsoleMessage.
        /// </summary>
        private int _newServicesCount;
        private int _updatedServicesCount;

        private IContainer components;
        private DataGridView _satellitesDataGridView;
        private ComboBox _regionsComboBox;
        private ProgressBar _scanProgressBar;
        private Label _cardLabel;
        private ComboBox _cardsComboBox;
        private Panel _satellitesPanel;
        private Label _scLabel;
        private Button _satellitesNextButton;
        private Panel _regionPanel;
        private Button _regionNextButton;
        private Label _regionLabel;
        private BindingSource _satellitesBindingSource;
        private Panel _scanPanel;
        private Button _abortScanButton;
        private Label _scanningLabel;
        private DataGridViewCheckBoxColumn _scanSatColumn;
        private DataGridViewTextBoxColumn _diseqcColumn;
        private DataGridViewTextBoxColumn _satelliteColumn;
        private Panel _transpondersPanel;
        private Label _transpondersLabel;
        private DataGridView _frequenciesDataGridView;
        private Button _frequenciesScanButton;
        private Button _frequenciesBackButton;
        private RadioButton _selectedTranspondersRadioButton;
        private RadioButton _allTranspondersRadioButton;
        private BindingSource _frequenciesBindingSource;
        private DataGridViewCheckBoxColumn _scanFrequencyColumn;
        private DataGridViewTextBoxColumn _frequencyColumn;
        private BackgroundWorker _scanBackgroundWorker;
        private RichTextBox _scanResultRichTextBox;
        private Button _selectNoneFrequenciesButton;
        private Button _selectAllFrequenciesButton;
        private Button _backScanButton;
        private CheckBox _useDvbTOffsetCheckBox;
        private Label _scanProgressLabel;
        private Label _qualityLabel;
        private ProgressBar _qualityProgressBar;
        private Label _strengthLabel;
        private ProgressBar _strengthProgressBar;
        private CheckBox _useNitCheckBox;

        #region Panel

        public ScanPanel()
        {
            InitializeComponent();

            // The columns exist only after InitializeComponent, so the DPI resize must come after
            // it.
            Utility.ResizeDataGridViewColumnsForCurrentDpi(_satellitesDataGridView);
            Utility.ResizeDataGridViewColumnsForCurrentDpi(_frequenciesDataGridView);
        }

        public override string Title
        {
            get
            {
                return "Scan Services";
            }
        }

        /// <summary>
        /// The worker is not waited for. It finishes its current transponder, and its later updates
        /// are skipped because the panel is no longer visible.
        /// </summary>
        public override void OnClosed()
        {
            if (_scanBackgroundWorker.IsBusy)
            {
                _scanBackgroundWorker.CancelAsync();
            }
        }

        #endregion

        #region _scanBackgroundWorker

        /// <summary>
        /// This runs on the worker thread, so it never touches controls. All output goes through
        /// ReportProgress, directly or via WriteResultLine. The counters are reset here because
        /// each scan reports its own totals.
        /// </summary>
        private void _scanBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // ScanTransponders is the only caller of RunWorkerAsync, and it always passes a
            // ScanWorkerArgs.
            ScanWorkerArgs args = e.Argument as ScanWorkerArgs;
            _newServicesCount = 0;
            _updatedServicesCount = 0;

            // Start with generous timeout, because some TV cards are a bit slow
            using (RecorderAdminServiceAgent adminAgent = new RecorderAdminServiceAgent())
            {
                // The card combo box is disabled when the scan starts, so this is still the card
                // whose transponders were loaded into args.
                Card card = _model.SelectedCard;
                adminAgent.SetOperationTimeout(120);

                // For example, 5 transponders with the DVB-T offset give "Start scanning 15
                // frequencies.", although the loop below still makes only 5 ScanTransponder calls.
                int cnt = args.Transponders.Count;
                if (args.UseDvbTOffset)
                {
                    // Each frequency is counted three times: the nominal frequency and both sides
                    // of the offset shown as "+/-" in the per-frequency line. This count is used
                    // only for the start message.
                    cnt *= 3;
                }
                WriteResultLine("Start scanning {0} frequencies.", cnt);
                WriteResultLine();
                // This is checked before the try block. StopScanning in the finally block
                // therefore runs only once scanning has really started. On this early return there
                // is no "Done." or "Aborted." line.
                CardError error = adminAgent.StartScanning(card.CardId);
                if (error != CardError.Success)
                {
                    WriteResultLine(FontStyle.Regular, Color.DarkRed, "Can't start scanning, error: " + error.ToString());
                    return;
                }
                try
                {
                    // Counts the transponders already scanned, including ones that failed, so the
                    // bar still reaches 100 when every call reports an error.
                    int progress = 0;
                    foreach (ITransponder transponder in args.Transponders)
                    {
                        // Cancellation is checked only between transponders. A ScanTransponder
                        // call that is already running finishes first, so Abort or closing can
                        // take as long as one call.
                        if (_scanBackgroundWorker.CancellationPending)
                        {
                            break;
                        }
                        int signalQuality;
                        int signalStrength;
                        // The offset passed is either 167 or 0, and ScanTransponder uses that
                        // value to choose which heading line to write.
                        ScanTransponder(adminAgent, card, transponder, args.ScanTransponderMode, args.UseDvbTOffset ? _dvbtFrequencyOffset : 0, out signalQuality, out signalStrength);
                        // Progress runs over the transponder list, not over the tripled count, so
                        // with 8 transponders the third one reports round(300/8) = round(37.5) =
                        // 38. The signal values go along as the user state.
                        _scanBackgroundWorker.ReportProgress((int)Math.Round((100d * ++progress) / args.Transponders.Count), new SignalQuality() { Quality = signalQuality, Strength = signalStrength });
                    }
                }
                catch 
                {
                    // The exception is swallowed here, so RunWorkerCompleted gets no Error for it.
                    // Only exceptions thrown outside this try, such as from StartScanning, or from
                    // StopScanning in the finally block, reach its message box.
                    WriteResultLine(FontStyle.Regular, Color.DarkRed, "An unexpected error occurred.");
                }
                finally
                {
                    // This runs after a normal end, a cancel or an exception, so the card is
                    // released in every case. The closing line depends only on
                    // CancellationPending, which is also set when the panel is closed.
                    adminAgent.StopScanning(card.CardId);
                    // A blank line separates the last transponder's output from the closing
                    // "Done." or "Aborted." line.
                    WriteResultLine();
                    if (_scanBackgroundWorker.CancellationPending)
                    {
                        WriteResultLine(FontStyle.Regular, Color.DarkRed, "Aborted.");
                    }
                    else
                    {
                        WriteResultLine("Done.");
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only on CardError.Success. A TimeoutException is reported as no signal and
        /// the scan moves on. Any other exception reaches the catch in DoWork and ends the whole
        /// loop. Signal values stay 0 unless the agent call returns.
        /// </summary>
        private bool ScanTransponder(RecorderAdminServiceAgent adminAgent, Card card, ITransponder transponder, ScanTransponderMode mode, int frequencyOffset, out int signalQuality, out int signalStrength)
        {
            bool result = false;
            signalQuality = 0;
            signalStrength = 0;
            // Only a zero offset gives the plain heading. Any other value adds the "(+/- nKHz)"
            // suffix with that value.
            if (frequencyOffset == 0)
            {
                WriteResultLine("Scanning {0}...", transponder.ToString());
            }
            else
            {
                WriteResultLine("Scanning {0} (+/- {1}KHz)...", transponder.ToString(), frequencyOffset);
            }
            // Both lists are read only when the agent returns Success. On NoSignal or any other
            // error they are not touched.
            IList<Service> newServices;
            IList<Service> updatedServices;
            try
            {
                CardError error = adminAgent.ScanTransponder(card.CardId,
                                                             transponder,
                                                             mode,
                                                             frequencyOffset,
                                                             out newServices,
                                                             out updatedServices,
                                                             out signalQuality,
                                                             out signalStrength);
                if (error == CardError.Success)
                {
                    // Success with both lists empty still counts as a successful transponder, and
                    // the shared counters stay as they were.
                    if (newServices.Count == 0 && updatedServices.Count == 0)
                    {
                        WriteResultLine(FontStyle.Italic, Color.DimGray, "  No new or updated services found.");
                    }
                    else
                    {
                        // The totals are updated before the lines below are written. Each
                        // ConsoleMessage copies them, so the UI thread reads a snapshot and never
                        // reads these fields while they change.
                        _newServicesCount += newServices.Count;
                        _updatedServicesCount += updatedServices.Count;
                        if (newServices.Count > 0)
                        {
                            WriteResultLine(FontStyle.Italic, Color.DimGray, "  {0} new services found:", newServices.Count);
                            WriteServicesToResult(transponder, newServices);
                        }
                        if (updatedServices.Count > 0)
                        {
                            WriteResultLine(FontStyle.Italic, Color.DimGray, "  {0} updated services found:", updatedServices.Count);
                            WriteServicesToResult(transponder, updatedServices);
                        }
                    }
                    // True on Success even when nothing was found. NoSignal, other errors and a
                    // timeout all leave it false.
                    result = true;
                }
                else if (error == CardError.NoSignal)
                {
                    WriteResultLine(FontStyle.Regular, Color.DarkRed, "  No signal.");
                }
                else
                {
                    WriteResultLine(FontStyle.Regular, Color.DarkRed, "  Error: " + error.ToString());
                }
            }
            catch (TimeoutException)
            {
                WriteResultLine(FontStyle.Regular, Color.DarkRed, "  Timeout exception, assuming no signal.");
            }
            return result;
        }

        /// <summary>
        /// Each service becomes one line built from several writes. For example, a service with
        /// channel number 5, name "X" and provider "P" prints "    #5 - X" in bold black, then "
        /// (P)" in bold slate gray, then " - " plus the tuning text only if a far-off tuning was
        /// found.
        /// </summary>
        private void WriteServicesToResult(ITransponder transponder, IList<Service> services)
        {
            foreach (Service service in services)
            {
                string nr = string.Empty;
                // Without a channel number the name is printed with no "#n - " prefix.
                if (service.LogicalChannelNumber != null)
                {
                    nr = "#" + service.LogicalChannelNumber + " - ";
                }
                // The first non-empty provider wins, in the order ATSC, DVB-C, DVB-S, DVB-T.
                // FindTuningDescription below uses the same order.
                string provider = FindProviderName(service.AtscTuning, null);
                provider = FindProviderName(service.DvbCTuning, provider);
                provider = FindProviderName(service.DvbSTuning, provider);
                provider = FindProviderName(service.DvbTTuning, provider);
                string tuning = FindTuningDescription(transponder, service.AtscTuning, null);
                tuning = FindTuningDescription(transponder, service.DvbCTuning, tuning);
                tuning = FindTuningDescription(transponder, service.DvbSTuning, tuning);
                tuning = FindTuningDescription(transponder, service.DvbTTuning, tuning);
                WriteResult(FontStyle.Bold, Color.Black, "    {0}{1}", nr, service.DisplayName);
                if (!string.IsNullOrEmpty(provider))
                {
                    WriteResult(FontStyle.Bold, Color.SlateGray, " (" + provider + ")");
                }
                // The line is always ended here, even with empty text, so the WriteResult calls
                // above never run into the next service.
                WriteResultLine(string.IsNullOrEmpty(tuning) ? string.Empty : " - " + tuning);
            }
        }

        /// <summary>
        /// A non-empty incoming name passes through unchanged, so in the chain only the first
        /// non-empty ProviderName survives. For example, with no ATSC tuning, a DVB-C tuning whose
        /// provider is empty and a DVB-S tuning with provider "A": null stays null, then becomes
        /// "", then becomes "A", and DVB-T keeps "A".
        /// </summary>
        private string FindProviderName(ITuning tuning, string providerName)
        {
            if (string.IsNullOrEmpty(providerName) && tuning != null)
            {
                return tuning.ProviderName;
            }
            return providerName;
        }

        /// <summary>
        /// A tuning that is too close leaves the description empty, so the next tuning in the chain
        /// is still checked. For example, a close DVB-C tuning followed by a far DVB-S tuning shows
        /// the DVB-S text.
        /// </summary>
        private string FindTuningDescription(ITransponder transponder, ITuning tuning, string tuningDescription)
        {
            // Tuning details are shown only when the service's frequency is more than 2500 away
            // from the scanned transponder. With transponder 10744000, a tuning at 10747000 (3000
            // away) is shown; one at 10746000 (2000 away) is not.
            if (string.IsNullOrEmpty(tuningDescription) && tuning != null && Math.Abs(tuning.Frequency - transponder.Frequency) > 2500)
            {
                return tuning.ToString();
            }
            return tuningDescription;
        }

        private void WriteResultLine()
        {
            WriteResultLine(string.Empty);
        }

        /// <summary>
        /// The WriteResult variants pass false, so the next write continues on the same line of the
        /// result box. The WriteResultLine variants end the line.
        /// </summary>
        private void WriteResult(string format, params object[] args)
        {
            InternalWriteResultLine(false, FontStyle.Regular, Color.Black, format, args);
        }

        private void WriteResultLine(string format, params object[] args)
        {
            InternalWriteResultLine(true, FontStyle.Regular, Color.Black, format, args);
        }

        private void WriteResult(FontStyle fontStyle, Color color, string format, params object[] args)
        {
            InternalWriteResultLine(false, fontStyle, color, format, args);
        }

        private void WriteResultLine(FontStyle fontStyle, Color color, string format, params object[] args)
        {
            InternalWriteResultLine(true, fontStyle, color, format, args);
        }

        /// <summary>
        /// A percentage of -1 marks a text message, so ProgressChanged leaves the progress bar
        /// unchanged.
        /// </summary>
        private void InternalWriteResultLine(bool writeNewLine, FontStyle fontStyle, Color color, string format, params object[] args)
        {
            // Formatting happens on the worker thread, so only the finished string crosses to the
            // UI thread.
            string text = string.Format(format, args);
            _scanBackgroundWorker.ReportProgress(-1, new ConsoleMessage(text) { WriteNewLine = writeNewLine, Color = color, FontStyle = fontStyle, NewServicesCount = _newServicesCount, UpdatedServicesCount = _updatedServicesCount });
        }

        /// <summary>
        /// BackgroundWorker raises this on the UI thread. While the panel is hidden, every update
        /// is dropped, not queued.
        /// </summary>
        private void _scanBackgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (this.Visible)
            {
                if (e.ProgressPercentage >= 0)
                {
                    // A ProgressBar throws above its Maximum of 100, so values are capped. The
                    // same applies to quality and strength below.
                    _scanProgressBar.Value = Math.Min(100, e.ProgressPercentage);
                }
                ConsoleMessage message = e.UserState as ConsoleMessage;
                if (message != null)
                {
                    // The check counts room for a line break even when the message does not end
                    // its line, so trimming can start slightly early.
                    if (_scanResultRichTextBox.Text.Length + message.Text.Length + Environment.NewLine.Length >= _scanResultRichTextBox.MaxLength)
                    {
                        // If there are about to many characters, make room by removing the first line
                        _scanResultRichTextBox.SelectionStart = 0;
                        // This removes everything up to and including the first line break at or
                        // after character 256. Several short lines can go at once.
                        _scanResultRichTextBox.SelectionLength = _scanResultRichTextBox.Text.IndexOf(Environment.NewLine, 256) + Environment.NewLine.Length;
                        _scanResultRichTextBox.SelectedText = string.Empty;
                    }
                    // The caret is moved to the end before color and font are set, so the
                    // formatting applies to the appended text and not to the old selection.
                    _scanResultRichTextBox.SelectionStart = _scanResultRichTextBox.Text.Length;
                    _scanResultRichTextBox.SelectionLength = 0;
                    _scanResultRichTextBox.SelectionColor = message.Color;
                    // _rtfFont is captured in ScanPanel_Load, so it must be set before the first
                    // message arrives.
                    _scanResultRichTextBox.SelectionFont = new Font(_rtfFont, message.FontStyle);
                    _scanResultRichTextBox.AppendText(message.Text + (message.WriteNewLine ? Environment.NewLine : string.Empty));
                    // After appending, the caret goes to the new end and the box scrolls there, so
                    // the latest output stays in view.
                    _scanResultRichTextBox.SelectionStart = _scanResultRichTextBox.Text.Length;
                    _scanResultRichTextBox.SelectionLength = 0;
                    _scanResultRichTextBox.ScrollToCaret();
                    // The label keeps the "No new or updated services found." text set in
                    // ScanTransponders until something is found.
                    if (message.NewServicesCount > 0 || message.UpdatedServicesCount > 0)
                    {
                        _scanProgressLabel.Text = string.Format("{0} new services found, {1} updated services found.", message.NewServicesCount, message.UpdatedServicesCount);
                    }
                }
                else
                {
                    // Signal updates carry no text. They are sent with a real percentage after
                    // each transponder, so the progress bar and both signal bars update together.
                    SignalQuality quality = e.UserState as SignalQuality;
                    if (quality != null)
                    {
                        _qualityProgressBar.Value = Math.Min(100, quality.Quality);
                        _strengthProgressBar.Value = Math.Min(100, quality.Strength);
                    }
                }
            }
        }

        /// <summary>
        /// The card list stays disabled here. Only ShowRegionSatellitesPanel enables it again.
        /// </summary>
        private void _scanBackgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Abort is disabled and Back is shown so the user can return to the frequency list.
            // These controls are reset only while the panel is visible.
            if (this.Visible)
            {
                _abortScanButton.Enabled = false;
                _backScanButton.Visible = true;
                // e.Error is set only by an exception that escaped DoWork. Errors caught inside
                // DoWork appear as red lines in the result box instead.
                if (e.Error != null)
                {
                    MessageBox.Show(this, e.Error.Message, null, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        #endregion

        #region _cardsComboBox

        /// <summary>
        /// The controller must exist before DataSource is set, because binding the cards can raise
        /// SelectedIndexChanged, which calls into _controller.
        /// </summary>
        private void ScanPanel_Load(object sender, EventArgs e)
        {
            try
            {
                // The wait cursor covers controller initialisation and card loading, and the
                // finally block restores it even after an error.
                System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
                _model = new ScanModel();
                _controller = new ScanController(_model);
                _controller.Initialize(this.MainForm.RecorderTunerAdminAgent);
                // The items must be UiCard objects, because ShowRegionSatellitesPanel casts
                // SelectedItem to UiCard and reads its Card.
                _cardsComboBox.DataSource = UiCard.ToUiCards(_model.Cards);
                _cardsComboBox.ValueMember = "CardId";
                _cardsComboBox.DisplayMember = "FullName";
                // With no cards, nothing is selected here.
                if (_model.Cards.Count > 0)
                {
                    // Selecting by CardId works only because ValueMember was set on the line
                    // above.
                    _cardsComboBox.SelectedValue = _model.Cards[0].CardId;
                }
                // The result box font set in InitializeComponent is kept as the base font, and
                // each message only varies its style.
                _rtfFont = _scanResultRichTextBox.Font;
            }
            catch (Exception ex)
            {
                // Any failure in setup is shown to the user and not rethrown, so the panel stays
                // open with whatever was set up before the error.
                MessageBox.Show(this, ex.Message, null, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Called only from ShowRegionSatellitesPanel when isBack is false, so going back never
        /// resets the controller's card.
        /// </summary>
        private void ChangeSelectedCard(Card card)
        {
            _controller.ChangeSelectedCard(this.MainForm.RecorderTunerAdminAgent, card);
        }

        /// <summary>
        /// Every change of card rebuilds the satellite or region list from scratch, so earlier
        /// ticks and choices are lost.
        /// </summary>
        private void _cardsComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            ShowRegionSatellitesPanel(false);
        }

        #endregion

        #region _selectRegionPanel

        /// <summary>
        /// With isBack true, the existing satellite or region lists and the user's ticks are kept
        /// and only the panels switch. With false, they are rebuilt for the card chosen in the
        /// combo box.
        /// </summary>
        private void ShowRegionSatellitesPanel(bool isBack)
        {
            // The card is always read from the combo box, not from _model, so the panel shown
            // matches what the user sees selected.
            UiCard card = _cardsComboBox.SelectedItem as UiCard;
            if (!isBack)
            {
                // The controller is given the new card before the satellite or region lists are
                // read from _model below.
                ChangeSelectedCard(card.Card);
                // Only satellite cards use the satellite grid. Every other card type goes to the
                // region list.
                if (card.Card.CardType == CardType.DvbSatellite)
                {
                    // Each SatelliteEntry starts ticked, so by default every satellite is passed
                    // on to the next step.
                    List<SatelliteEntry> satellites = new List<SatelliteEntry>();
                    foreach (Satellite satellite in _model.Satellites)
                    {
                        satellites.Add(new SatelliteEntry(satellite));
                    }
                    _satellitesBindingSource.DataSource = satellites;
                    _satellitesBindingSource.ResetBindings(false);
                    // Mono's grid maps its columns to the items' properties only when bound anew, not on a list reset.
                    _satellitesDataGridView.DataSource = null;
                    _satellitesDataGridView.DataSource = _satellitesBindingSource;
                }
                else
                {
                    // DisplayMember and ValueMember are set before DataSource, so the list binds
                    // once with the right members.
                    _regionsComboBox.DisplayMember = "Name";
                    _regionsComboBox.ValueMember = "RegionId";
                    _regionsComboBox.DataSource = _model.Regions;
                }
            }
            // This check is repeated outside the rebuild, because with isBack true the rebuild is
            // skipped but the right panel must still be shown.
            if (card.Card.CardType == CardType.DvbSatellite)
            {
                _satellitesPanel.Visible = true;
                _regionPanel.Visible = false;
            }
            else
            {
                _satellitesPanel.Visible = false;
                _regionPanel.Visible = true;
            }
            _scanPanel.Visible = false;
            _transpondersPanel.Visible = false;
            // This re-enables the card list that ScanTransponders disabled when a scan started.
            _cardsComboBox.Enabled = true;
        }

        /// <summary>
        /// With isBack false, the list is rebuilt with every frequency ticked and "All" is selected
        /// again. With true, the earlier list and choices stay as they were.
        /// </summary>
        private void ShowTranspondersPanel(bool isBack)
        {
            if (!isBack)
            {
                // Each transponder in the model gets one ticked Frequency row, in the model's
                // order.
                List<Frequency> frequencies = new List<Frequency>();
                foreach (ITransponder transponder in _model.Transponders)
                {
                    frequencies.Add(new Frequency(transponder));
                }
                _frequenciesBindingSource.DataSource = frequencies;
                _frequenciesBindingSource.ResetBindings(false);
                // Mono's grid maps its columns to the items' properties only when bound anew, not on a list reset.
                _frequenciesDataGridView.DataSource = null;
                _frequenciesDataGridView.DataSource = _frequenciesBindingSource;
                // The offset box starts checked but is shown only for DVB-T. ScanTransponders
                // checks the card type again, so a hidden box has no effect.
                _useDvbTOffsetCheckBox.Visible = (_model.SelectedCard.CardType == CardType.DvbTerrestrial);
                // The grid and the select buttons start disabled because "All" is chosen below.
                // Unchecking the selected radio button at the end can raise CheckedChanged, which
                // sets the same disabled state again.
                _frequenciesDataGridView.Enabled = false;
                _selectAllFrequenciesButton.Enabled = false;
                _selectNoneFrequenciesButton.Enabled = false;
                // For example, 12 transponders give "All 12 frequencies".
                _allTranspondersRadioButton.Text = string.Format("All {0} frequencies", frequencies.Count);
                _allTranspondersRadioButton.Checked = true;
                _selectedTranspondersRadioButton.Checked = false;
            }
            _transpondersPanel.Visible = true;
            _scanPanel.Visible = false;
            _satellitesPanel.Visible = false;
            _regionPanel.Visible = false;
        }

        private void _regionNextButton_Click(object sender, EventArgs e)
        {
            // The full name is needed because System.Drawing also defines a Region type.
            BelveNo.Recorder.Entities.Region region = _regionsComboBox.SelectedItem as BelveNo.Recorder.Entities.Region;
            // If the list is empty or nothing is selected, the click does nothing.
            if (region != null)
            {
                // SelectRegion runs before ShowTranspondersPanel(false), which builds its list
                // from _model.Transponders.
                _controller.SelectRegion(this.MainForm.RecorderTunerAdminAgent, region);
                ShowTranspondersPanel(false);
            }
        }

        #endregion

        #region _selectSatellitesPanel

        /// <summary>
        /// Row object for the satellite grid. The grid columns bind to IsSelected, DiSEqC and Name
        /// by property name, so renaming these properties breaks the binding.
        /// </summary>
        [Obfuscation(Exclude = true)]
        private class SatelliteEntry
        {
            /// <summary>
            /// OrbitalPosition is in tenths of a degree, with negative values to the west. So 192
            /// becomes "19.2E " and -50 becomes "5.0W ". N1 uses the current culture's separators.
            /// </summary>
            public SatelliteEntry(Satellite satellite)
            {
                Satellite = satellite;
                IsSelected = true;
                double longitude = (Math.Abs(satellite.OrbitalPosition) / 10.0);
                Name = longitude.ToString("N1") + (satellite.OrbitalPosition < 0 ? "W " : "E ") + satellite.Name;
                DiSEqC = string.Empty;
                // Negative codes are single-level ports and 1 to 4 are two-level ports. Zero or
                // any other value leaves the column blank.
                switch (satellite.DiSEqC)
                {
                    case -2:
                        DiSEqC = "Port B";
                        break;
                    case -1:
                        DiSEqC = "Port A";
                        break;
                    case 1:
                        DiSEqC = "Port A/A";
                        break;
                    case 2:
                        DiSEqC = "Port A/B";
                        break;
                    case 3:
                        DiSEqC = "Port B/A";
                        break;
                    case 4:
                        DiSEqC = "Port B/B";
                        break;
                    default:
                        DiSEqC = string.Empty;
                        break;
                }
            }

            /// <summary>
            /// The setter is public because the grid's check box column writes the user's tick back
            /// into this property.
            /// </summary>
            public bool IsSelected
            {
                get;
                set;
            }

            public string DiSEqC
            {
                get;
                private set;
            }

            public string Name
            {
                get;
                private set;
            }

            public Satellite Satellite
            {
                get;
                private set;
            }
        }

        private void _satellitesNextButton_Click(object sender, EventArgs e)
        {
            List<Satellite> satellites = new List<Satellite>();
            // Each row's DataBoundItem is the SatelliteEntry built in ShowRegionSatellitesPanel,
            // and the user's ticks are read back from it.
            foreach (DataGridViewRow row in _satellitesDataGridView.Rows)
            {
                SatelliteEntry satelliteEntry = row.DataBoundItem as SatelliteEntry;
                if (satelliteEntry.IsSelected)
                {
                    satellites.Add(satelliteEntry.Satellite);
                }
            }
            // If nothing is ticked, the click does nothing and the satellite panel stays.
            if (satellites.Count > 0)
            {
                // SelectSatellites runs before ShowTranspondersPanel(false), which builds its list
                // from _model.Transponders.
                _controller.SelectSatellites(this.MainForm.RecorderTunerAdminAgent, satellites);
                ShowTranspondersPanel(false);
            }
        }

        private void _satellitesDataGridView_DoubleClick(object sender, EventArgs e)
        {
        }

        #endregion

        #region _transpondersPanel

        /// <summary>
        /// Row object for the frequency grid. The columns bind to IsSelected and Name by property
        /// name, and Name is fixed from the transponder's ToString when the row is created.
        /// </summary>
        [Obfuscation(Exclude = true)]
        private class Frequency
        {
            public Frequency(ITransponder transponder)
            {
                Transponder = transponder;
                Name = transponder.ToString();
                IsSelected = true;
            }

            public bool IsSelected
            {
                get;
                set;
            }

            public string Name
            {
                get;
                private set;
            }

            public ITransponder Transponder
            {
                get;
                private set;
            }
        }

        /// <summary>
        /// Returns to the satellite or region step with isBack true, so the earlier choices stay
        /// and the controller's card is not reset.
        /// </summary>
        private void _frequenciesBackButton_Click(object sender, EventArgs e)
        {
            ShowRegionSatellitesPanel(true);
        }

        /// <summary>
        /// Only this radio button has a handler. Because the two buttons share a container and
        /// uncheck each other, choosing "All" also raises this handler and disables the grid again.
        /// </summary>
        private void _selectedTranspondersRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            _frequenciesDataGridView.Enabled = _selectedTranspondersRadioButton.Checked;
            _selectAllFrequenciesButton.Enabled = _selectedTranspondersRadioButton.Checked;
            _selectNoneFrequenciesButton.Enabled = _selectedTranspondersRadioButton.Checked;
        }

        private void _selectAllFrequenciesButton_Click(object sender, EventArgs e)
        {
            SelectAllNoneFrequencies(true);
        }

        private void _selectNoneFrequenciesButton_Click(object sender, EventArgs e)
        {
            SelectAllNoneFrequencies(false);
        }

        /// <summary>
        /// Changes every row at once. Only the grid's ticks change; the "All" or "Only the
        /// selected" choice does not.
        /// </summary>
        private void SelectAllNoneFrequencies(bool selectionState)
        {
            foreach (DataGridViewRow row in _frequenciesDataGridView.Rows)
            {
                Frequency frequency = row.DataBoundItem as Frequency;
                // Frequency raises no change notification, so the grid shows the new ticks only
                // after ResetBindings.
                frequency.IsSelected = selectionState;
            }
            _frequenciesBindingSource.ResetBindings(false);
        }

        /// <summary>
        /// Builds the scan list either from the model or from the ticked rows, in grid order.
        /// </summary>
        private void _frequenciesScanButton_Click(object sender, EventArgs e)
        {
            IList<ITransponder> transponders;
            if (_allTranspondersRadioButton.Checked)
            {
                // "All" uses the model's own list and ignores the ticks in the grid.
                transponders = _model.Transponders;
            }
            else
            {
                transponders = new List<ITransponder>();
                foreach (DataGridViewRow row in _frequenciesDataGridView.Rows)
                {
                    Frequency frequency = row.DataBoundItem as Frequency;
                    if (frequency.IsSelected)
                    {
                        transponders.Add(frequency.Transponder);
                    }
                }
            }
            // With nothing ticked, nothing starts and the frequency panel stays.
            if (transponders.Count > 0)
            {
                ScanTransponders(transponders);
            }
        }

        #endregion

        #region _scanPanel

        /// <summary>
        /// Filled on the UI thread before the worker starts, so DoWork never has to read the check
        /// boxes or radio buttons itself.
        /// </summary>
        private class ScanWorkerArgs
        {
            public IList<ITransponder> Transponders
            {
                get;
                set;
            }

            public ScanTransponderMode ScanTransponderMode
            {
                get;
                set;
            }

            public bool UseDvbTOffset
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Sent as ReportProgress user state with a percentage of 0 or more once each transponder
        /// is done.
        /// </summary>
        private class SignalQuality
        {
            public int Strength
            {
                get;
                set;
            }

            public int Quality
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Sent with a percentage of -1. The constructor sets Color to black, and FontStyle
        /// defaults to Regular because that enum value is zero.
        /// </summary>
        private class ConsoleMessage
        {
            public ConsoleMessage(string text)
            {
                Text = text;
                Color = Color.Black;
            }

            public bool WriteNewLine
            {
                get;
                set;
            }

            public string Text
            {
                get;
                private set;
            }

            public Color Color
            {
                get;
                set;
            }

            public FontStyle FontStyle
            {
                get;
                set;
            }

            public int NewServicesCount
            {
                get;
                set;
            }

            public int UpdatedServicesCount
            {
                get;
                set;
            }
        }

        /// <summary>
        /// The frequency panel, and with it the Scan button, is hidden before RunWorkerAsync. This
        /// keeps a second start from reaching a busy worker, where RunWorkerAsync would throw.
        /// </summary>
        private void ScanTransponders(IList<ITransponder> transponders)
        {
            // This label text stays until a message reports at least one new or updated service.
            _scanProgressLabel.Text = "No new or updated services found.";
            _cardsComboBox.Enabled = false;
            _scanProgressBar.Value = 0;
            _backScanButton.Visible = false;
            _abortScanButton.Enabled = true;
            // Output from an earlier scan is cleared, so the trim logic in ProgressChanged starts
            // again from an empty box.
            _scanResultRichTextBox.Text = string.Empty;
            _transpondersPanel.Visible = false;
            _regionPanel.Visible = false;
            _satellitesPanel.Visible = false;
            _scanPanel.Visible = true;
            ScanWorkerArgs args = new ScanWorkerArgs();
            // With "All" chosen this is the model's own transponder list, not a copy, and the
            // worker reads it.
            args.Transponders = transponders;
            // The NIT check box is passed as a scan mode for every card type, unlike the offset
            // below.
            args.ScanTransponderMode = _useNitCheckBox.Checked ? ScanTransponderMode.UseNit : ScanTransponderMode.ScanOneTransponder;
            // The offset applies only to DVB-T cards, even though the check box starts checked.
            args.UseDvbTOffset = (_model.SelectedCard.CardType == CardType.DvbTerrestrial && _useDvbTOffsetCheckBox.Checked);
            _scanBackgroundWorker.RunWorkerAsync(args);
        }

        private void _backScanButton_Click(object sender, EventArgs e)
        {
            // Returns to the frequency list with isBack true, so the previous ticks and the All or
            // Selected choice are kept for another scan.
            ShowTranspondersPanel(true);
        }

        private void _abortScanButton_Click(object sender, EventArgs e)
        {
            // CancelAsync only sets a flag. The "Aborted." line and the Back button come when the
            // worker completes. The button is disabled so the request is made once.
            _scanBackgroundWorker.CancelAsync();
            // The worker may still be finishing its current ScanTransponder call when the button
            // becomes disabled.
            _abortScanButton.Enabled = false;
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// components holds the two BindingSources created with it. The child controls are disposed
        /// through base.Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds all the controls. The four step panels share the position (0, 27), and only the
        /// frequency panel starts visible. Both grids have AutoGenerateColumns set to false, so
        /// only the declared columns appear, bound through DataPropertyName. The worker is set up
        /// here to support progress reports and cancellation, and its three events are wired here
        /// as well.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            DataGridViewCellStyle satellitesAlternatingCellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle satellitesRowsCellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle frequenciesAlternatingCellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle frequenciesRowsCellStyle = new DataGridViewCellStyle();
            this._satellitesDataGridView = new DataGridView();
            this._scanSatColumn = new DataGridViewCheckBoxColumn();
            this._diseqcColumn = new DataGridViewTextBoxColumn();
            this._satelliteColumn = new DataGridViewTextBoxColumn();
            this._satellitesBindingSource = new BindingSource(this.components);
            this._regionsComboBox = new ComboBox();
            this._scanProgressBar = new ProgressBar();
            this._cardLabel = new Label();
            this._cardsComboBox = new ComboBox();
            this._satellitesPanel = new Panel();
            this._satellitesNextButton = new Button();
            this._scLabel = new Label();
            this._regionPanel = new Panel();
            this._regionNextButton = new Button();
            this._regionLabel = new Label();
            this._scanPanel = new Panel();
            this._qualityLabel = new Label();
            this._qualityProgressBar = new ProgressBar();
            this._strengthLabel = new Label();
            this._strengthProgressBar = new ProgressBar();
            this._scanProgressLabel = new Label();
            this._backScanButton = new Button();
            this._scanResultRichTextBox = new RichTextBox();
            this._abortScanButton = new Button();
            this._scanningLabel = new Label();
            this._transpondersPanel = new Panel();
            this._useNitCheckBox = new CheckBox();
            this._useDvbTOffsetCheckBox = new CheckBox();
            this._selectNoneFrequenciesButton = new Button();
            this._selectAllFrequenciesButton = new Button();
            this._frequenciesScanButton = new Button();
            this._frequenciesBackButton = new Button();
            this._selectedTranspondersRadioButton = new RadioButton();
            this._allTranspondersRadioButton = new RadioButton();
            this._transpondersLabel = new Label();
            this._frequenciesDataGridView = new DataGridView();
            this._scanFrequencyColumn = new DataGridViewCheckBoxColumn();
            this._frequencyColumn = new DataGridViewTextBoxColumn();
            this._frequenciesBindingSource = new BindingSource(this.components);
            this._scanBackgroundWorker = new BackgroundWorker();
            ((ISupportInitialize)(this._satellitesDataGridView)).BeginInit();
            ((ISupportInitialize)(this._satellitesBindingSource)).BeginInit();
            this._satellitesPanel.SuspendLayout();
            this._regionPanel.SuspendLayout();
            this._scanPanel.SuspendLayout();
            this._transpondersPanel.SuspendLayout();
            ((ISupportInitialize)(this._frequenciesDataGridView)).BeginInit();
            ((ISupportInitialize)(this._frequenciesBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // _satellitesDataGridView
            // 
            this._satellitesDataGridView.AllowUserToAddRows = false;
            this._satellitesDataGridView.AllowUserToDeleteRows = false;
            this._satellitesDataGridView.AllowUserToResizeRows = false;
            satellitesAlternatingCellStyle.BackColor = Color.WhiteSmoke;
            satellitesAlternatingCellStyle.ForeColor = Color.Black;
            satellitesAlternatingCellStyle.SelectionBackColor = Color.Silver;
            satellitesAlternatingCellStyle.SelectionForeColor = Color.Black;
            this._satellitesDataGridView.AlternatingRowsDefaultCellStyle = satellitesAlternatingCellStyle;
            this._satellitesDataGridView.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this._satellitesDataGridView.AutoGenerateColumns = false;
            this._satellitesDataGridView.BackgroundColor = Color.White;
            this._satellitesDataGridView.CellBorderStyle = DataGridViewCellBorderStyle.None;
            this._satellitesDataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this._satellitesDataGridView.Columns.AddRange(new DataGridViewColumn[] {
            this._scanSatColumn,
            this._diseqcColumn,
            this._satelliteColumn});
            this._satellitesDataGridView.DataSource = this._satellitesBindingSource;
            this._satellitesDataGridView.GridColor = Color.White;
            this._satellitesDataGridView.Location = new Point(64, 0);
            this._satellitesDataGridView.Name = "_satellitesDataGridView";
            this._satellitesDataGridView.RowHeadersVisible = false;
            satellitesRowsCellStyle.BackColor = Color.White;
            satellitesRowsCellStyle.ForeColor = Color.Black;
            satellitesRowsCellStyle.SelectionBackColor = Color.Silver;
            satellitesRowsCellStyle.SelectionForeColor = Color.Black;
            this._satellitesDataGridView.RowsDefaultCellStyle = satellitesRowsCellStyle;
            this._satellitesDataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this._satellitesDataGridView.Size = new Size(758, 150);
            this._satellitesDataGridView.TabIndex = 13;
            this._satellitesDataGridView.DoubleClick += new EventHandler(this._satellitesDataGridView_DoubleClick);
            // 
            // _scanSatColumn
            // 
            this._scanSatColumn.DataPropertyName = "IsSelected";
            this._scanSatColumn.HeaderText = "";
            this._scanSatColumn.Name = "_scanSatColumn";
            this._scanSatColumn.Width = 22;
            // 
            // _diseqcColumn
            // 
            this._diseqcColumn.DataPropertyName = "DiSEqC";
            this._diseqcColumn.HeaderText = "DiSEqC";
            this._diseqcColumn.Name = "_diseqcColumn";
            this._diseqcColumn.ReadOnly = true;
            this._diseqcColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            this._diseqcColumn.Width = 70;
            // 
            // _satelliteColumn
            // 
            this._satelliteColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this._satelliteColumn.DataPropertyName = "Name";
            this._satelliteColumn.HeaderText = "Satellite";
            this._satelliteColumn.Name = "_satelliteColumn";
            this._satelliteColumn.ReadOnly = true;
            this._satelliteColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // _regionsComboBox
            // 
            this._regionsComboBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this._regionsComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this._regionsComboBox.FormattingEnabled = true;
            this._regionsComboBox.Location = new Point(64, 0);
            this._regionsComboBox.Name = "_regionsComboBox";
            this._regionsComboBox.Size = new Size(758, 21);
            this._regionsComboBox.TabIndex = 0;
            // 
            // _scanProgressBar
            // 
            this._scanProgressBar.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this._scanProgressBar.Location = new Point(64, 1);
            this._scanProgressBar.Name = "_scanProgressBar";
            this._scanProgressBar.Size = new Size(677, 21);
            this._scanProgressBar.TabIndex = 1;
            // 
            // _cardLabel
            // 
            this._cardLabel.AutoSize = true;
            this._cardLabel.Location = new Point(0, 3);
            this._cardLabel.Name = "_cardLabel";
            this._cardLabel.Size = new Size(32, 13);
            this._cardLabel.TabIndex = 20;
            this._cardLabel.Text = "Card:";
            // 
            // _cardsComboBox
            // 
            this._cardsComboBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this._cardsComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this._cardsComboBox.FormattingEnabled = true;
            this._cardsComboBox.Location = new Point(64, 0);
            this._cardsComboBox.Name = "_cardsComboBox";
            this._cardsComboBox.Size = new Size(758, 21);
            this._cardsComboBox.TabIndex = 21;
            this._cardsComboBox.SelectedIndexChanged += new EventHandler(this._cardsComboBox_SelectedIndexChanged);
            // 
            // _satellitesPanel
            // 
            this._satellitesPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this._satellitesPanel.Controls.Add(this._satellitesNextButton);
            this._satellitesPanel.Controls.Add(this._scLabel);
            this._satellitesPanel.Controls.Add(this._satellitesDataGridView);
            this._satellitesPanel.Location = new Point(0, 27);
            this._satellitesPanel.Name = "_satellitesPanel";
            this._satellitesPanel.Size = new Size(822, 180);
            this._satellitesPanel.TabIndex = 22;
            this._satellitesPanel.Visible = false;
            // 
            // _satellitesNextButton
            // 
            this._satellitesNextButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this._satellitesNextButton.Location = new Point(747, 156);
            this._satellitesNextButton.Name = "_satellitesNextButton";
            this._satellitesNextButton.Size = new Size(75, 23);
            this._satellitesNextButton.TabIndex = 24;
            this._satellitesNextButton.Text = "Next >";
            this._satellitesNextButton.UseVisualStyleBackColor = true;
            this._satellitesNextButton.Click += new EventHandler(this._satellitesNextButton_Click);
            // 
            // _scLabel
            // 
            this._scLabel.AutoSize = true;
            this._scLabel.Location = new Point(0, 3);
            this._scLabel.Name = "_scLabel";
            this._scLabel.Size = new Size(52, 13);
            this._scLabel.TabIndex = 23;
            this._scLabel.Text = "Satellites:";
            // 
            // _regionPanel
            // 
            this._regionPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this._regionPanel.Controls.Add(this._regionsComboBox);
            this._regionPanel.Controls.Add(this._regionNextButton);
            this._regionPanel.Controls.Add(this._regionLabel);
            this._regionPanel.Location = new Point(0, 27);
            this._regionPanel.Name = "_regionPanel";
            this._regionPanel.Size = new Size(822, 52);
            this._regionPanel.TabIndex = 25;
            this._regionPanel.Visible = false;
            // 
            // _regionNextButton
            // 
            this._regionNextButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this._regionNextButton.Location = new Point(747, 27);
            this._regionNextButton.Name = "_regionNextButton";
            this._regionNextButton.Size = new Size(75, 23);
            this._regionNextButton.TabIndex = 24;
            this._regionNextButton.Text = "Next >";
            this._regionNextButton.UseVisualStyleBackColor = true;
            this._regionNextButton.Click += new EventHandler(this._regionNextButton_Click);
            // 
            // _regionLabel
            // 
            this._regionLabel.AutoSize = true;
            this._regionLabel.Location = new Point(0, 3);
            this._regionLabel.Name = "_regionLabel";
            this._regionLabel.Size = new Size(44, 13);
            this._regionLabel.TabIndex = 23;
            this._regionLabel.Text = "Region:";
            // 
            // _scanPanel
            // 
            this._scanPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this._scanPanel.Controls.Add(this._qualityLabel);
            this._scanPanel.Controls.Add(this._qualityProgressBar);
            this._scanPanel.Controls.Add(this._strengthLabel);
            this._scanPanel.Controls.Add(this._strengthProgressBar);
            this._scanPanel.Controls.Add(this._scanProgressLabel);
            this._scanPanel.Controls.Add(this._backScanButton);
            this._scanPanel.Controls.Add(this._scanResultRichTextBox);
            this._scanPanel.Controls.Add(this._abortScanButton);
            this._scanPanel.Controls.Add(this._scanningLabel);
            this._scanPanel.Controls.Add(this._scanProgressBar);
            this._scanPanel.Location = new Point(0, 27);
            this._scanPanel.Name = "_scanPanel";
            this._scanPanel.Size = new Size(822, 477);
            this._scanPanel.TabIndex = 26;
            this._scanPanel.Visible = false;
            // 
            // _qualityLabel
            // 
            this._qualityLabel.AutoSize = true;
            this._qualityLabel.Location = new Point(361, 46);
            this._qualityLabel.Name = "_qualityLabel";
            this._qualityLabel.Size = new Size(72, 13);
            this._qualityLabel.TabIndex = 6;
            this._qualityLabel.Text = "Signal quality:";
            // 
            // _qualityProgressBar
            // 
            this._qualityProgressBar.Location = new Point(435, 41);
            this._qualityProgressBar.Name = "_qualityProgressBar";
            this._qualityProgressBar.Size = new Size(200, 21);
            this._qualityProgressBar.TabIndex = 7;
            // 
            // _strengthLabel
            // 
            this._strengthLabel.AutoSize = true;
            this._strengthLabel.Location = new Point(61, 46);
            this._strengthLabel.Name = "_strengthLabel";
            this._strengthLabel.Size = new Size(80, 13);
            this._strengthLabel.TabIndex = 4;
            this._strengthLabel.Text = "Signal strength:";
            // 
            // _strengthProgressBar
            // 
            this._strengthProgressBar.Location = new Point(143, 41);
            this._strengthProgressBar.Name = "_strengthProgressBar";
            this._strengthProgressBar.Size = new Size(200, 21);
            this._strengthProgressBar.TabIndex = 5;
            // 
            // _scanProgressLabel
            // 
            this._scanProgressLabel.AutoSize = true;
            this._scanProgressLabel.Location = new Point(61, 25);
            this._scanProgressLabel.Name = "_scanProgressLabel";
            this._scanProgressLabel.Size = new Size(0, 13);
            this._scanProgressLabel.TabIndex = 3;
            // 
            // _backScanButton
            // 
            this._backScanButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this._backScanButton.Location = new Point(747, 0);
            this._backScanButton.Name = "_backScanButton";
            this._backScanButton.Size = new Size(75, 23);
            this._backScanButton.TabIndex = 2;
            this._backScanButton.Text = "< Back";
            this._backScanButton.UseVisualStyleBackColor = true;
            this._backScanButton.Click += new EventHandler(this._backScanButton_Click);
            // 
            // _scanResultRichTextBox
            // 
            this._scanResultRichTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this._scanResultRichTextBox.BackColor = Color.White;
            this._scanResultRichTextBox.Font = new Font("Tahoma", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this._scanResultRichTextBox.Location = new Point(64, 68);
            this._scanResultRichTextBox.Name = "_scanResultRichTextBox";
            this._scanResultRichTextBox.ReadOnly = true;
            this._scanResultRichTextBox.Size = new Size(758, 409);
            this._scanResultRichTextBox.TabIndex = 8;
            this._scanResultRichTextBox.Text = "";
            // 
            // _abortScanButton
            // 
            this._abortScanButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this._abortScanButton.Location = new Point(747, 0);
            this._abortScanButton.Name = "_abortScanButton";
            this._abortScanButton.Size = new Size(75, 23);
            this._abortScanButton.TabIndex = 3;
            this._abortScanButton.Text = "Abort";
            this._abortScanButton.UseVisualStyleBackColor = true;
            this._abortScanButton.Click += new EventHandler(this._abortScanButton_Click);
            // 
            // _scanningLabel
            // 
            this._scanningLabel.AutoSize = true;
            this._scanningLabel.Location = new Point(0, 4);
            this._scanningLabel.Name = "_scanningLabel";
            this._scanningLabel.Size = new Size(55, 13);
            this._scanningLabel.TabIndex = 0;
            this._scanningLabel.Text = "Scanning:";
            // 
            // _transpondersPanel
            // 
            this._transpondersPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this._transpondersPanel.Controls.Add(this._useNitCheckBox);
            this._transpondersPanel.Controls.Add(this._useDvbTOffsetCheckBox);
            this._transpondersPanel.Controls.Add(this._selectNoneFrequenciesButton);
            this._transpondersPanel.Controls.Add(this._selectAllFrequenciesButton);
            this._transpondersPanel.Controls.Add(this._frequenciesScanButton);
            this._transpondersPanel.Controls.Add(this._frequenciesBackButton);
            this._transpondersPanel.Controls.Add(this._selectedTranspondersRadioButton);
            this._transpondersPanel.Controls.Add(this._allTranspondersRadioButton);
            this._transpondersPanel.Controls.Add(this._transpondersLabel);
            this._transpondersPanel.Controls.Add(this._frequenciesDataGridView);
            this._transpondersPanel.Location = new Point(0, 27);
            this._transpondersPanel.Name = "_transpondersPanel";
            this._transpondersPanel.Size = new Size(822, 477);
            this._transpondersPanel.TabIndex = 4;
            // 
            // _useNitCheckBox
            // 
            this._useNitCheckBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this._useNitCheckBox.AutoSize = true;
            this._useNitCheckBox.Location = new Point(560, 458);
            this._useNitCheckBox.Name = "_useNitCheckBox";
            this._useNitCheckBox.Size = new Size(100, 17);
            this._useNitCheckBox.TabIndex = 40;
            this._useNitCheckBox.Text = "Scan using NIT";
            this._useNitCheckBox.UseVisualStyleBackColor = true;
            // 
            // _useDvbTOffsetCheckBox
            // 
            this._useDvbTOffsetCheckBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this._useDvbTOffsetCheckBox.AutoSize = true;
            this._useDvbTOffsetCheckBox.Checked = true;
            this._useDvbTOffsetCheckBox.CheckState = CheckState.Checked;
            this._useDvbTOffsetCheckBox.Location = new Point(371, 458);
            this._useDvbTOffsetCheckBox.Name = "_useDvbTOffsetCheckBox";
            this._useDvbTOffsetCheckBox.Size = new Size(183, 17);
            this._useDvbTOffsetCheckBox.TabIndex = 39;
            this._useDvbTOffsetCheckBox.Text = "Scan including offset frequencies";
            this._useDvbTOffsetCheckBox.UseVisualStyleBackColor = true;
            // 
            // _selectNoneFrequenciesButton
            // 
            this._selectNoneFrequenciesButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this._selectNoneFrequenciesButton.Location = new Point(165, 454);
            this._selectNoneFrequenciesButton.Name = "_selectNoneFrequenciesButton";
            this._selectNoneFrequenciesButton.Size = new Size(95, 23);
            this._selectNoneFrequenciesButton.TabIndex = 33;
            this._selectNoneFrequenciesButton.Text = "Select None";
            this._selectNoneFrequenciesButton.UseVisualStyleBackColor = true;
            this._selectNoneFrequenciesButton.Click += new EventHandler(this._selectNoneFrequenciesButton_Click);
            // 
            // _selectAllFrequenciesButton
            // 
            this._selectAllFrequenciesButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this._selectAllFrequenciesButton.Location = new Point(64, 454);
            this._selectAllFrequenciesButton.Name = "_selectAllFrequenciesButton";
            this._selectAllFrequenciesButton.Size = new Size(95, 23);
            this._selectAllFrequenciesButton.TabIndex = 32;
            this._selectAllFrequenciesButton.Text = "Select All";
            this._selectAllFrequenciesButton.UseVisualStyleBackColor = true;
            this._selectAllFrequenciesButton.Click += new EventHandler(this._selectAllFrequenciesButton_Click);
            // 
            // _frequenciesScanButton
            // 
            this._frequenciesScanButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this._frequenciesScanButton.Location = new Point(747, 454);
            this._frequenciesScanButton.Name = "_frequenciesScanButton";
            this._frequenciesScanButton.Size = new Size(75, 23);
            this._frequenciesScanButton.TabIndex = 42;
            this._frequenciesScanButton.Text = "Scan >";
            this._frequenciesScanButton.UseVisualStyleBackColor = true;
            this._frequenciesScanButton.Click += new EventHandler(this._frequenciesScanButton_Click);
            // 
            // _frequenciesBackButton
            // 
            this._frequenciesBackButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this._frequenciesBackButton.Location = new Point(666, 454);
            this._frequenciesBackButton.Name = "_frequenciesBackButton";
            this._frequenciesBackButton.Size = new Size(75, 23);
            this._frequenciesBackButton.TabIndex = 41;
            this._frequenciesBackButton.Text = "< Back";
            this._frequenciesBackButton.UseVisualStyleBackColor = true;
            this._frequenciesBackButton.Click += new EventHandler(this._frequenciesBackButton_Click);
            // 
            // _selectedTranspondersRadioButton
            // 
            this._selectedTranspondersRadioButton.AutoSize = true;
            this._selectedTranspondersRadioButton.Location = new Point(64, 24);
            this._selectedTranspondersRadioButton.Name = "_selectedTranspondersRadioButton";
            this._selectedTranspondersRadioButton.Size = new Size(168, 17);
            this._selectedTranspondersRadioButton.TabIndex = 29;
            this._selectedTranspondersRadioButton.Text = "Only the selected frequencies:";
            this._selectedTranspondersRadioButton.UseVisualStyleBackColor = true;
            this._selectedTranspondersRadioButton.CheckedChanged += new EventHandler(this._selectedTranspondersRadioButton_CheckedChanged);
            // 
            // _allTranspondersRadioButton
            // 
            this._allTranspondersRadioButton.AutoSize = true;
            this._allTranspondersRadioButton.Checked = true;
            this._allTranspondersRadioButton.Location = new Point(64, 1);
            this._allTranspondersRadioButton.Name = "_allTranspondersRadioButton";
            this._allTranspondersRadioButton.Size = new Size(94, 17);
            this._allTranspondersRadioButton.TabIndex = 28;
            this._allTranspondersRadioButton.TabStop = true;
            this._allTranspondersRadioButton.Text = "All frequencies";
            this._allTranspondersRadioButton.UseVisualStyleBackColor = true;
            // 
            // _transpondersLabel
            // 
            this._transpondersLabel.AutoSize = true;
            this._transpondersLabel.Location = new Point(0, 3);
            this._transpondersLabel.Name = "_transpondersLabel";
            this._transpondersLabel.Size = new Size(35, 13);
            this._transpondersLabel.TabIndex = 27;
            this._transpondersLabel.Text = "Scan:";
            // 
            // _frequenciesDataGridView
            // 
            this._frequenciesDataGridView.AllowUserToAddRows = false;
            this._frequenciesDataGridView.AllowUserToDeleteRows = false;
            this._frequenciesDataGridView.AllowUserToResizeRows = false;
            frequenciesAlternatingCellStyle.BackColor = Color.WhiteSmoke;
            frequenciesAlternatingCellStyle.ForeColor = Color.Black;
            frequenciesAlternatingCellStyle.SelectionBackColor = Color.Silver;
            frequenciesAlternatingCellStyle.SelectionForeColor = Color.Black;
            this._frequenciesDataGridView.AlternatingRowsDefaultCellStyle = frequenciesAlternatingCellStyle;
            this._frequenciesDataGridView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this._frequenciesDataGridView.AutoGenerateColumns = false;
            this._frequenciesDataGridView.BackgroundColor = Color.White;
            this._frequenciesDataGridView.CellBorderStyle = DataGridViewCellBorderStyle.None;
            this._frequenciesDataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this._frequenciesDataGridView.Columns.AddRange(new DataGridViewColumn[] {
            this._scanFrequencyColumn,
            this._frequencyColumn});
            this._frequenciesDataGridView.DataSource = this._frequenciesBindingSource;
            this._frequenciesDataGridView.Enabled = false;
            this._frequenciesDataGridView.GridColor = Color.White;
            this._frequenciesDataGridView.Location = new Point(64, 47);
            this._frequenciesDataGridView.Name = "_frequenciesDataGridView";
            this._frequenciesDataGridView.RowHeadersVisible = false;
            frequenciesRowsCellStyle.BackColor = Color.White;
            frequenciesRowsCellStyle.ForeColor = Color.Black;
            frequenciesRowsCellStyle.SelectionBackColor = Color.Silver;
            frequenciesRowsCellStyle.SelectionForeColor = Color.Black;
            this._frequenciesDataGridView.RowsDefaultCellStyle = frequenciesRowsCellStyle;
            this._frequenciesDataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this._frequenciesDataGridView.Size = new Size(758, 401);
            this._frequenciesDataGridView.TabIndex = 14;
            // 
            // _scanFrequencyColumn
            // 
            this._scanFrequencyColumn.DataPropertyName = "IsSelected";
            this._scanFrequencyColumn.HeaderText = "";
            this._scanFrequencyColumn.Name = "_scanFrequencyColumn";
            this._scanFrequencyColumn.Width = 22;
            // 
            // _frequencyColumn
            // 
            this._frequencyColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this._frequencyColumn.DataPropertyName = "Name";
            this._frequencyColumn.HeaderText = "Frequency";
            this._frequencyColumn.Name = "_frequencyColumn";
            this._frequencyColumn.ReadOnly = true;
            this._frequencyColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // _scanBackgroundWorker
            // 
            this._scanBackgroundWorker.WorkerReportsProgress = true;
            this._scanBackgroundWorker.WorkerSupportsCancellation = true;
            this._scanBackgroundWorker.DoWork += new DoWorkEventHandler(this._scanBackgroundWorker_DoWork);
            this._scanBackgroundWorker.ProgressChanged += new ProgressChangedEventHandler(this._scanBackgroundWorker_ProgressChanged);
            this._scanBackgroundWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this._scanBackgroundWorker_RunWorkerCompleted);
            // 
            // ScanPanel
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this._cardLabel);
            this.Controls.Add(this._cardsComboBox);
            this.Controls.Add(this._scanPanel);
            this.Controls.Add(this._satellitesPanel);
            this.Controls.Add(this._regionPanel);
            this.Controls.Add(this._transpondersPanel);
            this.Name = "ScanPanel";
            this.Size = new Size(822, 504);
            this.Load += new EventHandler(this.ScanPanel_Load);
            ((ISupportInitialize)(this._satellitesDataGridView)).EndInit();
            ((ISupportInitialize)(this._satellitesBindingSource)).EndInit();
            this._satellitesPanel.ResumeLayout(false);
            this._satellitesPanel.PerformLayout();
            this._regionPanel.ResumeLayout(false);
            this._regionPanel.PerformLayout();
            this._scanPanel.ResumeLayout(false);
            this._scanPanel.PerformLayout();
            this._transpondersPanel.ResumeLayout(false);
            this._transpondersPanel.PerformLayout();
            ((ISupportInitialize)(this._frequenciesDataGridView)).EndInit();
            ((ISupportInitialize)(this._frequenciesBindingSource)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
