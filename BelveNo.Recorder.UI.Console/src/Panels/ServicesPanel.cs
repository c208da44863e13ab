/*
 * Lets the user filter the recorder's scanned services, view them in a grid and change them: hide
 * or show, delete, rename, merge or split them, and link them to core channels. The filter
 * comboboxes feed a ServiceFilter, plus provider, name and scan date, into
 * ServicesController.LoadServices, which fills ServicesModel. The model's services are wrapped as
 * UiService rows and bound to the grid. Grid edits stay on the UiService objects until SaveChanges
 * writes them through the controller, so Search, Apply, Save and Unlink run SaveChanges before a
 * reload replaces the rows. Flags such as _formIsLoading and _reloadingGrid keep the change and
 * selection handlers quiet while the panel fills or rebinds itself.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.Entities;
using BelveNo.Recorder.UI.Process.Services;
using BelveNo.Recorder.UI.Process;
using BelveNo.Recorder.UI.Console.Dialogs;

namespace BelveNo.Recorder.UI.Console.Panels
{
  /// <summary>
  /// Content panel hosted by MainForm. Every agent call goes through
  /// MainForm.RecorderTunerAdminAgent, and the controller and model it needs exist only after the
  /// Load handler has run.
  /// </summary>
  public class ServicesPanel : ContentPanel
  {
    /// <summary>
    /// Display text for the provider entry that stands for services without a provider. It is
    /// passed to UiProvider.ToUiProviders and is also used as the channel group name in
    /// CreateSelectedChannels.
    /// </summary>
    private const string _noProviderText = "(no provider)";
    /// <summary>
    /// Largest number of modified services sent in one UpdateModifiedServices call from
    /// SaveChanges.
    /// </summary>
    private const int _saveBatchSize = 50;
    /// <summary>
    /// Largest number of service ids sent in one DeleteServices call from DeleteSelectedServices.
    /// </summary>
    private const int _deleteBatchSize = 50;
    /// <summary>
    /// Index of the row in _mainTableLayoutPanel that holds _detailsPanel. It must stay in step
    /// with the designer layout.
    /// </summary>
    private const int _detailsRowGridRowIndex = 2;

    /// <summary>
    /// Set once by the static constructor and read by ToggleDetailsPanel to scale the details row
    /// to the screen DPI.
    /// </summary>
    private static readonly float _heightFactor;

    /// <summary>
    /// Runs once, before the first panel is created. A Graphics made for window handle zero covers
    /// the screen, so its DpiY is the display's vertical DPI, and the Graphics is disposed as soon
    /// as that value has been read.
    /// </summary>
    static ServicesPanel()
    {
      using (var graphics = Graphics.FromHwnd(IntPtr.Zero))
      {
        // Ratio of the screen's vertical DPI to the 96 DPI baseline, used to scale the details
        // row. For example, at 144 DPI the factor is 1.5, so the 150-pixel details height becomes
        // 225.
        _heightFactor = graphics.DpiY / 96;
      }
    }

    /// <summary>
    /// Accept button the host form had before this panel opened. OnClosed puts it back.
    /// </summary>
    IButtonControl _defaultAcceptButton;
    /// <summary>
    /// Holds the services, providers, scan dates, cards and channel-creation options that the
    /// controller loads. It is created in Load, so nothing may read it earlier.
    /// </summary>
    private ServicesModel _model;
    /// <summary>
    /// Makes every agent call that fills or reads _model. It is built around the same model
    /// instance the panel reads.
    /// </summary>
    private ServicesController _controller;
    /// <summary>
    /// True only while ReloadServicesGrid rebinds the grid.
    /// </summary>
    private bool _reloadingGrid;
    /// <summary>
    /// Re-entry guard for the DataBindingComplete handler.
    /// </summary>
    private bool _inDataBindingComplete;
    private bool _formIsLoading;
    private bool _formIsDisposing;
    /// <summary>
    /// Whether the details row is expanded. ToggleDetailsPanel flips it at the end of each call.
    /// </summary>
    private bool _detailsPanelShown;
    /// <summary>
    /// Id of the service that was last selected alone. The merge handler puts this service at the
    /// head of the list it sends.
    /// </summary>
    private Guid _firstSelectedServiceId;

    /// <summary>
    /// Builds the designer controls and then widens the grid columns for the current DPI. The model
    /// and controller do not exist yet; Load creates them.
    /// </summary>
    public ServicesPanel()
    {
      InitializeComponent();

      Utility.ResizeDataGridViewColumnsForCurrentDpi(this._servicesGridView);
    }

    /// <summary>
    /// Caption of this panel, exposed through the ContentPanel base.
    /// </summary>
    public override string Title
    {
      get
      {
        return "Services";
      }
    }

    #region Panel eventhandlers
    /// <summary>
    /// Builds the model and controller, fills the filters and runs the first search. The order
    /// matters: card types are read from the model only after Initialize, scan dates depend on the
    /// card type, and providers depend on every other filter, so FillProvidersComboBox runs after
    /// the defaults are chosen. Any exception is shown in a message box and the panel stays open.
    /// </summary>
    private void ServicesPanel_Load(object sender, EventArgs e)
    {
      try
      {
        Cursor.Current = Cursors.WaitCursor;
        // While loading, the filter comboboxes are filled and given default values. This flag
        // stops their change handlers from each starting a search; a single Search runs at the
        // end.
        _formIsLoading = true;

        _model = new ServicesModel();
        _controller = new ServicesController(_model);
        // Initialize runs against the agent before any of the fill methods below read from the
        // model.
        _controller.Initialize(this.MainForm.RecorderTunerAdminAgent);

        // This first call collapses the details row and replaces the designer's "Hide details"
        // button text with "Show details", so the panel opens with details hidden.
        ToggleDetailsPanel();

        FillServiceTypeComboBox();
        FillVisibilityComboBox();
        FillCardTypeComboBox();
        FillEncryptionComboBox();
        // The card type combobox has just been filled and has no selection yet, so
        // SelectedCardType returns AllCardTypes here and scan dates for every card type are
        // loaded.
        FillScanDatesComboBox(SelectedCardType);
        // Runs before FillProvidersComboBox, so the provider list is loaded for the default
        // service type, visibility, encryption and card type.
        ApplyDefaultSelections();

        FillProvidersComboBox();

        // Cleared before the first Search so that later filter changes start searches again.
        _formIsLoading = false;

        // The grid is still empty at this point, so the no-services label stays visible until
        // Search fills the grid.
        UpdateAvailableServicesLabel();
        EnableButtons();

        _providerComboBox.Focus(); // After loading the services, set focus on the provider combobox, so non-mouse users can start using the controls.

        // OnClosed switches the menu back to Normal.
        this.MainForm.SetMenuMode(MainMenuMode.SaveApplyCancel);

        // On a fresh panel the grid has no rows, so HasChanges finds nothing, no prompt appears,
        // and Search goes straight to ReloadServicesGrid.
        Search();
      }
      catch (Exception ex)
      {
        MessageBox.Show(this, ex.Message, null, MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
      finally
      {
        Cursor.Current = Cursors.Default;
        // The panel's Search button becomes the form's accept button while the panel is open, so
        // Enter starts a search. The previous accept button is kept and restored in OnClosed.
        _defaultAcceptButton = this.MainForm.AcceptButton;
        this.MainForm.AcceptButton = _searchButton;
        // Cleared again here so that an exception thrown while loading does not leave the filter
        // handlers switched off for good.
        _formIsLoading = false;
      }
    }

    /// <summary>
    /// Undoes what Load changed on the host form: it restores the accept button and the normal menu
    /// mode. It does not save pending grid edits.
    /// </summary>
    public override void OnClosed()
    {
      this.MainForm.AcceptButton = _defaultAcceptButton;
      this.MainForm.SetMenuMode(MainMenuMode.Normal);
    }

    /// <summary>
    /// Saves pending edits without asking. The panel is closed only if SaveChanges reports success;
    /// otherwise it stays open after the error message.
    /// </summary>
    public override void OnSave()
    {
      if (!SaveChanges(false))
        return;

      ClosePanel();
    }

    /// <summary>
    /// Saves pending edits without asking. On success the grid is reloaded, so it shows what the
    /// agent now holds.
    /// </summary>
    public override void OnApply()
    {
      if (!SaveChanges(false))
        return;

      ReloadServicesGrid();
    }

    /// <summary>
    /// The provider and the service name are mutually exclusive search criteria. Picking a provider
    /// clears the name, and typing a name clears the provider.
    /// </summary>
    private void _providerComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (_providerComboBox.SelectedIndex != -1)
        _serviceNameTextBox.Text = string.Empty;
    }

    private void _searchButton_Click(object sender, EventArgs e)
    {
      Search();
    }

    /// <summary>
    /// Used by the Search button, Reset Criteria, Load and the filter handlers. SaveChanges(true)
    /// asks about pending edits; it returns false only when saving failed, and in that case the
    /// grid keeps its current rows.
    /// </summary>
    private void Search()
    {
      if (!SaveChanges(true))
        return; // No move, stay where we are.

      ReloadServicesGrid();
    }

    /// <summary>
    /// Reads the current filter controls, reloads matching services from the agent and binds them
    /// to the grid as new rows. Errors are shown in a message box. The selection is cleared whether
    /// or not the reload succeeded.
    /// </summary>
    private void ReloadServicesGrid()
    {
      try
      {
        Cursor.Current = Cursors.WaitCursor;

        try
        {
          // While this is set, SelectionChanged does nothing, so rebinding the grid does not load
          // tuning details or re-evaluate buttons for rows that are about to go away.
          _reloadingGrid = true;

          var filter = new ServiceFilter();
          filter.ServiceType = this.SelectedServiceType;
          filter.EncryptionFilter = this.SelectedEncryptionFilter;
          filter.CardType = this.SelectedCardType;
          filter.VisibilityFilter = this.SelectedVisibility;

          // Provider, service name and scan date are passed beside the ServiceFilter. A null value
          // means that criterion is not set, because the property getters below return null when
          // nothing is chosen.
          _controller.LoadServices(this.MainForm.RecorderTunerAdminAgent, filter, this.SelectedProvider, this.SelectedServiceName, this.SelectedScanDate, false);

          // A new list is bound on every reload, so edits not saved beforehand are lost; callers
          // run SaveChanges first where that matters.
          this._servicesBindingSource.DataSource = new SortableBindingList<UiService>(UiService.ToUiServiceList(_model.Services));
          this._servicesBindingSource.ResetBindings(false);
          // Mono's grid raises DataBindingComplete only when bound anew, not on a list reset.
          this._servicesGridView.DataSource = null;
          this._servicesGridView.DataSource = this._servicesBindingSource;
        }
        finally
        {
          // Cleared in finally, so an exception from LoadServices cannot leave SelectionChanged
          // ignoring every later event.
          _reloadingGrid = false;
        }

        UpdateAvailableServicesLabel();

        // Captures the provider the grid was actually filtered by. CreateSelectedChannels reads
        // this snapshot rather than the combobox, which the user may have changed since without
        // searching again.
        this.SelectedProviderInSearch = this.SelectedProvider; // Used later to reload.

        // The channel-creation options are reset for the current service type after each search.
        _model.CreateChannelOptions.Reset(this.SelectedServiceType);
      }
      catch (Exception ex)
      {
        MessageBox.Show(this, ex.Message, null, MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
      finally
      {
        Cursor.Current = Cursors.Default;
      }
      // Leaves the reloaded grid with nothing selected, so the selection-based buttons start from
      // the empty state.
      _servicesGridView.ClearSelection();
    }

    /// <summary>
    /// Restores the default filter values and then searches. Any combobox whose index actually
    /// changes raises its own change handler, and that handler reloads providers and searches as
    /// well.
    /// </summary>
    private void _resetCriteriaButton_Click(object sender, EventArgs e)
    {
      ApplyDefaultSelections();
      Search();
      _providerComboBox.Focus(); // Give focus where it makes sense.
    }

    /// <summary>
    /// Card type, service type, encryption and visibility all narrow the provider list. A change to
    /// any of them refills the providers, selects the first entry and searches again.
    /// </summary>
    private void _cardTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (!_formIsLoading && !_formIsDisposing)
      {
        FillProvidersComboBox();
        // The first provider is selected after the new list is bound, so the search uses a
        // provider that exists under the new filter.
        _providerComboBox.SelectedIndex = 0;
        Search();
      }
    }

    /// <summary>
    /// Same steps as the card type handler, because the provider list also depends on the service
    /// type.
    /// </summary>
    private void _serviceTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (!_formIsLoading && !_formIsDisposing)
      {
        FillProvidersComboBox();
        _providerComboBox.SelectedIndex = 0;
        Search();
      }
    }

    /// <summary>
    /// Same steps as the card type handler, because the provider list also depends on the
    /// encryption filter.
    /// </summary>
    private void _encryptionComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (!_formIsLoading && !_formIsDisposing)
      {
        FillProvidersComboBox();
        _providerComboBox.SelectedIndex = 0;
        Search();
      }
    }

    /// <summary>
    /// Same steps as the card type handler, because the provider list also depends on the
    /// visibility filter.
    /// </summary>
    private void _visibilityComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (!_formIsLoading && !_formIsDisposing)
      {
        FillProvidersComboBox();
        _providerComboBox.SelectedIndex = 0;
        Search();
      }
    }

    /// <summary>
    /// The scan date does not affect the provider list, so only a search is run.
    /// </summary>
    private void _scanDatesComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (!_formIsLoading && !_formIsDisposing)
      {
        Search();
      }
    }

    private void _hideButton_Click(object sender, EventArgs e)
    {
      // Holding Shift while clicking Hide deletes the selected services permanently instead of
      // hiding them.
      if (Control.ModifierKeys == Keys.Shift)
        DeleteSelectedServices();
      else
        ApplyVisibilityToSelectedRows(false);

      // Hiding only changes Service.Visible in memory; the agent sees it when SaveChanges runs.
      // The buttons are re-evaluated because the visibility of the selected rows, which decides
      // whether Hide and Show are enabled, has just changed.
      EnableButtons();
    }

    /// <summary>
    /// Like Hide, this only changes the in-memory services. SaveChanges sends them to the agent.
    /// </summary>
    private void _showButton_Click(object sender, EventArgs e)
    {
      ApplyVisibilityToSelectedRows(true);

      EnableButtons();
    }

    private void _selectAllButton_Click(object sender, EventArgs e)
    {
      // Changing the selection raises SelectionChanged, which refreshes the details and the
      // buttons.
      _servicesGridView.SelectAll();
    }

    private void _selectNoneButton_Click(object sender, EventArgs e)
    {
      _servicesGridView.ClearSelection();
    }

    /// <summary>
    /// Keeps the detail controls, the current tab and the buttons in step with the selection. With
    /// several rows selected, SelectedUiService is null, so the detail controls are cleared.
    /// </summary>
    private void _availableServicesGridView_SelectionChanged(object sender, EventArgs e)
    {
      if (!_reloadingGrid)
      {
        // Save the service id for later.
        if (_servicesGridView.SelectedRows.Count == 1)
        {
          UiService uiService = _servicesGridView.SelectedRows[0].DataBoundItem as UiService;
          if (uiService != null)
          {
            // Only a single-row selection updates this id, so growing the selection with Ctrl or
            // Shift keeps the first service. Example: click A, then Ctrl-click B and C; the id
            // stays A's, so A heads the merge list.
            _firstSelectedServiceId = uiService.ServiceId;
          }
        }

        // The first time a row is selected, EnsureTuningDetails may fetch its tuning from the
        // agent.
        FillTuningDetailTabs(this.SelectedUiService);
        SelectTabControl(this.SelectedUiService);
        EnableButtons();
      }
    }

    private void _showHideDetailsButton_Click(object sender, EventArgs e)
    {
      ToggleDetailsPanel();
    }

    /// <summary>
    /// The dialog receives the controller and the model. On OK, the selected rows are marked using
    /// whatever CreateChannelOptions the model holds afterwards.
    /// </summary>
    private void _createChannelInButton_Click(object sender, EventArgs e)
    {
      CreateChannelInForm createChannelForm = new CreateChannelInForm(_controller, _model);
      if (createChannelForm.ShowDialog(this) == DialogResult.OK)
      {
        CreateSelectedChannels();
        EnableButtons();
      }
    }

    /// <summary>
    /// Marks the selected rows for channel creation with the current CreateChannelOptions. Nothing
    /// reaches the agent until the next save.
    /// </summary>
    private void _createChannelButton_Click(object sender, EventArgs e)
    {
      CreateSelectedChannels();
    }

    private void _unlinkChannelButton_Click(object sender, EventArgs e)
    {
      if (MessageBox.Show(
        this,
        "Unlinking channels takes effect immediately. Are you sure you want to unlink the selected channel(s) ?",
        "Unlink channel(s)",
        MessageBoxButtons.YesNo) == DialogResult.Yes)
      {
        // Unlinking takes effect on the agent at once and is followed by a reload. Pending edits
        // are therefore saved or discarded first; if saving fails, nothing is unlinked.
        if (SaveChanges(true))
        {
          var channelIds = new List<Guid>();
          // Only rows that have a LinkedChannelId contribute. Selected rows without a link are
          // skipped; if none has one, the agent is not called, but the grid is still reloaded.
          foreach (DataGridViewRow row in _servicesGridView.SelectedRows)
          {
            var uiService = row.DataBoundItem as UiService;
            if (uiService != null && uiService.Service != null)
            {
              if (uiService.LinkedChannelId != null)
              {
                channelIds.Add(uiService.LinkedChannelId.Value);
              }
            }
          }

          if (channelIds.Count > 0)
            _controller.UnlinkCoreChannels(this.MainForm.RecorderTunerAdminAgent, channelIds);

          ReloadServicesGrid();
        }
      }
    }

    private void _mergeButton_Click(object sender, EventArgs e)
    {
      // The whole selection is sent. The button is enabled only after CanMerge has found more than
      // one tuner type held by a single selected service.
      var serviceIds = new List<Guid>();
      foreach (DataGridViewRow row in _servicesGridView.SelectedRows)
      {
        var uiService = row.DataBoundItem as UiService;
        if (uiService != null)
        {
          // The service the user selected first goes at the head of the list handed to
          // MergeServices. Grid row order does not follow click order.
          if (uiService.ServiceId == _firstSelectedServiceId)
            serviceIds.Insert(0, uiService.ServiceId); // Guarantee the service first selected is first.
          else
            serviceIds.Add(uiService.ServiceId);
        }
      }

      // The merge takes effect on the agent at once, and the grid is then reloaded to show the
      // merged service.
      this._controller.MergeServices(this.MainForm.RecorderTunerAdminAgent, serviceIds);

      ReloadServicesGrid();
    }

    /// <summary>
    /// Undo Merge is enabled only when exactly one row is selected and its flags cover more than
    /// one tuner type. That service is split again on the agent and the grid is reloaded.
    /// </summary>
    private void _undoMergeButton_Click(object sender, EventArgs e)
    {
      var uiService = _servicesGridView.SelectedRows[0].DataBoundItem as UiService;
      if (uiService != null)
        this._controller.UndoMergeService(this.MainForm.RecorderTunerAdminAgent, uiService.ServiceId);

      ReloadServicesGrid();
    }

    private void _serviceNameTextBox_TextChanged(object sender, EventArgs e)
    {
      // Make sure searching doesn't happen on provider from name if user typed a servicename.
      if (_providerComboBox.SelectedIndex != -1 && !String.IsNullOrEmpty(_serviceNameTextBox.Text))
      {
        _providerComboBox.SelectedIndex = -1;
      }
    }

    /// <summary>
    /// A double-click creates channels directly when that is possible. Otherwise it falls back to
    /// the "Create Channel In..." dialog.
    /// </summary>
    private void _servicesGridView_CellMouseDoubleClick(object sender, DataGridViewCellMouseEventArgs e)
    {
      if (_createChannelButton.Enabled)
      {
        CreateSelectedChannels();
      }
      else if (_createChannelInButton.Enabled)
      {
        // Calls the Create Channel In click handler directly with null event arguments; that
        // handler does not read them.
        _createChannelInButton_Click(this, null);
      }
    }

    /// <summary>
    /// All three menu items act on the single row from SelectedUiService. When there is no single
    /// selected row, a click does nothing.
    /// </summary>
    private void _servicesContextMenuStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
    {
      var uiService = this.SelectedUiService;
      if (uiService != null)
      {
        if (e.ClickedItem == _renameToolStripMenuItem)
        {
          // The current cell is moved to the name column first so that BeginEdit edits the name.
          _servicesGridView.CurrentCell = _servicesGridView.SelectedRows[0].Cells[_displayNameColumn.Index];
          _servicesGridView.BeginEdit(true);
        }
        else if (e.ClickedItem == _changeEPGPIDToolStripMenuItem)
        {
          using (var changeEpgPidForm = new ChangeEpgPidForm())
          {
            // Both dialogs receive the row's Service object after EnsureTuningDetails has filled
            // its tuning fields from the agent.
            EnsureTuningDetails(uiService);
            changeEpgPidForm.ShowDialog(this, uiService.Service);
          }
        }
        else if (e.ClickedItem == _changeTextEncodingToolStripMenuItem)
        {
          using (var changeTextEncodingForm = new ChangeTextEncodingForm())
          {
            EnsureTuningDetails(uiService);
            changeTextEncodingForm.ShowDialog(this, uiService.Service);
          }
        }
      }
    }

    /// <summary>
    /// A right-click selects only the row under the cursor. The context menu works through
    /// SelectedUiService, which returns a service only when exactly one row is selected.
    /// </summary>
    private void _servicesGridView_MouseUp(object sender, MouseEventArgs e)
    {
      if (e.Button == MouseButtons.Right)
      {
        // Right-clicks outside a cell, such as on a header or on empty space, leave the selection
        // unchanged and show no menu.
        DataGridView.HitTestInfo hitTestInfo = _servicesGridView.HitTest(e.X, e.Y);
        if (hitTestInfo.Type == DataGridViewHitTestType.Cell)
        {
          var uiService = _servicesGridView.Rows[hitTestInfo.RowIndex].DataBoundItem as UiService;
          if (uiService != null)
          {
            _servicesGridView.ClearSelection();
            _servicesGridView.Rows[hitTestInfo.RowIndex].Selected = true;
            _servicesContextMenuStrip.Show(_servicesGridView, e.Location);
          }
        }
      }
    }

    /// <summary>
    /// The Apps key opens the same menu, anchored on the first cell of the selected row.
    /// </summary>
    private void _servicesGridView_KeyUp(object sender, KeyEventArgs e)
    {
      var uiService = this.SelectedUiService;
      if (e.KeyCode == Keys.Apps && uiService != null)
      {
        // Cell 1 is the name column in the designer's column order: LCN, Name, four tuner icons,
        // Linked To.
        _servicesContextMenuStrip.Show(_servicesGridView, _servicesGridView.SelectedRows[0].Cells[1].ContentBounds.Location);
        e.Handled = true;
      }
    }

    private void _availableServicesGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
    {
      // Mono's image cells paint images only, not icons.
      if (e.Value is Icon)
      {
        e.Value = ((Icon)e.Value).ToBitmap();
        e.FormattingApplied = true;
      }
      // Guards against formatting calls for row indices beyond the loaded service list.
      if (e.RowIndex >= 0 && e.RowIndex < _model.Services.Count)
      {
        var uiService = _servicesGridView.Rows[e.RowIndex].DataBoundItem as UiService;
        // Hidden services are drawn grey and visible ones black. The selection fore colour is set
        // as well, so the difference still shows on selected rows.
        if (uiService != null && !uiService.Service.Visible)
        {
          e.CellStyle.ForeColor = Color.DarkGray;
          e.CellStyle.SelectionForeColor = Color.Gray;
        }
        else
        {
          e.CellStyle.ForeColor = Color.Black;
          e.CellStyle.SelectionForeColor = Color.Black;
        }
      }
    }

    /// <summary>
    /// Setting the icon cell values and column visibility can raise this event again. The flag
    /// stops that re-entry from recursing.
    /// </summary>
    private void _servicesGridView_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
    {
      if (!_inDataBindingComplete)
      {
        try
        {
          _inDataBindingComplete = true;

          // Index 0 is the transparent icon, shown in a tuner-type column when a service lacks
          // that type, so every image cell always has a value.
          Icon[] icons = new Icon[5];
          icons[0] = Properties.Resources.TransparentIcon;
          icons[1] = (Icon)Properties.Resources.ResourceManager.GetObject("DvbC_16_Letter", Properties.Resources.Culture);
          icons[2] = (Icon)Properties.Resources.ResourceManager.GetObject("DvbS_16_Letter", Properties.Resources.Culture);
          icons[3] = (Icon)Properties.Resources.ResourceManager.GetObject("DvbT_16_Letter", Properties.Resources.Culture);
          icons[4] = (Icon)Properties.Resources.ResourceManager.GetObject("Atsc_16_Letter", Properties.Resources.Culture);

          bool hasDvbC = false;
          bool hasDvbS = false;
          bool hasDvbT = false;
          bool hasAtsc = false;

          // Each row's four image cells get a tuner icon or the transparent one. Example: flags
          // DvbS_Available | DvbT_Available put icons[2] in cell 3 and icons[3] in cell 4, and the
          // transparent icon in cells 2 and 5.
          foreach (DataGridViewRow row in _servicesGridView.Rows)
          {
            var uiService = row.DataBoundItem as UiService;
            if (uiService != null)
            {
              bool isDvbC = (uiService.TuningFlags & TuningFlags.DvbC_Available) == TuningFlags.DvbC_Available;
              hasDvbC = hasDvbC || isDvbC;
              // Cells 2 to 5 follow the designer column order DVB-C, DVB-S, DVB-T, ATSC. If the
              // columns are reordered, these indices must change with them.
              var dvbCCell = (DataGridViewImageCell)row.Cells[2];
              dvbCCell.Value = icons[isDvbC ? 1 : 0];
              // ValueIsIcon marks the cell's value as an Icon rather than an Image.
              dvbCCell.ValueIsIcon = true;

              bool isDvbS = (uiService.TuningFlags & TuningFlags.DvbS_Available) == TuningFlags.DvbS_Available;
              hasDvbS = hasDvbS || isDvbS;
              var dvbSCell = (DataGridViewImageCell)row.Cells[3];
              dvbSCell.Value = icons[isDvbS ? 2 : 0];
              dvbSCell.ValueIsIcon = true;

              bool isDvbT = (uiService.TuningFlags & TuningFlags.DvbT_Available) == TuningFlags.DvbT_Available;
              hasDvbT = hasDvbT || isDvbT;
              var dvbTCell = (DataGridViewImageCell)row.Cells[4];
              dvbTCell.Value = icons[isDvbT ? 3 : 0];
              dvbTCell.ValueIsIcon = true;

              bool isAtsc = (uiService.TuningFlags & TuningFlags.Atsc_Available) == TuningFlags.Atsc_Available;
              hasAtsc = hasAtsc || isAtsc;
              var atscCell = (DataGridViewImageCell)row.Cells[5];
              atscCell.Value = icons[isAtsc ? 4 : 0];
              atscCell.ValueIsIcon = true;
            }
          }

          // A tuner-type column and its tuning tab are shown only when at least one listed service
          // offers that type.
          _servicesGridView.Columns[_dvbcColumnName.Name].Visible = hasDvbC;
          _servicesGridView.Columns[_dvbsColumnName.Name].Visible = hasDvbS;
          _servicesGridView.Columns[_dvbtColumnName.Name].Visible = hasDvbT;
          _servicesGridView.Columns[_atscColumnName.Name].Visible = hasAtsc;

          // A hidden tab is removed from the tab control, and ShowHideTabPage adds it back at the
          // end, so the tab order can change from one search to the next.
          ShowHideTabPage(_dvbCTabPage, hasDvbC);
          ShowHideTabPage(_dvbSTabPage, hasDvbS);
          ShowHideTabPage(_dvbTTabPage, hasDvbT);
          ShowHideTabPage(_atscTabPage, hasAtsc);
        }
        finally
        {
          _inDataBindingComplete = false;
        }
      }
    }
    #endregion

    #region Helper methods
    /// <summary>
    /// Defaults are: the first provider if one exists, an empty name, the first service type,
    /// Visible, All encryption, the first card type entry and the first scan date. The first card
    /// type entry is All only when FillCardTypeComboBox inserted it.
    /// </summary>
    private void ApplyDefaultSelections()
    {
      _providerComboBox.SelectedIndex = (_providerComboBox.Items.Count > 0 ? 0 : -1);
      _serviceNameTextBox.Text = string.Empty;
      _serviceTypeComboBox.SelectedIndex = 0;
      _visibilityComboBox.SelectedIndex = 1; // All, Visible, Hidden
      _encryptionComboBox.SelectedIndex = 0;
      if (_cardTypeComboBox.Items.Count > 0)
        _cardTypeComboBox.SelectedIndex = 0;
      _scanDatesComboBox.SelectedIndex = 0;
    }

    private void FillServiceTypeComboBox()
    {
      _serviceTypeComboBox.Items.Clear();
      _serviceTypeComboBox.Items.Add("Television");
      _serviceTypeComboBox.Items.Add("Radio");
    }

    /// <summary>
    /// Loads the providers that match the current card type, service type, encryption and
    /// visibility into the model, then binds them as UiProvider items, with _noProviderText shown
    /// for services without a provider. Callers set those filters before calling this.
    /// </summary>
    private void FillProvidersComboBox()
    {
      _controller.LoadServiceProviders(this.MainForm.RecorderTunerAdminAgent, this.SelectedCardType, this.SelectedServiceType, this.SelectedEncryptionFilter, this.SelectedVisibility);
      _providerBindingSource.DataSource = UiProvider.ToUiProviders(_model.ServiceProviders, _noProviderText);
      _providerComboBox.DisplayMember = "DisplayName";
      _providerBindingSource.ResetBindings(false);
    }

    private void FillVisibilityComboBox()
    {
      _visibilityComboBox.Items.Clear();
      _visibilityComboBox.Items.Add("All");
      _visibilityComboBox.Items.Add("Visible");
      _visibilityComboBox.Items.Add("Hidden");
    }

    /// <summary>
    /// Lists only the card types the model reports, in the order ATSC, DVB-C, DVB-S, DVB-T.
    /// Example: with DVB-S and DVB-T cards the list is All, DVB-S, DVB-T; with only DVB-T cards it
    /// is just DVB-T. With no card types the list stays empty and unselected, and SelectedCardType
    /// then returns AllCardTypes.
    /// </summary>
    private void FillCardTypeComboBox()
    {
      _cardTypeComboBox.Items.Clear();
      if (_model.HasCardType(CardType.Atsc))
        _cardTypeComboBox.Items.Add(new ComboBoxItem("ATSC", CardType.Atsc));
      if (_model.HasCardType(CardType.DvbC))
        _cardTypeComboBox.Items.Add(new ComboBoxItem("DVB-C", CardType.DvbC));
      if (_model.HasCardType(CardType.DvbS))
        _cardTypeComboBox.Items.Add(new ComboBoxItem("DVB-S", CardType.DvbS));
      if (_model.HasCardType(CardType.DvbT))
        _cardTypeComboBox.Items.Add(new ComboBoxItem("DVB-T", CardType.DvbT));
      // The "All" entry is only added when there is more than one card type to choose from.
      if (_cardTypeComboBox.Items.Count > 1)
        _cardTypeComboBox.Items.Insert(0, new ComboBoxItem("All", null));
    }

    private void FillEncryptionComboBox()
    {
      _encryptionComboBox.Items.Clear();
      _encryptionComboBox.Items.Add("All");
      _encryptionComboBox.Items.Add("Encrypted");
      _encryptionComboBox.Items.Add("Free To Air");
    }

    /// <summary>
    /// Loads the scan dates for the given card type into the model and binds them as UiScanDate
    /// items shown by DisplayDate. It is called only during Load, so later card type changes do not
    /// refill this list.
    /// </summary>
    private void FillScanDatesComboBox(CardType selectedCardType)
    {
      _controller.LoadScanDates(this.MainForm.RecorderTunerAdminAgent, selectedCardType);
      _scanDatesBindingSource.DataSource = UiScanDate.ToUiScanDates(_model.ScanDates, true);
      _scanDatesBindingSource.ResetBindings(false);
      _scanDatesComboBox.DisplayMember = "DisplayDate";
      // Left unselected here; ApplyDefaultSelections selects index 0 afterwards.
      _scanDatesComboBox.SelectedIndex = -1;
    }

    /// <summary>
    /// Puts the selected service's tuning for each tuner type into that tab's detail control, or
    /// null when no single service is selected. Which tab pages exist is decided in
    /// DataBindingComplete, not here.
    /// </summary>
    private void FillTuningDetailTabs(UiService selectedUiService)
    {
      EnsureTuningDetails(selectedUiService);
      var service = (selectedUiService != null) ? selectedUiService.Service : null;
      _atscTuningDetails.AtscTuning = (service != null) ? service.AtscTuning : null;
      _dvbTTuningDetails.DvbTTuning = (service != null) ? service.DvbTTuning : null;
      _dvbSTuningDetails.DvbSTuning = (service != null) ? service.DvbSTuning : null;
      _dvbCTuningDetails.DvbCTuning = (service != null) ? service.DvbCTuning : null;
    }

    /// <summary>
    /// Tuning details are loaded from the agent only on first need and then kept on the service
    /// object. Rows loaded without them are fetched on demand here.
    /// </summary>
    private void EnsureTuningDetails(UiService selectedUiService)
    {
      // HasTuningDetails is checked so the agent is asked only once per row. The fetched tuning
      // objects are stored on the row's existing Service, so the detail controls and dialogs see
      // them too.
      if (selectedUiService != null && !selectedUiService.HasTuningDetails)
      {
        // A fresh copy of the service is fetched, but only its four tuning fields are taken. The
        // row's other fields, including unsaved edits, are kept.
        Service service = _controller.GetServiceById(this.MainForm.RecorderTunerAdminAgent, selectedUiService.Service.ServiceId);
        selectedUiService.Service.AtscTuning = service.AtscTuning;
        selectedUiService.Service.DvbCTuning = service.DvbCTuning;
        selectedUiService.Service.DvbSTuning = service.DvbSTuning;
        selectedUiService.Service.DvbTTuning = service.DvbTTuning;
      }
    }

    /// <summary>
    /// A page is added only when it is missing, so repeated calls with show true never add it
    /// twice. Removing a page that is not there has no effect.
    /// </summary>
    private void ShowHideTabPage(TabPage tabPage, bool show)
    {
      if (show)
      {
        if (!_tuningDetailsTabControl.TabPages.Contains(tabPage))
          _tuningDetailsTabControl.TabPages.Add(tabPage);
      }
      else
      {
        _tuningDetailsTabControl.TabPages.Remove(tabPage);
      }
    }

    /// <summary>
    /// Keeps the current tab when the newly selected service has data for it. Otherwise it switches
    /// to the first type with data, in the order ATSC, DVB-T, DVB-S, DVB-C.
    /// </summary>
    private void SelectTabControl(UiService selectedUiService)
    {
      if (selectedUiService != null && selectedUiService.Service != null)
      {
        var service = selectedUiService.Service;
        if (_tuningDetailsTabControl.SelectedTab == this._atscTabPage && service.AtscTuning != null)
          return;
        if (_tuningDetailsTabControl.SelectedTab == this._dvbTTabPage && service.DvbTTuning != null)
          return;
        if (_tuningDetailsTabControl.SelectedTab == this._dvbSTabPage && service.DvbSTuning != null)
          return;
        if (_tuningDetailsTabControl.SelectedTab == this._dvbCTabPage && service.DvbCTuning != null)
          return;

        if (service.AtscTuning != null)
          _tuningDetailsTabControl.SelectedTab = _atscTabPage;
        else if (service.DvbTTuning != null)
          _tuningDetailsTabControl.SelectedTab = _dvbTTabPage;
        else if (service.DvbSTuning != null)
          _tuningDetailsTabControl.SelectedTab = _dvbSTabPage;
        else if (service.DvbCTuning != null)
          _tuningDetailsTabControl.SelectedTab = _dvbCTabPage;
      }
    }

    /// <summary>
    /// After a confirmation, deletes the selected services on the agent in batches, reloads the
    /// grid and makes the row above the deleted block current. Example: with rows 4, 7 and 9
    /// selected the lowest index is 4, so the service in row 3 is remembered and becomes current
    /// after the reload.
    /// </summary>
    private void DeleteSelectedServices()
    {
      if (_servicesGridView.SelectedRows.Count > 0)
      {
        if (MessageBox.Show(
          this,
          "Deleting services takes effect immediately and cannot be reversed. If you rescan your cards the deleted services may be found again and will reappear." + Environment.NewLine + Environment.NewLine + "Are you sure you want to delete all selected services?" + Environment.NewLine,
          "Delete service(s)",
          MessageBoxButtons.YesNo) == DialogResult.Yes)
        {
          // After the reload, row indices shift, so the row to land on is remembered by ServiceId
          // instead of by index.
          Guid? rowGuid = null;

          try
          {
            Cursor.Current = Cursors.WaitCursor;

            // Find appropiate row to select after delete.
            int index = _servicesGridView.SelectedRows[0].Index;
            for (int n = 1; n < _servicesGridView.SelectedRows.Count; n++)
              index = Math.Min(index, _servicesGridView.SelectedRows[n].Index);
            if (index > 0)
            {
              // We have the index, so now get the guid of the row BEFORE the lowest rownumber in selected group.
              UiService item = _servicesGridView.Rows[index - 1].DataBoundItem as UiService;
              rowGuid = item.ServiceId;
            }

            // Do the actual delete
            var serviceIds = new List<Guid>();
            foreach (DataGridViewRow row in _servicesGridView.SelectedRows)
            {
              var uiService = row.DataBoundItem as UiService;

              serviceIds.Add(uiService.ServiceId);
              // Deletes go to the agent in batches of _deleteBatchSize. For example, 120 selected
              // services give calls of 50, 50 and 20; the final partial batch is sent after the
              // loop.
              if (serviceIds.Count >= _deleteBatchSize)
              {
                this.MainForm.RecorderTunerAdminAgent.DeleteServices(serviceIds);
                serviceIds.Clear();
              }
            }
            // Sends the last partial batch. When the count was an exact multiple of the batch
            // size, nothing is left and no extra call is made.
            if (serviceIds.Count > 0)
            {
              this.MainForm.RecorderTunerAdminAgent.DeleteServices(serviceIds);
            }
          }
          catch (Exception ex)
          {
            // An exception stops the remaining batches. Batches already sent stay deleted, and the
            // grid is still reloaded below so it shows what remains.
            MessageBox.Show(this, ex.Message, null, MessageBoxButtons.OK, MessageBoxIcon.Error);
          }
          finally
          {
            Cursor.Current = Cursors.Default;
          }

          ReloadServicesGrid();

          // Do we have a row that we want to set focus on?
          if (rowGuid != null)
          {
            foreach (DataGridViewRow row in _servicesGridView.Rows)
            {
              UiService item = row.DataBoundItem as UiService;
              if (item.ServiceId == rowGuid)
              {
                // The remembered row becomes the current cell, and the selection is cleared so no
                // row stays selected after the delete.
                _servicesGridView.CurrentCell = row.Cells[0];
                _servicesGridView.ClearSelection();
                break;
              }
            }
          }
          else
          {
            // No selected row, so select first row if it exists.
            if (_servicesGridView.Rows.Count > 0)
              _servicesGridView.FirstDisplayedScrollingRowIndex = 0;
          }
        }
      }
    }

    /// <summary>
    /// Changes only the in-memory services. The agent receives them when SaveChanges sends the
    /// services whose IsModified is set.
    /// </summary>
    private void ApplyVisibilityToSelectedRows(bool visibility)
    {
      foreach (DataGridViewRow row in _servicesGridView.SelectedRows)
      {
        var uiService = row.DataBoundItem as UiService;
        uiService.Service.Visible = visibility;
      }
    }

    /// <summary>
    /// The overlay label is visible exactly when the grid has no rows.
    /// </summary>
    private void UpdateAvailableServicesLabel()
    {
      this._noServicesFoundLabel.Visible = (_servicesGridView.Rows.Count == 0);
    }

    /// <summary>
    /// Enables or disables the appropriate buttons in the UI.
    /// </summary>
    private void EnableButtons()
    {
      var hasItems = (this._servicesGridView.Rows.Count > 0);
      var noRowsSelected = (this._servicesGridView.SelectedRows.Count == 0);
      var oneRowSelected = (this._servicesGridView.SelectedRows.Count == 1);
      var manyRowsSelected = (this._servicesGridView.SelectedRows.Count > 1);
      var allRowsSelected = (hasItems && this._servicesGridView.Rows.Count == this._servicesGridView.SelectedRows.Count);
      bool hasListedSelectedItemsForShowing = false;
      bool hasListedSelectedItemsForHiding = false;

      var hasLinkedVisibleChannelSelected = HasLinkedVisibleServicesInSelection();
      var hasUnlinkedVisibleChannelSelected = HasUnLinkedVisibleServicesInSelection();
      var hasMergeableServiceSelection = false;
      var hasUndoMergeSelected = false;
      // For a multi-row selection both flags start true and the loop clears them. ForShowing stays
      // true only if every selected service is hidden, and ForHiding only if every one is visible.
      // Example: one visible and one hidden row clear both flags, so Hide and Show are both
      // enabled.
      if (manyRowsSelected)
      {
        hasListedSelectedItemsForShowing = true;
        hasListedSelectedItemsForHiding = true;
        foreach (DataGridViewRow row in _servicesGridView.SelectedRows)
        {
          var uiService = row.DataBoundItem as UiService;
          hasListedSelectedItemsForShowing = hasListedSelectedItemsForShowing && uiService.Service.Visible == false;
          hasListedSelectedItemsForHiding = hasListedSelectedItemsForHiding && uiService.Service.Visible == true;
          if (!hasListedSelectedItemsForShowing && !hasListedSelectedItemsForHiding)
            break;
        }

        // CanMerge is consulted only when two or more rows are selected, so a single row can never
        // enable Merge.
        hasMergeableServiceSelection = CanMerge();
      }
      if (oneRowSelected)
      {
        var uiService = _servicesGridView.SelectedRows[0].DataBoundItem as UiService;
        // A service whose flags are exactly one tuner type has not been merged. Any other
        // combination marks a merged service that can be split again.
        if (uiService.TuningFlags != TuningFlags.DvbT_Available && uiService.TuningFlags != TuningFlags.DvbS_Available && uiService.TuningFlags != TuningFlags.DvbC_Available && uiService.TuningFlags != TuningFlags.Atsc_Available)
          hasUndoMergeSelected = true;
      }

      // With one row, Hide is offered only when that service is visible, and Show only when it is
      // hidden.
      _hideButton.Enabled = !noRowsSelected && (oneRowSelected && this.SelectedUiService.Service.Visible || manyRowsSelected && !hasListedSelectedItemsForShowing);

      _showButton.Enabled = !noRowsSelected && (oneRowSelected && !this.SelectedUiService.Service.Visible || manyRowsSelected && !hasListedSelectedItemsForHiding);
      _selectAllButton.Enabled = hasItems && !allRowsSelected;
      _selectNoneButton.Enabled = !noRowsSelected;
      // Channels can only be created for visible services that are unlinked or whose link has
      // changed. Quick creation also needs CreateChannelOptions to be defined.
      _createChannelInButton.Enabled = noRowsSelected ? false : hasUnlinkedVisibleChannelSelected;
      _createChannelButton.Enabled = !noRowsSelected && hasUnlinkedVisibleChannelSelected && _model.CreateChannelOptions.IsDefined;
      _unlinkChannelButton.Enabled = noRowsSelected ? false : hasLinkedVisibleChannelSelected;

      // The merge buttons are shown only when the cards differ in type. Whether they are enabled
      // depends on the selection checks above.
      bool hasMultipleCardTypes = CanDoServiceMerging();
      _mergeButton.Visible = hasMultipleCardTypes;
      _mergeButton.Enabled = hasMergeableServiceSelection;
      _undoMergeButton.Visible = hasMultipleCardTypes;
      _undoMergeButton.Enabled = hasUndoMergeSelected;
    }

    /// <summary>
    /// Merging only makes sense with at least two cards of different types. With one card, or with
    /// all cards the same type, the merge buttons stay hidden.
    /// </summary>
    private bool CanDoServiceMerging()
    {
      var canMerge = false;
      if (_model.Cards.Count >= 2)
      {
        // Comparing each card with the first is enough, because any card that differs from it
        // proves two types exist. Example: DVB-T, DVB-T, DVB-S stops at index 2.
        for (var n = 1; n < _model.Cards.Count; n++)
        {
          if (_model.Cards[n].CardType != _model.Cards[0].CardType)
          {
            canMerge = true; // If there are at least 2 cards with a different type.
            break;
          }
        }
      }
      return canMerge;
    }

    /// <summary>
    /// True when any selected visible service has a link record with a LinkedChannelId; this
    /// enables Unlink. Hidden services are ignored.
    /// </summary>
    private bool HasLinkedVisibleServicesInSelection()
    {
      var found = false;
      foreach (DataGridViewRow row in _servicesGridView.SelectedRows)
      {
        var uiService = row.DataBoundItem as UiService;
        if (uiService.Service.Visible)
        {
          if (uiService.Service.ServiceChannelLink != null)
          {
            if (uiService.LinkedChannelId != null)
            {
              found = true;
              break;
            }
          }
        }
      }
      return found;
    }

    /// <summary>
    /// True when any selected visible service has no link yet, or has a link changed in this
    /// session. This enables both create-channel buttons.
    /// </summary>
    private bool HasUnLinkedVisibleServicesInSelection()
    {
      var found = false;
      foreach (DataGridViewRow row in _servicesGridView.SelectedRows)
      {
        var uiService = row.DataBoundItem as UiService;
        if (uiService.Service.Visible)
        {
          if (uiService.Service.ServiceChannelLink == null || (uiService.Service.ServiceChannelLink != null && uiService.LinkedChannelIsUpdated))
          {
            found = true;
            break;
          }
        }
      }
      return found;
    }

    /// <summary>
    /// Checks every grid row, not just the selection, for a modified service or a changed or
    /// deleted link. SaveChanges uses the result to decide whether to save or prompt at all.
    /// </summary>
    private bool HasChanges()
    {
      var found = false;
      foreach (DataGridViewRow row in _servicesGridView.Rows)
      {
        var uiService = row.DataBoundItem as UiService;
        if (uiService.Service.IsModified || uiService.LinkedChannelIsUpdated || uiService.LinkedChannelIsDeleted)
        {
          found = true;
          break;
        }
      }
      return found;
    }

    /// <summary>
    /// Counts how many selected services offer each tuner type. Only types carried by exactly one
    /// selected service count, and merging needs more than one such type. For example, one
    /// DVB-T-only service plus one DVB-S-only service gives two counts of 1, so merging is allowed.
    /// Two DVB-T services give a count of 2, which is ignored, so merging is not allowed.
    /// </summary>
    private bool CanMerge()
    {
      var counts = new Dictionary<TuningFlags, int>();
      counts[TuningFlags.DvbT_Available] = 0;
      counts[TuningFlags.DvbS_Available] = 0;
      counts[TuningFlags.DvbC_Available] = 0;
      counts[TuningFlags.Atsc_Available] = 0;
      foreach (DataGridViewRow row in _servicesGridView.SelectedRows)
      {
        var uiService = row.DataBoundItem as UiService;
        if ((uiService.TuningFlags & TuningFlags.DvbT_Available) == TuningFlags.DvbT_Available)
          counts[TuningFlags.DvbT_Available]++;
        if ((uiService.TuningFlags & TuningFlags.DvbS_Available) == TuningFlags.DvbS_Available)
          counts[TuningFlags.DvbS_Available]++;
        if ((uiService.TuningFlags & TuningFlags.DvbC_Available) == TuningFlags.DvbC_Available)
          counts[TuningFlags.DvbC_Available]++;
        if ((uiService.TuningFlags & TuningFlags.Atsc_Available) == TuningFlags.Atsc_Available)
          counts[TuningFlags.Atsc_Available]++;
      }
      // Example: a DVB-T-only service, a DVB-S-only service and a second DVB-T-only service give
      // DVB-T 2 and DVB-S 1. Only one type counts, so merging is refused.
      int cardTypes = 0;
      foreach (int found in counts.Values)
      {
        if (found == 1)
          cardTypes++;
      }
      return cardTypes > 1;
    }

    /// <summary>
    /// The panel starts with _detailsPanelShown false, so the first call made during Load collapses
    /// the details row to height 0. Each later call flips between collapsed and a DPI-scaled 150
    /// pixels.
    /// </summary>
    private void ToggleDetailsPanel()
    {
      if (_detailsPanelShown)
      {
        // Example: at 120 DPI the factor is 1.25, so the row becomes 187 pixels, the cast dropping
        // the .5 of 187.5.
        this._mainTableLayoutPanel.RowStyles[_detailsRowGridRowIndex].Height = (int)(150 * _heightFactor);
        this._detailsPanel.Height = (int)(150 * _heightFactor);
        this._showHideDetailsButton.Text = "Hide details";
        this.Refresh();
      }
      else
      {
        this._mainTableLayoutPanel.RowStyles[_detailsRowGridRowIndex].Height = 0;
        this._showHideDetailsButton.Text = "Show details";
      }
      _detailsPanelShown = !_detailsPanelShown;
    }

    /// <summary>
    /// Only marks the selected rows for channel creation. Nothing reaches the agent until
    /// SaveChanges runs, so many rows can be saved together.
    /// </summary>
    private void CreateSelectedChannels()
    {
      // When the last search filtered on a provider, including the "no provider" entry, that
      // provider names the channel group. Otherwise each service's own provider name is used,
      // which needs its tuning details loaded.
      var providerIsNotSet = (this.SelectedProviderInSearch == UiProvider.NoProviderValue);
      // providerSearchIsOn is false only when the last search had no provider, for example after a
      // service name was typed, which clears the provider.
      var providerSearchIsOn = (!String.IsNullOrEmpty(this.SelectedProviderInSearch) || providerIsNotSet);

      // Create channels for each selected row + cache it so we don't have to save every row seperately.
      foreach (DataGridViewRow row in _servicesGridView.SelectedRows)
      {
        var uiService = row.DataBoundItem as UiService;
        if (uiService != null && uiService.Service != null)
        {
          // Rows already linked are skipped unless their link was changed in this session.
          if (uiService.Service.ServiceChannelLink == null || uiService.LinkedChannelIsUpdated)
          {
            if (!providerSearchIsOn)
            {
              EnsureTuningDetails(uiService);
            }

            if (uiService.Service.ServiceChannelLink == null)
            {
              uiService.Service.ServiceChannelLink = new ServiceChannelLink();
              uiService.Service.ServiceChannelLink.ServiceId = uiService.ServiceId;
            }
            // The channel name comes from the row's current display name, so a rename made before
            // creating is used as the channel name.
            uiService.Service.ServiceChannelLink.LinkedChannelName = uiService.DisplayName;

            // Example: with TargetGroupNameOption.ProviderName and a last search on provider X,
            // every marked row gets group X. After a name-only search, each row uses its own
            // ProviderName.
            if (_model.CreateChannelOptions.TargetGroupNameOption == TargetGroupNameOption.None)
            {
              uiService.CoreChannelGroupName = string.Empty;
            }
            else if (_model.CreateChannelOptions.TargetGroupNameOption == TargetGroupNameOption.ProviderName)
            {
              if (providerSearchIsOn)
              {
                if (providerIsNotSet)
                  uiService.CoreChannelGroupName = _noProviderText;
                else
                  uiService.CoreChannelGroupName = this.SelectedProviderInSearch;
              }
              else
              {
                uiService.CoreChannelGroupName = uiService.ProviderName;
              }
            }
            else if (_model.CreateChannelOptions.TargetGroupNameOption == TargetGroupNameOption.Custom)
            {
              uiService.CoreChannelGroupName = _model.CreateChannelOptions.TargetGroupName;
            }

            // SaveChanges and HasChanges read these flags. IsUpdated causes the link to be saved,
            // and MustBeCreated makes SaveChanges create the core channel first.
            uiService.LinkedChannelIsUpdated = true;
            uiService.LinkedChannelMustBeCreated = true;
            uiService.LinkedChannelIsDeleted = false;
          }
        }
      }

      this.Refresh();
    }

    /// <summary>
    /// Writes modified services and changed channel links. When ask is true the user is prompted
    /// first. Answering No still returns true, so the caller goes on to reload and the pending
    /// edits are discarded. Returns false on an error or when some links could not be saved.
    /// </summary>
    private bool SaveChanges(bool ask)
    {
      bool success = true;

      if (HasChanges())
      {
        // With ask false, as in Save and Apply, the prompt is skipped and the changes are written
        // straight away.
        if (!ask || (ask && MessageBox.Show(this, "Do you want to save your changes ?", "Unsaved changes", MessageBoxButtons.YesNo) == DialogResult.Yes))
        {
          try
          {
            Cursor.Current = Cursors.WaitCursor;
            var modifiedServices = new List<Service>();
            var channelLinks = new List<ServiceChannelLink>();
            // Every grid row is checked, not only the selected ones, so edits spread over the
            // whole list are saved together.
            foreach (DataGridViewRow row in _servicesGridView.Rows.OfType<DataGridViewRow>().ToList())
            {
              var uiService = row.DataBoundItem as UiService;

              if (uiService.Service.IsModified)
              {
                modifiedServices.Add(uiService.Service);
                // Service updates are sent in batches of _saveBatchSize, and the remainder is
                // flushed after the loop.
                if (modifiedServices.Count >= _saveBatchSize)
                {
                  _controller.UpdateModifiedServices(this.MainForm.RecorderTunerAdminAgent, modifiedServices);
                  modifiedServices.Clear();
                }
              }

              if (uiService.LinkedChannelIsUpdated)
              {
                // The core channel has to exist before the link is built, because the link below
                // reads LinkedChannelId.Value. That value is only filled here for new channels.
                if (uiService.LinkedChannelMustBeCreated)
                {
                  var channelType = uiService.ServiceType;
                  Guid linkedChannelId = _controller.EnsureCoreChannel(this.MainForm.RecorderTunerAdminAgent, channelType, uiService.LinkedChannelName, uiService.CoreChannelGroupName);
                  uiService.Service.ServiceChannelLink.LinkedChannelId = linkedChannelId;
                }

                // We have the linked channelid now.
                channelLinks.Add(
                  new ServiceChannelLink
                                 {
                                   ServiceId = uiService.ServiceId,
                                   LinkedChannelId = uiService.LinkedChannelId.Value,
                                   LinkedChannelName = uiService.LinkedChannelName
                                 });
              }
            }

            // The remaining modified services are sent here. Channel links are saved only after
            // all the service updates.
            if (modifiedServices.Count > 0)
            {
              _controller.UpdateModifiedServices(this.MainForm.RecorderTunerAdminAgent, modifiedServices);
            }

            if (channelLinks.Count > 0)
            {
              // SaveChannelLinks returns the links it did not store. The message below describes
              // them as channels already linked to another service.
              IList<ServiceChannelLink> notSavedChannelLinks = _controller.SaveChannelLinks(this.MainForm.RecorderTunerAdminAgent, channelLinks, null);
              // Links the agent refused are reported to the user, and the grid is reloaded so they
              // disappear from the UI. Reloading also drops any other unsaved state in the grid.
              if (notSavedChannelLinks.Count > 0)
              {
                // Show a message with the not saved links, remove them from UI, so user can save the rest of the items.
                string message = FormatNotSavedLinksMessage(notSavedChannelLinks);
                MessageBox.Show(this, message, "Duplicate links found", MessageBoxButtons.OK);
                success = false;
                ReloadServicesGrid(); // Not very elegant; we'll probably have to do more than simply reload the grid.
              }
            }
          }
          catch (Exception ex)
          {
            // Batches and core channels sent before the exception stay on the agent.
            success = false;
            MessageBox.Show(this, ex.Message, null, MessageBoxButtons.OK, MessageBoxIcon.Error);
          }
          finally
          {
            Cursor.Current = Cursors.Default;
          }
        }
      }

      return success;
    }

    private string FormatNotSavedLinksMessage(IList<ServiceChannelLink> notSavedChannelLinks)
    {
      // Builds the text for links the agent refused. The service name is looked up in the loaded
      // model, and "Unknown" is used when the service is no longer there.
      var failedLinksMessage = new System.Text.StringBuilder("The following link(s) could not be established, because the channel you try to link to is already linked to another service.");
      failedLinksMessage.Append("Unlink those channels first, and try again.");
      failedLinksMessage.Append(Environment.NewLine);
      failedLinksMessage.Append(Environment.NewLine);
      foreach (ServiceChannelLink channelLink in notSavedChannelLinks)
      {
        string serviceName = "Unknown";
        Service service = _model.Services.FirstOrDefault(c => c.ServiceId == channelLink.ServiceId);
        if (service != null)
          serviceName = service.DisplayName;
        failedLinksMessage.AppendFormat(
          "Between service {0} and channel {1}",
          serviceName,
          channelLink.LinkedChannelName);
        failedLinksMessage.Append(Environment.NewLine);
      }
      failedLinksMessage.Append(Environment.NewLine);

      return failedLinksMessage.ToString();
    }
    #endregion

    #region private properties
    /// <summary>
    /// A display/value pair for the card-type combobox. ToString supplies the text the combobox
    /// shows.
    /// </summary>
    [Obfuscation(Exclude = true)]
    class ComboBoxItem
    {
      public ComboBoxItem(string text, object value)
      {
        // Value holds a CardType, or null for the All entry. SelectedCardType never casts the All
        // entry's value because it returns early for index 0.
        this.Value = value; this.Text = text;
      }

      public object Value { get; set; }
      public string Text { get; set; }

      public override string ToString()
      {
        return this.Text;
      }
    }

    /// <summary>
    /// The enum is cast straight from the combobox index. The items added in
    /// FillServiceTypeComboBox must keep the same order as ServiceType.
    /// </summary>
    private ServiceType SelectedServiceType
    {
      get
      {
        return (ServiceType)_serviceTypeComboBox.SelectedIndex;
      }
    }

    /// <summary>
    /// Copy of SelectedProvider taken after each reload. It is null when that search had no
    /// provider.
    /// </summary>
    private string SelectedProviderInSearch
    {
      get;
      set;
    }

    /// <summary>
    /// The index is cast directly to VisibilityFilter, which matches the order All, Visible, Hidden
    /// added in FillVisibilityComboBox.
    /// </summary>
    private VisibilityFilter SelectedVisibility
    {
      get
      {
        return (VisibilityFilter)_visibilityComboBox.SelectedIndex;
      }
    }

    /// <summary>
    /// Returns the Provider string of the selected UiProvider, or null when nothing is selected,
    /// for example after a service name was typed.
    /// </summary>
    private string SelectedProvider
    {
      get
      {
        if (_providerComboBox.SelectedIndex >= 0)
        {
          UiProvider uiProvider = _providerComboBox.SelectedItem as UiProvider;
          return uiProvider.Provider;
        }
        return null;
      }
    }

    /// <summary>
    /// Empty text counts as no name filter and gives null.
    /// </summary>
    private string SelectedServiceName
    {
      get
      {
        if (!String.IsNullOrEmpty(this._serviceNameTextBox.Text))
        {
          return this._serviceNameTextBox.Text;
        }
        return null;
      }
    }

    /// <summary>
    /// An index of 0 or below, meaning the "All" entry or no selection, gives every card type known
    /// to the model.
    /// </summary>
    private CardType SelectedCardType
    {
      get
      {
        if (_cardTypeComboBox.SelectedIndex <= 0) // All
          return this._model.AllCardTypes;
        // With only one card type listed there is no All entry, so index 0 is that one type, and
        // the getter still returns AllCardTypes for it.
        return (CardType)((ComboBoxItem)_cardTypeComboBox.SelectedItem).Value;
      }
    }

    /// <summary>
    /// Null means no scan-date filter. That covers no selection, an item that is not a UiScanDate,
    /// and the DateTime.MinValue entry.
    /// </summary>
    private DateTime? SelectedScanDate
    {
      get
      {
        if (_scanDatesComboBox.SelectedIndex >= 0)
        {
          var scanDate = _scanDatesComboBox.SelectedItem as UiScanDate;
          if (scanDate != null)
          {
            // DateTime.MinValue marks the entry that does not filter by date, so it yields null.
            if (scanDate.ScanDate != DateTime.MinValue)
              return scanDate.ScanDate;
          }
        }
        return null;
      }
    }

    /// <summary>
    /// The index is cast directly to EncryptionFilter, which matches the order All, Encrypted, Free
    /// To Air. With nothing selected, the filter falls back to All.
    /// </summary>
    private EncryptionFilter SelectedEncryptionFilter
    {
      get
      {
        if (_encryptionComboBox.SelectedIndex >= 0)
        {
          return (EncryptionFilter)_encryptionComboBox.SelectedIndex;
        }

        return EncryptionFilter.All;
      }
    }

    private UiService SelectedUiService
    {
      get
      {
        // Exactly one selected row is needed. With none or several the result is null, which the
        // details, tab and context-menu code treat as no single service.
        if (_servicesGridView.SelectedRows.Count == 1)
        {
          return _servicesGridView.SelectedRows[0].DataBoundItem as UiService;
        }
        return null;
      }
    }
    #endregion

    /// <summary>
    /// When disposing, releases the designer components before the base class finishes its own
    /// disposal.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        // Disposing the components can change combobox selections. This flag stops the change
        // handlers from running searches against a panel that is going away.
        _formIsDisposing = true;

        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
      System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
      this._servicesGridView = new System.Windows.Forms.DataGridView();
      this._lcnColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this._displayNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this._dvbcColumnName = new System.Windows.Forms.DataGridViewImageColumn();
      this._dvbsColumnName = new System.Windows.Forms.DataGridViewImageColumn();
      this._dvbtColumnName = new System.Windows.Forms.DataGridViewImageColumn();
      this._atscColumnName = new System.Windows.Forms.DataGridViewImageColumn();
      this._channelNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this._servicesBindingSource = new System.Windows.Forms.BindingSource(this.components);
      this._servicesContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
      this._renameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
      this._changeTextEncodingToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this._changeEPGPIDToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this._channelTypeLlabel = new System.Windows.Forms.Label();
      this._VisibilityLabel = new System.Windows.Forms.Label();
      this._visibilityComboBox = new System.Windows.Forms.ComboBox();
      this._serviceTypeComboBox = new System.Windows.Forms.ComboBox();
      this._scanDatesComboBox = new System.Windows.Forms.ComboBox();
      this._scanDatesBindingSource = new System.Windows.Forms.BindingSource(this.components);
      this._resetCriteriaButton = new System.Windows.Forms.Button();
      this._scanDateLabel = new System.Windows.Forms.Label();
      this._providerComboBox = new System.Windows.Forms.ComboBox();
      this._providerBindingSource = new System.Windows.Forms.BindingSource(this.components);
      this._searchButton = new System.Windows.Forms.Button();
      this._providerLabel = new System.Windows.Forms.Label();
      this._cardTypeComboBox = new System.Windows.Forms.ComboBox();
      this._encryptionComboBox = new System.Windows.Forms.ComboBox();
      this._channelNameLabel = new System.Windows.Forms.Label();
      this._serviceNameTextBox = new System.Windows.Forms.TextBox();
      this._hideButton = new System.Windows.Forms.Button();
      this._showButton = new System.Windows.Forms.Button();
      this._detailsPanel = new System.Windows.Forms.Panel();
      this._tuningDetailsTabControl = new System.Windows.Forms.TabControl();
      this._atscTabPage = new System.Windows.Forms.TabPage();
      this._atscTuningDetails = new BelveNo.Recorder.UI.Console.UserControls.AtscTuningDetails();
      this._dvbCTabPage = new System.Windows.Forms.TabPage();
      this._dvbCTuningDetails = new BelveNo.Recorder.UI.Console.UserControls.DvbCTuningDetails();
      this._dvbSTabPage = new System.Windows.Forms.TabPage();
      this._dvbSTuningDetails = new BelveNo.Recorder.UI.Console.UserControls.DvbSTuningDetails();
      this._dvbTTabPage = new System.Windows.Forms.TabPage();
      this._dvbTTuningDetails = new BelveNo.Recorder.UI.Console.UserControls.DvbTTuningDetails();
      this._channelDetailsLabel = new System.Windows.Forms.Label();
      this._showHideDetailsButton = new System.Windows.Forms.Button();
      this._gridPanel = new System.Windows.Forms.Panel();
      this._noServicesFoundLabel = new System.Windows.Forms.Label();
      this._mergeButton = new System.Windows.Forms.Button();
      this._createChannelButton = new System.Windows.Forms.Button();
      this._createChannelInButton = new System.Windows.Forms.Button();
      this._selectNoneButton = new System.Windows.Forms.Button();
      this._selectAllButton = new System.Windows.Forms.Button();
      this._filterTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
      this._searchButtonsPanel = new System.Windows.Forms.Panel();
      this._mainTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
      this._rightButtonPanel = new System.Windows.Forms.Panel();
      this._unlinkChannelButton = new System.Windows.Forms.Button();
      this._undoMergeButton = new System.Windows.Forms.Button();
      ((System.ComponentModel.ISupportInitialize)(this._servicesGridView)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._servicesBindingSource)).BeginInit();
      this._servicesContextMenuStrip.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this._scanDatesBindingSource)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._providerBindingSource)).BeginInit();
      this._detailsPanel.SuspendLayout();
      this._tuningDetailsTabControl.SuspendLayout();
      this._atscTabPage.SuspendLayout();
      this._dvbCTabPage.SuspendLayout();
      this._dvbSTabPage.SuspendLayout();
      this._dvbTTabPage.SuspendLayout();
      this._gridPanel.SuspendLayout();
      this._filterTableLayoutPanel.SuspendLayout();
      this._searchButtonsPanel.SuspendLayout();
      this._mainTableLayoutPanel.SuspendLayout();
      this._rightButtonPanel.SuspendLayout();
      this.SuspendLayout();
      // 
      // _servicesGridView
      // 
      this._servicesGridView.AllowUserToAddRows = false;
      this._servicesGridView.AllowUserToDeleteRows = false;
      this._servicesGridView.AllowUserToResizeRows = false;
      dataGridViewCellStyle1.BackColor = System.Drawing.Color.WhiteSmoke;
      dataGridViewCellStyle1.ForeColor = System.Drawing.Color.Black;
      dataGridViewCellStyle1.SelectionBackColor = System.Drawing.Color.Silver;
      dataGridViewCellStyle1.SelectionForeColor = System.Drawing.Color.Black;
      this._servicesGridView.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
      this._servicesGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this._servicesGridView.AutoGenerateColumns = false;
      this._servicesGridView.BackgroundColor = System.Drawing.Color.White;
      this._servicesGridView.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
      dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
      dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
      dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
      dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
      dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
      dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
      this._servicesGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
      this._servicesGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
      this._servicesGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this._lcnColumn,
            this._displayNameColumn,
            this._dvbcColumnName,
            this._dvbsColumnName,
            this._dvbtColumnName,
            this._atscColumnName,
            this._channelNameColumn});
      this._servicesGridView.DataSource = this._servicesBindingSource;
      dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
      dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Window;
      dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.ControlText;
      dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
      dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
      dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
      this._servicesGridView.DefaultCellStyle = dataGridViewCellStyle3;
      this._servicesGridView.Location = new System.Drawing.Point(0, 0);
      this._servicesGridView.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this._servicesGridView.Name = "_servicesGridView";
      dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
      dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Control;
      dataGridViewCellStyle4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
      dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
      dataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
      dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
      this._servicesGridView.RowHeadersDefaultCellStyle = dataGridViewCellStyle4;
      this._servicesGridView.RowHeadersVisible = false;
      dataGridViewCellStyle5.BackColor = System.Drawing.Color.White;
      dataGridViewCellStyle5.ForeColor = System.Drawing.Color.Black;
      dataGridViewCellStyle5.SelectionBackColor = System.Drawing.Color.Silver;
      dataGridViewCellStyle5.SelectionForeColor = System.Drawing.Color.Black;
      this._servicesGridView.RowsDefaultCellStyle = dataGridViewCellStyle5;
      this._servicesGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
      this._servicesGridView.Size = new System.Drawing.Size(1045, 393);
      this._servicesGridView.StandardTab = true;
      this._servicesGridView.TabIndex = 1;
      this._servicesGridView.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this._availableServicesGridView_CellFormatting);
      this._servicesGridView.CellMouseDoubleClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this._servicesGridView_CellMouseDoubleClick);
      this._servicesGridView.DataBindingComplete += new System.Windows.Forms.DataGridViewBindingCompleteEventHandler(this._servicesGridView_DataBindingComplete);
      this._servicesGridView.SelectionChanged += new System.EventHandler(this._availableServicesGridView_SelectionChanged);
      this._servicesGridView.KeyUp += new System.Windows.Forms.KeyEventHandler(this._servicesGridView_KeyUp);
      this._servicesGridView.MouseUp += new System.Windows.Forms.MouseEventHandler(this._servicesGridView_MouseUp);
      // 
      // _lcnColumn
      // 
      this._lcnColumn.DataPropertyName = "LogicalChannelNumber";
      this._lcnColumn.HeaderText = "LCN";
      this._lcnColumn.Name = "_lcnColumn";
      this._lcnColumn.ReadOnly = true;
      this._lcnColumn.Width = 50;
      // 
      // _displayNameColumn
      // 
      this._displayNameColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
      this._displayNameColumn.DataPropertyName = "DisplayName";
      this._displayNameColumn.FillWeight = 50F;
      this._displayNameColumn.HeaderText = "Name";
      this._displayNameColumn.Name = "_displayNameColumn";
      // 
      // _dvbcColumnName
      // 
      this._dvbcColumnName.HeaderText = "";
      this._dvbcColumnName.Name = "_dvbcColumnName";
      this._dvbcColumnName.ReadOnly = true;
      this._dvbcColumnName.Resizable = System.Windows.Forms.DataGridViewTriState.False;
      this._dvbcColumnName.Width = 22;
      // 
      // _dvbsColumnName
      // 
      this._dvbsColumnName.HeaderText = "";
      this._dvbsColumnName.Name = "_dvbsColumnName";
      this._dvbsColumnName.ReadOnly = true;
      this._dvbsColumnName.Resizable = System.Windows.Forms.DataGridViewTriState.False;
      this._dvbsColumnName.Width = 22;
      // 
      // _dvbtColumnName
      // 
      this._dvbtColumnName.HeaderText = "";
      this._dvbtColumnName.Name = "_dvbtColumnName";
      this._dvbtColumnName.ReadOnly = true;
      this._dvbtColumnName.Resizable = System.Windows.Forms.DataGridViewTriState.False;
      this._dvbtColumnName.Width = 22;
      // 
      // _atscColumnName
      // 
      this._atscColumnName.HeaderText = "";
      this._atscColumnName.Name = "_atscColumnName";
      this._atscColumnName.ReadOnly = true;
      this._atscColumnName.Resizable = System.Windows.Forms.DataGridViewTriState.False;
      this._atscColumnName.Width = 22;
      // 
      // _channelNameColumn
      // 
      this._channelNameColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
      this._channelNameColumn.DataPropertyName = "LinkedChannelName";
      this._channelNameColumn.FillWeight = 50F;
      this._channelNameColumn.HeaderText = "Linked To";
      this._channelNameColumn.Name = "_channelNameColumn";
      this._channelNameColumn.ReadOnly = true;
      // 
      // _servicesBindingSource
      // 
      this._servicesBindingSource.AllowNew = false;
      this._servicesBindingSource.DataSource = typeof(BelveNo.Recorder.UI.Process.UiService);
      // 
      // _servicesContextMenuStrip
      // 
      this._servicesContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._renameToolStripMenuItem,
            this.toolStripSeparator1,
            this._changeTextEncodingToolStripMenuItem,
            this._changeEPGPIDToolStripMenuItem});
      this._servicesContextMenuStrip.Name = "_servicesContextMenuStrip";
      this._servicesContextMenuStrip.Size = new System.Drawing.Size(273, 100);
      this._servicesContextMenuStrip.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this._servicesContextMenuStrip_ItemClicked);
      // 
      // _renameToolStripMenuItem
      // 
      this._renameToolStripMenuItem.Name = "_renameToolStripMenuItem";
      this._renameToolStripMenuItem.ShortcutKeys = Keys.F2;
      this._renameToolStripMenuItem.Size = new System.Drawing.Size(272, 30);
      this._renameToolStripMenuItem.Text = "Rename";
      // 
      // toolStripSeparator1
      // 
      this.toolStripSeparator1.Name = "toolStripSeparator1";
      this.toolStripSeparator1.Size = new System.Drawing.Size(269, 6);
      // 
      // _changeTextEncodingToolStripMenuItem
      // 
      this._changeTextEncodingToolStripMenuItem.Name = "_changeTextEncodingToolStripMenuItem";
      this._changeTextEncodingToolStripMenuItem.Size = new System.Drawing.Size(272, 30);
      this._changeTextEncodingToolStripMenuItem.Text = "Change Text Encoding...";
      // 
      // _changeEPGPIDToolStripMenuItem
      // 
      this._changeEPGPIDToolStripMenuItem.Name = "_changeEPGPIDToolStripMenuItem";
      this._changeEPGPIDToolStripMenuItem.Size = new System.Drawing.Size(272, 30);
      this._changeEPGPIDToolStripMenuItem.Text = "Change EPG PID...";
      // 
      // _channelTypeLlabel
      // 
      this._channelTypeLlabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
      this._channelTypeLlabel.AutoSize = true;
      this._channelTypeLlabel.Location = new System.Drawing.Point(832, 9);
      this._channelTypeLlabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      this._channelTypeLlabel.Name = "_channelTypeLlabel";
      this._channelTypeLlabel.Size = new System.Drawing.Size(47, 20);
      this._channelTypeLlabel.TabIndex = 4;
      this._channelTypeLlabel.Text = "Type:";
      // 
      // _VisibilityLabel
      // 
      this._VisibilityLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
      this._VisibilityLabel.AutoSize = true;
      this._VisibilityLabel.Location = new System.Drawing.Point(832, 47);
      this._VisibilityLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      this._VisibilityLabel.Name = "_VisibilityLabel";
      this._VisibilityLabel.Size = new System.Drawing.Size(53, 20);
      this._VisibilityLabel.TabIndex = 7;
      this._VisibilityLabel.Text = "Show:";
      // 
      // _visibilityComboBox
      // 
      this._visibilityComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this._visibilityComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this._visibilityComboBox.FormattingEnabled = true;
      this._visibilityComboBox.Location = new System.Drawing.Point(926, 43);
      this._visibilityComboBox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this._visibilityComboBox.Name = "_visibilityComboBox";
      this._visibilityComboBox.Size = new System.Drawing.Size(143, 28);
      this._visibilityComboBox.TabIndex = 8;
      this._visibilityComboBox.SelectedIndexChanged += new System.EventHandler(this._visibilityComboBox_SelectedIndexChanged);
      // 
      // _serviceTypeComboBox
      // 
      this._serviceTypeComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this._serviceTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this._serviceTypeComboBox.FormattingEnabled = true;
      this._serviceTypeComboBox.Location = new System.Drawing.Point(926, 5);
      this._serviceTypeComboBox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this._serviceTypeComboBox.Name = "_serviceTypeComboBox";
      this._serviceTypeComboBox.Size = new System.Drawing.Size(143, 28);
      this._serviceTypeComboBox.TabIndex = 5;
      this._serviceTypeComboBox.SelectedIndexChanged += new System.EventHandler(this._serviceTypeComboBox_SelectedIndexChanged);
      // 
      // _scanDatesComboBox
      // 
      this._scanDatesComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this._filterTableLayoutPanel.SetColumnSpan(this._scanDatesComboBox, 2);
      this._scanDatesComboBox.DataSource = this._scanDatesBindingSource;
      this._scanDatesComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this._scanDatesComboBox.FormattingEnabled = true;
      this._scanDatesComboBox.Location = new System.Drawing.Point(926, 81);
      this._scanDatesComboBox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this._scanDatesComboBox.Name = "_scanDatesComboBox";
      this._scanDatesComboBox.Size = new System.Drawing.Size(295, 28);
      this._scanDatesComboBox.TabIndex = 11;
      this._scanDatesComboBox.SelectedIndexChanged += new System.EventHandler(this._scanDatesComboBox_SelectedIndexChanged);
      // 
      // _scanDatesBindingSource
      // 
      this._scanDatesBindingSource.AllowNew = false;
      // 
      // _resetCriteriaButton
      // 
      this._resetCriteriaButton.Location = new System.Drawing.Point(122, 0);
      this._resetCriteriaButton.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this._resetCriteriaButton.Name = "_resetCriteriaButton";
      this._resetCriteriaButton.Size = new System.Drawing.Size(128, 35);
      this._resetCriteriaButton.TabIndex = 1;
      this._resetCriteriaButton.Text = "Reset Criteria";
      this._resetCriteriaButton.UseVisualStyleBackColor = true;
      this._resetCriteriaButton.Click += new System.EventHandler(this._resetCriteriaButton_Click);
      // 
      // _scanDateLabel
      // 
      this._scanDateLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
      this._scanDateLabel.AutoSize = true;
      this._scanDateLabel.Location = new System.Drawing.Point(832, 85);
      this._scanDateLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 8);
      this._scanDateLabel.Name = "_scanDateLabel";
      this._scanDateLabel.Size = new System.Drawing.Size(86, 20);
      this._scanDateLabel.TabIndex = 10;
      this._scanDateLabel.Text = "Scan date:";
      // 
      // _providerComboBox
      // 
      this._providerComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this._providerComboBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
      this._providerComboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
      this._providerComboBox.DataSource = this._providerBindingSource;
      this._providerComboBox.FormattingEnabled = true;
      this._providerComboBox.Location = new System.Drawing.Point(122, 5);
      this._providerComboBox.Margin = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this._providerComboBox.Name = "_providerComboBox";
      this._providerComboBox.Size = new System.Drawing.Size(706, 28);
      this._providerComboBox.TabIndex = 1;
      this._providerComboBox.SelectedIndexChanged += new System.EventHandler(this._providerComboBox_SelectedIndexChanged);
      // 
      // _providerBindingSource
      // 
      this._providerBindingSource.AllowNew = false;
      // 
      // _searchButton
      // 
      this._searchButton.Location = new System.Drawing.Point(0, 0);
      this._searchButton.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this._searchButton.Name = "_searchButton";
      this._searchButton.Size = new System.Drawing.Size(112, 35);
      this._searchButton.TabIndex = 0;
      this._searchButton.Text = "Search";
      this._searchButton.UseVisualStyleBackColor = true;
      this._searchButton.Click += new System.EventHandler(this._searchButton_Click);
      // 
      // _providerLabel
      // 
      this._providerLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
      this._providerLabel.AutoSize = true;
      this._providerLabel.Location = new System.Drawing.Point(4, 9);
      this._providerLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      this._providerLabel.Name = "_providerLabel";
      this._providerLabel.Size = new System.Drawing.Size(114, 20);
      this._providerLabel.TabIndex = 0;
      this._providerLabel.Text = "Provider name:";
      // 
      // _cardTypeComboBox
      // 
      this._cardTypeComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this._cardTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this._cardTypeComboBox.FormattingEnabled = true;
      this._cardTypeComboBox.Location = new System.Drawing.Point(1077, 5);
      this._cardTypeComboBox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this._cardTypeComboBox.Name = "_cardTypeComboBox";
      this._cardTypeComboBox.Size = new System.Drawing.Size(144, 28);
      this._cardTypeComboBox.TabIndex = 6;
      this._cardTypeComboBox.SelectedIndexChanged += new System.EventHandler(this._cardTypeComboBox_SelectedIndexChanged);
      // 
      // _encryptionComboBox
      // 
      this._encryptionComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this._encryptionComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this._encryptionComboBox.FormattingEnabled = true;
      this._encryptionComboBox.Location = new System.Drawing.Point(1077, 43);
      this._encryptionComboBox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this._encryptionComboBox.Name = "_encryptionComboBox";
      this._encryptionComboBox.Size = new System.Drawing.Size(144, 28);
      this._encryptionComboBox.TabIndex = 9;
      this._encryptionComboBox.SelectedIndexChanged += new System.EventHandler(this._encryptionComboBox_SelectedIndexChanged);
      // 
      // _channelNameLabel
      // 
      this._channelNameLabel.Anchor = System.Windows.Forms.AnchorStyles.Left;
      this._channelNameLabel.AutoSize = true;
      this._channelNameLabel.Location = new System.Drawing.Point(4, 47);
      this._channelNameLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      this._channelNameLabel.Name = "_channelNameLabel";
      this._channelNameLabel.Size = new System.Drawing.Size(109, 20);
      this._channelNameLabel.TabIndex = 2;
      this._channelNameLabel.Text = "Service name:";
      // 
      // _serviceNameTextBox
      // 
      this._serviceNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this._serviceNameTextBox.Location = new System.Drawing.Point(122, 43);
      this._serviceNameTextBox.Margin = new System.Windows.Forms.Padding(0, 5, 0, 5);
      this._serviceNameTextBox.Name = "_serviceNameTextBox";
      this._serviceNameTextBox.Size = new System.Drawing.Size(706, 26);
      this._serviceNameTextBox.TabIndex = 3;
      this._serviceNameTextBox.TextChanged += new System.EventHandler(this._serviceNameTextBox_TextChanged);
      // 
      // _hideButton
      // 
      this._hideButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this._hideButton.Location = new System.Drawing.Point(0, 289);
      this._hideButton.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this._hideButton.Name = "_hideButton";
      this._hideButton.Size = new System.Drawing.Size(180, 35);
      this._hideButton.TabIndex = 7;
      this._hideButton.Text = "Hide";
      this._hideButton.UseVisualStyleBackColor = true;
      this._hideButton.Click += new System.EventHandler(this._hideButton_Click);
      // 
      // _showButton
      // 
      this._showButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this._showButton.Location = new System.Drawing.Point(0, 334);
      this._showButton.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this._showButton.Name = "_showButton";
      this._showButton.Size = new System.Drawing.Size(180, 35);
      this._showButton.TabIndex = 8;
      this._showButton.Text = "Show";
      this._showButton.UseVisualStyleBackColor = true;
      this._showButton.Click += new System.EventHandler(this._showButton_Click);
      // 
      // _detailsPanel
      // 
      this._detailsPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this._detailsPanel.Controls.Add(this._tuningDetailsTabControl);
      this._detailsPanel.Controls.Add(this._channelDetailsLabel);
      this._detailsPanel.Location = new System.Drawing.Point(4, 540);
      this._detailsPanel.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this._detailsPanel.Name = "_detailsPanel";
      this._detailsPanel.Size = new System.Drawing.Size(1045, 221);
      this._detailsPanel.TabIndex = 9;
      // 
      // _tuningDetailsTabControl
      // 
      this._tuningDetailsTabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this._tuningDetailsTabControl.Controls.Add(this._atscTabPage);
      this._tuningDetailsTabControl.Controls.Add(this._dvbCTabPage);
      this._tuningDetailsTabControl.Controls.Add(this._dvbSTabPage);
      this._tuningDetailsTabControl.Controls.Add(this._dvbTTabPage);
      this._tuningDetailsTabControl.Location = new System.Drawing.Point(0, 0);
      this._tuningDetailsTabControl.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this._tuningDetailsTabControl.Name = "_tuningDetailsTabControl";
      this._tuningDetailsTabControl.SelectedIndex = 0;
      this._tuningDetailsTabControl.Size = new System.Drawing.Size(1045, 221);
      this._tuningDetailsTabControl.TabIndex = 0;
      // 
      // _atscTabPage
      // 
      this._atscTabPage.Controls.Add(this._atscTuningDetails);
      this._atscTabPage.Location = new System.Drawing.Point(4, 29);
      this._atscTabPage.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this._atscTabPage.Name = "_atscTabPage";
      this._atscTabPage.Size = new System.Drawing.Size(1037, 188);
      this._atscTabPage.TabIndex = 3;
      this._atscTabPage.Text = "ATSC";
      this._atscTabPage.UseVisualStyleBackColor = true;
      // 
      // _atscTuningDetails
      // 
      this._atscTuningDetails.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this._atscTuningDetails.AtscTuning = null;
      this._atscTuningDetails.Location = new System.Drawing.Point(0, 9);
      this._atscTuningDetails.Margin = new System.Windows.Forms.Padding(6, 8, 6, 8);
      this._atscTuningDetails.Name = "_atscTuningDetails";
      this._atscTuningDetails.Size = new System.Drawing.Size(1037, 168);
      this._atscTuningDetails.TabIndex = 0;
      // 
      // _dvbCTabPage
      // 
      this._dvbCTabPage.Controls.Add(this._dvbCTuningDetails);
      this._dvbCTabPage.Location = new System.Drawing.Point(4, 29);
      this._dvbCTabPage.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this._dvbCTabPage.Name = "_dvbCTabPage";
      this._dvbCTabPage.Size = new System.Drawing.Size(1037, 188);
      this._dvbCTabPage.TabIndex = 2;
      this._dvbCTabPage.Text = "DVB-C";
      this._dvbCTabPage.UseVisualStyleBackColor = true;
      // 
      // _dvbCTuningDetails
      // 
      this._dvbCTuningDetails.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this._dvbCTuningDetails.DvbCTuning = null;
      this._dvbCTuningDetails.Location = new System.Drawing.Point(0, 9);
      this._dvbCTuningDetails.Margin = new System.Windows.Forms.Padding(6, 8, 6, 8);
      this._dvbCTuningDetails.Name = "_dvbCTuningDetails";
      this._dvbCTuningDetails.Size = new System.Drawing.Size(1036, 168);
      this._dvbCTuningDetails.TabIndex = 0;
      // 
      // _dvbSTabPage
      // 
      this._dvbSTabPage.Controls.Add(this._dvbSTuningDetails);
      this._dvbSTabPage.Location = new System.Drawing.Point(4, 29);
      this._dvbSTabPage.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this._dvbSTabPage.Name = "_dvbSTabPage";
      this._dvbSTabPage.Padding = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this._dvbSTabPage.Size = new System.Drawing.Size(1037, 188);
      this._dvbSTabPage.TabIndex = 1;
      this._dvbSTabPage.Text = "DVB-S";
      this._dvbSTabPage.UseVisualStyleBackColor = true;
      // 
      // _dvbSTuningDetails
      // 
      this._dvbSTuningDetails.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this._dvbSTuningDetails.DvbSTuning = null;
      this._dvbSTuningDetails.Location = new System.Drawing.Point(0, 9);
      this._dvbSTuningDetails.Margin = new System.Windows.Forms.Padding(6, 8, 6, 8);
      this._dvbSTuningDetails.Name = "_dvbSTuningDetails";
      this._dvbSTuningDetails.Size = new System.Drawing.Size(1036, 163);
      this._dvbSTuningDetails.TabIndex = 0;
      // 
      // _dvbTTabPage
      // 
      this._dvbTTabPage.Controls.Add(this._dvbTTuningDetails);
      this._dvbTTabPage.Location = new System.Drawing.Point(4, 29);
      this._dvbTTabPage.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this._dvbTTabPage.Name = "_dvbTTabPage";
      this._dvbTTabPage.Padding = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this._dvbTTabPage.Size = new System.Drawing.Size(1037, 188);
      this._dvbTTabPage.TabIndex = 0;
      this._dvbTTabPage.Text = "DVB-T";
      this._dvbTTabPage.UseVisualStyleBackColor = true;
      // 
      // _dvbTTuningDetails
      // 
      this._dvbTTuningDetails.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this._dvbTTuningDetails.DvbTTuning = null;
      this._dvbTTuningDetails.Location = new System.Drawing.Point(0, 9);
      this._dvbTTuningDetails.Margin = new System.Windows.Forms.Padding(6, 8, 6, 8);
      this._dvbTTuningDetails.Name = "_dvbTTuningDetails";
      this._dvbTTuningDetails.Size = new System.Drawing.Size(1036, 169);
      this._dvbTTuningDetails.TabIndex = 0;
      // 
      // _channelDetailsLabel
      // 
      this._channelDetailsLabel.AutoSize = true;
      this._channelDetailsLabel.Location = new System.Drawing.Point(10, 3);
      this._channelDetailsLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      this._channelDetailsLabel.Name = "_channelDetailsLabel";
      this._channelDetailsLabel.Size = new System.Drawing.Size(118, 20);
      this._channelDetailsLabel.TabIndex = 1;
      this._channelDetailsLabel.Text = "Channel details";
      // 
      // _showHideDetailsButton
      // 
      this._showHideDetailsButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this._showHideDetailsButton.Location = new System.Drawing.Point(0, 594);
      this._showHideDetailsButton.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this._showHideDetailsButton.Name = "_showHideDetailsButton";
      this._showHideDetailsButton.Size = new System.Drawing.Size(180, 35);
      this._showHideDetailsButton.TabIndex = 11;
      this._showHideDetailsButton.Text = "Hide details";
      this._showHideDetailsButton.UseVisualStyleBackColor = true;
      this._showHideDetailsButton.Click += new System.EventHandler(this._showHideDetailsButton_Click);
      // 
      // _gridPanel
      // 
      this._gridPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this._gridPanel.Controls.Add(this._noServicesFoundLabel);
      this._gridPanel.Controls.Add(this._servicesGridView);
      this._gridPanel.Location = new System.Drawing.Point(4, 137);
      this._gridPanel.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this._gridPanel.Name = "_gridPanel";
      this._gridPanel.Size = new System.Drawing.Size(1045, 393);
      this._gridPanel.TabIndex = 10;
      // 
      // _noServicesFoundLabel
      // 
      this._noServicesFoundLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this._noServicesFoundLabel.AutoSize = true;
      this._noServicesFoundLabel.BackColor = System.Drawing.Color.White;
      this._noServicesFoundLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this._noServicesFoundLabel.ForeColor = System.Drawing.SystemColors.ControlText;
      this._noServicesFoundLabel.Location = new System.Drawing.Point(10, 49);
      this._noServicesFoundLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
      this._noServicesFoundLabel.Name = "_noServicesFoundLabel";
      this._noServicesFoundLabel.Size = new System.Drawing.Size(346, 20);
      this._noServicesFoundLabel.TabIndex = 22;
      this._noServicesFoundLabel.Text = "No services matching current search criteria.";
      // 
      // _mergeButton
      // 
      this._mergeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this._mergeButton.Location = new System.Drawing.Point(0, 392);
      this._mergeButton.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this._mergeButton.Name = "_mergeButton";
      this._mergeButton.Size = new System.Drawing.Size(180, 35);
      this._mergeButton.TabIndex = 9;
      this._mergeButton.Text = "Merge";
      this._mergeButton.UseVisualStyleBackColor = true;
      this._mergeButton.Visible = false;
      this._mergeButton.Click += new System.EventHandler(this._mergeButton_Click);
      // 
      // _createChannelButton
      // 
      this._createChannelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this._createChannelButton.Location = new System.Drawing.Point(0, 186);
      this._createChannelButton.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this._createChannelButton.Name = "_createChannelButton";
      this._createChannelButton.Size = new System.Drawing.Size(180, 35);
      this._createChannelButton.TabIndex = 5;
      this._createChannelButton.Text = "Create Channel";
      this._createChannelButton.UseVisualStyleBackColor = true;
      this._createChannelButton.Click += new System.EventHandler(this._createChannelButton_Click);
      // 
      // _createChannelInButton
      // 
      this._createChannelInButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this._createChannelInButton.Location = new System.Drawing.Point(0, 142);
      this._createChannelInButton.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this._createChannelInButton.Name = "_createChannelInButton";
      this._createChannelInButton.Size = new System.Drawing.Size(180, 35);
      this._createChannelInButton.TabIndex = 4;
      this._createChannelInButton.Text = "Create Channel In...";
      this._createChannelInButton.UseVisualStyleBackColor = true;
      this._createChannelInButton.Click += new System.EventHandler(this._createChannelInButton_Click);
      // 
      // _selectNoneButton
      // 
      this._selectNoneButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this._selectNoneButton.Location = new System.Drawing.Point(0, 86);
      this._selectNoneButton.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this._selectNoneButton.Name = "_selectNoneButton";
      this._selectNoneButton.Size = new System.Drawing.Size(180, 35);
      this._selectNoneButton.TabIndex = 3;
      this._selectNoneButton.Text = "Select None";
      this._selectNoneButton.UseVisualStyleBackColor = true;
      this._selectNoneButton.Click += new System.EventHandler(this._selectNoneButton_Click);
      // 
      // _selectAllButton
      // 
      this._selectAllButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this._selectAllButton.Location = new System.Drawing.Point(0, 42);
      this._selectAllButton.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this._selectAllButton.Name = "_selectAllButton";
      this._selectAllButton.Size = new System.Drawing.Size(180, 35);
      this._selectAllButton.TabIndex = 2;
      this._selectAllButton.Text = "Select All";
      this._selectAllButton.UseVisualStyleBackColor = true;
      this._selectAllButton.Click += new System.EventHandler(this._selectAllButton_Click);
      // 
      // _filterTableLayoutPanel
      // 
      this._filterTableLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this._filterTableLayoutPanel.ColumnCount = 5;
      this._mainTableLayoutPanel.SetColumnSpan(this._filterTableLayoutPanel, 2);
      this._filterTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this._filterTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 70F));
      this._filterTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this._filterTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 15F));
      this._filterTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 15F));
      this._filterTableLayoutPanel.Controls.Add(this._scanDatesComboBox, 3, 2);
      this._filterTableLayoutPanel.Controls.Add(this._VisibilityLabel, 2, 1);
      this._filterTableLayoutPanel.Controls.Add(this._scanDateLabel, 2, 2);
      this._filterTableLayoutPanel.Controls.Add(this._channelTypeLlabel, 2, 0);
      this._filterTableLayoutPanel.Controls.Add(this._encryptionComboBox, 4, 1);
      this._filterTableLayoutPanel.Controls.Add(this._cardTypeComboBox, 4, 0);
      this._filterTableLayoutPanel.Controls.Add(this._visibilityComboBox, 3, 1);
      this._filterTableLayoutPanel.Controls.Add(this._providerLabel, 0, 0);
      this._filterTableLayoutPanel.Controls.Add(this._providerComboBox, 1, 0);
      this._filterTableLayoutPanel.Controls.Add(this._serviceTypeComboBox, 3, 0);
      this._filterTableLayoutPanel.Controls.Add(this._channelNameLabel, 0, 1);
      this._filterTableLayoutPanel.Controls.Add(this._serviceNameTextBox, 1, 1);
      this._filterTableLayoutPanel.Controls.Add(this._searchButtonsPanel, 1, 2);
      this._filterTableLayoutPanel.Location = new System.Drawing.Point(4, 5);
      this._filterTableLayoutPanel.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this._filterTableLayoutPanel.Name = "_filterTableLayoutPanel";
      this._filterTableLayoutPanel.RowCount = 3;
      this._filterTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this._filterTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this._filterTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this._filterTableLayoutPanel.Size = new System.Drawing.Size(1225, 122);
      this._filterTableLayoutPanel.TabIndex = 0;
      // 
      // _searchButtonsPanel
      // 
      this._searchButtonsPanel.Controls.Add(this._searchButton);
      this._searchButtonsPanel.Controls.Add(this._resetCriteriaButton);
      this._searchButtonsPanel.Dock = System.Windows.Forms.DockStyle.Fill;
      this._searchButtonsPanel.Location = new System.Drawing.Point(122, 76);
      this._searchButtonsPanel.Margin = new System.Windows.Forms.Padding(0);
      this._searchButtonsPanel.Name = "_searchButtonsPanel";
      this._searchButtonsPanel.Size = new System.Drawing.Size(706, 52);
      this._searchButtonsPanel.TabIndex = 16;
      // 
      // _mainTableLayoutPanel
      // 
      this._mainTableLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this._mainTableLayoutPanel.ColumnCount = 2;
      this._mainTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this._mainTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 180F));
      this._mainTableLayoutPanel.Controls.Add(this._filterTableLayoutPanel, 0, 0);
      this._mainTableLayoutPanel.Controls.Add(this._gridPanel, 0, 1);
      this._mainTableLayoutPanel.Controls.Add(this._detailsPanel, 0, 2);
      this._mainTableLayoutPanel.Controls.Add(this._rightButtonPanel, 1, 1);
      this._mainTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
      this._mainTableLayoutPanel.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this._mainTableLayoutPanel.Name = "_mainTableLayoutPanel";
      this._mainTableLayoutPanel.RowCount = 3;
      this._mainTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this._mainTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this._mainTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 231F));
      this._mainTableLayoutPanel.Size = new System.Drawing.Size(1233, 766);
      this._mainTableLayoutPanel.TabIndex = 21;
      // 
      // _rightButtonPanel
      // 
      this._rightButtonPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this._rightButtonPanel.Controls.Add(this._unlinkChannelButton);
      this._rightButtonPanel.Controls.Add(this._selectAllButton);
      this._rightButtonPanel.Controls.Add(this._selectNoneButton);
      this._rightButtonPanel.Controls.Add(this._hideButton);
      this._rightButtonPanel.Controls.Add(this._showButton);
      this._rightButtonPanel.Controls.Add(this._createChannelInButton);
      this._rightButtonPanel.Controls.Add(this._createChannelButton);
      this._rightButtonPanel.Controls.Add(this._mergeButton);
      this._rightButtonPanel.Controls.Add(this._undoMergeButton);
      this._rightButtonPanel.Controls.Add(this._showHideDetailsButton);
      this._rightButtonPanel.Location = new System.Drawing.Point(1053, 132);
      this._rightButtonPanel.Margin = new System.Windows.Forms.Padding(0);
      this._rightButtonPanel.Name = "_rightButtonPanel";
      this._mainTableLayoutPanel.SetRowSpan(this._rightButtonPanel, 2);
      this._rightButtonPanel.Size = new System.Drawing.Size(180, 634);
      this._rightButtonPanel.TabIndex = 11;
      // 
      // _unlinkChannelButton
      // 
      this._unlinkChannelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this._unlinkChannelButton.Location = new System.Drawing.Point(0, 231);
      this._unlinkChannelButton.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this._unlinkChannelButton.Name = "_unlinkChannelButton";
      this._unlinkChannelButton.Size = new System.Drawing.Size(180, 35);
      this._unlinkChannelButton.TabIndex = 6;
      this._unlinkChannelButton.Text = "Unlink Channel";
      this._unlinkChannelButton.UseVisualStyleBackColor = true;
      this._unlinkChannelButton.Click += new System.EventHandler(this._unlinkChannelButton_Click);
      // 
      // _undoMergeButton
      // 
      this._undoMergeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this._undoMergeButton.Location = new System.Drawing.Point(0, 437);
      this._undoMergeButton.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this._undoMergeButton.Name = "_undoMergeButton";
      this._undoMergeButton.Size = new System.Drawing.Size(180, 35);
      this._undoMergeButton.TabIndex = 10;
      this._undoMergeButton.Text = "Undo Merge";
      this._undoMergeButton.UseVisualStyleBackColor = true;
      this._undoMergeButton.Visible = false;
      this._undoMergeButton.Click += new System.EventHandler(this._undoMergeButton_Click);
      // 
      // ServicesPanel
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.SystemColors.Control;
      this.Controls.Add(this._mainTableLayoutPanel);
      this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.Name = "ServicesPanel";
      this.Size = new System.Drawing.Size(1233, 775);
      this.Load += new System.EventHandler(this.ServicesPanel_Load);
      ((System.ComponentModel.ISupportInitialize)(this._servicesGridView)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._servicesBindingSource)).EndInit();
      this._servicesContextMenuStrip.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this._scanDatesBindingSource)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._providerBindingSource)).EndInit();
      this._detailsPanel.ResumeLayout(false);
      this._detailsPanel.PerformLayout();
      this._tuningDetailsTabControl.ResumeLayout(false);
      this._atscTabPage.ResumeLayout(false);
      this._dvbCTabPage.ResumeLayout(false);
      this._dvbSTabPage.ResumeLayout(false);
      this._dvbTTabPage.ResumeLayout(false);
      this._gridPanel.ResumeLayout(false);
      this._gridPanel.PerformLayout();
      this._filterTableLayoutPanel.ResumeLayout(false);
      this._filterTableLayoutPanel.PerformLayout();
      this._searchButtonsPanel.ResumeLayout(false);
      this._mainTableLayoutPanel.ResumeLayout(false);
      this._rightButtonPanel.ResumeLayout(false);
      this.ResumeLayout(false);

    }

    #endregion

    /// <summary>
    /// Owns the binding sources and the context menu created in InitializeComponent; Dispose
    /// releases it.
    /// </summary>
    private System.ComponentModel.IContainer components;
    /// <summary>
    /// Bound to _servicesBindingSource. Its column order (LCN, Name, DVB-C, DVB-S, DVB-T, ATSC,
    /// Linked To) is used by index in DataBindingComplete and in the Apps-key handler.
    /// </summary>
    private System.Windows.Forms.DataGridView _servicesGridView;
    private System.Windows.Forms.ComboBox _serviceTypeComboBox;
    private System.Windows.Forms.Label _channelTypeLlabel;
    private System.Windows.Forms.Label _providerLabel;
    private System.Windows.Forms.ComboBox _encryptionComboBox;
    private System.Windows.Forms.ComboBox _visibilityComboBox;
    private System.Windows.Forms.Label _VisibilityLabel;
    private System.Windows.Forms.ComboBox _cardTypeComboBox;
    private System.Windows.Forms.ComboBox _scanDatesComboBox;
    private System.Windows.Forms.Label _scanDateLabel;
    private System.Windows.Forms.Button _hideButton;
    private System.Windows.Forms.Button _showButton;
    private System.Windows.Forms.Panel _detailsPanel;
    private System.Windows.Forms.Panel _gridPanel;
    private System.Windows.Forms.Label _channelDetailsLabel;
    /// <summary>
    /// The designer sets only its item type. Each reload replaces its DataSource with a new
    /// SortableBindingList.
    /// </summary>
    private System.Windows.Forms.BindingSource _servicesBindingSource;
    /// <summary>
    /// Filled by FillScanDatesComboBox with UiScanDate items.
    /// </summary>
    private System.Windows.Forms.BindingSource _scanDatesBindingSource;
    private System.Windows.Forms.Button _searchButton;
    private System.Windows.Forms.Button _resetCriteriaButton;
    /// <summary>
    /// ShowHideTabPage removes and re-adds tuning pages at run time, so this control may hold fewer
    /// than four pages.
    /// </summary>
    private System.Windows.Forms.TabControl _tuningDetailsTabControl;
    private System.Windows.Forms.TabPage _dvbTTabPage;
    private System.Windows.Forms.TabPage _dvbSTabPage;
    private System.Windows.Forms.TabPage _dvbCTabPage;
    private BelveNo.Recorder.UI.Console.UserControls.DvbTTuningDetails _dvbTTuningDetails;
    private BelveNo.Recorder.UI.Console.UserControls.DvbSTuningDetails _dvbSTuningDetails;
    private BelveNo.Recorder.UI.Console.UserControls.DvbCTuningDetails _dvbCTuningDetails;
    private System.Windows.Forms.ComboBox _providerComboBox;
    /// <summary>
    /// Filled by FillProvidersComboBox with UiProvider items.
    /// </summary>
    private System.Windows.Forms.BindingSource _providerBindingSource;
    private System.Windows.Forms.Button _selectNoneButton;
    private System.Windows.Forms.Button _selectAllButton;
    private System.Windows.Forms.Label _channelNameLabel;
    private System.Windows.Forms.TextBox _serviceNameTextBox;
    private System.Windows.Forms.TabPage _atscTabPage;
    private BelveNo.Recorder.UI.Console.UserControls.AtscTuningDetails _atscTuningDetails;
    private System.Windows.Forms.Button _createChannelButton;
    private System.Windows.Forms.Button _createChannelInButton;
    private System.Windows.Forms.Button _showHideDetailsButton;
    private System.Windows.Forms.TableLayoutPanel _filterTableLayoutPanel;
    private System.Windows.Forms.Panel _searchButtonsPanel;
    /// <summary>
    /// Row 2 holds _detailsPanel, and ToggleDetailsPanel rewrites that row's fixed height.
    /// </summary>
    private System.Windows.Forms.TableLayoutPanel _mainTableLayoutPanel;
    private System.Windows.Forms.Label _noServicesFoundLabel;
    /// <summary>
    /// Hidden by default in the designer. EnableButtons shows it only when the cards differ in
    /// type.
    /// </summary>
    private System.Windows.Forms.Button _mergeButton;
    private System.Windows.Forms.Panel _rightButtonPanel;
    /// <summary>
    /// Hidden by default. It is shown together with the Merge button and is enabled only for a
    /// single merged service.
    /// </summary>
    private System.Windows.Forms.Button _undoMergeButton;
    private System.Windows.Forms.DataGridViewTextBoxColumn _lcnColumn;
    /// <summary>
    /// The only editable column. A rename typed here changes the row's DisplayName, which
    /// CreateSelectedChannels uses as the channel name.
    /// </summary>
    private System.Windows.Forms.DataGridViewTextBoxColumn _displayNameColumn;
    /// <summary>
    /// Image columns with no DataPropertyName. DataBindingComplete fills their cells by hand and
    /// shows each column only when a listed service offers that tuner type.
    /// </summary>
    private System.Windows.Forms.DataGridViewImageColumn _dvbcColumnName;
    private System.Windows.Forms.DataGridViewImageColumn _dvbsColumnName;
    private System.Windows.Forms.DataGridViewImageColumn _dvbtColumnName;
    private System.Windows.Forms.DataGridViewImageColumn _atscColumnName;
    /// <summary>
    /// Bound to LinkedChannelName and read-only, so links change only through the create and unlink
    /// buttons.
    /// </summary>
    private System.Windows.Forms.DataGridViewTextBoxColumn _channelNameColumn;
    private System.Windows.Forms.Button _unlinkChannelButton;
    private System.Windows.Forms.ContextMenuStrip _servicesContextMenuStrip;
    /// <summary>
    /// Has F2 as its shortcut key. Clicks on it are handled in the context menu's ItemClicked
    /// handler, which starts an edit of the name cell.
    /// </summary>
    private System.Windows.Forms.ToolStripMenuItem _renameToolStripMenuItem;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
    private System.Windows.Forms.ToolStripMenuItem _changeEPGPIDToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem _changeTextEncodingToolStripMenuItem;
  }
}
