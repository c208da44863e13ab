namespace BelveNo.Recorder.UI.Console.Dialogs
{
  partial class ChangeTextEncodingForm
  {
    private System.ComponentModel.IContainer components = null;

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
      this.components = new System.ComponentModel.Container();
      this._okButton = new System.Windows.Forms.Button();
      this._cancelButton = new System.Windows.Forms.Button();
      this._encodingGroupBox = new System.Windows.Forms.GroupBox();
      this._atscLabel = new System.Windows.Forms.Label();
      this._dvbTLabel = new System.Windows.Forms.Label();
      this._dvbSLabel = new System.Windows.Forms.Label();
      this._dvbCLabel = new System.Windows.Forms.Label();
      this._serviceNameLabel = new System.Windows.Forms.Label();
      this._serviceLabel = new System.Windows.Forms.Label();
      this._toolTip = new System.Windows.Forms.ToolTip(this.components);
      this._dvbCTextEncodingComboBox = new System.Windows.Forms.ComboBox();
      this._dvbSTextEncodingComboBox = new System.Windows.Forms.ComboBox();
      this._dvbTTextEncodingComboBox = new System.Windows.Forms.ComboBox();
      this._atscTextEncodingComboBox = new System.Windows.Forms.ComboBox();
      this._dvbCBindingSource = new System.Windows.Forms.BindingSource(this.components);
      this._dvbSBindingSource = new System.Windows.Forms.BindingSource(this.components);
      this._dvbTBindingSource = new System.Windows.Forms.BindingSource(this.components);
      this._atscBindingSource = new System.Windows.Forms.BindingSource(this.components);
      this._encodingGroupBox.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this._dvbCBindingSource)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._dvbSBindingSource)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._dvbTBindingSource)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._atscBindingSource)).BeginInit();
      this.SuspendLayout();
      // 
      // _okButton
      // 
      this._okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this._okButton.Location = new System.Drawing.Point(146, 177);
      this._okButton.Name = "_okButton";
      this._okButton.Size = new System.Drawing.Size(75, 23);
      this._okButton.TabIndex = 11;
      this._okButton.Text = "OK";
      this._okButton.UseVisualStyleBackColor = true;
      this._okButton.Click += new System.EventHandler(this._okButton_Click);
      // 
      // _cancelButton
      // 
      this._cancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this._cancelButton.Location = new System.Drawing.Point(227, 177);
      this._cancelButton.Name = "_cancelButton";
      this._cancelButton.Size = new System.Drawing.Size(75, 23);
      this._cancelButton.TabIndex = 12;
      this._cancelButton.Text = "Cancel";
      this._cancelButton.UseVisualStyleBackColor = true;
      // 
      // _encodingGroupBox
      // 
      this._encodingGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this._encodingGroupBox.Controls.Add(this._atscTextEncodingComboBox);
      this._encodingGroupBox.Controls.Add(this._dvbTTextEncodingComboBox);
      this._encodingGroupBox.Controls.Add(this._dvbSTextEncodingComboBox);
      this._encodingGroupBox.Controls.Add(this._dvbCTextEncodingComboBox);
      this._encodingGroupBox.Controls.Add(this._atscLabel);
      this._encodingGroupBox.Controls.Add(this._dvbTLabel);
      this._encodingGroupBox.Controls.Add(this._dvbSLabel);
      this._encodingGroupBox.Controls.Add(this._dvbCLabel);
      this._encodingGroupBox.Location = new System.Drawing.Point(12, 30);
      this._encodingGroupBox.Name = "_encodingGroupBox";
      this._encodingGroupBox.Size = new System.Drawing.Size(290, 134);
      this._encodingGroupBox.TabIndex = 2;
      this._encodingGroupBox.TabStop = false;
      this._encodingGroupBox.Text = "Text Encoding";
      // 
      // _atscLabel
      // 
      this._atscLabel.AutoSize = true;
      this._atscLabel.Location = new System.Drawing.Point(11, 103);
      this._atscLabel.Name = "_atscLabel";
      this._atscLabel.Size = new System.Drawing.Size(38, 13);
      this._atscLabel.TabIndex = 6;
      this._atscLabel.Text = "ATSC:";
      // 
      // _dvbTLabel
      // 
      this._dvbTLabel.AutoSize = true;
      this._dvbTLabel.Location = new System.Drawing.Point(11, 76);
      this._dvbTLabel.Name = "_dvbTLabel";
      this._dvbTLabel.Size = new System.Drawing.Size(42, 13);
      this._dvbTLabel.TabIndex = 4;
      this._dvbTLabel.Text = "DVB-T:";
      // 
      // _dvbSLabel
      // 
      this._dvbSLabel.AutoSize = true;
      this._dvbSLabel.Location = new System.Drawing.Point(11, 49);
      this._dvbSLabel.Name = "_dvbSLabel";
      this._dvbSLabel.Size = new System.Drawing.Size(42, 13);
      this._dvbSLabel.TabIndex = 2;
      this._dvbSLabel.Text = "DVB-S:";
      // 
      // _dvbCLabel
      // 
      this._dvbCLabel.AutoSize = true;
      this._dvbCLabel.Location = new System.Drawing.Point(11, 22);
      this._dvbCLabel.Name = "_dvbCLabel";
      this._dvbCLabel.Size = new System.Drawing.Size(42, 13);
      this._dvbCLabel.TabIndex = 0;
      this._dvbCLabel.Text = "DVB-C:";
      // 
      // _serviceNameLabel
      // 
      this._serviceNameLabel.AutoSize = true;
      this._serviceNameLabel.Location = new System.Drawing.Point(64, 9);
      this._serviceNameLabel.Name = "_serviceNameLabel";
      this._serviceNameLabel.Size = new System.Drawing.Size(0, 13);
      this._serviceNameLabel.TabIndex = 1;
      // 
      // _serviceLabel
      // 
      this._serviceLabel.AutoSize = true;
      this._serviceLabel.Location = new System.Drawing.Point(12, 9);
      this._serviceLabel.Name = "_serviceLabel";
      this._serviceLabel.Size = new System.Drawing.Size(46, 13);
      this._serviceLabel.TabIndex = 0;
      this._serviceLabel.Text = "Service:";
      // 
      // _dvbCTextEncodingComboBox
      // 
      this._dvbCTextEncodingComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this._dvbCTextEncodingComboBox.DataSource = this._dvbCBindingSource;
      this._dvbCTextEncodingComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this._dvbCTextEncodingComboBox.FormattingEnabled = true;
      this._dvbCTextEncodingComboBox.Location = new System.Drawing.Point(55, 19);
      this._dvbCTextEncodingComboBox.Name = "_dvbCTextEncodingComboBox";
      this._dvbCTextEncodingComboBox.Size = new System.Drawing.Size(216, 21);
      this._dvbCTextEncodingComboBox.TabIndex = 1;
      // 
      // _dvbSTextEncodingComboBox
      // 
      this._dvbSTextEncodingComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this._dvbSTextEncodingComboBox.DataSource = this._dvbSBindingSource;
      this._dvbSTextEncodingComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this._dvbSTextEncodingComboBox.FormattingEnabled = true;
      this._dvbSTextEncodingComboBox.Location = new System.Drawing.Point(55, 46);
      this._dvbSTextEncodingComboBox.Name = "_dvbSTextEncodingComboBox";
      this._dvbSTextEncodingComboBox.Size = new System.Drawing.Size(216, 21);
      this._dvbSTextEncodingComboBox.TabIndex = 3;
      // 
      // _dvbTTextEncodingComboBox
      // 
      this._dvbTTextEncodingComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this._dvbTTextEncodingComboBox.DataSource = this._dvbTBindingSource;
      this._dvbTTextEncodingComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this._dvbTTextEncodingComboBox.FormattingEnabled = true;
      this._dvbTTextEncodingComboBox.Location = new System.Drawing.Point(55, 73);
      this._dvbTTextEncodingComboBox.Name = "_dvbTTextEncodingComboBox";
      this._dvbTTextEncodingComboBox.Size = new System.Drawing.Size(216, 21);
      this._dvbTTextEncodingComboBox.TabIndex = 5;
      // 
      // _atscTextEncodingComboBox
      // 
      this._atscTextEncodingComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
      this._atscTextEncodingComboBox.DataSource = this._atscBindingSource;
      this._atscTextEncodingComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this._atscTextEncodingComboBox.FormattingEnabled = true;
      this._atscTextEncodingComboBox.Location = new System.Drawing.Point(55, 100);
      this._atscTextEncodingComboBox.Name = "_atscTextEncodingComboBox";
      this._atscTextEncodingComboBox.Size = new System.Drawing.Size(216, 21);
      this._atscTextEncodingComboBox.TabIndex = 7;
      // 
      // ChangeTextEncodingForm
      // 
      this.AcceptButton = this._okButton;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this._cancelButton;
      this.ClientSize = new System.Drawing.Size(314, 212);
      this.Controls.Add(this._serviceNameLabel);
      this.Controls.Add(this._serviceLabel);
      this.Controls.Add(this._encodingGroupBox);
      this.Controls.Add(this._cancelButton);
      this.Controls.Add(this._okButton);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.MinimumSize = new System.Drawing.Size(320, 240);
      this.Name = "ChangeTextEncodingForm";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Change Text Encoding";
      this.Load += new System.EventHandler(this.ChangeEpgPidForm_Load);
      this._encodingGroupBox.ResumeLayout(false);
      this._encodingGroupBox.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this._dvbCBindingSource)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._dvbSBindingSource)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._dvbTBindingSource)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._atscBindingSource)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    private System.Windows.Forms.Button _okButton;
    private System.Windows.Forms.Button _cancelButton;
    private System.Windows.Forms.GroupBox _encodingGroupBox;
    private System.Windows.Forms.Label _atscLabel;
    private System.Windows.Forms.Label _dvbTLabel;
    private System.Windows.Forms.Label _dvbSLabel;
    private System.Windows.Forms.Label _dvbCLabel;
    private System.Windows.Forms.Label _serviceNameLabel;
    private System.Windows.Forms.Label _serviceLabel;
    private System.Windows.Forms.ToolTip _toolTip;
    private System.Windows.Forms.ComboBox _atscTextEncodingComboBox;
    private System.Windows.Forms.ComboBox _dvbTTextEncodingComboBox;
    private System.Windows.Forms.ComboBox _dvbSTextEncodingComboBox;
    private System.Windows.Forms.ComboBox _dvbCTextEncodingComboBox;
    private System.Windows.Forms.BindingSource _atscBindingSource;
    private System.Windows.Forms.BindingSource _dvbTBindingSource;
    private System.Windows.Forms.BindingSource _dvbSBindingSource;
    private System.Windows.Forms.BindingSource _dvbCBindingSource;
  }
}
