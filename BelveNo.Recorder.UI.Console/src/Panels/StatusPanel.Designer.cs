namespace BelveNo.Recorder.UI.Console.Panels
{
    partial class StatusPanel
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            this._activeStreamsGroupBox = new System.Windows.Forms.GroupBox();
            this._refreshButton = new System.Windows.Forms.Button();
            this._stopStreamButton = new System.Windows.Forms.Button();
            this._activeStreamsDataGridView = new System.Windows.Forms.DataGridView();
            this._cardStreamBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this._manualGroupBox = new System.Windows.Forms.GroupBox();
            this._timeshiftButton = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this._durationDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this._durationLabel = new System.Windows.Forms.Label();
            this._recordingFolderTextBox = new System.Windows.Forms.TextBox();
            this._recordingFolderLabel = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this._encryptedChannelsRadioButton = new System.Windows.Forms.RadioButton();
            this._freeToAirChannelsRadioButton = new System.Windows.Forms.RadioButton();
            this._allChannelsRadioButton = new System.Windows.Forms.RadioButton();
            this._radioOrTvPanel = new System.Windows.Forms.Panel();
            this._radioRadioButton = new System.Windows.Forms.RadioButton();
            this._tvRadioButton = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this._channelTypeLabel = new System.Windows.Forms.Label();
            this._recordButton = new System.Windows.Forms.Button();
            this._channelComboBox = new System.Windows.Forms.ComboBox();
            this._channelBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this._channelLabel = new System.Windows.Forms.Label();
            this._providerLabel = new System.Windows.Forms.Label();
            this._cardLabel = new System.Windows.Forms.Label();
            this._providerComboBox = new System.Windows.Forms.ComboBox();
            this._providerBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this._cardComboBox = new System.Windows.Forms.ComboBox();
            this.cardTypeDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.cardFullNameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._fullServiceNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.tuningInfoDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this._activeStreamsGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._activeStreamsDataGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._cardStreamBindingSource)).BeginInit();
            this._manualGroupBox.SuspendLayout();
            this.panel1.SuspendLayout();
            this._radioOrTvPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._channelBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._providerBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // _activeStreamsGroupBox
            // 
            this._activeStreamsGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._activeStreamsGroupBox.Controls.Add(this._refreshButton);
            this._activeStreamsGroupBox.Controls.Add(this._stopStreamButton);
            this._activeStreamsGroupBox.Controls.Add(this._activeStreamsDataGridView);
            this._activeStreamsGroupBox.Location = new System.Drawing.Point(0, 0);
            this._activeStreamsGroupBox.Name = "_activeStreamsGroupBox";
            this._activeStreamsGroupBox.Size = new System.Drawing.Size(822, 257);
            this._activeStreamsGroupBox.TabIndex = 0;
            this._activeStreamsGroupBox.TabStop = false;
            this._activeStreamsGroupBox.Text = "Active Streams";
            // 
            // _refreshButton
            // 
            this._refreshButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._refreshButton.Location = new System.Drawing.Point(714, 228);
            this._refreshButton.Name = "_refreshButton";
            this._refreshButton.Size = new System.Drawing.Size(100, 23);
            this._refreshButton.TabIndex = 10;
            this._refreshButton.Text = "Refresh";
            this._refreshButton.UseVisualStyleBackColor = true;
            this._refreshButton.Click += new System.EventHandler(this._refreshButton_Click);
            // 
            // _stopStreamButton
            // 
            this._stopStreamButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._stopStreamButton.Location = new System.Drawing.Point(8, 228);
            this._stopStreamButton.Name = "_stopStreamButton";
            this._stopStreamButton.Size = new System.Drawing.Size(100, 23);
            this._stopStreamButton.TabIndex = 2;
            this._stopStreamButton.Text = "Stop Stream";
            this._stopStreamButton.UseVisualStyleBackColor = true;
            this._stopStreamButton.Click += new System.EventHandler(this._stopStreamButton_Click);
            // 
            // _activeStreamsDataGridView
            // 
            this._activeStreamsDataGridView.AllowUserToAddRows = false;
            this._activeStreamsDataGridView.AllowUserToDeleteRows = false;
            this._activeStreamsDataGridView.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.WhiteSmoke;
            dataGridViewCellStyle1.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.Color.Silver;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.Color.Black;
            this._activeStreamsDataGridView.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this._activeStreamsDataGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._activeStreamsDataGridView.AutoGenerateColumns = false;
            this._activeStreamsDataGridView.BackgroundColor = System.Drawing.Color.White;
            this._activeStreamsDataGridView.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            this._activeStreamsDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this._activeStreamsDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.cardTypeDataGridViewTextBoxColumn,
            this.cardFullNameDataGridViewTextBoxColumn,
            this._fullServiceNameColumn,
            this.tuningInfoDataGridViewTextBoxColumn});
            this._activeStreamsDataGridView.DataSource = this._cardStreamBindingSource;
            this._activeStreamsDataGridView.GridColor = System.Drawing.Color.White;
            this._activeStreamsDataGridView.Location = new System.Drawing.Point(8, 19);
            this._activeStreamsDataGridView.Name = "_activeStreamsDataGridView";
            this._activeStreamsDataGridView.RowHeadersVisible = false;
            dataGridViewCellStyle2.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle2.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.Color.Silver;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.Color.Black;
            this._activeStreamsDataGridView.RowsDefaultCellStyle = dataGridViewCellStyle2;
            this._activeStreamsDataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this._activeStreamsDataGridView.Size = new System.Drawing.Size(806, 205);
            this._activeStreamsDataGridView.TabIndex = 1;
            this._activeStreamsDataGridView.DoubleClick += new System.EventHandler(this._activeStreamsDataGridView_DoubleClick);
            this._activeStreamsDataGridView.SelectionChanged += new System.EventHandler(this._activeStreamsDataGridView_SelectionChanged);
            // 
            // _cardStreamBindingSource
            // 
            this._cardStreamBindingSource.DataSource = typeof(BelveNo.Recorder.UI.Process.UiCardStream);
            // 
            // _manualGroupBox
            // 
            this._manualGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._manualGroupBox.Controls.Add(this._timeshiftButton);
            this._manualGroupBox.Controls.Add(this.label2);
            this._manualGroupBox.Controls.Add(this._durationDateTimePicker);
            this._manualGroupBox.Controls.Add(this._durationLabel);
            this._manualGroupBox.Controls.Add(this._recordingFolderTextBox);
            this._manualGroupBox.Controls.Add(this._recordingFolderLabel);
            this._manualGroupBox.Controls.Add(this.panel1);
            this._manualGroupBox.Controls.Add(this._radioOrTvPanel);
            this._manualGroupBox.Controls.Add(this.label1);
            this._manualGroupBox.Controls.Add(this._channelTypeLabel);
            this._manualGroupBox.Controls.Add(this._recordButton);
            this._manualGroupBox.Controls.Add(this._channelComboBox);
            this._manualGroupBox.Controls.Add(this._channelLabel);
            this._manualGroupBox.Controls.Add(this._providerLabel);
            this._manualGroupBox.Controls.Add(this._cardLabel);
            this._manualGroupBox.Controls.Add(this._providerComboBox);
            this._manualGroupBox.Controls.Add(this._cardComboBox);
            this._manualGroupBox.Location = new System.Drawing.Point(0, 263);
            this._manualGroupBox.Name = "_manualGroupBox";
            this._manualGroupBox.Size = new System.Drawing.Size(822, 234);
            this._manualGroupBox.TabIndex = 1;
            this._manualGroupBox.TabStop = false;
            this._manualGroupBox.Text = "Manual control";
            // 
            // _timeshiftButton
            // 
            this._timeshiftButton.Location = new System.Drawing.Point(217, 202);
            this._timeshiftButton.Name = "_timeshiftButton";
            this._timeshiftButton.Size = new System.Drawing.Size(100, 23);
            this._timeshiftButton.TabIndex = 31;
            this._timeshiftButton.Text = "Timeshift";
            this._timeshiftButton.UseVisualStyleBackColor = true;
            this._timeshiftButton.Visible = false;
            this._timeshiftButton.Click += new System.EventHandler(this._timeshiftButton_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(183, 152);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(57, 13);
            this.label2.TabIndex = 41;
            this.label2.Text = "(hh:mm:ss)";
            // 
            // _durationDateTimePicker
            // 
            this._durationDateTimePicker.CustomFormat = "HH:mm:ss";
            this._durationDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this._durationDateTimePicker.Location = new System.Drawing.Point(111, 150);
            this._durationDateTimePicker.Name = "_durationDateTimePicker";
            this._durationDateTimePicker.ShowUpDown = true;
            this._durationDateTimePicker.Size = new System.Drawing.Size(66, 20);
            this._durationDateTimePicker.TabIndex = 16;
            this._durationDateTimePicker.Value = new System.DateTime(2009, 10, 16, 0, 2, 0, 0);
            // 
            // _durationLabel
            // 
            this._durationLabel.AutoSize = true;
            this._durationLabel.Location = new System.Drawing.Point(8, 152);
            this._durationLabel.Name = "_durationLabel";
            this._durationLabel.Size = new System.Drawing.Size(50, 13);
            this._durationLabel.TabIndex = 15;
            this._durationLabel.Text = "Duration:";
            // 
            // _recordingFolderTextBox
            // 
            this._recordingFolderTextBox.Location = new System.Drawing.Point(111, 176);
            this._recordingFolderTextBox.Name = "_recordingFolderTextBox";
            this._recordingFolderTextBox.Size = new System.Drawing.Size(322, 20);
            this._recordingFolderTextBox.TabIndex = 18;
            // 
            // _recordingFolderLabel
            // 
            this._recordingFolderLabel.AutoSize = true;
            this._recordingFolderLabel.Location = new System.Drawing.Point(8, 179);
            this._recordingFolderLabel.Name = "_recordingFolderLabel";
            this._recordingFolderLabel.Size = new System.Drawing.Size(88, 13);
            this._recordingFolderLabel.TabIndex = 17;
            this._recordingFolderLabel.Text = "Recording folder:";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this._encryptedChannelsRadioButton);
            this.panel1.Controls.Add(this._freeToAirChannelsRadioButton);
            this.panel1.Controls.Add(this._allChannelsRadioButton);
            this.panel1.Location = new System.Drawing.Point(111, 72);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(323, 17);
            this.panel1.TabIndex = 7;
            // 
            // _encryptedChannelsRadioButton
            // 
            this._encryptedChannelsRadioButton.AutoSize = true;
            this._encryptedChannelsRadioButton.Location = new System.Drawing.Point(127, 0);
            this._encryptedChannelsRadioButton.Name = "_encryptedChannelsRadioButton";
            this._encryptedChannelsRadioButton.Size = new System.Drawing.Size(73, 17);
            this._encryptedChannelsRadioButton.TabIndex = 10;
            this._encryptedChannelsRadioButton.Text = "Encrypted";
            this._encryptedChannelsRadioButton.UseVisualStyleBackColor = true;
            this._encryptedChannelsRadioButton.CheckedChanged += new System.EventHandler(this.ServiceFilterChanged);
            // 
            // _freeToAirChannelsRadioButton
            // 
            this._freeToAirChannelsRadioButton.AutoSize = true;
            this._freeToAirChannelsRadioButton.Location = new System.Drawing.Point(44, 0);
            this._freeToAirChannelsRadioButton.Name = "_freeToAirChannelsRadioButton";
            this._freeToAirChannelsRadioButton.Size = new System.Drawing.Size(77, 17);
            this._freeToAirChannelsRadioButton.TabIndex = 9;
            this._freeToAirChannelsRadioButton.Text = "Free To Air";
            this._freeToAirChannelsRadioButton.UseVisualStyleBackColor = true;
            this._freeToAirChannelsRadioButton.CheckedChanged += new System.EventHandler(this.ServiceFilterChanged);
            // 
            // _allChannelsRadioButton
            // 
            this._allChannelsRadioButton.AutoSize = true;
            this._allChannelsRadioButton.Checked = true;
            this._allChannelsRadioButton.Location = new System.Drawing.Point(0, 0);
            this._allChannelsRadioButton.Name = "_allChannelsRadioButton";
            this._allChannelsRadioButton.Size = new System.Drawing.Size(36, 17);
            this._allChannelsRadioButton.TabIndex = 8;
            this._allChannelsRadioButton.TabStop = true;
            this._allChannelsRadioButton.Text = "All";
            this._allChannelsRadioButton.UseVisualStyleBackColor = true;
            this._allChannelsRadioButton.CheckedChanged += new System.EventHandler(this.ServiceFilterChanged);
            // 
            // _radioOrTvPanel
            // 
            this._radioOrTvPanel.Controls.Add(this._radioRadioButton);
            this._radioOrTvPanel.Controls.Add(this._tvRadioButton);
            this._radioOrTvPanel.Location = new System.Drawing.Point(111, 47);
            this._radioOrTvPanel.Name = "_radioOrTvPanel";
            this._radioOrTvPanel.Size = new System.Drawing.Size(323, 17);
            this._radioOrTvPanel.TabIndex = 3;
            // 
            // _radioRadioButton
            // 
            this._radioRadioButton.AutoSize = true;
            this._radioRadioButton.Location = new System.Drawing.Point(44, 0);
            this._radioRadioButton.Name = "_radioRadioButton";
            this._radioRadioButton.Size = new System.Drawing.Size(53, 17);
            this._radioRadioButton.TabIndex = 5;
            this._radioRadioButton.Text = "Radio";
            this._radioRadioButton.UseVisualStyleBackColor = true;
            this._radioRadioButton.CheckedChanged += new System.EventHandler(this.ServiceTypeChanged);
            // 
            // _tvRadioButton
            // 
            this._tvRadioButton.AutoSize = true;
            this._tvRadioButton.Checked = true;
            this._tvRadioButton.Location = new System.Drawing.Point(0, 0);
            this._tvRadioButton.Name = "_tvRadioButton";
            this._tvRadioButton.Size = new System.Drawing.Size(38, 17);
            this._tvRadioButton.TabIndex = 4;
            this._tvRadioButton.TabStop = true;
            this._tvRadioButton.Text = "Tv";
            this._tvRadioButton.UseVisualStyleBackColor = true;
            this._tvRadioButton.CheckedChanged += new System.EventHandler(this.ServiceTypeChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(8, 74);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(55, 13);
            this.label1.TabIndex = 6;
            this.label1.Text = "Transport:";
            // 
            // _channelTypeLabel
            // 
            this._channelTypeLabel.AutoSize = true;
            this._channelTypeLabel.Location = new System.Drawing.Point(8, 49);
            this._channelTypeLabel.Name = "_channelTypeLabel";
            this._channelTypeLabel.Size = new System.Drawing.Size(69, 13);
            this._channelTypeLabel.TabIndex = 2;
            this._channelTypeLabel.Text = "Service type:";
            // 
            // _recordButton
            // 
            this._recordButton.Location = new System.Drawing.Point(111, 202);
            this._recordButton.Name = "_recordButton";
            this._recordButton.Size = new System.Drawing.Size(100, 23);
            this._recordButton.TabIndex = 30;
            this._recordButton.Text = "Record";
            this._recordButton.UseVisualStyleBackColor = true;
            this._recordButton.Click += new System.EventHandler(this._recordButton_Click);
            // 
            // _channelComboBox
            // 
            this._channelComboBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this._channelComboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this._channelComboBox.DataSource = this._channelBindingSource;
            this._channelComboBox.FormattingEnabled = true;
            this._channelComboBox.Location = new System.Drawing.Point(111, 123);
            this._channelComboBox.Name = "_channelComboBox";
            this._channelComboBox.Size = new System.Drawing.Size(323, 21);
            this._channelComboBox.TabIndex = 14;
            // 
            // _channelLabel
            // 
            this._channelLabel.AutoSize = true;
            this._channelLabel.Location = new System.Drawing.Point(8, 127);
            this._channelLabel.Name = "_channelLabel";
            this._channelLabel.Size = new System.Drawing.Size(46, 13);
            this._channelLabel.TabIndex = 13;
            this._channelLabel.Text = "Service:";
            // 
            // _providerLabel
            // 
            this._providerLabel.AutoSize = true;
            this._providerLabel.Location = new System.Drawing.Point(8, 100);
            this._providerLabel.Name = "_providerLabel";
            this._providerLabel.Size = new System.Drawing.Size(49, 13);
            this._providerLabel.TabIndex = 11;
            this._providerLabel.Text = "Provider:";
            // 
            // _cardLabel
            // 
            this._cardLabel.AutoSize = true;
            this._cardLabel.Location = new System.Drawing.Point(8, 23);
            this._cardLabel.Name = "_cardLabel";
            this._cardLabel.Size = new System.Drawing.Size(32, 13);
            this._cardLabel.TabIndex = 0;
            this._cardLabel.Text = "Card:";
            // 
            // _providerComboBox
            // 
            this._providerComboBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this._providerComboBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
            this._providerComboBox.DataSource = this._providerBindingSource;
            this._providerComboBox.FormattingEnabled = true;
            this._providerComboBox.Location = new System.Drawing.Point(111, 96);
            this._providerComboBox.Name = "_providerComboBox";
            this._providerComboBox.Size = new System.Drawing.Size(323, 21);
            this._providerComboBox.TabIndex = 12;
            this._providerComboBox.SelectedIndexChanged += new System.EventHandler(this._providerComboBox_SelectedIndexChanged);
            // 
            // _cardComboBox
            // 
            this._cardComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cardComboBox.FormattingEnabled = true;
            this._cardComboBox.Location = new System.Drawing.Point(111, 19);
            this._cardComboBox.Name = "_cardComboBox";
            this._cardComboBox.Size = new System.Drawing.Size(323, 21);
            this._cardComboBox.TabIndex = 1;
            this._cardComboBox.SelectedIndexChanged += new System.EventHandler(this._cardsComboBox_SelectedIndexChanged);
            // 
            // cardTypeDataGridViewTextBoxColumn
            // 
            this.cardTypeDataGridViewTextBoxColumn.DataPropertyName = "Type";
            this.cardTypeDataGridViewTextBoxColumn.HeaderText = "Type";
            this.cardTypeDataGridViewTextBoxColumn.Name = "cardTypeDataGridViewTextBoxColumn";
            this.cardTypeDataGridViewTextBoxColumn.ReadOnly = true;
            this.cardTypeDataGridViewTextBoxColumn.Width = 80;
            // 
            // cardFullNameDataGridViewTextBoxColumn
            // 
            this.cardFullNameDataGridViewTextBoxColumn.DataPropertyName = "CardFullName";
            this.cardFullNameDataGridViewTextBoxColumn.HeaderText = "Card";
            this.cardFullNameDataGridViewTextBoxColumn.Name = "cardFullNameDataGridViewTextBoxColumn";
            this.cardFullNameDataGridViewTextBoxColumn.ReadOnly = true;
            this.cardFullNameDataGridViewTextBoxColumn.Width = 180;
            // 
            // _fullServiceNameColumn
            // 
            this._fullServiceNameColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this._fullServiceNameColumn.DataPropertyName = "FullServiceName";
            this._fullServiceNameColumn.HeaderText = "Service";
            this._fullServiceNameColumn.Name = "_fullServiceNameColumn";
            this._fullServiceNameColumn.ReadOnly = true;
            // 
            // tuningInfoDataGridViewTextBoxColumn
            // 
            this.tuningInfoDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.tuningInfoDataGridViewTextBoxColumn.DataPropertyName = "TuningInfo";
            this.tuningInfoDataGridViewTextBoxColumn.HeaderText = "Tuning Details";
            this.tuningInfoDataGridViewTextBoxColumn.Name = "tuningInfoDataGridViewTextBoxColumn";
            this.tuningInfoDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // StatusPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._manualGroupBox);
            this.Controls.Add(this._activeStreamsGroupBox);
            this.Name = "StatusPanel";
            this.Size = new System.Drawing.Size(822, 497);
            this.Load += new System.EventHandler(this.StatusPanel_Load);
            this._activeStreamsGroupBox.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._activeStreamsDataGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._cardStreamBindingSource)).EndInit();
            this._manualGroupBox.ResumeLayout(false);
            this._manualGroupBox.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this._radioOrTvPanel.ResumeLayout(false);
            this._radioOrTvPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._channelBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._providerBindingSource)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox _activeStreamsGroupBox;
        private System.Windows.Forms.GroupBox _manualGroupBox;
        private System.Windows.Forms.ComboBox _cardComboBox;
        private System.Windows.Forms.ComboBox _providerComboBox;
        private System.Windows.Forms.Label _providerLabel;
        private System.Windows.Forms.Label _cardLabel;
        private System.Windows.Forms.ComboBox _channelComboBox;
        private System.Windows.Forms.Label _channelLabel;
        private System.Windows.Forms.Button _recordButton;
        private System.Windows.Forms.Label _channelTypeLabel;
        private System.Windows.Forms.RadioButton _radioRadioButton;
        private System.Windows.Forms.RadioButton _tvRadioButton;
        private System.Windows.Forms.BindingSource _cardStreamBindingSource;
        private System.Windows.Forms.BindingSource _providerBindingSource;
        private System.Windows.Forms.BindingSource _channelBindingSource;
        private System.Windows.Forms.DataGridView _activeStreamsDataGridView;
        private System.Windows.Forms.RadioButton _encryptedChannelsRadioButton;
        private System.Windows.Forms.RadioButton _freeToAirChannelsRadioButton;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.RadioButton _allChannelsRadioButton;
        private System.Windows.Forms.TextBox _recordingFolderTextBox;
        private System.Windows.Forms.Label _recordingFolderLabel;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel _radioOrTvPanel;
        private System.Windows.Forms.Button _stopStreamButton;
        private System.Windows.Forms.Label _durationLabel;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.DateTimePicker _durationDateTimePicker;
        private System.Windows.Forms.Button _refreshButton;
        private System.Windows.Forms.Button _timeshiftButton;
        private System.Windows.Forms.DataGridViewTextBoxColumn cardTypeDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn cardFullNameDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn _fullServiceNameColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn tuningInfoDataGridViewTextBoxColumn;
    }
}
