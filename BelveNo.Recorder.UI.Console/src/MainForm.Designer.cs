namespace BelveNo.Recorder.UI.Console
{
  partial class MainForm
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    #region Designer code

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
      this._mainTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
      this._contentContainer = new System.Windows.Forms.Panel();
      this._menuTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
      this._menuPanel = new System.Windows.Forms.Panel();
      this._menuFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
      this._cardsLabel = new BelveNo.Recorder.UI.Console.Controls.MenuHeaderLabel();
      this._cardsLinkLabel = new BelveNo.Recorder.UI.Console.Controls.MenuItemLinkLabel();
      this._satellitesLinkLabel = new BelveNo.Recorder.UI.Console.Controls.MenuItemLinkLabel();
      this._scanLinkLabel = new BelveNo.Recorder.UI.Console.Controls.MenuItemLinkLabel();
      this._statusLinkLabel = new BelveNo.Recorder.UI.Console.Controls.MenuItemLinkLabel();
      this._channelsMenuHeaderLabel = new BelveNo.Recorder.UI.Console.Controls.MenuHeaderLabel();
      this._linkedChannelsLinkLabel = new BelveNo.Recorder.UI.Console.Controls.MenuItemLinkLabel();
      this._channelsLinkLabel = new BelveNo.Recorder.UI.Console.Controls.MenuItemLinkLabel();
      this._cardMappingMenuItemLinkLabel = new BelveNo.Recorder.UI.Console.Controls.MenuItemLinkLabel();
      this._miscLabel = new BelveNo.Recorder.UI.Console.Controls.MenuHeaderLabel();
      this._settingsMenuItemLinkLabel = new BelveNo.Recorder.UI.Console.Controls.MenuItemLinkLabel();
      this._aboutLinkLabel = new BelveNo.Recorder.UI.Console.Controls.MenuItemLinkLabel();
      this._saveCancelFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
      this._actionsMenuHeaderLabel = new BelveNo.Recorder.UI.Console.Controls.MenuHeaderLabel();
      this._saveMenuItemLinkLabel = new BelveNo.Recorder.UI.Console.Controls.MenuItemLinkLabel();
      this._applyMenuItemLinkLabel = new BelveNo.Recorder.UI.Console.Controls.MenuItemLinkLabel();
      this._cancelMenuItemLinkLabel = new BelveNo.Recorder.UI.Console.Controls.MenuItemLinkLabel();
      this._mainTableLayoutPanel.SuspendLayout();
      this._menuTableLayoutPanel.SuspendLayout();
      this._menuPanel.SuspendLayout();
      this._menuFlowLayoutPanel.SuspendLayout();
      this._saveCancelFlowLayoutPanel.SuspendLayout();
      this.SuspendLayout();
      // 
      // _mainTableLayoutPanel
      // 
      this._mainTableLayoutPanel.ColumnCount = 2;
      this._mainTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 200F));
      this._mainTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this._mainTableLayoutPanel.Controls.Add(this._contentContainer, 1, 0);
      this._mainTableLayoutPanel.Controls.Add(this._menuTableLayoutPanel, 0, 0);
      this._mainTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
      this._mainTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
      this._mainTableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
      this._mainTableLayoutPanel.Name = "_mainTableLayoutPanel";
      this._mainTableLayoutPanel.RowCount = 1;
      this._mainTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this._mainTableLayoutPanel.Size = new System.Drawing.Size(984, 664);
      this._mainTableLayoutPanel.TabIndex = 0;
      // 
      // _contentContainer
      // 
      this._contentContainer.Dock = System.Windows.Forms.DockStyle.Fill;
      this._contentContainer.Location = new System.Drawing.Point(208, 8);
      this._contentContainer.Margin = new System.Windows.Forms.Padding(8);
      this._contentContainer.Name = "_contentContainer";
      this._contentContainer.Size = new System.Drawing.Size(768, 648);
      this._contentContainer.TabIndex = 0;
      // 
      // _menuTableLayoutPanel
      // 
      this._menuTableLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this._menuTableLayoutPanel.BackColor = System.Drawing.Color.Silver;
      this._menuTableLayoutPanel.ColumnCount = 2;
      this._menuTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this._menuTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 1F));
      this._menuTableLayoutPanel.Controls.Add(this._menuPanel, 0, 0);
      this._menuTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
      this._menuTableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
      this._menuTableLayoutPanel.Name = "_menuTableLayoutPanel";
      this._menuTableLayoutPanel.RowCount = 1;
      this._menuTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this._menuTableLayoutPanel.Size = new System.Drawing.Size(200, 664);
      this._menuTableLayoutPanel.TabIndex = 3;
      // 
      // _menuPanel
      // 
      this._menuPanel.BackColor = System.Drawing.SystemColors.ControlLightLight;
      this._menuPanel.Controls.Add(this._menuFlowLayoutPanel);
      this._menuPanel.Controls.Add(this._saveCancelFlowLayoutPanel);
      this._menuPanel.Dock = System.Windows.Forms.DockStyle.Fill;
      this._menuPanel.Location = new System.Drawing.Point(0, 0);
      this._menuPanel.Margin = new System.Windows.Forms.Padding(0);
      this._menuPanel.Name = "_menuPanel";
      this._menuPanel.Size = new System.Drawing.Size(199, 664);
      this._menuPanel.TabIndex = 28;
      // 
      // _menuFlowLayoutPanel
      // 
      this._menuFlowLayoutPanel.BackColor = System.Drawing.SystemColors.ControlLightLight;
      this._menuFlowLayoutPanel.Controls.Add(this._cardsLabel);
      this._menuFlowLayoutPanel.Controls.Add(this._cardsLinkLabel);
      this._menuFlowLayoutPanel.Controls.Add(this._satellitesLinkLabel);
      this._menuFlowLayoutPanel.Controls.Add(this._scanLinkLabel);
      this._menuFlowLayoutPanel.Controls.Add(this._statusLinkLabel);
      this._menuFlowLayoutPanel.Controls.Add(this._channelsMenuHeaderLabel);
      this._menuFlowLayoutPanel.Controls.Add(this._linkedChannelsLinkLabel);
      this._menuFlowLayoutPanel.Controls.Add(this._channelsLinkLabel);
      this._menuFlowLayoutPanel.Controls.Add(this._cardMappingMenuItemLinkLabel);
      this._menuFlowLayoutPanel.Controls.Add(this._miscLabel);
      this._menuFlowLayoutPanel.Controls.Add(this._settingsMenuItemLinkLabel);
      this._menuFlowLayoutPanel.Controls.Add(this._aboutLinkLabel);
      this._menuFlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
      this._menuFlowLayoutPanel.Location = new System.Drawing.Point(0, 0);
      this._menuFlowLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
      this._menuFlowLayoutPanel.Name = "_menuFlowLayoutPanel";
      this._menuFlowLayoutPanel.Padding = new System.Windows.Forms.Padding(3, 6, 0, 0);
      this._menuFlowLayoutPanel.Size = new System.Drawing.Size(199, 664);
      this._menuFlowLayoutPanel.TabIndex = 0;
      // 
      // _cardsLabel
      // 
      this._cardsLabel.AutoSize = true;
      this._menuFlowLayoutPanel.SetFlowBreak(this._cardsLabel, true);
      this._cardsLabel.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this._cardsLabel.Location = new System.Drawing.Point(6, 7);
      this._cardsLabel.Margin = new System.Windows.Forms.Padding(3, 1, 3, 5);
      this._cardsLabel.Name = "_cardsLabel";
      this._cardsLabel.Size = new System.Drawing.Size(95, 14);
      this._cardsLabel.TabIndex = 2;
      this._cardsLabel.Text = "Tuner Cards";
      // 
      // _cardsLinkLabel
      // 
      this._cardsLinkLabel.AutoSize = true;
      this._menuFlowLayoutPanel.SetFlowBreak(this._cardsLinkLabel, true);
      this._cardsLinkLabel.Font = new System.Drawing.Font("Verdana", 8.25F);
      this._cardsLinkLabel.Location = new System.Drawing.Point(6, 26);
      this._cardsLinkLabel.Margin = new System.Windows.Forms.Padding(3, 0, 3, 5);
      this._cardsLinkLabel.Name = "_cardsLinkLabel";
      this._cardsLinkLabel.Size = new System.Drawing.Size(59, 13);
      this._cardsLinkLabel.TabIndex = 3;
      this._cardsLinkLabel.TabStop = true;
      this._cardsLinkLabel.Text = "Cards";
      this._cardsLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._cardsLinkLabel_LinkClicked);
      // 
      // _satellitesLinkLabel
      // 
      this._satellitesLinkLabel.AutoSize = true;
      this._menuFlowLayoutPanel.SetFlowBreak(this._satellitesLinkLabel, true);
      this._satellitesLinkLabel.Font = new System.Drawing.Font("Verdana", 8.25F);
      this._satellitesLinkLabel.Location = new System.Drawing.Point(6, 44);
      this._satellitesLinkLabel.Margin = new System.Windows.Forms.Padding(3, 0, 3, 5);
      this._satellitesLinkLabel.Name = "_satellitesLinkLabel";
      this._satellitesLinkLabel.Size = new System.Drawing.Size(77, 13);
      this._satellitesLinkLabel.TabIndex = 4;
      this._satellitesLinkLabel.TabStop = true;
      this._satellitesLinkLabel.Text = "Satellites";
      this._satellitesLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._satellitesLinkLabel_LinkClicked);
      // 
      // _scanLinkLabel
      // 
      this._scanLinkLabel.AutoSize = true;
      this._menuFlowLayoutPanel.SetFlowBreak(this._scanLinkLabel, true);
      this._scanLinkLabel.Font = new System.Drawing.Font("Verdana", 8.25F);
      this._scanLinkLabel.Location = new System.Drawing.Point(6, 62);
      this._scanLinkLabel.Margin = new System.Windows.Forms.Padding(3, 0, 3, 5);
      this._scanLinkLabel.Name = "_scanLinkLabel";
      this._scanLinkLabel.Size = new System.Drawing.Size(106, 13);
      this._scanLinkLabel.TabIndex = 5;
      this._scanLinkLabel.TabStop = true;
      this._scanLinkLabel.Text = "Scan Services";
      this._scanLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._scanMenuItemLinkLabel_LinkClicked);
      // 
      // _statusLinkLabel
      // 
      this._statusLinkLabel.AutoSize = true;
      this._menuFlowLayoutPanel.SetFlowBreak(this._statusLinkLabel, true);
      this._statusLinkLabel.Font = new System.Drawing.Font("Verdana", 8.25F);
      this._statusLinkLabel.Location = new System.Drawing.Point(6, 80);
      this._statusLinkLabel.Margin = new System.Windows.Forms.Padding(3, 0, 3, 5);
      this._statusLinkLabel.Name = "_statusLinkLabel";
      this._statusLinkLabel.Size = new System.Drawing.Size(61, 13);
      this._statusLinkLabel.TabIndex = 6;
      this._statusLinkLabel.TabStop = true;
      this._statusLinkLabel.Text = "Status";
      this._statusLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._statusLinkLabel_LinkClicked);
      // 
      // _channelsMenuHeaderLabel
      // 
      this._channelsMenuHeaderLabel.AutoSize = true;
      this._menuFlowLayoutPanel.SetFlowBreak(this._channelsMenuHeaderLabel, true);
      this._channelsMenuHeaderLabel.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this._channelsMenuHeaderLabel.Location = new System.Drawing.Point(6, 99);
      this._channelsMenuHeaderLabel.Margin = new System.Windows.Forms.Padding(3, 1, 3, 5);
      this._channelsMenuHeaderLabel.Name = "_channelsMenuHeaderLabel";
      this._channelsMenuHeaderLabel.Size = new System.Drawing.Size(150, 14);
      this._channelsMenuHeaderLabel.TabIndex = 7;
      this._channelsMenuHeaderLabel.Text = "Channels && Services";
      // 
      // _linkedChannelsLinkLabel
      // 
      this._linkedChannelsLinkLabel.AutoSize = true;
      this._menuFlowLayoutPanel.SetFlowBreak(this._linkedChannelsLinkLabel, true);
      this._linkedChannelsLinkLabel.Font = new System.Drawing.Font("Verdana", 8.25F);
      this._linkedChannelsLinkLabel.Location = new System.Drawing.Point(6, 118);
      this._linkedChannelsLinkLabel.Margin = new System.Windows.Forms.Padding(3, 0, 3, 5);
      this._linkedChannelsLinkLabel.Name = "_linkedChannelsLinkLabel";
      this._linkedChannelsLinkLabel.Size = new System.Drawing.Size(78, 13);
      this._linkedChannelsLinkLabel.TabIndex = 8;
      this._linkedChannelsLinkLabel.TabStop = true;
      this._linkedChannelsLinkLabel.Text = "Channels";
      this._linkedChannelsLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._linkedChannelsLinkLabel_LinkClicked);
      // 
      // _channelsLinkLabel
      // 
      this._channelsLinkLabel.AutoSize = true;
      this._menuFlowLayoutPanel.SetFlowBreak(this._channelsLinkLabel, true);
      this._channelsLinkLabel.Font = new System.Drawing.Font("Verdana", 8.25F);
      this._channelsLinkLabel.Location = new System.Drawing.Point(6, 136);
      this._channelsLinkLabel.Margin = new System.Windows.Forms.Padding(3, 0, 3, 5);
      this._channelsLinkLabel.Name = "_channelsLinkLabel";
      this._channelsLinkLabel.Size = new System.Drawing.Size(74, 13);
      this._channelsLinkLabel.TabIndex = 9;
      this._channelsLinkLabel.TabStop = true;
      this._channelsLinkLabel.Text = "Services";
      this._channelsLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._channelsLinkLabel_LinkClicked);
      // 
      // _cardMappingMenuItemLinkLabel
      // 
      this._cardMappingMenuItemLinkLabel.AutoSize = true;
      this._menuFlowLayoutPanel.SetFlowBreak(this._cardMappingMenuItemLinkLabel, true);
      this._cardMappingMenuItemLinkLabel.Font = new System.Drawing.Font("Verdana", 8.25F);
      this._cardMappingMenuItemLinkLabel.Location = new System.Drawing.Point(6, 154);
      this._cardMappingMenuItemLinkLabel.Margin = new System.Windows.Forms.Padding(3, 0, 3, 5);
      this._cardMappingMenuItemLinkLabel.Name = "_cardMappingMenuItemLinkLabel";
      this._cardMappingMenuItemLinkLabel.Size = new System.Drawing.Size(152, 13);
      this._cardMappingMenuItemLinkLabel.TabIndex = 10;
      this._cardMappingMenuItemLinkLabel.TabStop = true;
      this._cardMappingMenuItemLinkLabel.Text = "Card/Service Mapping";
      this._cardMappingMenuItemLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._cardMappingMenuItemLinkLabel_LinkClicked);
      // 
      // _miscLabel
      // 
      this._miscLabel.AutoSize = true;
      this._menuFlowLayoutPanel.SetFlowBreak(this._miscLabel, true);
      this._miscLabel.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this._miscLabel.Location = new System.Drawing.Point(6, 173);
      this._miscLabel.Margin = new System.Windows.Forms.Padding(3, 1, 3, 5);
      this._miscLabel.Name = "_miscLabel";
      this._miscLabel.Size = new System.Drawing.Size(107, 14);
      this._miscLabel.TabIndex = 11;
      this._miscLabel.Text = "Miscellaneous";
      // 
      // _settingsMenuItemLinkLabel
      // 
      this._settingsMenuItemLinkLabel.AutoSize = true;
      this._menuFlowLayoutPanel.SetFlowBreak(this._settingsMenuItemLinkLabel, true);
      this._settingsMenuItemLinkLabel.Font = new System.Drawing.Font("Verdana", 8.25F);
      this._settingsMenuItemLinkLabel.Location = new System.Drawing.Point(6, 192);
      this._settingsMenuItemLinkLabel.Margin = new System.Windows.Forms.Padding(3, 0, 3, 5);
      this._settingsMenuItemLinkLabel.Name = "_settingsMenuItemLinkLabel";
      this._settingsMenuItemLinkLabel.Size = new System.Drawing.Size(71, 13);
      this._settingsMenuItemLinkLabel.TabIndex = 12;
      this._settingsMenuItemLinkLabel.TabStop = true;
      this._settingsMenuItemLinkLabel.Text = "Settings";
      this._settingsMenuItemLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._settingsMenuItemLinkLabel_LinkClicked);
      // 
      // _aboutLinkLabel
      // 
      this._aboutLinkLabel.AutoSize = true;
      this._menuFlowLayoutPanel.SetFlowBreak(this._aboutLinkLabel, true);
      this._aboutLinkLabel.Font = new System.Drawing.Font("Verdana", 8.25F);
      this._aboutLinkLabel.Location = new System.Drawing.Point(6, 210);
      this._aboutLinkLabel.Margin = new System.Windows.Forms.Padding(3, 0, 3, 5);
      this._aboutLinkLabel.Name = "_aboutLinkLabel";
      this._aboutLinkLabel.Size = new System.Drawing.Size(122, 13);
      this._aboutLinkLabel.TabIndex = 13;
      this._aboutLinkLabel.TabStop = true;
      this._aboutLinkLabel.Text = "About BELVENO";
      this._aboutLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._aboutLinkLabel_LinkClicked);
      // 
      // _saveCancelFlowLayoutPanel
      // 
      this._saveCancelFlowLayoutPanel.BackColor = System.Drawing.SystemColors.ControlLightLight;
      this._saveCancelFlowLayoutPanel.Controls.Add(this._actionsMenuHeaderLabel);
      this._saveCancelFlowLayoutPanel.Controls.Add(this._saveMenuItemLinkLabel);
      this._saveCancelFlowLayoutPanel.Controls.Add(this._applyMenuItemLinkLabel);
      this._saveCancelFlowLayoutPanel.Controls.Add(this._cancelMenuItemLinkLabel);
      this._saveCancelFlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
      this._saveCancelFlowLayoutPanel.Location = new System.Drawing.Point(0, 0);
      this._saveCancelFlowLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
      this._saveCancelFlowLayoutPanel.Name = "_saveCancelFlowLayoutPanel";
      this._saveCancelFlowLayoutPanel.Padding = new System.Windows.Forms.Padding(3, 6, 0, 0);
      this._saveCancelFlowLayoutPanel.Size = new System.Drawing.Size(199, 664);
      this._saveCancelFlowLayoutPanel.TabIndex = 1;
      // 
      // _actionsMenuHeaderLabel
      // 
      this._actionsMenuHeaderLabel.AutoSize = true;
      this._saveCancelFlowLayoutPanel.SetFlowBreak(this._actionsMenuHeaderLabel, true);
      this._actionsMenuHeaderLabel.Font = new System.Drawing.Font("Verdana", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this._actionsMenuHeaderLabel.Location = new System.Drawing.Point(6, 6);
      this._actionsMenuHeaderLabel.Margin = new System.Windows.Forms.Padding(3, 0, 3, 5);
      this._actionsMenuHeaderLabel.Name = "_actionsMenuHeaderLabel";
      this._actionsMenuHeaderLabel.Size = new System.Drawing.Size(63, 14);
      this._actionsMenuHeaderLabel.TabIndex = 1;
      this._actionsMenuHeaderLabel.Text = "Actions";
      // 
      // _saveMenuItemLinkLabel
      // 
      this._saveMenuItemLinkLabel.AutoSize = true;
      this._saveCancelFlowLayoutPanel.SetFlowBreak(this._saveMenuItemLinkLabel, true);
      this._saveMenuItemLinkLabel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this._saveMenuItemLinkLabel.Location = new System.Drawing.Point(6, 25);
      this._saveMenuItemLinkLabel.Margin = new System.Windows.Forms.Padding(3, 0, 3, 5);
      this._saveMenuItemLinkLabel.Name = "_saveMenuItemLinkLabel";
      this._saveMenuItemLinkLabel.Size = new System.Drawing.Size(54, 13);
      this._saveMenuItemLinkLabel.TabIndex = 2;
      this._saveMenuItemLinkLabel.TabStop = true;
      this._saveMenuItemLinkLabel.Text = "Save";
      this._saveMenuItemLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._saveMenuItemLinkLabel_LinkClicked);
      // 
      // _applyMenuItemLinkLabel
      // 
      this._applyMenuItemLinkLabel.AutoSize = true;
      this._saveCancelFlowLayoutPanel.SetFlowBreak(this._applyMenuItemLinkLabel, true);
      this._applyMenuItemLinkLabel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this._applyMenuItemLinkLabel.Location = new System.Drawing.Point(6, 43);
      this._applyMenuItemLinkLabel.Margin = new System.Windows.Forms.Padding(3, 0, 3, 5);
      this._applyMenuItemLinkLabel.Name = "_applyMenuItemLinkLabel";
      this._applyMenuItemLinkLabel.Size = new System.Drawing.Size(57, 13);
      this._applyMenuItemLinkLabel.TabIndex = 3;
      this._applyMenuItemLinkLabel.TabStop = true;
      this._applyMenuItemLinkLabel.Text = "Apply";
      this._applyMenuItemLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._applyMenuItemLinkLabel_LinkClicked);
      // 
      // _cancelMenuItemLinkLabel
      // 
      this._cancelMenuItemLinkLabel.AutoSize = true;
      this._saveCancelFlowLayoutPanel.SetFlowBreak(this._cancelMenuItemLinkLabel, true);
      this._cancelMenuItemLinkLabel.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this._cancelMenuItemLinkLabel.Location = new System.Drawing.Point(6, 61);
      this._cancelMenuItemLinkLabel.Margin = new System.Windows.Forms.Padding(3, 0, 3, 5);
      this._cancelMenuItemLinkLabel.Name = "_cancelMenuItemLinkLabel";
      this._cancelMenuItemLinkLabel.Size = new System.Drawing.Size(64, 13);
      this._cancelMenuItemLinkLabel.TabIndex = 4;
      this._cancelMenuItemLinkLabel.TabStop = true;
      this._cancelMenuItemLinkLabel.Text = "Cancel";
      this._cancelMenuItemLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._cancelMenuItemLinkLabel_LinkClicked);
      // 
      // MainForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(984, 664);
      this.Controls.Add(this._mainTableLayoutPanel);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MinimumSize = new System.Drawing.Size(1000, 600);
      this.Name = "MainForm";
      this.Text = "BELVENO Recorder Console";
      this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MainForm_FormClosed);
      this.Load += new System.EventHandler(this.MainForm_Load);
      this._mainTableLayoutPanel.ResumeLayout(false);
      this._menuTableLayoutPanel.ResumeLayout(false);
      this._menuPanel.ResumeLayout(false);
      this._menuFlowLayoutPanel.ResumeLayout(false);
      this._menuFlowLayoutPanel.PerformLayout();
      this._saveCancelFlowLayoutPanel.ResumeLayout(false);
      this._saveCancelFlowLayoutPanel.PerformLayout();
      this.ResumeLayout(false);

    }

    #endregion

    private System.Windows.Forms.TableLayoutPanel _mainTableLayoutPanel;
    private System.Windows.Forms.FlowLayoutPanel _menuFlowLayoutPanel;
    private System.Windows.Forms.Panel _contentContainer;
    private System.Windows.Forms.TableLayoutPanel _menuTableLayoutPanel;
    private Controls.MenuHeaderLabel _cardsLabel;
    private System.Windows.Forms.Panel _menuPanel;
    private System.Windows.Forms.FlowLayoutPanel _saveCancelFlowLayoutPanel;
    private Controls.MenuHeaderLabel _actionsMenuHeaderLabel;
    private Controls.MenuItemLinkLabel _saveMenuItemLinkLabel;
    private Controls.MenuItemLinkLabel _cancelMenuItemLinkLabel;
    private Controls.MenuItemLinkLabel _cardsLinkLabel;
    private Controls.MenuItemLinkLabel _channelsLinkLabel;
    private Controls.MenuHeaderLabel _miscLabel;
    private Controls.MenuItemLinkLabel _aboutLinkLabel;
    private Controls.MenuItemLinkLabel _satellitesLinkLabel;
    private Controls.MenuItemLinkLabel _scanLinkLabel;
    private Controls.MenuItemLinkLabel _statusLinkLabel;
    private Controls.MenuHeaderLabel _channelsMenuHeaderLabel;
    private Controls.MenuItemLinkLabel _settingsMenuItemLinkLabel;
    private Controls.MenuItemLinkLabel _linkedChannelsLinkLabel;
    private Controls.MenuItemLinkLabel _cardMappingMenuItemLinkLabel;
    private Controls.MenuItemLinkLabel _applyMenuItemLinkLabel;

  }
}
