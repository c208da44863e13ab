using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.Entities;
using BelveNo.Recorder.UI.Process;
using BelveNo.Recorder.UI.Process.CardMapping;

namespace BelveNo.Recorder.UI.Console.Panels
{
  /// <summary>
  /// Maps services to a card: the services found by the filter stand in two lists, not mapped and
  /// mapped, and the user moves them between the two before saving.
  /// </summary>
  public class CardMappingPanel : ContentPanel
  {
    private const string _allProvidersText = "(All providers)";
    private CardMappingModel _model;
    private CardMappingController _controller;
    private CardMappingFilter _filter;
    private ComboBox _cardComboBox = new ComboBox() { DropDownStyle = ComboBoxStyle.DropDownList, Width = 250, DisplayMember = "FullName" };
    private ComboBox _serviceTypeComboBox = new ComboBox() { DropDownStyle = ComboBoxStyle.DropDownList, Width = 80 };
    private ComboBox _providerComboBox = new ComboBox() { DropDownStyle = ComboBoxStyle.DropDownList, Width = 180 };
    private TextBox _serviceNameTextBox = new TextBox() { Width = 120 };
    private Button _searchButton = new Button() { Text = "Search", AutoSize = true };
    private DataGridView _unmappedGridView = CreateGridView();
    private DataGridView _mappedGridView = CreateGridView();
    private Button _mapButton = new Button() { Text = "Map >", AutoSize = true };
    private Button _unmapButton = new Button() { Text = "< Unmap", AutoSize = true };
    private Label _unmappedCountLabel = new Label() { AutoSize = true };
    private Label _mappedCountLabel = new Label() { AutoSize = true };

    public CardMappingPanel()
    {
      _serviceTypeComboBox.Items.AddRange(new object[] { "TV", "Radio" });
      FlowLayoutPanel filterPanel = new FlowLayoutPanel() { Dock = DockStyle.Fill, AutoSize = true };
      filterPanel.Controls.AddRange(new Control[] { new Label() { Text = "Card:", AutoSize = true }, _cardComboBox,
        new Label() { Text = "Type:", AutoSize = true }, _serviceTypeComboBox, new Label() { Text = "Provider:", AutoSize = true }, _providerComboBox,
        new Label() { Text = "Name:", AutoSize = true }, _serviceNameTextBox, _searchButton });
      FlowLayoutPanel buttonsPanel = new FlowLayoutPanel() { FlowDirection = FlowDirection.TopDown, AutoSize = true, Anchor = AnchorStyles.None };
      buttonsPanel.Controls.AddRange(new Control[] { _mapButton, _unmapButton });
      TableLayoutPanel table = new TableLayoutPanel() { Dock = DockStyle.Fill, ColumnCount = 3, RowCount = 4 };
      table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
      table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
      table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
      table.RowStyles.Add(new RowStyle(SizeType.AutoSize));
      table.RowStyles.Add(new RowStyle(SizeType.AutoSize));
      table.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
      table.RowStyles.Add(new RowStyle(SizeType.AutoSize));
      table.Controls.Add(filterPanel, 0, 0);
      table.SetColumnSpan(filterPanel, 3);
      table.Controls.Add(new Label() { Text = "Services not mapped to the card:", AutoSize = true }, 0, 1);
      table.Controls.Add(new Label() { Text = "Services mapped to the card:", AutoSize = true }, 2, 1);
      table.Controls.Add(_unmappedGridView, 0, 2);
      table.Controls.Add(buttonsPanel, 1, 2);
      table.Controls.Add(_mappedGridView, 2, 2);
      table.Controls.Add(_unmappedCountLabel, 0, 3);
      table.Controls.Add(_mappedCountLabel, 2, 3);
      this.Controls.Add(table);

      this.Load += CardMappingPanel_Load;
      _cardComboBox.SelectedIndexChanged += _cardComboBox_SelectedIndexChanged;
      _searchButton.Click += delegate { Search(); };
      _mapButton.Click += delegate { MoveSelected(_unmappedGridView, _model.UserChannelsToMap, _model.UserChannelsToUnmap); };
      _unmapButton.Click += delegate { MoveSelected(_mappedGridView, _model.UserChannelsToUnmap, _model.UserChannelsToMap); };
    }

    private static DataGridView CreateGridView()
    {
      DataGridView gridView = new DataGridView() { Dock = DockStyle.Fill, AutoGenerateColumns = false, AllowUserToAddRows = false, ReadOnly = true,
        SelectionMode = DataGridViewSelectionMode.FullRowSelect, RowHeadersVisible = false };
      gridView.Columns.Add(new DataGridViewTextBoxColumn() { DataPropertyName = "LogicalChannelNumber", HeaderText = "LCN", Width = 40 });
      gridView.Columns.Add(new DataGridViewTextBoxColumn() { DataPropertyName = "DisplayName", HeaderText = "Name", Width = 150 });
      gridView.Columns.Add(new DataGridViewTextBoxColumn() { DataPropertyName = "ProviderName", HeaderText = "Provider", Width = 110 });
      Utility.ResizeDataGridViewColumnsForCurrentDpi(gridView);
      return gridView;
    }

    public override string Title
    {
      get { return "Card/Service Mapping"; }
    }

    private void CardMappingPanel_Load(object sender, EventArgs e)
    {
      try
      {
        Cursor.Current = Cursors.WaitCursor;
        _model = new CardMappingModel();
        _controller = new CardMappingController(_model);
        _controller.Initialize(this.MainForm.RecorderTunerAdminAgent);
        _serviceTypeComboBox.SelectedIndex = 0;
        _cardComboBox.DataSource = UiCard.ToUiCards(_model.Cards);
        this.MainForm.SetMenuMode(MainMenuMode.SaveApplyCancel);
        this.MainForm.AcceptButton = _searchButton;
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

    public override void OnClosed()
    {
      this.MainForm.AcceptButton = null;
      this.MainForm.SetMenuMode(MainMenuMode.Normal);
      base.OnClosed();
    }

    private void _cardComboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
      UiCard uiCard = _cardComboBox.SelectedItem as UiCard;
      if (uiCard == null || (_model.CurrentCard != null && uiCard.CardId == _model.CurrentCard.CardId) || !SaveChanges(true))
      {
        return;
      }
      try
      {
        Cursor.Current = Cursors.WaitCursor;
        _model.CurrentCard = uiCard.Card;
        _model.UserChannelsToMap.Clear();
        _model.UserChannelsToUnmap.Clear();
        _controller.GetChannelProvidersForMapping(this.MainForm.RecorderTunerAdminAgent, uiCard.CardId, false);
        _controller.GetChannelProvidersForMapping(this.MainForm.RecorderTunerAdminAgent, uiCard.CardId, true);
        List<string> providers = new List<string>() { _allProvidersText };
        foreach (string provider in _model.UnMappedChannelProviders.Concat(_model.MappedChannelProviders))
        {
          if (!String.IsNullOrEmpty(provider) && !providers.Contains(provider))
          {
            providers.Add(provider);
          }
        }
        _providerComboBox.DataSource = providers;
      }
      catch (Exception ex)
      {
        MessageBox.Show(this, ex.Message, null, MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
      finally
      {
        Cursor.Current = Cursors.Default;
      }
      Search();
    }

    private void Search()
    {
      if (_model.CurrentCard == null)
      {
        return;
      }
      try
      {
        Cursor.Current = Cursors.WaitCursor;
        string provider = (string)_providerComboBox.SelectedItem;
        _filter = new CardMappingFilter()
        {
          CardId = _model.CurrentCard.CardId,
          ServiceType = (ServiceType)_serviceTypeComboBox.SelectedIndex,
          ProviderName = (provider == _allProvidersText) ? null : provider,
          ServiceDisplayName = _serviceNameTextBox.Text.Trim()
        };
        _controller.GetUnmappedChannelsByCardMappingFilter(this.MainForm.RecorderTunerAdminAgent, _filter.CardId, false, _filter.ServiceType,
          _filter.ProviderName, _filter.ServiceDisplayName, CardMappingModel.MaxResults);
        _controller.GetMappedChannelsByCardMappingFilter(this.MainForm.RecorderTunerAdminAgent, _filter.CardId, true, _filter.ServiceType,
          _filter.ProviderName, _filter.ServiceDisplayName, CardMappingModel.MaxResults);
        ShowLists();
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
    /// Shows the found services with the user's unsaved moves applied.
    /// </summary>
    private void ShowLists()
    {
      ShowList(_unmappedGridView, _unmappedCountLabel, _model.UnmappedChannels, _model.NumberOfUnmappedChannelsInCurrentFilter,
        _model.UserChannelsToMap, _model.UserChannelsToUnmap);
      ShowList(_mappedGridView, _mappedCountLabel, _model.MappedChannels, _model.NumberOfMappedChannelsInCurrentFilter,
        _model.UserChannelsToUnmap, _model.UserChannelsToMap);
    }

    private void ShowList(DataGridView gridView, Label countLabel, List<ServiceSummary> found, int foundCount,
      Dictionary<Guid, UiServiceSummary> movedOut, Dictionary<Guid, UiServiceSummary> movedIn)
    {
      SortableBindingList<UiServiceSummary> list = new SortableBindingList<UiServiceSummary>();
      foreach (UiServiceSummary uiServiceSummary in UiServiceSummary.ToUiServiceSummaries(found))
      {
        if (!movedOut.ContainsKey(uiServiceSummary.ServiceId))
        {
          list.Add(uiServiceSummary);
        }
      }
      foreach (UiServiceSummary uiServiceSummary in movedIn.Values)
      {
        if (uiServiceSummary.MatchesFilter(_filter) && uiServiceSummary.ServiceSummary.ServiceType == _filter.ServiceType)
        {
          list.Add(uiServiceSummary);
        }
      }
      gridView.DataSource = list;
      // More services than the maximum come back as an empty list with their count.
      countLabel.Text = (foundCount > CardMappingModel.MaxResults) ?
        foundCount + " services match; please narrow the filter." : list.Count + " services";
    }

    private void MoveSelected(DataGridView gridView, Dictionary<Guid, UiServiceSummary> moveTo, Dictionary<Guid, UiServiceSummary> moveBack)
    {
      if (gridView.SelectedRows.Count == 0)
      {
        MessageBox.Show(this, "Please select the services to move.", null, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        return;
      }
      foreach (DataGridViewRow row in gridView.SelectedRows)
      {
        UiServiceSummary uiServiceSummary = (UiServiceSummary)row.DataBoundItem;
        // A service moved back before saving just drops its earlier move.
        if (!moveBack.Remove(uiServiceSummary.ServiceId))
        {
          moveTo[uiServiceSummary.ServiceId] = new UiServiceSummary(uiServiceSummary.ServiceSummary, true);
        }
      }
      ShowLists();
    }

    private bool SaveChanges(bool ask)
    {
      if (_model.HasChanges() &&
          (!ask || MessageBox.Show(this, "Do you want to save your changes ?", "Unsaved changes", MessageBoxButtons.YesNo) == DialogResult.Yes))
      {
        try
        {
          Cursor.Current = Cursors.WaitCursor;
          _controller.SaveCardMappings(this.MainForm.RecorderTunerAdminAgent, null, false, null, null, null);
        }
        catch (Exception ex)
        {
          MessageBox.Show(this, ex.Message, null, MessageBoxButtons.OK, MessageBoxIcon.Error);
          return false;
        }
        finally
        {
          Cursor.Current = Cursors.Default;
        }
      }
      return true;
    }

    public override void OnSave()
    {
      if (SaveChanges(false))
      {
        ClosePanel();
      }
    }

    public override void OnApply()
    {
      SaveChanges(false);
      Search();
    }
  }
}
