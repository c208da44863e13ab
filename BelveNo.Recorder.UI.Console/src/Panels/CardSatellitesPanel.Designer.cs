namespace BelveNo.Recorder.UI.Console.Panels
{
    partial class CardSatellitesPanel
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
            this._cardComboBox = new System.Windows.Forms.ComboBox();
            this._satelliteBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this._cardLabel = new System.Windows.Forms.Label();
            this._lnbTypeComboBox = new System.Windows.Forms.ComboBox();
            this._lnbTypeLabel = new System.Windows.Forms.Label();
            this._loFreqLabel = new System.Windows.Forms.Label();
            this._loFreqTextBox = new System.Windows.Forms.TextBox();
            this._hiFreqTextBox = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this._lnbSwitchTextBox = new System.Windows.Forms.TextBox();
            this._lnbSwitchLabel = new System.Windows.Forms.Label();
            this._diSEqCNonePanel = new System.Windows.Forms.Panel();
            this._satComboBox = new System.Windows.Forms.ComboBox();
            this._satBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this._satLabel = new System.Windows.Forms.Label();
            this._diSEqCComboBox = new System.Windows.Forms.ComboBox();
            this._diSEqCLabel = new System.Windows.Forms.Label();
            this._version10Panel = new System.Windows.Forms.Panel();
            this._portBBComboBox = new System.Windows.Forms.ComboBox();
            this._portBBBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this._portBBLabel = new System.Windows.Forms.Label();
            this._portBAComboBox = new System.Windows.Forms.ComboBox();
            this._portBABindingSource = new System.Windows.Forms.BindingSource(this.components);
            this._portBALabel = new System.Windows.Forms.Label();
            this._portABComboBox = new System.Windows.Forms.ComboBox();
            this._portABBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this._portABLabel = new System.Windows.Forms.Label();
            this._portAAComboBox = new System.Windows.Forms.ComboBox();
            this._portAABindingSource = new System.Windows.Forms.BindingSource(this.components);
            this._portAALabel = new System.Windows.Forms.Label();
            this._toneburstPanel = new System.Windows.Forms.Panel();
            this._portBComboBox = new System.Windows.Forms.ComboBox();
            this._portBBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this._portBLabel = new System.Windows.Forms.Label();
            this._portAComboBox = new System.Windows.Forms.ComboBox();
            this._portABindingSource = new System.Windows.Forms.BindingSource(this.components);
            this._portALabel = new System.Windows.Forms.Label();
            this._lnbGroupBox = new System.Windows.Forms.GroupBox();
            this._satellitesGroupBox = new System.Windows.Forms.GroupBox();
            ((System.ComponentModel.ISupportInitialize)(this._satelliteBindingSource)).BeginInit();
            this._diSEqCNonePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._satBindingSource)).BeginInit();
            this._version10Panel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._portBBBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._portBABindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._portABBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._portAABindingSource)).BeginInit();
            this._toneburstPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._portBBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._portABindingSource)).BeginInit();
            this._lnbGroupBox.SuspendLayout();
            this._satellitesGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // _cardComboBox
            // 
            this._cardComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._cardComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cardComboBox.FormattingEnabled = true;
            this._cardComboBox.Location = new System.Drawing.Point(70, 0);
            this._cardComboBox.Name = "_cardComboBox";
            this._cardComboBox.Size = new System.Drawing.Size(801, 21);
            this._cardComboBox.TabIndex = 1;
            this._cardComboBox.SelectedIndexChanged += new System.EventHandler(this._cardComboBox_SelectedIndexChanged);
            // 
            // _satelliteBindingSource
            // 
            this._satelliteBindingSource.DataSource = typeof(BelveNo.Recorder.UI.Process.SortableBindingList<BelveNo.Recorder.DataContracts.Satellite>);
            this._satelliteBindingSource.Sort = "";
            // 
            // _cardLabel
            // 
            this._cardLabel.AutoSize = true;
            this._cardLabel.Location = new System.Drawing.Point(6, 3);
            this._cardLabel.Name = "_cardLabel";
            this._cardLabel.Size = new System.Drawing.Size(32, 13);
            this._cardLabel.TabIndex = 0;
            this._cardLabel.Text = "Card:";
            // 
            // _lnbTypeComboBox
            // 
            this._lnbTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._lnbTypeComboBox.FormattingEnabled = true;
            this._lnbTypeComboBox.Location = new System.Drawing.Point(70, 19);
            this._lnbTypeComboBox.Name = "_lnbTypeComboBox";
            this._lnbTypeComboBox.Size = new System.Drawing.Size(160, 21);
            this._lnbTypeComboBox.TabIndex = 4;
            this._lnbTypeComboBox.SelectedIndexChanged += new System.EventHandler(this._lnbTypeComboBox_SelectedIndexChanged);
            // 
            // _lnbTypeLabel
            // 
            this._lnbTypeLabel.AutoSize = true;
            this._lnbTypeLabel.Location = new System.Drawing.Point(6, 23);
            this._lnbTypeLabel.Name = "_lnbTypeLabel";
            this._lnbTypeLabel.Size = new System.Drawing.Size(34, 13);
            this._lnbTypeLabel.TabIndex = 3;
            this._lnbTypeLabel.Text = "Type:";
            // 
            // _loFreqLabel
            // 
            this._loFreqLabel.AutoSize = true;
            this._loFreqLabel.Location = new System.Drawing.Point(6, 49);
            this._loFreqLabel.Name = "_loFreqLabel";
            this._loFreqLabel.Size = new System.Drawing.Size(57, 13);
            this._loFreqLabel.TabIndex = 5;
            this._loFreqLabel.Text = "Low Freq.:";
            // 
            // _loFreqTextBox
            // 
            this._loFreqTextBox.Location = new System.Drawing.Point(70, 46);
            this._loFreqTextBox.Name = "_loFreqTextBox";
            this._loFreqTextBox.Size = new System.Drawing.Size(70, 20);
            this._loFreqTextBox.TabIndex = 6;
            // 
            // _hiFreqTextBox
            // 
            this._hiFreqTextBox.Location = new System.Drawing.Point(240, 46);
            this._hiFreqTextBox.Name = "_hiFreqTextBox";
            this._hiFreqTextBox.Size = new System.Drawing.Size(70, 20);
            this._hiFreqTextBox.TabIndex = 7;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(171, 49);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(59, 13);
            this.label3.TabIndex = 20;
            this.label3.Text = "High Freq.:";
            // 
            // _lnbSwitchTextBox
            // 
            this._lnbSwitchTextBox.Location = new System.Drawing.Point(444, 46);
            this._lnbSwitchTextBox.Name = "_lnbSwitchTextBox";
            this._lnbSwitchTextBox.Size = new System.Drawing.Size(70, 20);
            this._lnbSwitchTextBox.TabIndex = 9;
            // 
            // _lnbSwitchLabel
            // 
            this._lnbSwitchLabel.AutoSize = true;
            this._lnbSwitchLabel.Location = new System.Drawing.Point(341, 49);
            this._lnbSwitchLabel.Name = "_lnbSwitchLabel";
            this._lnbSwitchLabel.Size = new System.Drawing.Size(93, 13);
            this._lnbSwitchLabel.TabIndex = 8;
            this._lnbSwitchLabel.Text = "LNB Switch Freq.:";
            // 
            // _diSEqCNonePanel
            // 
            this._diSEqCNonePanel.Controls.Add(this._satComboBox);
            this._diSEqCNonePanel.Controls.Add(this._satLabel);
            this._diSEqCNonePanel.Location = new System.Drawing.Point(6, 46);
            this._diSEqCNonePanel.Name = "_diSEqCNonePanel";
            this._diSEqCNonePanel.Size = new System.Drawing.Size(539, 21);
            this._diSEqCNonePanel.TabIndex = 15;
            // 
            // _satComboBox
            // 
            this._satComboBox.DataSource = this._satBindingSource;
            this._satComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._satComboBox.FormattingEnabled = true;
            this._satComboBox.Location = new System.Drawing.Point(64, 0);
            this._satComboBox.Name = "_satComboBox";
            this._satComboBox.Size = new System.Drawing.Size(394, 21);
            this._satComboBox.TabIndex = 1;
            // 
            // _satBindingSource
            // 
            this._satBindingSource.AllowNew = false;
            // 
            // _satLabel
            // 
            this._satLabel.AutoSize = true;
            this._satLabel.Location = new System.Drawing.Point(0, 4);
            this._satLabel.Name = "_satLabel";
            this._satLabel.Size = new System.Drawing.Size(47, 13);
            this._satLabel.TabIndex = 0;
            this._satLabel.Text = "Satellite:";
            // 
            // _diSEqCComboBox
            // 
            this._diSEqCComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._diSEqCComboBox.FormattingEnabled = true;
            this._diSEqCComboBox.Items.AddRange(new object[] {
            "None",
            "Version 1.0 (4 port)",
            "Tone-burst (2 port)"});
            this._diSEqCComboBox.Location = new System.Drawing.Point(70, 19);
            this._diSEqCComboBox.Name = "_diSEqCComboBox";
            this._diSEqCComboBox.Size = new System.Drawing.Size(160, 21);
            this._diSEqCComboBox.TabIndex = 11;
            this._diSEqCComboBox.SelectedIndexChanged += new System.EventHandler(this._diSEqCComboBox_SelectedIndexChanged);
            // 
            // _diSEqCLabel
            // 
            this._diSEqCLabel.AutoSize = true;
            this._diSEqCLabel.Location = new System.Drawing.Point(6, 23);
            this._diSEqCLabel.Name = "_diSEqCLabel";
            this._diSEqCLabel.Size = new System.Drawing.Size(47, 13);
            this._diSEqCLabel.TabIndex = 10;
            this._diSEqCLabel.Text = "DiSEqC:";
            // 
            // _version10Panel
            // 
            this._version10Panel.Controls.Add(this._portBBComboBox);
            this._version10Panel.Controls.Add(this._portBBLabel);
            this._version10Panel.Controls.Add(this._portBAComboBox);
            this._version10Panel.Controls.Add(this._portBALabel);
            this._version10Panel.Controls.Add(this._portABComboBox);
            this._version10Panel.Controls.Add(this._portABLabel);
            this._version10Panel.Controls.Add(this._portAAComboBox);
            this._version10Panel.Controls.Add(this._portAALabel);
            this._version10Panel.Location = new System.Drawing.Point(6, 46);
            this._version10Panel.Name = "_version10Panel";
            this._version10Panel.Size = new System.Drawing.Size(539, 106);
            this._version10Panel.TabIndex = 17;
            // 
            // _portBBComboBox
            // 
            this._portBBComboBox.DataSource = this._portBBBindingSource;
            this._portBBComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._portBBComboBox.FormattingEnabled = true;
            this._portBBComboBox.Location = new System.Drawing.Point(64, 81);
            this._portBBComboBox.Name = "_portBBComboBox";
            this._portBBComboBox.Size = new System.Drawing.Size(394, 21);
            this._portBBComboBox.TabIndex = 7;
            // 
            // _portBBBindingSource
            // 
            this._portBBBindingSource.AllowNew = false;
            // 
            // _portBBLabel
            // 
            this._portBBLabel.AutoSize = true;
            this._portBBLabel.Location = new System.Drawing.Point(0, 85);
            this._portBBLabel.Name = "_portBBLabel";
            this._portBBLabel.Size = new System.Drawing.Size(51, 13);
            this._portBBLabel.TabIndex = 6;
            this._portBBLabel.Text = "Port B/B:";
            // 
            // _portBAComboBox
            // 
            this._portBAComboBox.DataSource = this._portBABindingSource;
            this._portBAComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._portBAComboBox.FormattingEnabled = true;
            this._portBAComboBox.Location = new System.Drawing.Point(64, 54);
            this._portBAComboBox.Name = "_portBAComboBox";
            this._portBAComboBox.Size = new System.Drawing.Size(394, 21);
            this._portBAComboBox.TabIndex = 5;
            // 
            // _portBABindingSource
            // 
            this._portBABindingSource.AllowNew = false;
            // 
            // _portBALabel
            // 
            this._portBALabel.AutoSize = true;
            this._portBALabel.Location = new System.Drawing.Point(0, 58);
            this._portBALabel.Name = "_portBALabel";
            this._portBALabel.Size = new System.Drawing.Size(51, 13);
            this._portBALabel.TabIndex = 4;
            this._portBALabel.Text = "Port B/A:";
            // 
            // _portABComboBox
            // 
            this._portABComboBox.DataSource = this._portABBindingSource;
            this._portABComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._portABComboBox.FormattingEnabled = true;
            this._portABComboBox.Location = new System.Drawing.Point(64, 27);
            this._portABComboBox.Name = "_portABComboBox";
            this._portABComboBox.Size = new System.Drawing.Size(394, 21);
            this._portABComboBox.TabIndex = 3;
            // 
            // _portABBindingSource
            // 
            this._portABBindingSource.AllowNew = false;
            // 
            // _portABLabel
            // 
            this._portABLabel.AutoSize = true;
            this._portABLabel.Location = new System.Drawing.Point(0, 31);
            this._portABLabel.Name = "_portABLabel";
            this._portABLabel.Size = new System.Drawing.Size(51, 13);
            this._portABLabel.TabIndex = 2;
            this._portABLabel.Text = "Port A/B:";
            // 
            // _portAAComboBox
            // 
            this._portAAComboBox.DataSource = this._portAABindingSource;
            this._portAAComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._portAAComboBox.FormattingEnabled = true;
            this._portAAComboBox.Location = new System.Drawing.Point(64, 0);
            this._portAAComboBox.Name = "_portAAComboBox";
            this._portAAComboBox.Size = new System.Drawing.Size(394, 21);
            this._portAAComboBox.TabIndex = 1;
            // 
            // _portAABindingSource
            // 
            this._portAABindingSource.AllowNew = false;
            // 
            // _portAALabel
            // 
            this._portAALabel.AutoSize = true;
            this._portAALabel.Location = new System.Drawing.Point(0, 4);
            this._portAALabel.Name = "_portAALabel";
            this._portAALabel.Size = new System.Drawing.Size(51, 13);
            this._portAALabel.TabIndex = 0;
            this._portAALabel.Text = "Port A/A:";
            // 
            // _toneburstPanel
            // 
            this._toneburstPanel.Controls.Add(this._portBComboBox);
            this._toneburstPanel.Controls.Add(this._portBLabel);
            this._toneburstPanel.Controls.Add(this._portAComboBox);
            this._toneburstPanel.Controls.Add(this._portALabel);
            this._toneburstPanel.Location = new System.Drawing.Point(6, 46);
            this._toneburstPanel.Name = "_toneburstPanel";
            this._toneburstPanel.Size = new System.Drawing.Size(539, 52);
            this._toneburstPanel.TabIndex = 16;
            // 
            // _portBComboBox
            // 
            this._portBComboBox.DataSource = this._portBBindingSource;
            this._portBComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._portBComboBox.FormattingEnabled = true;
            this._portBComboBox.Location = new System.Drawing.Point(64, 27);
            this._portBComboBox.Name = "_portBComboBox";
            this._portBComboBox.Size = new System.Drawing.Size(394, 21);
            this._portBComboBox.TabIndex = 3;
            // 
            // _portBBindingSource
            // 
            this._portBBindingSource.AllowNew = false;
            // 
            // _portBLabel
            // 
            this._portBLabel.AutoSize = true;
            this._portBLabel.Location = new System.Drawing.Point(0, 31);
            this._portBLabel.Name = "_portBLabel";
            this._portBLabel.Size = new System.Drawing.Size(39, 13);
            this._portBLabel.TabIndex = 2;
            this._portBLabel.Text = "Port B:";
            // 
            // _portAComboBox
            // 
            this._portAComboBox.DataSource = this._portABindingSource;
            this._portAComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._portAComboBox.FormattingEnabled = true;
            this._portAComboBox.Location = new System.Drawing.Point(64, 0);
            this._portAComboBox.Name = "_portAComboBox";
            this._portAComboBox.Size = new System.Drawing.Size(394, 21);
            this._portAComboBox.TabIndex = 1;
            // 
            // _portABindingSource
            // 
            this._portABindingSource.AllowNew = false;
            // 
            // _portALabel
            // 
            this._portALabel.AutoSize = true;
            this._portALabel.Location = new System.Drawing.Point(0, 4);
            this._portALabel.Name = "_portALabel";
            this._portALabel.Size = new System.Drawing.Size(39, 13);
            this._portALabel.TabIndex = 0;
            this._portALabel.Text = "Port A:";
            // 
            // _lnbGroupBox
            // 
            this._lnbGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._lnbGroupBox.Controls.Add(this._loFreqTextBox);
            this._lnbGroupBox.Controls.Add(this._hiFreqTextBox);
            this._lnbGroupBox.Controls.Add(this._lnbSwitchTextBox);
            this._lnbGroupBox.Controls.Add(this._lnbTypeLabel);
            this._lnbGroupBox.Controls.Add(this.label3);
            this._lnbGroupBox.Controls.Add(this._lnbTypeComboBox);
            this._lnbGroupBox.Controls.Add(this._lnbSwitchLabel);
            this._lnbGroupBox.Controls.Add(this._loFreqLabel);
            this._lnbGroupBox.Location = new System.Drawing.Point(0, 27);
            this._lnbGroupBox.Name = "_lnbGroupBox";
            this._lnbGroupBox.Size = new System.Drawing.Size(871, 76);
            this._lnbGroupBox.TabIndex = 18;
            this._lnbGroupBox.TabStop = false;
            this._lnbGroupBox.Text = "LNB Settings";
            this._lnbGroupBox.Visible = false;
            // 
            // _satellitesGroupBox
            // 
            this._satellitesGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._satellitesGroupBox.Controls.Add(this._diSEqCComboBox);
            this._satellitesGroupBox.Controls.Add(this._toneburstPanel);
            this._satellitesGroupBox.Controls.Add(this._diSEqCNonePanel);
            this._satellitesGroupBox.Controls.Add(this._version10Panel);
            this._satellitesGroupBox.Controls.Add(this._diSEqCLabel);
            this._satellitesGroupBox.Location = new System.Drawing.Point(0, 109);
            this._satellitesGroupBox.Name = "_satellitesGroupBox";
            this._satellitesGroupBox.Size = new System.Drawing.Size(871, 528);
            this._satellitesGroupBox.TabIndex = 19;
            this._satellitesGroupBox.TabStop = false;
            this._satellitesGroupBox.Text = "Satellites";
            this._satellitesGroupBox.Visible = false;
            // 
            // CardSatellitesPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._satellitesGroupBox);
            this.Controls.Add(this._lnbGroupBox);
            this.Controls.Add(this._cardLabel);
            this.Controls.Add(this._cardComboBox);
            this.Name = "CardSatellitesPanel";
            this.Size = new System.Drawing.Size(871, 637);
            this.Load += new System.EventHandler(this.SatellitePanel_Load);
            ((System.ComponentModel.ISupportInitialize)(this._satelliteBindingSource)).EndInit();
            this._diSEqCNonePanel.ResumeLayout(false);
            this._diSEqCNonePanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._satBindingSource)).EndInit();
            this._version10Panel.ResumeLayout(false);
            this._version10Panel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._portBBBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._portBABindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._portABBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._portAABindingSource)).EndInit();
            this._toneburstPanel.ResumeLayout(false);
            this._toneburstPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._portBBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._portABindingSource)).EndInit();
            this._lnbGroupBox.ResumeLayout(false);
            this._lnbGroupBox.PerformLayout();
            this._satellitesGroupBox.ResumeLayout(false);
            this._satellitesGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ComboBox _cardComboBox;
        private System.Windows.Forms.BindingSource _satelliteBindingSource;
        private System.Windows.Forms.Label _cardLabel;
        private System.Windows.Forms.ComboBox _lnbTypeComboBox;
        private System.Windows.Forms.Label _lnbTypeLabel;
        private System.Windows.Forms.Label _loFreqLabel;
        private System.Windows.Forms.TextBox _loFreqTextBox;
        private System.Windows.Forms.TextBox _hiFreqTextBox;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox _lnbSwitchTextBox;
        private System.Windows.Forms.Label _lnbSwitchLabel;
        private System.Windows.Forms.Panel _diSEqCNonePanel;
        private System.Windows.Forms.ComboBox _diSEqCComboBox;
        private System.Windows.Forms.Label _diSEqCLabel;
        private System.Windows.Forms.ComboBox _satComboBox;
        private System.Windows.Forms.Label _satLabel;
        private System.Windows.Forms.Panel _version10Panel;
        private System.Windows.Forms.ComboBox _portBBComboBox;
        private System.Windows.Forms.Label _portBBLabel;
        private System.Windows.Forms.ComboBox _portBAComboBox;
        private System.Windows.Forms.Label _portBALabel;
        private System.Windows.Forms.ComboBox _portABComboBox;
        private System.Windows.Forms.Label _portABLabel;
        private System.Windows.Forms.ComboBox _portAAComboBox;
        private System.Windows.Forms.Label _portAALabel;
        private System.Windows.Forms.Panel _toneburstPanel;
        private System.Windows.Forms.ComboBox _portBComboBox;
        private System.Windows.Forms.Label _portBLabel;
        private System.Windows.Forms.ComboBox _portAComboBox;
        private System.Windows.Forms.Label _portALabel;
        private System.Windows.Forms.BindingSource _satBindingSource;
        private System.Windows.Forms.BindingSource _portBBBindingSource;
        private System.Windows.Forms.BindingSource _portBABindingSource;
        private System.Windows.Forms.BindingSource _portABBindingSource;
        private System.Windows.Forms.BindingSource _portAABindingSource;
        private System.Windows.Forms.BindingSource _portBBindingSource;
        private System.Windows.Forms.BindingSource _portABindingSource;
        private System.Windows.Forms.GroupBox _lnbGroupBox;
        private System.Windows.Forms.GroupBox _satellitesGroupBox;
    }
}
