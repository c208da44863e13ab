using System;
using System.Windows.Forms;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.UI.Console.UserControls;
using BelveNo.Recorder.UI.Process.Cards;

namespace BelveNo.Recorder.UI.Console.Panels
{
  /// <summary>
  /// The configured cards: enabling, CAM limit, folders and advanced settings of each card, and
  /// deleting cards that are no longer installed.
  /// </summary>
  public class CardsPanel : ContentPanel
  {
    private CardsModel _model;
    private CardsController _controller;
    private Card _selectedCard;
    private DataGridView _cardsGridView = new DataGridView() { Dock = DockStyle.Fill, AutoGenerateColumns = false, AllowUserToAddRows = false,
      AllowUserToDeleteRows = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect, MultiSelect = false, RowHeadersVisible = false };
    private Button _deleteButton = new Button() { Text = "Delete Card", AutoSize = true };
    private CardSettingPaths _cardSettingPaths = new CardSettingPaths() { Dock = DockStyle.Fill };
    private CardSettingAdvanced _cardSettingAdvanced = new CardSettingAdvanced() { Dock = DockStyle.Fill };

    public CardsPanel()
    {
      AddColumn(new DataGridViewTextBoxColumn(), "CardNumber", "#", true, 30);
      AddColumn(new DataGridViewTextBoxColumn(), "Name", "Name", true, 250);
      AddColumn(new DataGridViewTextBoxColumn(), "CardType", "Type", true, 60);
      AddColumn(new DataGridViewCheckBoxColumn(), "IsPresent", "Installed", true, 60);
      AddColumn(new DataGridViewCheckBoxColumn(), "IsEnabled", "Enabled", false, 60);
      AddColumn(new DataGridViewTextBoxColumn(), "CamLimit", "CAM limit", false, 70);
      AddColumn(new DataGridViewCheckBoxColumn(), "IsMdapiEnabled", "MDAPI", false, 60);
      Utility.ResizeDataGridViewColumnsForCurrentDpi(_cardsGridView);

      TabControl tabControl = new TabControl() { Dock = DockStyle.Fill };
      tabControl.TabPages.Add("Folders");
      tabControl.TabPages[0].Controls.Add(_cardSettingPaths);
      tabControl.TabPages.Add("Advanced");
      tabControl.TabPages[1].Controls.Add(_cardSettingAdvanced);
      TableLayoutPanel table = new TableLayoutPanel() { Dock = DockStyle.Fill, ColumnCount = 1, RowCount = 3 };
      table.RowStyles.Add(new RowStyle(SizeType.Percent, 40F));
      table.RowStyles.Add(new RowStyle(SizeType.AutoSize));
      table.RowStyles.Add(new RowStyle(SizeType.Percent, 60F));
      table.Controls.Add(_cardsGridView, 0, 0);
      table.Controls.Add(_deleteButton, 0, 1);
      table.Controls.Add(tabControl, 0, 2);
      this.Controls.Add(table);

      this.Load += CardsPanel_Load;
      _cardsGridView.SelectionChanged += _cardsGridView_SelectionChanged;
      _cardsGridView.DataError += _cardsGridView_DataError;
      _deleteButton.Click += _deleteButton_Click;
    }

    private void AddColumn(DataGridViewColumn column, string propertyName, string headerText, bool readOnly, int width)
    {
      column.DataPropertyName = propertyName;
      column.HeaderText = headerText;
      column.ReadOnly = readOnly;
      column.Width = width;
      _cardsGridView.Columns.Add(column);
    }

    public override string Title
    {
      get { return "Cards"; }
    }

    private void CardsPanel_Load(object sender, EventArgs e)
    {
      try
      {
        Cursor.Current = Cursors.WaitCursor;
        _model = new CardsModel();
        _controller = new CardsController(_model);
        _controller.Initialize(this.MainForm.RecorderTunerAdminAgent);
        // The global folders are read before a card is shown (see CardSettingPaths).
        _cardSettingPaths.RecorderTunerAdminAgent = this.MainForm.RecorderTunerAdminAgent;
        RefreshCards();
        this.MainForm.SetMenuMode(MainMenuMode.SaveCancel);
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
      this.MainForm.SetMenuMode(MainMenuMode.Normal);
      base.OnClosed();
    }

    private void RefreshCards()
    {
      _cardsGridView.DataSource = null;
      _cardsGridView.DataSource = new BindingSource() { DataSource = _model.Cards };
    }

    private void _cardsGridView_SelectionChanged(object sender, EventArgs e)
    {
      // The settings shown so far go back into their card before another card is shown.
      UpdateModel();
      _selectedCard = (_cardsGridView.SelectedRows.Count == 1) ? _cardsGridView.SelectedRows[0].DataBoundItem as Card : null;
      _cardSettingPaths.Card = _selectedCard;
      _cardSettingAdvanced.Card = _selectedCard;
      _deleteButton.Enabled = (_selectedCard != null);
    }

    private void UpdateModel()
    {
      _cardSettingPaths.UpdateModel();
      _cardSettingAdvanced.UpdateModel();
    }

    private void _cardsGridView_DataError(object sender, DataGridViewDataErrorEventArgs e)
    {
      MessageBox.Show(this, "Please enter a whole number.", null, MessageBoxButtons.OK, MessageBoxIcon.Warning);
    }

    private void _deleteButton_Click(object sender, EventArgs e)
    {
      if (_selectedCard == null)
      {
        return;
      }
      if (_selectedCard.IsPresent)
      {
        MessageBox.Show(this, "Only a card that is no longer installed can be deleted.", null, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        return;
      }
      Card card = _selectedCard;
      _selectedCard = null;
      _cardSettingPaths.Card = null;
      _cardSettingAdvanced.Card = null;
      _controller.DeleteCard(card.CardId);
      RefreshCards();
    }

    public override void OnSave()
    {
      try
      {
        Cursor.Current = Cursors.WaitCursor;
        _cardsGridView.EndEdit();
        UpdateModel();
        this.MainForm.RecorderTunerAdminAgent.SaveCards(_model.Cards, true);
        if (_model.DeletedCardIds.Count > 0)
        {
          this.MainForm.RecorderTunerAdminAgent.DeleteCards(_model.DeletedCardIds);
        }
        ClosePanel();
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
  }
}
