/*
 * Lets the user link each scanned channel of one service type to a guide channel, editing copies
 * and writing them back to the services only when OK is pressed. ShowDialog wraps each UiService
 * in a ChannelLinkEntry before the form loads. The Load handler then fetches the core channel
 * groups, appends an All Channels group and binds the grid to the entries. Selecting a grid row
 * finds the group that holds the row's linked channel and fills the group and channel combos, and
 * picking a channel writes it back to the selected entry. Two flags, _inChannelChange and
 * _inGroupChange, stop these handlers from undoing each other while code changes the selections,
 * and each group's channel list is fetched lazily and cached for the dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

using BelveNo.DataContracts;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.UI.Process;
using BelveNo.Recorder.UI.Process.Services;

namespace BelveNo.Recorder.UI.Console.Dialogs
{
    /// <summary>
    /// The Load handler uses _mainForm and _channels, which only the three-argument ShowDialog
    /// sets, so the form has to be opened through that overload.
    /// </summary>
    public class LinkChannelsForm : Form
    {
        #region ChannelLinkEntry class

        /// <summary>
        /// Editable copy of one scanned channel's link. The grid columns bind to ChannelName and
        /// LinkedChannelName by name, so renaming those properties breaks the columns.
        /// </summary>
        [Obfuscation(Exclude = true)]
        private class ChannelLinkEntry
        {
            /// <summary>
            /// The link id and name are copied from the UiService, so grid edits change only this
            /// entry until Apply writes them back.
            /// </summary>
            public ChannelLinkEntry(UiService uiChannel)
            {
                this.UiChannel = uiChannel;
                this.LinkedChannelId = this.UiChannel.LinkedChannelId;
                this.LinkedChannelName = this.UiChannel.LinkedChannelName;
            }

            /// <summary>
            /// The wrapped service. Apply writes to its Service.ServiceChannelLink and to its
            /// LinkedChannelIsUpdated and LinkedChannelIsDeleted flags.
            /// </summary>
            public UiService UiChannel { get; private set; }

            /// <summary>
            /// Read-only and follows the service's DisplayName. Auto Link matches on it and Create
            /// New and Link copies it as the new channel's name.
            /// </summary>
            public string ChannelName
            {
                get
                {
                    return this.UiChannel.DisplayName;
                }
            }
            /// <summary>
            /// Null here together with a null LinkedChannelName means no link. It may hold the
            /// placeholder _channelIdToBeCreated instead of a real channel id.
            /// </summary>
            public Guid? LinkedChannelId { get; set; }
            public string LinkedChannelName { get; set; }

            /// <summary>
            /// Example: an entry that had a link and was cleared sets ServiceChannelLink to null
            /// and LinkedChannelIsDeleted to true, while an entry that never had a link and is
            /// still empty changes nothing.
            /// </summary>
            public void Apply()
            {
                // A link counts as absent only when both id and name are null. The handlers below
                // use the same test.
                if (!this.LinkedChannelId.HasValue && this.LinkedChannelName == null)
                {
                    // Delete link, if any
                    if (this.UiChannel.Service.ServiceChannelLink != null)
                    {
                        this.UiChannel.Service.ServiceChannelLink = null;
                        this.UiChannel.LinkedChannelIsDeleted = true;
                    }
                }
                else
                {                    
                    // A link object is created only once, keyed by the scanned channel's service
                    // id. Later edits reuse it.
                    if (this.UiChannel.Service.ServiceChannelLink == null)
                    {
                        this.UiChannel.Service.ServiceChannelLink = new DataContracts.ServiceChannelLink();
                        this.UiChannel.Service.ServiceChannelLink.ServiceId = this.UiChannel.ServiceId;
                    }
                    this.UiChannel.Service.ServiceChannelLink.LinkedChannelId = this.LinkedChannelId.Value;
                    this.UiChannel.Service.ServiceChannelLink.LinkedChannelName = this.LinkedChannelName;
                    // Apply does not compare with the values the entry started with, so any row
                    // that holds a link on OK is marked as updated.
                    this.UiChannel.LinkedChannelIsUpdated = true;
                    // Clears the delete flag so that a link removed and then set again is saved as
                    // an update.
                    this.UiChannel.LinkedChannelIsDeleted = false;
                }
            }
        }

        #endregion

        /// <summary>
        /// Supplies the channel groups and their channels. It is set once by the constructor.
        /// </summary>
        private ServicesController _controller;
        /// <summary>
        /// One entry per channel passed to ShowDialog, in the same order. It is the grid's data
        /// source.
        /// </summary>
        private List<ChannelLinkEntry> _channels;
        /// <summary>
        /// Television or radio. It chooses which groups are fetched and which All Channels group id
        /// is used.
        /// </summary>
        private ServiceType _channelType;
        /// <summary>
        /// Taken from the owner panel. Its RecorderTunerAdminAgent is passed on every controller
        /// call.
        /// </summary>
        private MainForm _mainForm;
        /// <summary>
        /// True while _channelComboBox_SelectedIndexChanged writes a pick into the row, so the
        /// grid's SelectionChanged handler does nothing meanwhile.
        /// </summary>
        private bool _inChannelChange;
        /// <summary>
        /// True while code rather than the user changes the combo selections. The channel combo
        /// handler then leaves the row's link alone.
        /// </summary>
        private bool _inGroupChange;
        /// <summary>
        /// Cache of channel lists keyed by group id, filled by GetChannelsInGroup. Only the All
        /// Channels list also holds the placeholder channel.
        /// </summary>
        private Dictionary<Guid, List<Channel>> _channelsByGroup = new Dictionary<Guid, List<Channel>>();
        /// <summary>
        /// Placeholder id for a guide channel that does not exist yet. It appears only in the All
        /// Channels list and is stored as the link id by Create New and Link.
        /// </summary>
        private Guid _channelIdToBeCreated = new Guid("3605F106-FBF7-4ff4-B2E8-5FF8E1185451");
        /// <summary>
        /// Built on Load and walked in order by the row selection handler and by Auto Link.
        /// </summary>
        private List<ChannelGroup> _groups;

        private IContainer components;
        private DataGridView _channelsGridView;
        private Button _okButton;
        private Button _cancelButton;
        private BindingSource _channelLinkEntryBindingSource;
        private Label _channelLabel;
        private ComboBox _channelComboBox;
        private Label _groupLabel;
        private ComboBox _groupComboBox;
        private TableLayoutPanel _linkTableLayoutPanel;
        private Button _clearLinkButton;
        private Button _autoLinkButton;
        private GroupBox groupBox1;
        private Button _createAndLinkButton;
        private DataGridViewTextBoxColumn _channelNameDataGridViewTextBoxColumn;
        private DataGridViewTextBoxColumn _linkedChannelIdDataGridViewTextBoxColumn;

        #region Constructor

        /// <summary>
        /// Only stores the controller and builds the controls. No data is loaded until ShowDialog
        /// and the Load event.
        /// </summary>
        public LinkChannelsForm(ServicesController controller)
        {
            _controller = controller;
            this.InitializeComponent();
        }

        #endregion

        #region ShowDialog()

        /// <summary>
        /// Link edits stay on the entries until OK. Cancel closes without calling Apply, so the
        /// services keep their links.
        /// </summary>
        public DialogResult ShowDialog(ContentPanel owner, ServiceType channelType, IList<UiService> channels)
        {
            _mainForm = owner.MainForm;

            _channelType = channelType;
            // A new list on each call, so entries from an earlier call to this overload are not
            // kept.
            _channels = new List<ChannelLinkEntry>();
            foreach (UiService channel in channels)
            {
                _channels.Add(new ChannelLinkEntry(channel));
            }

            // Load runs inside this modal call, after _mainForm, _channelType and _channels have
            // been set above.
            return this.ShowDialog(owner);
        }

        #endregion

        private List<Channel> GetChannelsInGroup(ChannelGroup group)
        {
            // Each group's channels are fetched once per dialog and cached. The placeholder below
            // is therefore appended only once.
            if (!_channelsByGroup.ContainsKey(group.ChannelGroupId))
            {
                List<Channel> channels = new List<Channel>(_controller.GetCoreChannelsInGroup(_mainForm.RecorderTunerAdminAgent, group.ChannelGroupId, true));
                _channelsByGroup[group.ChannelGroupId] = channels;
                if (group.ChannelGroupId == GetAllChannelsGroupId())
                {
                    // Because this is the cached list, the row lookup in SelectionChanged also
                    // finds the placeholder. A row set by Create New and Link therefore shows
                    // under All Channels.
                    channels.Add(new Channel() { ChannelId = _channelIdToBeCreated, DisplayName = "<<To Be Created In BELVENO>>" });
                }
            }
            return _channelsByGroup[group.ChannelGroupId];
        }

        #region Event handlers

        /// <summary>
        /// _groups is filled before the grid gets its data, because the grid's row selection
        /// handler walks _groups.
        /// </summary>
        private void LinkChannelsForm_Load(object sender, EventArgs e)
        {
            _groups = new List<ChannelGroup>(_controller.GetAllCoreChannelGroups(_mainForm.RecorderTunerAdminAgent, _channelType, true));
            // The All Channels group is appended last, so group searches check specific groups
            // first. A channel in both is shown under its specific group.
            _groups.Add(new ChannelGroup()
            {
                ChannelGroupId = GetAllChannelsGroupId(),
                ChannelType = (ChannelType)_channelType,
                GroupName = "All Channels",
                VisibleInGuide = true
            });

            _groupComboBox.DisplayMember = "GroupName";
            _groupComboBox.ValueMember = "ChannelGroupId";
            // Setting the data source selects a group and raises
            // _groupComboBox_SelectedIndexChanged, which fills the channel combo and clears its
            // selection.
            _groupComboBox.DataSource = _groups;
            _channelLinkEntryBindingSource.DataSource = _channels;
        }

        private Guid GetAllChannelsGroupId()
        {
            // TV and radio each have their own fixed All Channels group id.
            return (_channelType == ServiceType.Television ? ChannelGroup.AllTvChannelsGroupId : ChannelGroup.AllRadioChannelsGroupId);
        }

        /// <summary>
        /// A null group, meaning nothing is selected in the group combo, empties the channel combo
        /// instead of leaving the last group's list.
        /// </summary>
        private void FillChannelDropDownForGroup(ChannelGroup channelGroup)
        {
            if (channelGroup != null)
            {
                // The display and value members are set before the data source, so the list binds
                // with the right text from the start.
                _channelComboBox.DisplayMember = "DisplayName";
                _channelComboBox.ValueMember = "ChannelId";
                _channelComboBox.DataSource = GetChannelsInGroup(channelGroup);
            }
            else
            {
                _channelComboBox.DataSource = null;
            }
        }

        private void _channelsGridView_SelectionChanged(object sender, EventArgs e)
        {
            // Skipped while the channel combo handler is writing a pick back to the row, so its
            // own binding refresh does not re-run this lookup and reset the combos.
            if (!_inChannelChange)
            {
                // With no row selected, both combos are disabled and the channel list is dropped.
                if (_channelsGridView.SelectedRows.Count > 0)
                {
                    _groupComboBox.Enabled = true;
                    _channelComboBox.Enabled = true;

                    // Cleared first so that a row whose link matches no group shows no channel
                    // instead of the previous row's pick.
                    _channelComboBox.SelectedItem = null;

                    ChannelLinkEntry entry = _channelsGridView.SelectedRows[0].DataBoundItem as ChannelLinkEntry;
                    bool linkIsMissing = (!entry.LinkedChannelId.HasValue && entry.LinkedChannelName == null);

                    ChannelGroup currentGroup = _groupComboBox.SelectedItem as ChannelGroup;
                    // Example: a row linked to a channel found in a News group and in All Channels
                    // shows News. A row whose link id is in no list, such as a link that has a
                    // name but no id, leaves the group combo as it was, with the channel cleared.
                    foreach (ChannelGroup group in _groups)
                    {
                        List<Channel> channelsInGroup = GetChannelsInGroup(group);
                        // For an unlinked row the id is null, and no Guid equals null, so Find
                        // returns null and only the current-group test can match.
                        Channel channel = channelsInGroup.Find(c => c.ChannelId == entry.LinkedChannelId);
                        // A linked row selects the first group that holds its channel. A row with
                        // no link stays on the current group with no channel selected.
                        if (channel != null || (linkIsMissing && group == currentGroup))
                        {
                            try
                            {
                                // Filling the dropdown selects an item and raises the channel
                                // combo's SelectedIndexChanged. This flag stops that handler from
                                // writing the selection into the row's link.
                                _inGroupChange = true;
                                // This raises _groupComboBox_SelectedIndexChanged. That handler
                                // saves and restores _inGroupChange, so the flag is still true for
                                // the two steps after it.
                                _groupComboBox.SelectedItem = group;
                                FillChannelDropDownForGroup(group);
                                _channelComboBox.SelectedItem = channel;
                                // Stops at the first qualifying group. The finally block still
                                // resets the flag on break.
                                break;
                            }
                            finally
                            {
                                _inGroupChange = false;
                            }
                        }
                    }
                }
                else
                {
                    _groupComboBox.Enabled = false;
                    _channelComboBox.DataSource = null;
                    _channelComboBox.Enabled = false;
                }
                // Runs last and overrides the Enabled values set above: the combos stay enabled
                // only when exactly one row is selected.
                this.EnableControls();
            }
        }

        /// <summary>
        /// Runs for user picks and for code changes alike. It sets _inGroupChange itself, so
        /// filling and clearing the channel combo never write to the row.
        /// </summary>
        private void _groupComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            ChannelGroup group = _groupComboBox.SelectedItem as ChannelGroup;
            // The caller's value is restored rather than reset to false, so a call nested inside
            // SelectionChanged leaves the flag set for the caller's remaining steps.
            bool wasInGroupChange = _inGroupChange;
            try
            {
                _inGroupChange = true;
                this.FillChannelDropDownForGroup(group);
                // Filling selects the group's first channel, which is not the row's link: cleared,
                // so that any channel, the first too, can be picked.
                _channelComboBox.SelectedIndex = -1;
            }
            finally
            {
                _inGroupChange = wasInGroupChange;
            }
        }

        /// <summary>
        /// Writes the user's pick to the first selected row and is ignored while _inGroupChange is
        /// set. A cleared selection gives a null item, which leaves the row's link as it is.
        /// </summary>
        private void _channelComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_inGroupChange)
            {
                try
                {
                    _inChannelChange = true;
                    if (_channelsGridView.SelectedRows.Count > 0)
                    {
                        ChannelLinkEntry entry = _channelsGridView.SelectedRows[0].DataBoundItem as ChannelLinkEntry;
                        Channel channel = _channelComboBox.SelectedItem as Channel;
                        if (channel != null)
                        {
                            entry.LinkedChannelId = channel.ChannelId;
                            entry.LinkedChannelName = channel.DisplayName;
                            // Refreshes the grid's displayed values. Passing false tells the grid
                            // the list's schema is unchanged.
                            _channelLinkEntryBindingSource.ResetBindings(false);
                        }
                    }
                }
                finally
                {
                    _inChannelChange = false;
                }
                // Refreshes the buttons, since the row may have gone from unlinked to linked.
                this.EnableControls();
            }
        }

        /// <summary>
        /// Sets id and name both to null, the no-link state that Apply turns into a deletion on OK.
        /// </summary>
        private void _clearLinkButton_Click(object sender, EventArgs e)
        {
            if (_channelsGridView.SelectedRows.Count > 0)
            {
                ChannelLinkEntry entry = _channelsGridView.SelectedRows[0].DataBoundItem as ChannelLinkEntry;
                entry.LinkedChannelId = null;
                entry.LinkedChannelName = null;
                _channelLinkEntryBindingSource.ResetBindings(false);
            }
        }

        /// <summary>
        /// Unlike the id and name, LinkedChannelMustBeCreated is written straight to the service at
        /// once, not held on the entry until OK. No channel is created here.
        /// </summary>
        private void _createAndLinkButton_Click(object sender, EventArgs e)
        {
            bool changed = false;
            foreach (DataGridViewRow row in _channelsGridView.SelectedRows)
            {
                ChannelLinkEntry entry = row.DataBoundItem as ChannelLinkEntry;
                // Only unlinked rows are marked. Existing links among the selected rows are left
                // as they are.
                if (!entry.LinkedChannelId.HasValue && entry.LinkedChannelName == null)
                {
                    entry.UiChannel.LinkedChannelMustBeCreated = true;
                    // The new guide channel takes the scanned channel's name.
                    entry.LinkedChannelName = entry.ChannelName;
                    entry.LinkedChannelId = _channelIdToBeCreated;
                    changed = true;
                }
            }
            // One binding reset covers every row changed in the loop.
            if (changed)
            {
                _channelLinkEntryBindingSource.ResetBindings(false);
            }
        }

        /// <summary>
        /// Example: a scanned row named "news 24", with "News 24" in a News group and in All
        /// Channels, links to the channel from the News group.
        /// </summary>
        private void _autoLinkButton_Click(object sender, EventArgs e)
        {
            bool changed = false;
            foreach (DataGridViewRow row in _channelsGridView.SelectedRows)
            {
                ChannelLinkEntry entry = row.DataBoundItem as ChannelLinkEntry;
                if (!entry.LinkedChannelId.HasValue && entry.LinkedChannelName == null)
                {
                    // Takes the first channel whose display name equals the scanned name, ignoring
                    // case under the current culture. Rows with no match stay unlinked.
                    Channel match = this.FindLinkChannel(entry);
                    if (match != null)
                    {
                        entry.LinkedChannelId = match.ChannelId;
                        entry.LinkedChannelName = match.DisplayName;
                        changed = true;
                    }
                }
            }
            if (changed)
            {
                _channelLinkEntryBindingSource.ResetBindings(false);
            }
        }

        /// <summary>
        /// Every row is applied, not only the selected ones, so links that were cleared also become
        /// deletions.
        /// </summary>
        private void _okButton_Click(object sender, EventArgs e)
        {
            // Apply changes
            foreach (DataGridViewRow row in _channelsGridView.Rows)
            {
                // The grid is bound to _channels, so each row's DataBoundItem is a
                // ChannelLinkEntry.
                ChannelLinkEntry entry = row.DataBoundItem as ChannelLinkEntry;
                entry.Apply();
            }
            
            // Setting DialogResult makes the modal ShowDialog call return OK to the caller.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Returns null when no group holds a match. Because the lists load lazily, the first Auto
        /// Link may fetch the channels of every group.
        /// </summary>
        private Channel FindLinkChannel(ChannelLinkEntry entry)
        {
            // The comparison uses the current culture and ignores case, so "NEWS" matches "news".
            Predicate<Channel> predicate = c => c.DisplayName.Equals(entry.ChannelName, StringComparison.CurrentCultureIgnoreCase);
            Channel result = null;
            // Groups are searched in list order, so a match in a specific group wins over All
            // Channels.
            foreach (ChannelGroup group in _groups)
            {
                List<Channel> channelsInGroup = GetChannelsInGroup(group);
                Channel channel = channelsInGroup.Find(predicate);
                if (channel != null)
                {
                    result = channel;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Example: with two rows selected, one linked and one not, the combos and Remove Link are
        /// disabled, while Auto Link and Create New and Link are enabled.
        /// </summary>
        private void EnableControls()
        {
            bool oneRowSelected = (_channelsGridView.SelectedRows.Count == 1);
            bool atLeastOneRowSelected = (_channelsGridView.SelectedRows.Count >= 1);
            bool atLeastOneWithoutLink = false;
            bool atLeastOneWithLink = false;
            foreach (DataGridViewRow row in _channelsGridView.SelectedRows)
            {
                ChannelLinkEntry entry = row.DataBoundItem as ChannelLinkEntry;
                if (!entry.LinkedChannelId.HasValue && entry.LinkedChannelName == null)
                {
                    atLeastOneWithoutLink = true;
                }
                else
                {
                    atLeastOneWithLink = true;
                }
                // Once both kinds have been seen, the flags cannot change, so the remaining rows
                // need not be checked.
                if (atLeastOneWithoutLink && atLeastOneWithLink)
                {
                    break;
                }
            }
            _groupComboBox.Enabled = oneRowSelected;
            _channelComboBox.Enabled = oneRowSelected;
            // Remove Link and the combos act on the first selected row only, so they need exactly
            // one row selected.
            _clearLinkButton.Enabled = (oneRowSelected && atLeastOneWithLink);
            _autoLinkButton.Enabled = ((atLeastOneRowSelected || oneRowSelected) && atLeastOneWithoutLink);
            _createAndLinkButton.Enabled = ((atLeastOneRowSelected || oneRowSelected) && atLeastOneWithoutLink);
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// The components container holds the binding source, which is disposed here. base.Dispose
        /// handles the controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the grid with two read-only, unsortable columns bound by property name, and wires
        /// the handlers. Cancel has no handler and closes through its DialogResult and the form's
        /// CancelButton alone.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle alternatingRowsStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle columnHeadersStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle defaultCellStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle rowHeadersStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle rowsStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LinkChannelsForm));
            this._channelsGridView = new System.Windows.Forms.DataGridView();
            this._channelNameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._linkedChannelIdDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._channelLinkEntryBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this._okButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this._createAndLinkButton = new System.Windows.Forms.Button();
            this._autoLinkButton = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this._linkTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._groupLabel = new System.Windows.Forms.Label();
            this._channelComboBox = new System.Windows.Forms.ComboBox();
            this._channelLabel = new System.Windows.Forms.Label();
            this._groupComboBox = new System.Windows.Forms.ComboBox();
            this._clearLinkButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this._channelsGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._channelLinkEntryBindingSource)).BeginInit();
            this.groupBox1.SuspendLayout();
            this._linkTableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _channelsGridView
            // 
            this._channelsGridView.AllowUserToAddRows = false;
            this._channelsGridView.AllowUserToDeleteRows = false;
            this._channelsGridView.AllowUserToResizeRows = false;
            alternatingRowsStyle.BackColor = System.Drawing.Color.WhiteSmoke;
            alternatingRowsStyle.ForeColor = System.Drawing.Color.Black;
            alternatingRowsStyle.SelectionBackColor = System.Drawing.Color.Silver;
            alternatingRowsStyle.SelectionForeColor = System.Drawing.Color.Black;
            this._channelsGridView.AlternatingRowsDefaultCellStyle = alternatingRowsStyle;
            this._channelsGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._channelsGridView.AutoGenerateColumns = false;
            this._channelsGridView.BackgroundColor = System.Drawing.Color.White;
            this._channelsGridView.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            columnHeadersStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            columnHeadersStyle.BackColor = System.Drawing.SystemColors.Control;
            columnHeadersStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            columnHeadersStyle.ForeColor = System.Drawing.SystemColors.WindowText;
            columnHeadersStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            columnHeadersStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            columnHeadersStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this._channelsGridView.ColumnHeadersDefaultCellStyle = columnHeadersStyle;
            this._channelsGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this._channelsGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this._channelNameDataGridViewTextBoxColumn,
            this._linkedChannelIdDataGridViewTextBoxColumn});
            this._channelsGridView.DataSource = this._channelLinkEntryBindingSource;
            defaultCellStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            defaultCellStyle.BackColor = System.Drawing.SystemColors.Window;
            defaultCellStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            defaultCellStyle.ForeColor = System.Drawing.SystemColors.ControlText;
            defaultCellStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            defaultCellStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            defaultCellStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this._channelsGridView.DefaultCellStyle = defaultCellStyle;
            this._channelsGridView.Location = new System.Drawing.Point(12, 11);
            this._channelsGridView.Name = "_channelsGridView";
            rowHeadersStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            rowHeadersStyle.BackColor = System.Drawing.SystemColors.Control;
            rowHeadersStyle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            rowHeadersStyle.ForeColor = System.Drawing.SystemColors.WindowText;
            rowHeadersStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            rowHeadersStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            rowHeadersStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this._channelsGridView.RowHeadersDefaultCellStyle = rowHeadersStyle;
            this._channelsGridView.RowHeadersVisible = false;
            rowsStyle.BackColor = System.Drawing.Color.White;
            rowsStyle.ForeColor = System.Drawing.Color.Black;
            rowsStyle.SelectionBackColor = System.Drawing.Color.Silver;
            rowsStyle.SelectionForeColor = System.Drawing.Color.Black;
            this._channelsGridView.RowsDefaultCellStyle = rowsStyle;
            this._channelsGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this._channelsGridView.Size = new System.Drawing.Size(560, 256);
            this._channelsGridView.StandardTab = true;
            this._channelsGridView.TabIndex = 1;
            this._channelsGridView.SelectionChanged += new System.EventHandler(this._channelsGridView_SelectionChanged);
            // 
            // _channelNameDataGridViewTextBoxColumn
            // 
            this._channelNameDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this._channelNameDataGridViewTextBoxColumn.DataPropertyName = "ChannelName";
            this._channelNameDataGridViewTextBoxColumn.HeaderText = "Scanned Channel";
            this._channelNameDataGridViewTextBoxColumn.Name = "_channelNameDataGridViewTextBoxColumn";
            this._channelNameDataGridViewTextBoxColumn.ReadOnly = true;
            this._channelNameDataGridViewTextBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // _linkedChannelIdDataGridViewTextBoxColumn
            // 
            this._linkedChannelIdDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this._linkedChannelIdDataGridViewTextBoxColumn.DataPropertyName = "LinkedChannelName";
            this._linkedChannelIdDataGridViewTextBoxColumn.HeaderText = "Linked To Channel";
            this._linkedChannelIdDataGridViewTextBoxColumn.Name = "_linkedChannelIdDataGridViewTextBoxColumn";
            this._linkedChannelIdDataGridViewTextBoxColumn.ReadOnly = true;
            this._linkedChannelIdDataGridViewTextBoxColumn.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this._linkedChannelIdDataGridViewTextBoxColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // _channelLinkEntryBindingSource
            // 
            this._channelLinkEntryBindingSource.DataSource = typeof(LinkChannelsForm.ChannelLinkEntry);
            // 
            // _okButton
            // 
            this._okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._okButton.Location = new System.Drawing.Point(416, 331);
            this._okButton.Name = "_okButton";
            this._okButton.Size = new System.Drawing.Size(75, 23);
            this._okButton.TabIndex = 7;
            this._okButton.Text = "OK";
            this._okButton.UseVisualStyleBackColor = true;
            this._okButton.Click += new System.EventHandler(this._okButton_Click);
            // 
            // _cancelButton
            // 
            this._cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Location = new System.Drawing.Point(497, 331);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new System.Drawing.Size(75, 23);
            this._cancelButton.TabIndex = 8;
            this._cancelButton.Text = "Cancel";
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // _createAndLinkButton
            // 
            this._createAndLinkButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._createAndLinkButton.Location = new System.Drawing.Point(109, 331);
            this._createAndLinkButton.Margin = new System.Windows.Forms.Padding(11, 0, 0, 0);
            this._createAndLinkButton.Name = "_createAndLinkButton";
            this._createAndLinkButton.Size = new System.Drawing.Size(120, 23);
            this._createAndLinkButton.TabIndex = 2;
            this._createAndLinkButton.Text = "Create New and Link";
            this._createAndLinkButton.UseVisualStyleBackColor = true;
            this._createAndLinkButton.Click += new System.EventHandler(this._createAndLinkButton_Click);
            // 
            // _autoLinkButton
            // 
            this._autoLinkButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._autoLinkButton.Location = new System.Drawing.Point(12, 331);
            this._autoLinkButton.Margin = new System.Windows.Forms.Padding(11, 0, 0, 0);
            this._autoLinkButton.Name = "_autoLinkButton";
            this._autoLinkButton.Size = new System.Drawing.Size(90, 23);
            this._autoLinkButton.TabIndex = 3;
            this._autoLinkButton.Text = "Auto Link";
            this._autoLinkButton.UseVisualStyleBackColor = true;
            this._autoLinkButton.Click += new System.EventHandler(this._autoLinkButton_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this._linkTableLayoutPanel);
            this.groupBox1.Location = new System.Drawing.Point(12, 273);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(560, 52);
            this.groupBox1.TabIndex = 10;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Link To";
            // 
            // _linkTableLayoutPanel
            // 
            this._linkTableLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._linkTableLayoutPanel.ColumnCount = 5;
            this._linkTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._linkTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this._linkTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._linkTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this._linkTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._linkTableLayoutPanel.Controls.Add(this._groupLabel, 0, 0);
            this._linkTableLayoutPanel.Controls.Add(this._channelComboBox, 3, 0);
            this._linkTableLayoutPanel.Controls.Add(this._channelLabel, 2, 0);
            this._linkTableLayoutPanel.Controls.Add(this._groupComboBox, 1, 0);
            this._linkTableLayoutPanel.Location = new System.Drawing.Point(8, 21);
            this._linkTableLayoutPanel.Name = "_linkTableLayoutPanel";
            this._linkTableLayoutPanel.RowCount = 1;
            this._linkTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 24F));
            this._linkTableLayoutPanel.Size = new System.Drawing.Size(539, 24);
            this._linkTableLayoutPanel.TabIndex = 4;
            // 
            // _groupLabel
            // 
            this._groupLabel.AutoSize = true;
            this._groupLabel.Location = new System.Drawing.Point(3, 4);
            this._groupLabel.Margin = new System.Windows.Forms.Padding(3, 4, 3, 0);
            this._groupLabel.Name = "_groupLabel";
            this._groupLabel.Size = new System.Drawing.Size(39, 13);
            this._groupLabel.TabIndex = 1;
            this._groupLabel.Text = "Group:";
            // 
            // _channelComboBox
            // 
            this._channelComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._channelComboBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this._channelComboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this._channelComboBox.FormattingEnabled = true;
            this._channelComboBox.Location = new System.Drawing.Point(322, 0);
            this._channelComboBox.Margin = new System.Windows.Forms.Padding(0);
            this._channelComboBox.Name = "_channelComboBox";
            this._channelComboBox.Size = new System.Drawing.Size(217, 21);
            this._channelComboBox.TabIndex = 4;
            this._channelComboBox.SelectedIndexChanged += new System.EventHandler(this._channelComboBox_SelectedIndexChanged);
            // 
            // _channelLabel
            // 
            this._channelLabel.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this._channelLabel.AutoSize = true;
            this._channelLabel.Location = new System.Drawing.Point(273, 4);
            this._channelLabel.Margin = new System.Windows.Forms.Padding(11, 4, 0, 0);
            this._channelLabel.Name = "_channelLabel";
            this._channelLabel.Size = new System.Drawing.Size(49, 13);
            this._channelLabel.TabIndex = 3;
            this._channelLabel.Text = "Channel:";
            // 
            // _groupComboBox
            // 
            this._groupComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._groupComboBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this._groupComboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this._groupComboBox.FormattingEnabled = true;
            this._groupComboBox.Location = new System.Drawing.Point(45, 0);
            this._groupComboBox.Margin = new System.Windows.Forms.Padding(0);
            this._groupComboBox.Name = "_groupComboBox";
            this._groupComboBox.Size = new System.Drawing.Size(217, 21);
            this._groupComboBox.TabIndex = 2;
            this._groupComboBox.SelectedIndexChanged += new System.EventHandler(this._groupComboBox_SelectedIndexChanged);
            // 
            // _clearLinkButton
            // 
            this._clearLinkButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._clearLinkButton.Location = new System.Drawing.Point(236, 331);
            this._clearLinkButton.Margin = new System.Windows.Forms.Padding(11, 0, 0, 0);
            this._clearLinkButton.Name = "_clearLinkButton";
            this._clearLinkButton.Size = new System.Drawing.Size(90, 23);
            this._clearLinkButton.TabIndex = 4;
            this._clearLinkButton.Text = "Remove Link";
            this._clearLinkButton.UseVisualStyleBackColor = true;
            this._clearLinkButton.Click += new System.EventHandler(this._clearLinkButton_Click);
            // 
            // LinkChannelsForm
            // 
            this.AcceptButton = this._okButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelButton;
            this.ClientSize = new System.Drawing.Size(584, 363);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this._clearLinkButton);
            this.Controls.Add(this._autoLinkButton);
            this.Controls.Add(this._createAndLinkButton);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._okButton);
            this.Controls.Add(this._channelsGridView);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(600, 401);
            this.Name = "LinkChannelsForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Link Channels To";
            this.Load += new System.EventHandler(this.LinkChannelsForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this._channelsGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._channelLinkEntryBindingSource)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this._linkTableLayoutPanel.ResumeLayout(false);
            this._linkTableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
