/*
 * Shows, for a chosen channel type and core channel group, which service each core channel is
 * linked to and whether its EPG is grabbed and included, and lets the user change these in a bound
 * grid. Load builds the model and the controller, fills the group drop-down, has the controller
 * load link infos into the model, and binds a UiChannelLinkInfo list built from them to the grid.
 * Buttons and checkbox cells edit the bound UiChannelLinkInfo objects, whose modified flags drive
 * the blue highlighting, the dirty check and SaveChanges. SaveChanges turns the flagged rows into
 * service id lists and link add and delete lists for the controller. Changing group offers to save
 * before reloading, and _formIsLoading stops the group handler from reloading while Load is still
 * setting up the combo boxes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BelveNo.DataContracts;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.ServiceAgents;
using BelveNo.Recorder.UI.Console.Dialogs;
using BelveNo.Recorder.UI.Process;
using BelveNo.Recorder.UI.Process.LinkedChannels;

namespace BelveNo.Recorder.UI.Console.Panels
{
    /// <summary>
    /// Linked channels panel
    /// </summary>
    public partial class ChannelsPanel
        : ContentPanel
    {
        #region Private fields

        /// <summary>
        /// Shared with the controller and with LinkServiceForm; the dialog reads
        /// SelectedCoreChannelName from it and writes ServiceToLink back.
        /// </summary>
        private ChannelsModel _model;
        private ChannelsController _controller;
        /// <summary>
        /// True while Load runs, so that combo box events raised during setup do not reload the
        /// grid before Load does it once.
        /// </summary>
        private bool _formIsLoading;
        /// <summary>
        /// The groups bound to the group combo box, including the appended "All Channels" entry.
        /// </summary>
        private List<ChannelGroup> _channelGroups;

        #endregion

        #region Eventhandlers

        #region Ctor

        public ChannelsPanel()
        {
            InitializeComponent();
            // Runs after InitializeComponent because the grid columns must already exist to be
            // resized.
            Utility.ResizeDataGridViewColumnsForCurrentDpi(_linkedChannelsGridView);
        }

        #endregion

        public override string Title
        {
            get { return "Channels"; }
        }

        #region Form events

        private void LinkedChannels_Load(object sender, EventArgs e)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                _formIsLoading = true;

                // The model is created first because the controller is constructed around it.
                _model = new ChannelsModel();
                _controller = new ChannelsController(_model);
                // The controller is initialized with the tuner admin agent before any load call.
                _controller.Initialize(this.MainForm.RecorderTunerAdminAgent);

                // Selecting index 0 (Television) raises SelectedIndexChanged, which sets the
                // model's service type and fills the group list; any group change this causes does
                // not reload because _formIsLoading is still true.
                _channelTypeComboBox.SelectedIndex = 0;
                FillChannelGroupsDropDown();

                // The single explicit load for the first selected group, done while the guard flag
                // is set.
                _controller.LoadLinkedChannelInfos(this.MainForm.RecorderTunerAdminAgent, SelectedChannelGroupId);
                // The grid binds to a wrapper list built from the model's link infos, and edits
                // are tracked on those wrappers.
                _channelLinkInfoBindingSource.DataSource = UiChannelLinkInfo.ToUiChannelLinkInfoList(_model.ChannelLinkInfos);
                _channelLinkInfoBindingSource.ResetBindings(false);

                // While the panel is open the main menu offers Save, Apply and Cancel.
                this.MainForm.SetMenuMode(MainMenuMode.SaveApplyCancel);

                _formIsLoading = false;
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, null, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Restores the normal menu and detaches the grid's data before the base close logic runs.
        /// </summary>
        public override void OnClosed()
        {
            this.MainForm.SetMenuMode(MainMenuMode.Normal);
            _channelLinkInfoBindingSource.DataSource = null;
            _channelLinkInfoBindingSource.ResetBindings(false);
            base.OnClosed();
        }

        /// <summary>
        /// The panel closes only when there was nothing to save or the save succeeded; a failed
        /// save leaves it open with the edits intact.
        /// </summary>
        public override void OnSave()
        {
            if (!SaveChanges(false))
            {
                return;
            }
            ClosePanel();
        }

        /// <summary>
        /// Saves without asking and keeps the panel open.
        /// </summary>
        public override void OnApply()
        {
            // The bound list is rebuilt from the reloaded model only when the save above succeeded.
            if (SaveChanges(false))
            {
                LoadLinkedChannelInfos();
            }
        }

        /// <summary>
        /// The service type is copied into the model before the groups are rebuilt, and rebinding
        /// the group list can in turn raise the group handler below.
        /// </summary>
        private void _channelTypeComboBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            _model.SelectedServiceType = SelectedServiceType;
            FillChannelGroupsDropDown();
        }

        /// <summary>
        /// Asks before saving when the grid has changes. Answering No still returns true, so the
        /// reload drops the edits; only a failed save keeps the current rows.
        /// </summary>
        private void _channelGroupsComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!SaveChanges(true))
            {
                return;
            }
            LoadLinkedChannelInfos();
        }

        /// <summary>
        /// Called once per cell, so every cell of a row with a modified link or grab EPG flag is
        /// drawn in blue.
        /// </summary>
        private void _linkedChannelsGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {

            if (_linkedChannelsGridView.Rows[e.RowIndex].DataBoundItem != null)
            {
                UiChannelLinkInfo uiChannelLinkInfo = _linkedChannelsGridView.Rows[e.RowIndex].DataBoundItem as UiChannelLinkInfo;
                if (uiChannelLinkInfo != null)
                {
                    if (uiChannelLinkInfo.IsLinkedServiceIdModified || uiChannelLinkInfo.IsGrabEpgModified)
                    {
                        DataGridViewCell cell = _linkedChannelsGridView.Rows[e.RowIndex].Cells[e.ColumnIndex];
                        cell.Style.ForeColor = System.Drawing.Color.Blue;
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Does nothing while Load is running, so that the group handler does not fetch data that
        /// Load is about to fetch itself.
        /// </summary>
        private void LoadLinkedChannelInfos()
        {
            if (!_formIsLoading)
            {
                _controller.LoadLinkedChannelInfos(this.MainForm.RecorderTunerAdminAgent, SelectedChannelGroupId);
                _channelLinkInfoBindingSource.DataSource = UiChannelLinkInfo.ToUiChannelLinkInfoList(_model.ChannelLinkInfos);
                _channelLinkInfoBindingSource.ResetBindings(false);
            }
        }

        private void _linkedChannelsGridView_SelectionChanged(object sender, EventArgs e)
        {
            EnableButons();
        }

        /// <summary>
        /// Buttons are re-evaluated after the selection changes, because their enabled state
        /// depends on how many rows are selected.
        /// </summary>
        private void _selectAllButton_Click(object sender, EventArgs e)
        {
            _linkedChannelsGridView.SelectAll();
            _linkedChannelsGridView.Refresh();
            EnableButons();
        }

        private void _selectNoneButton_Click(object sender, EventArgs e)
        {
            _linkedChannelsGridView.ClearSelection();
            _linkedChannelsGridView.Refresh();
            EnableButons();
        }

        /// <summary>
        /// The selected core channel name is put into the model before the dialog opens so the
        /// dialog can use it.
        /// </summary>
        private void _linkButton_Click(object sender, EventArgs e)
        {
            _model.SelectedCoreChannelName = SelectedCoreChannelName;

            LinkServiceForm linkServiceForm = new LinkServiceForm(this, _controller, _model);
            // A result of OK with no chosen service changes nothing.
            if (linkServiceForm.ShowDialog() == DialogResult.OK && _model.ServiceToLink != null)
            {
                // The link button is enabled only when exactly one row is selected, so
                // SelectedRows[0] is that row.
                UiChannelLinkInfo uiChannelLinkInfo = _linkedChannelsGridView.SelectedRows[0].DataBoundItem as UiChannelLinkInfo;
                uiChannelLinkInfo.ServiceId = _model.ServiceToLink.ServiceId;
                uiChannelLinkInfo.ServiceName = _model.ServiceToLink.DisplayName;
                _linkedChannelsGridView.Refresh();
            }

            EnableButons();
        }

        /// <summary>
        /// Clears the service link of every selected row; the wrappers keep the change until
        /// SaveChanges sends it.
        /// </summary>
        private void _removeLinkButton_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow gridRow in _linkedChannelsGridView.SelectedRows)
            {
                UiChannelLinkInfo uiChannelLinkInfo = gridRow.DataBoundItem as UiChannelLinkInfo;
                uiChannelLinkInfo.DeleteServiceLink();
            }
            _linkedChannelsGridView.Refresh();
            EnableButons();
        }

        /// <summary>
        /// Turning grab on also turns include on for each selected row, the same pairing the
        /// checkbox handler applies.
        /// </summary>
        private void _grabEpgAllButton_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow gridRow in _linkedChannelsGridView.SelectedRows)
            {
                UiChannelLinkInfo uiChannelLinkInfo = gridRow.DataBoundItem as UiChannelLinkInfo;
                uiChannelLinkInfo.GrabEpg = true;
                uiChannelLinkInfo.IncludeInEpg = true;
            }
            _linkedChannelsGridView.Refresh();
            EnableButons();
        }

        /// <summary>
        /// Turning grab off also clears include for each selected row.
        /// </summary>
        private void _grabEpgNoneButton_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow gridRow in _linkedChannelsGridView.SelectedRows)
            {
                UiChannelLinkInfo uiChannelLinkInfo = gridRow.DataBoundItem as UiChannelLinkInfo;
                uiChannelLinkInfo.GrabEpg = false;
                uiChannelLinkInfo.IncludeInEpg = false;
            }
            _linkedChannelsGridView.Refresh();
            EnableButons();
        }

        /// <summary>
        /// Changes only the include flag, leaving grab EPG as it is.
        /// </summary>
        private void _includeEpgAllButton_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow gridRow in _linkedChannelsGridView.SelectedRows)
            {
                UiChannelLinkInfo uiChannelLinkInfo = gridRow.DataBoundItem as UiChannelLinkInfo;
                uiChannelLinkInfo.IncludeInEpg = true;
            }
            _linkedChannelsGridView.Refresh();
            EnableButons();
        }

        private void _includeEpgNoneButton_Click(object sender, EventArgs e)
        {
            foreach (DataGridViewRow gridRow in _linkedChannelsGridView.SelectedRows)
            {
                UiChannelLinkInfo uiChannelLinkInfo = gridRow.DataBoundItem as UiChannelLinkInfo;
                uiChannelLinkInfo.IncludeInEpg = false;
            }
            _linkedChannelsGridView.Refresh();
            EnableButons();
        }

        /// <summary>
        /// A double-click links only when the link button would allow it, which needs exactly one
        /// selected unlinked row.
        /// </summary>
        private void _linkedChannelsGridView_CellDoubleClick(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
        {
            if (_linkButton.Enabled)
            {
                _linkButton_Click(this, null);
            }
        }

        #endregion

        #region Private methods

        #region Properties

        /// <summary>
        /// Relies on the combo box items being ordered "Television", "Radio" to match the enum
        /// values.
        /// </summary>
        private ChannelType SelectedChannelType
        {
            // Combobox ListIndex relates to the BelveNo.DataContracts.ChannelType enum
            get { return (ChannelType)_channelTypeComboBox.SelectedIndex; }
        }

        /// <summary>
        /// Reads the same combo box index as SelectedChannelType, so both enums must share that
        /// order.
        /// </summary>
        private ServiceType SelectedServiceType
        {
            // Combobox ListIndex relates to the Constants.ServiceType enum
            get { return (ServiceType)_channelTypeComboBox.SelectedIndex; }
        }

        /// <summary>
        /// Returns the id of the ChannelGroup selected in the group combo box, which is the
        /// synthetic group's id when "All Channels" is chosen.
        /// </summary>
        private Guid SelectedChannelGroupId
        {
            get
            {
                ChannelGroup channelGroup = _channelGroupsComboBox.SelectedItem as ChannelGroup;
                return channelGroup.ChannelGroupId;
            }
        }

        /// <summary>
        /// Returns an empty string unless exactly one row is selected.
        /// </summary>
        private string SelectedCoreChannelName
        {
            get
            {
                if (_linkedChannelsGridView.SelectedRows.Count == 1)
                {
                    UiChannelLinkInfo uiChannelLinkInfo = _linkedChannelsGridView.SelectedRows[0].DataBoundItem as UiChannelLinkInfo;
                    return uiChannelLinkInfo.CoreChannelName;
                }
                return String.Empty;
            }
        }

        #endregion

        #region Fill channel groups

        /// <summary>
        /// Fetches the core groups for the selected type and appends an "All Channels" entry at the
        /// end. DisplayMember and ValueMember are set before DataSource so that the binding uses
        /// them.
        /// </summary>
        private void FillChannelGroupsDropDown()
        {
            _channelGroups = new List<ChannelGroup>(_controller.GetAllCoreChannelGroups(MainForm.RecorderTunerAdminAgent, SelectedChannelType, true));
            _channelGroups.Add(new ChannelGroup { ChannelGroupId = GetAllChannelsGroupId(), ChannelType = SelectedChannelType, GroupName = "All Channels", VisibleInGuide = true });

            _channelGroupsComboBox.DisplayMember = "GroupName";
            _channelGroupsComboBox.ValueMember = "ChannelGroupId";

            _channelGroupsComboBox.DataSource = _channelGroups;
        }

        /// <summary>
        /// Television maps to AllTvChannelsGroupId, and any other type maps to
        /// AllRadioChannelsGroupId.
        /// </summary>
        private Guid GetAllChannelsGroupId()
        {
            Guid result = (SelectedChannelType == ChannelType.Television) ? ChannelGroup.AllTvChannelsGroupId :
                ChannelGroup.AllRadioChannelsGroupId;
            return result;
        }

        #endregion

        #region Enable buttons

        /// <summary>
        /// For example, with three rows selected and one of them linked: link is disabled, since it
        /// needs exactly one row; remove is enabled because some selected service is linked; and
        /// grab on and grab off are enabled.
        /// </summary>
        private void EnableButons()
        {
            // General
            bool channelsPresent = _linkedChannelsGridView.Rows.Count >= 1;
            bool oneChannelSelected = _linkedChannelsGridView.SelectedRows.Count == 1;
            bool someChannelsSelected = _linkedChannelsGridView.SelectedRows.Count >= 1;
            bool multipleChannelsSelected = _linkedChannelsGridView.SelectedRows.Count > 1;
            
            // Specific button
            bool serviceIsLinked = false;
            // The linked state is read for a single selected row, and the loop below stops at the
            // first linked row when several are selected.
            if (oneChannelSelected)
            {
                UiChannelLinkInfo uiChannelLinkInfo = _linkedChannelsGridView.SelectedRows[0].DataBoundItem as UiChannelLinkInfo;
                serviceIsLinked = uiChannelLinkInfo.IsServiceLinked;
            }
            bool someServicesAreLinked = false;
            if (multipleChannelsSelected)
            {
                foreach (DataGridViewRow gridRow in _linkedChannelsGridView.SelectedRows)
                {
                    UiChannelLinkInfo uiChannelLinkInfo = gridRow.DataBoundItem as UiChannelLinkInfo;
                    if (uiChannelLinkInfo.IsServiceLinked)
                    {
                        someServicesAreLinked = true;
                        break;
                    }
                }
            }

            _linkButton.Enabled = oneChannelSelected && !serviceIsLinked;
            _removeLinkButton.Enabled = (oneChannelSelected && serviceIsLinked == true) || (multipleChannelsSelected && someServicesAreLinked == true);
            _selectAllButton.Enabled = channelsPresent;
            _selectNoneButton.Enabled = channelsPresent;
            _grabEpgAllButton.Enabled = someChannelsSelected;
            _grabEpgNoneButton.Enabled = someChannelsSelected;
        }
        #endregion

        #region Save Changes

        /// <summary>
        /// Saves the changes, if any.
        /// </summary>
        /// <returns>
        /// <c>true</c> if there are no changes, or if the changes were successfully saved; otherwise <c>false</c>.
        /// </returns>
        private bool SaveChanges(bool ask)
        {
            // Stays true when nothing changed, when the user declines to save, or when both
            // controller calls succeed.
            bool result = true;

            if (DataGridHasChanges() == true)
            {
                // With ask false no prompt is shown; with ask true only a Yes answer goes on to
                // save.
                if (!ask || (ask && MessageBox.Show(this, "Do you want to save your changes ?", "Unsaved changes", MessageBoxButtons.YesNo) == DialogResult.Yes))
                {
                    try
                    {
                        Cursor.Current = Cursors.WaitCursor;
                        // Fill lists for grab EPG and include in EPG state
                        IList<Guid> servicesEnabled = new List<Guid>();
                        IList<Guid> servicesDisabled = new List<Guid>();
                        IList<Guid> servicesIncluded = new List<Guid>();
                        IList<Guid> servicesExcluded = new List<Guid>();

                        List<ServiceChannelLink> linksToAdd = new List<ServiceChannelLink>();  
                        List<ServiceChannelLink> linksToDelete = new List<ServiceChannelLink>();  
                        foreach (DataGridViewRow gridRow in _linkedChannelsGridView.Rows)
                        {
                            UiChannelLinkInfo uiChannelLinkInfo = gridRow.DataBoundItem as UiChannelLinkInfo;
                            // Only rows whose grab EPG flag was modified and that have a linked
                            // service feed the four lists; each such row lands in exactly one grab
                            // list and one include list.
                            if (uiChannelLinkInfo.IsGrabEpgModified && uiChannelLinkInfo.IsServiceLinked==true)
                            {
                                if (uiChannelLinkInfo.GrabEpg == true)
                                {
                                    servicesEnabled.Add(uiChannelLinkInfo.ServiceId);
                                }
                                else
                                {
                                    servicesDisabled.Add(uiChannelLinkInfo.ServiceId);
                                }
                                if (uiChannelLinkInfo.IncludeInEpg == true)
                                {
                                    servicesIncluded.Add(uiChannelLinkInfo.ServiceId);
                                }
                                else
                                {
                                    servicesExcluded.Add(uiChannelLinkInfo.ServiceId);
                                }
                            }
                            if (uiChannelLinkInfo.IsLinkedServiceIdModified)
                            {
                                // A changed link is sent as a delete of the old pair plus an add
                                // of the new one. For example, a row moved from service A to
                                // service B yields a delete of {A, channel} and an add of {B,
                                // channel}.
                                if (uiChannelLinkInfo.IsLinkedServiceIdDeleted || uiChannelLinkInfo.IsLinkedServiceIdUpdated)
                                {
                                    linksToDelete.Add(new ServiceChannelLink()
                                    {
                                        ServiceId = uiChannelLinkInfo.OriginalServiceId,
                                        LinkedChannelId = uiChannelLinkInfo.CoreChannelId
                                    });
                                    // Removing a link also puts the original service on the
                                    // grab-disabled list, unless it is already there.
                                    if (uiChannelLinkInfo.IsLinkedServiceIdDeleted && !servicesDisabled.Contains(uiChannelLinkInfo.OriginalServiceId))
                                    {
                                        servicesDisabled.Add(uiChannelLinkInfo.OriginalServiceId);
                                    }
                                }
                                if (uiChannelLinkInfo.IsLinkedServiceIdCreated || uiChannelLinkInfo.IsLinkedServiceIdUpdated)
                                {
                                    linksToAdd.Add(new ServiceChannelLink()
                                    {
                                        ServiceId = uiChannelLinkInfo.ServiceId,
                                        LinkedChannelId = uiChannelLinkInfo.CoreChannelId,
                                        LinkedChannelName = uiChannelLinkInfo.CoreChannelName
                                    });
                                }
                            }

                        }
                        // Grab and include states are saved before the links; if the second call
                        // throws, whatever the first call saved is kept, and the method returns
                        // false.
                        _controller.SaveChannelsGrabEpg(this.MainForm.RecorderTunerAdminAgent, servicesEnabled, servicesDisabled, servicesIncluded, servicesExcluded);
                        _controller.SaveChannelLinks(this.MainForm.RecorderTunerAdminAgent, linksToAdd, linksToDelete);
                    }
                    catch (Exception ex)
                    {
                        result = false;
                        MessageBox.Show(this, ex.Message, null, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    finally
                    {
                        Cursor.Current = Cursors.Default;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Checks if the data grid has any changes
        /// </summary>
        /// <returns><c>true</c> if the data grid has changes; otherwise <c>false</c>.</returns>
        private bool DataGridHasChanges()
        {
            // Stops at the first row with a modified grab EPG or link flag.
            bool result = false;
            foreach (DataGridViewRow gridRow in _linkedChannelsGridView.Rows)
            {
                UiChannelLinkInfo uiChannelLinkInfo = gridRow.DataBoundItem as UiChannelLinkInfo;
                if (uiChannelLinkInfo.IsGrabEpgModified || uiChannelLinkInfo.IsLinkedServiceIdModified)
                {
                    result = true;
                    break;
                }
            }
            return result;
        }
        #endregion

        // This event handler manually raises the CellValueChanged event 
        // by calling the CommitEdit method.
        private void _linkedChannelsGridView_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // Committing at once means that each checkbox click raises CellValueChanged straight
            // away, rather than only when the cell loses focus.
            if (_linkedChannelsGridView.IsCurrentCellDirty == true)
            {
                _linkedChannelsGridView.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        // When the grab EPG value changes, the include in EPG value
        // of the same row is set to the same value.
        private void _linkedChannelsGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // A row index below zero is the header row.
            if (e.RowIndex >= 0)
            {
                // Column 3 is Grab EPG and column 4 is Include in EPG, in the order the columns
                // are added to the grid; reordering the columns would break these indexes.
                if (e.ColumnIndex == 3)
                {
                    DataGridViewCheckBoxCell grabEpgCheckbox = (DataGridViewCheckBoxCell)_linkedChannelsGridView.Rows[e.RowIndex].Cells[3];
                    DataGridViewCheckBoxCell includeInEpgCheckbox = (DataGridViewCheckBoxCell)_linkedChannelsGridView.Rows[e.RowIndex].Cells[4];
                    includeInEpgCheckbox.Value = (bool)grabEpgCheckbox.Value;
                    // Repaints the grid so that the include checkbox shows its new value.
                    _linkedChannelsGridView.Invalidate();
                }
            }
        }

        #endregion

    }
}
