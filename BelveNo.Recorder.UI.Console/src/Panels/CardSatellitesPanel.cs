/*
 * Edits the LNB and satellite (DiSEqC) settings of a DVB-S tuner card. On load it creates the
 * model and controller, fills the card and LNB type lists, and shows the selected card.
 * ChangeSelectedCard rebinds every satellite combo box to the model's satellite configs and infers
 * the DiSEqC mode from the card's stored satellites. RefreshDiSEqCPanel then shows one of three
 * port panels and preselects its entries. ApplyCardSettings pushes the visible choices into the
 * controller, both when saving and before switching to another card, and the _inLoad flag keeps
 * the event handlers idle while the load sets up the controls.
 */
using System;
using System.Windows.Forms;
using System.Linq;
using BelveNo.DataContracts;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.Entities;
using BelveNo.Recorder.ServiceAgents;
using BelveNo.Recorder.UI.Process;
using BelveNo.Recorder.UI.Process.Satellites;
using BelveNo.Recorder.DataContracts;

namespace BelveNo.Recorder.UI.Console.Panels
{
    public partial class CardSatellitesPanel : ContentPanel
    {
        /// <summary>
        /// Shared by the panel and the controller: the controller fills it, and the panel reads
        /// cards, LNB types, satellites and satellite configs from it.
        /// </summary>
        private EditSatellitesModel _model;
        private EditSatellitesController _controller;
        /// <summary>
        /// True only while SatellitePanel_Load runs, so selection changes raised by data binding
        /// during load neither prompt to save nor overwrite the card's stored frequencies with LNB
        /// type defaults.
        /// </summary>
        private bool _inLoad;

        /// <summary>
        /// Values are indexes into _diSEqCComboBox, matching the order the designer adds its items:
        /// None, Version 1.0 (4 port), Tone-burst (2 port).
        /// </summary>
        private static class DiSEqCVersion
        {
            public const int None = 0;
            public const int Version10 = 1;
            public const int Toneburst = 2;
        }

        public CardSatellitesPanel()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Also used as the caption of the save prompt shown when switching cards.
        /// </summary>
        public override string Title
        {
            get { return "Satellites"; }
        }

        /// <summary>
        /// Restores the menu that SatellitePanel_Load switched to Save/Cancel.
        /// </summary>
        public override void OnClosed()
        {
            this.MainForm.SetMenuMode(MainMenuMode.Normal);
        }

        private void SatellitePanel_Load(object sender, EventArgs e)
        {
            try
            {
                System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
                _inLoad = true;

                _model = new EditSatellitesModel();
                _controller = new EditSatellitesController(_model);
                // The lists bound below are read from _model right after this call.
                _controller.Initialize(this.MainForm.RecorderTunerAdminAgent);

                _cardComboBox.DataSource = UiCard.ToUiCards(_model.Cards);
                _cardComboBox.ValueMember = "CardId";
                _cardComboBox.DisplayMember = "FullName";

                _lnbTypeComboBox.DataSource = _model.LnbTypes;
                _lnbTypeComboBox.ValueMember = "Key";
                _lnbTypeComboBox.DisplayMember = "Name";

                // The card handler is suppressed by _inLoad, so the selected card's settings are
                // shown here explicitly before its value is selected in the list.
                if (_model.SelectedCard != null)
                {
                    ChangeSelectedCard(_model.SelectedCard);
                    _cardComboBox.SelectedValue = _model.SelectedCard.CardId;
                    _lnbTypeComboBox.SelectedValue = _model.SelectedCard.LnbTypeKey;
                }
                else
                {
                    // With no selected card nothing is picked and both group boxes stay hidden, as
                    // the designer leaves them.
                    _lnbTypeComboBox.SelectedIndex = -1;
                }

                this.MainForm.SetMenuMode(MainMenuMode.SaveCancel);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, null, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // Reset in finally so a failed load still lets later selection changes reach the
                // handlers.
                _inLoad = false;
                System.Windows.Forms.Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Only DVB-S cards show LNB and satellite settings; a null card or any other type hides
        /// both group boxes.
        /// </summary>
        private void ChangeSelectedCard(Card card)
        {
            if (card != null && card.CardType == CardType.DvbS)
            {
                // Runs before _model.Satellites is read below, so the mode and port selections
                // reflect this card.
                _controller.ChangeSelectedCard(this.MainForm.RecorderTunerAdminAgent, card);
                _loFreqTextBox.Text = card.LowOscillatorFrequency.ToString();
                _hiFreqTextBox.Text = card.HighOscillatorFrequency.ToString();
                _lnbSwitchTextBox.Text = card.LnbSwitchFrequency.ToString();
                _lnbTypeComboBox.SelectedValue = card.LnbTypeKey;

                // The mode comes from the first satellite with a non-zero DiSEqC value: positive
                // means Version 1.0, negative means tone-burst, while null and 0 are skipped.
                // Example: values null, 0, -2 give Toneburst; no such satellite leaves None.
                int diseqc = 0;
                if (_model.Satellites.Count > 0)
                {
                    foreach (Satellite satellite in _model.Satellites)
                    {
                        if (satellite.DiSEqC.HasValue)
                        {
                            if (satellite.DiSEqC.Value > 0)
                            {
                                diseqc = DiSEqCVersion.Version10;
                                break;
                            }
                            else if (satellite.DiSEqC.Value < 0)
                            {
                                diseqc = DiSEqCVersion.Toneburst;
                                break;
                            }
                        }
                    }
                }

                // Each combo box has its own binding source over the same config list, so the
                // boxes keep separate current items.
                BindSatelliteConfigs(_satComboBox, _satBindingSource);
                BindSatelliteConfigs(_portAAComboBox, _portAABindingSource);
                BindSatelliteConfigs(_portABComboBox, _portABBindingSource);
                BindSatelliteConfigs(_portBAComboBox, _portBABindingSource);
                BindSatelliteConfigs(_portBBComboBox, _portBBBindingSource);
                BindSatelliteConfigs(_portAComboBox, _portABindingSource);
                BindSatelliteConfigs(_portBComboBox, _portBBindingSource);

                // Assigning a different index raises the DiSEqC handler, which refreshes the
                // panel; an equal index raises no event, so the refresh is called directly to
                // update port selections for the new card.
                if (_diSEqCComboBox.SelectedIndex != diseqc)
                {
                    _diSEqCComboBox.SelectedIndex = diseqc;
                }
                else
                {
                    RefreshDiSEqCPanel();
                }

                _lnbGroupBox.Visible = true;
                _satellitesGroupBox.Visible = true;
            }
            else
            {
                _lnbGroupBox.Visible = false;
                _satellitesGroupBox.Visible = false;
            }
        }

        /// <summary>
        /// Selects the config whose orbital position matches the first satellite with the given
        /// DiSEqC value; null matches satellites with no value. No matching satellite, or no
        /// matching config, leaves the box with no selection.
        /// </summary>
        private void SetCurrentSatelliteConfig(ComboBox comboBox, int? diseqc)
        {
            Satellite satellite = _model.Satellites.FirstOrDefault(s => s.DiSEqC == diseqc);
            if (satellite == null)
            {
                comboBox.SelectedItem = null;
                return;
            }
            comboBox.SelectedItem = _model.SatelliteConfigs.FirstOrDefault(c => c.OrbitalPosition == satellite.OrbitalPosition);
        }

        /// <summary>
        /// Points the binding source at the model's current configs and resets it so the bound
        /// combo box re-reads the list.
        /// </summary>
        private void BindSatelliteConfigs(ComboBox comboBox, BindingSource bindingSource)
        {
            bindingSource.DataSource = _model.SatelliteConfigs;
            bindingSource.ResetBindings(false);
        }

        /// <summary>
        /// Port values follow the sign rule in ChangeSelectedCard: None uses null, Version 1.0
        /// ports A/A to B/B use 1 to 4, tone-burst ports A and B use -1 and -2. The three panels
        /// share one location, so only one is made visible.
        /// </summary>
        private void RefreshDiSEqCPanel()
        {
            if (_diSEqCComboBox.SelectedIndex == DiSEqCVersion.None)
            {
                SetCurrentSatelliteConfig(_satComboBox, null);
                _version10Panel.Visible = false;
                _toneburstPanel.Visible = false;
                _diSEqCNonePanel.Visible = true;
            }
            else if (_diSEqCComboBox.SelectedIndex == DiSEqCVersion.Version10)
            {
                SetCurrentSatelliteConfig(_portAAComboBox, 1);
                SetCurrentSatelliteConfig(_portABComboBox, 2);
                SetCurrentSatelliteConfig(_portBAComboBox, 3);
                SetCurrentSatelliteConfig(_portBBComboBox, 4);
                _version10Panel.Visible = true;
                _toneburstPanel.Visible = false;
                _diSEqCNonePanel.Visible = false;
            }
            else if (_diSEqCComboBox.SelectedIndex == DiSEqCVersion.Toneburst)
            {
                SetCurrentSatelliteConfig(_portAComboBox, -1);
                SetCurrentSatelliteConfig(_portBComboBox, -2);
                _version10Panel.Visible = false;
                _toneburstPanel.Visible = true;
                _diSEqCNonePanel.Visible = false;
            }
        }

        /// <summary>
        /// On any exception the panel stays open and shows the message; it closes only after the
        /// controller has saved.
        /// </summary>
        public override void OnSave()
        {
            try
            {
                System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

                LnbType lnbType;
                int loFreq, hiFreq, lnbSwitchFreq;
                ApplyCardSettings(out lnbType, out loFreq, out hiFreq, out lnbSwitchFreq);

                _controller.SaveSelectedCardAndSatellites(this.MainForm.RecorderTunerAdminAgent, lnbType, loFreq, hiFreq, lnbSwitchFreq);

                ClosePanel();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, null, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Frequencies that fail to parse come out as 0, e.g. text "abc" gives loFreq 0. lnbType is
        /// null when no LNB type is selected. Only the satellites of the current DiSEqC mode are
        /// passed to the controller; an index of -1 applies none.
        /// </summary>
        private void ApplyCardSettings(out LnbType lnbType, out int loFreq, out int hiFreq, out int lnbSwitchFreq)
        {
                loFreq = 0;
                int.TryParse(_loFreqTextBox.Text, out loFreq);
                hiFreq = 0;
                int.TryParse(_hiFreqTextBox.Text, out hiFreq);
                lnbSwitchFreq = 0;
                int.TryParse(_lnbSwitchTextBox.Text, out lnbSwitchFreq);
                lnbType = _lnbTypeComboBox.SelectedItem as LnbType;

                if (_diSEqCComboBox.SelectedIndex == DiSEqCVersion.None)
                {
                    _controller.ApplyDiSEqCNone(_satComboBox.SelectedItem as SatelliteConfig);
                }
                else if (_diSEqCComboBox.SelectedIndex == DiSEqCVersion.Version10)
                {
                    _controller.ApplyDiSEqCVersion10(_portAAComboBox.SelectedItem as SatelliteConfig,
                                     _portABComboBox.SelectedItem as SatelliteConfig,
                                     _portBAComboBox.SelectedItem as SatelliteConfig,
                                     _portBBComboBox.SelectedItem as SatelliteConfig);
                }
                if (_diSEqCComboBox.SelectedIndex == DiSEqCVersion.Toneburst)
                {
                    _controller.ApplyDiSEqCToneBurst(_portAComboBox.SelectedItem as SatelliteConfig,
                                     _portBComboBox.SelectedItem as SatelliteConfig);
                }
        }

        /// <summary>
        /// The controls still show the previously selected card here, so its edits are applied to
        /// the controller before the new card replaces them. When ApplyChanges returns true, the
        /// user is asked whether to save them.
        /// </summary>
        private void _cardComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_inLoad)
            {
                LnbType lnbType;
                int loFreq, hiFreq, lnbSwitchFreq;
                ApplyCardSettings(out lnbType, out loFreq, out hiFreq, out lnbSwitchFreq);

                if (_controller.ApplyChanges(lnbType, loFreq, hiFreq, lnbSwitchFreq))
                {
                    if (DialogResult.Yes == MessageBox.Show(this,
                                                            "Save changes?",
                                                            this.Title,
                                                            MessageBoxButtons.YesNo,
                                                            MessageBoxIcon.Question))
                    {
                        _controller.SaveSelectedCardAndSatellites(this.MainForm.RecorderTunerAdminAgent,
                          lnbType, loFreq, hiFreq, lnbSwitchFreq);
                    }
                }

                UiCard card = _cardComboBox.SelectedItem as UiCard;
                ChangeSelectedCard(card.Card);
            }
        }

        private void _diSEqCComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshDiSEqCPanel();
        }

        /// <summary>
        /// A standard LNB type fills the three frequency boxes with its defaults, the custom type
        /// leaves them for manual entry, and no selection clears them. During load nothing changes,
        /// so the card's own frequencies stay.
        /// </summary>
        private void _lnbTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            LnbType lnbType = _lnbTypeComboBox.SelectedItem as LnbType;

            if (!_inLoad)
            {
                if (lnbType == null)
                {
                    _loFreqTextBox.Text = string.Empty;
                    _hiFreqTextBox.Text = string.Empty;
                    _lnbSwitchTextBox.Text = string.Empty;
                }
                else if (lnbType.Key != LnbType.CustomLnbTypeKey)
                {
                    _loFreqTextBox.Text = lnbType.LowOscillatorFrequency.ToString();
                    _hiFreqTextBox.Text = lnbType.HighOscillatorFrequency.ToString();
                    _lnbSwitchTextBox.Text = lnbType.LnbSwitchFrequency.ToString();
                }
            }
        }
    }
}
