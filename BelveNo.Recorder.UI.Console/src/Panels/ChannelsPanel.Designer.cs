namespace BelveNo.Recorder.UI.Console.Panels
{
    partial class ChannelsPanel
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Component Designer generated code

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
            this._channelLinkInfoBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this._gridPanel = new System.Windows.Forms.Panel();
            this._includeEpgNoneButton = new System.Windows.Forms.Button();
            this._includeEpgAllButton = new System.Windows.Forms.Button();
            this._removeLinkButton = new System.Windows.Forms.Button();
            this._selectNoneButton = new System.Windows.Forms.Button();
            this._selectAllButton = new System.Windows.Forms.Button();
            this._grabEpgNoneButton = new System.Windows.Forms.Button();
            this._grabEpgAllButton = new System.Windows.Forms.Button();
            this._linkButton = new System.Windows.Forms.Button();
            this._linkedChannelsGridView = new System.Windows.Forms.DataGridView();
            this.lcnDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.coreChannelNameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.channelDisplayNameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.grabEpgDataGridViewCheckBoxColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.includeInEpgDataGridViewCheckBoxColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this._channelGroupsComboBox = new System.Windows.Forms.ComboBox();
            this._channelTypeComboBox = new System.Windows.Forms.ComboBox();
            this._groupLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this._channelLinkInfoBindingSource)).BeginInit();
            this._gridPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._linkedChannelsGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // _channelLinkInfoBindingSource
            // 
            this._channelLinkInfoBindingSource.AllowNew = false;
            this._channelLinkInfoBindingSource.DataSource = typeof(BelveNo.Recorder.UI.Process.UiChannelLinkInfo);
            // 
            // _gridPanel
            // 
            this._gridPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._gridPanel.Controls.Add(this._includeEpgNoneButton);
            this._gridPanel.Controls.Add(this._includeEpgAllButton);
            this._gridPanel.Controls.Add(this._removeLinkButton);
            this._gridPanel.Controls.Add(this._selectNoneButton);
            this._gridPanel.Controls.Add(this._selectAllButton);
            this._gridPanel.Controls.Add(this._grabEpgNoneButton);
            this._gridPanel.Controls.Add(this._grabEpgAllButton);
            this._gridPanel.Controls.Add(this._linkButton);
            this._gridPanel.Controls.Add(this._linkedChannelsGridView);
            this._gridPanel.Location = new System.Drawing.Point(0, 43);
            this._gridPanel.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this._gridPanel.Name = "_gridPanel";
            this._gridPanel.Size = new System.Drawing.Size(1233, 722);
            this._gridPanel.TabIndex = 11;
            // 
            // _includeEpgNoneButton
            // 
            this._includeEpgNoneButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._includeEpgNoneButton.Location = new System.Drawing.Point(1077, 438);
            this._includeEpgNoneButton.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this._includeEpgNoneButton.Name = "_includeEpgNoneButton";
            this._includeEpgNoneButton.Size = new System.Drawing.Size(156, 35);
            this._includeEpgNoneButton.TabIndex = 8;
            this._includeEpgNoneButton.Text = "Include in EPG Off";
            this._includeEpgNoneButton.UseVisualStyleBackColor = true;
            this._includeEpgNoneButton.Click += new System.EventHandler(this._includeEpgNoneButton_Click);
            // 
            // _includeEpgAllButton
            // 
            this._includeEpgAllButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._includeEpgAllButton.Location = new System.Drawing.Point(1077, 394);
            this._includeEpgAllButton.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this._includeEpgAllButton.Name = "_includeEpgAllButton";
            this._includeEpgAllButton.Size = new System.Drawing.Size(156, 35);
            this._includeEpgAllButton.TabIndex = 7;
            this._includeEpgAllButton.Text = "Include in EPG On";
            this._includeEpgAllButton.UseVisualStyleBackColor = true;
            this._includeEpgAllButton.Click += new System.EventHandler(this._includeEpgAllButton_Click);
            // 
            // _removeLinkButton
            // 
            this._removeLinkButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._removeLinkButton.Location = new System.Drawing.Point(1077, 215);
            this._removeLinkButton.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this._removeLinkButton.Name = "_removeLinkButton";
            this._removeLinkButton.Size = new System.Drawing.Size(156, 35);
            this._removeLinkButton.TabIndex = 4;
            this._removeLinkButton.Text = "Remove Link";
            this._removeLinkButton.UseVisualStyleBackColor = true;
            this._removeLinkButton.Click += new System.EventHandler(this._removeLinkButton_Click);
            // 
            // _selectNoneButton
            // 
            this._selectNoneButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._selectNoneButton.Location = new System.Drawing.Point(1077, 82);
            this._selectNoneButton.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this._selectNoneButton.Name = "_selectNoneButton";
            this._selectNoneButton.Size = new System.Drawing.Size(156, 35);
            this._selectNoneButton.TabIndex = 2;
            this._selectNoneButton.Text = "Select None";
            this._selectNoneButton.UseVisualStyleBackColor = true;
            this._selectNoneButton.Click += new System.EventHandler(this._selectNoneButton_Click);
            // 
            // _selectAllButton
            // 
            this._selectAllButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._selectAllButton.Location = new System.Drawing.Point(1077, 37);
            this._selectAllButton.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this._selectAllButton.Name = "_selectAllButton";
            this._selectAllButton.Size = new System.Drawing.Size(156, 35);
            this._selectAllButton.TabIndex = 1;
            this._selectAllButton.Text = "Select All";
            this._selectAllButton.UseVisualStyleBackColor = true;
            this._selectAllButton.Click += new System.EventHandler(this._selectAllButton_Click);
            // 
            // _grabEpgNoneButton
            // 
            this._grabEpgNoneButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._grabEpgNoneButton.Location = new System.Drawing.Point(1077, 349);
            this._grabEpgNoneButton.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this._grabEpgNoneButton.Name = "_grabEpgNoneButton";
            this._grabEpgNoneButton.Size = new System.Drawing.Size(156, 35);
            this._grabEpgNoneButton.TabIndex = 6;
            this._grabEpgNoneButton.Text = "Grab EPG Off";
            this._grabEpgNoneButton.UseVisualStyleBackColor = true;
            this._grabEpgNoneButton.Click += new System.EventHandler(this._grabEpgNoneButton_Click);
            // 
            // _grabEpgAllButton
            // 
            this._grabEpgAllButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._grabEpgAllButton.Location = new System.Drawing.Point(1077, 305);
            this._grabEpgAllButton.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this._grabEpgAllButton.Name = "_grabEpgAllButton";
            this._grabEpgAllButton.Size = new System.Drawing.Size(156, 35);
            this._grabEpgAllButton.TabIndex = 5;
            this._grabEpgAllButton.Text = "Grab EPG On";
            this._grabEpgAllButton.UseVisualStyleBackColor = true;
            this._grabEpgAllButton.Click += new System.EventHandler(this._grabEpgAllButton_Click);
            // 
            // _linkButton
            // 
            this._linkButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._linkButton.Location = new System.Drawing.Point(1077, 171);
            this._linkButton.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this._linkButton.Name = "_linkButton";
            this._linkButton.Size = new System.Drawing.Size(156, 35);
            this._linkButton.TabIndex = 3;
            this._linkButton.Text = "Link Service...";
            this._linkButton.UseVisualStyleBackColor = true;
            this._linkButton.Click += new System.EventHandler(this._linkButton_Click);
            // 
            // _linkedChannelsGridView
            // 
            this._linkedChannelsGridView.AllowUserToAddRows = false;
            this._linkedChannelsGridView.AllowUserToDeleteRows = false;
            this._linkedChannelsGridView.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.WhiteSmoke;
            dataGridViewCellStyle1.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.Color.Silver;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.Color.Black;
            this._linkedChannelsGridView.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this._linkedChannelsGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._linkedChannelsGridView.AutoGenerateColumns = false;
            this._linkedChannelsGridView.BackgroundColor = System.Drawing.Color.White;
            this._linkedChannelsGridView.CellBorderStyle = System.Windows.Forms.DataGridViewCellBorderStyle.None;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this._linkedChannelsGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this._linkedChannelsGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this._linkedChannelsGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.lcnDataGridViewTextBoxColumn,
            this.coreChannelNameDataGridViewTextBoxColumn,
            this.channelDisplayNameDataGridViewTextBoxColumn,
            this.grabEpgDataGridViewCheckBoxColumn,
            this.includeInEpgDataGridViewCheckBoxColumn});
            this._linkedChannelsGridView.DataSource = this._channelLinkInfoBindingSource;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this._linkedChannelsGridView.DefaultCellStyle = dataGridViewCellStyle3;
            this._linkedChannelsGridView.Location = new System.Drawing.Point(0, 0);
            this._linkedChannelsGridView.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this._linkedChannelsGridView.Name = "_linkedChannelsGridView";
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this._linkedChannelsGridView.RowHeadersDefaultCellStyle = dataGridViewCellStyle4;
            this._linkedChannelsGridView.RowHeadersVisible = false;
            dataGridViewCellStyle5.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle5.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle5.SelectionBackColor = System.Drawing.Color.Silver;
            dataGridViewCellStyle5.SelectionForeColor = System.Drawing.Color.Black;
            this._linkedChannelsGridView.RowsDefaultCellStyle = dataGridViewCellStyle5;
            this._linkedChannelsGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this._linkedChannelsGridView.Size = new System.Drawing.Size(1068, 720);
            this._linkedChannelsGridView.StandardTab = true;
            this._linkedChannelsGridView.TabIndex = 0;
            this._linkedChannelsGridView.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this._linkedChannelsGridView_CellDoubleClick);
            this._linkedChannelsGridView.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this._linkedChannelsGridView_CellFormatting);
            this._linkedChannelsGridView.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this._linkedChannelsGridView_CellValueChanged);
            this._linkedChannelsGridView.CurrentCellDirtyStateChanged += new System.EventHandler(this._linkedChannelsGridView_CurrentCellDirtyStateChanged);
            this._linkedChannelsGridView.SelectionChanged += new System.EventHandler(this._linkedChannelsGridView_SelectionChanged);
            // 
            // lcnDataGridViewTextBoxColumn
            // 
            this.lcnDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.lcnDataGridViewTextBoxColumn.DataPropertyName = "Lcn";
            this.lcnDataGridViewTextBoxColumn.HeaderText = "LCN";
            this.lcnDataGridViewTextBoxColumn.Name = "lcnDataGridViewTextBoxColumn";
            this.lcnDataGridViewTextBoxColumn.ReadOnly = true;
            this.lcnDataGridViewTextBoxColumn.Width = 50;
            // 
            // coreChannelNameDataGridViewTextBoxColumn
            // 
            this.coreChannelNameDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.coreChannelNameDataGridViewTextBoxColumn.DataPropertyName = "CoreChannelName";
            this.coreChannelNameDataGridViewTextBoxColumn.FillWeight = 35F;
            this.coreChannelNameDataGridViewTextBoxColumn.HeaderText = "Name";
            this.coreChannelNameDataGridViewTextBoxColumn.Name = "coreChannelNameDataGridViewTextBoxColumn";
            this.coreChannelNameDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // channelDisplayNameDataGridViewTextBoxColumn
            // 
            this.channelDisplayNameDataGridViewTextBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.channelDisplayNameDataGridViewTextBoxColumn.DataPropertyName = "ServiceName";
            this.channelDisplayNameDataGridViewTextBoxColumn.FillWeight = 65F;
            this.channelDisplayNameDataGridViewTextBoxColumn.HeaderText = "Service";
            this.channelDisplayNameDataGridViewTextBoxColumn.Name = "channelDisplayNameDataGridViewTextBoxColumn";
            this.channelDisplayNameDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // grabEpgDataGridViewCheckBoxColumn
            // 
            this.grabEpgDataGridViewCheckBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.grabEpgDataGridViewCheckBoxColumn.DataPropertyName = "GrabEpg";
            this.grabEpgDataGridViewCheckBoxColumn.FillWeight = 80F;
            this.grabEpgDataGridViewCheckBoxColumn.HeaderText = "Grab EPG";
            this.grabEpgDataGridViewCheckBoxColumn.Name = "grabEpgDataGridViewCheckBoxColumn";
            this.grabEpgDataGridViewCheckBoxColumn.Width = 70;
            // 
            // includeInEpgDataGridViewCheckBoxColumn
            // 
            this.includeInEpgDataGridViewCheckBoxColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.includeInEpgDataGridViewCheckBoxColumn.DataPropertyName = "IncludeInEpg";
            this.includeInEpgDataGridViewCheckBoxColumn.FillWeight = 80F;
            this.includeInEpgDataGridViewCheckBoxColumn.HeaderText = "Include in EPG";
            this.includeInEpgDataGridViewCheckBoxColumn.Name = "includeInEpgDataGridViewCheckBoxColumn";
            this.includeInEpgDataGridViewCheckBoxColumn.Width = 90;
            // 
            // _channelGroupsComboBox
            // 
            this._channelGroupsComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this._channelGroupsComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._channelGroupsComboBox.FormattingEnabled = true;
            this._channelGroupsComboBox.Location = new System.Drawing.Point(258, 0);
            this._channelGroupsComboBox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this._channelGroupsComboBox.Name = "_channelGroupsComboBox";
            this._channelGroupsComboBox.Size = new System.Drawing.Size(408, 28);
            this._channelGroupsComboBox.TabIndex = 2;
            this._channelGroupsComboBox.SelectedIndexChanged += new System.EventHandler(this._channelGroupsComboBox_SelectedIndexChanged);
            // 
            // _channelTypeComboBox
            // 
            this._channelTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._channelTypeComboBox.FormattingEnabled = true;
            this._channelTypeComboBox.Items.AddRange(new object[] {
            "Television",
            "Radio"});
            this._channelTypeComboBox.Location = new System.Drawing.Point(106, 0);
            this._channelTypeComboBox.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this._channelTypeComboBox.Name = "_channelTypeComboBox";
            this._channelTypeComboBox.Size = new System.Drawing.Size(140, 28);
            this._channelTypeComboBox.TabIndex = 1;
            this._channelTypeComboBox.SelectedIndexChanged += new System.EventHandler(this._channelTypeComboBox_SelectedIndexChanged);
            // 
            // _groupLabel
            // 
            this._groupLabel.AutoSize = true;
            this._groupLabel.Location = new System.Drawing.Point(4, 4);
            this._groupLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this._groupLabel.Name = "_groupLabel";
            this._groupLabel.Size = new System.Drawing.Size(92, 20);
            this._groupLabel.TabIndex = 0;
            this._groupLabel.Text = "Core group:";
            // 
            // ChannelsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._gridPanel);
            this.Controls.Add(this._channelGroupsComboBox);
            this.Controls.Add(this._channelTypeComboBox);
            this.Controls.Add(this._groupLabel);
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "ChannelsPanel";
            this.Size = new System.Drawing.Size(1233, 765);
            this.Load += new System.EventHandler(this.LinkedChannels_Load);
            ((System.ComponentModel.ISupportInitialize)(this._channelLinkInfoBindingSource)).EndInit();
            this._gridPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._linkedChannelsGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label _groupLabel;
        private System.Windows.Forms.ComboBox _channelTypeComboBox;
        private System.Windows.Forms.ComboBox _channelGroupsComboBox;
        private System.Windows.Forms.Panel _gridPanel;
        private System.Windows.Forms.Button _grabEpgNoneButton;
        private System.Windows.Forms.Button _grabEpgAllButton;
        private System.Windows.Forms.Button _linkButton;
        private System.Windows.Forms.DataGridView _linkedChannelsGridView;
        private System.Windows.Forms.BindingSource _channelLinkInfoBindingSource;
        private System.Windows.Forms.Button _selectNoneButton;
        private System.Windows.Forms.Button _selectAllButton;
        private System.Windows.Forms.DataGridViewTextBoxColumn lcnDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn coreChannelNameDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn channelDisplayNameDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewCheckBoxColumn grabEpgDataGridViewCheckBoxColumn;
        private System.Windows.Forms.DataGridViewCheckBoxColumn includeInEpgDataGridViewCheckBoxColumn;
        private System.Windows.Forms.Button _removeLinkButton;
        private System.Windows.Forms.Button _includeEpgNoneButton;
        private System.Windows.Forms.Button _includeEpgAllButton;
    }
}
