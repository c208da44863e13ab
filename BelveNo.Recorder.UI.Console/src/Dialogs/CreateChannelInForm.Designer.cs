namespace BelveNo.Recorder.UI.Console.Dialogs
{
  partial class CreateChannelInForm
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
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CreateChannelInForm));
      this._okButton = new System.Windows.Forms.Button();
      this._cancelButton = new System.Windows.Forms.Button();
      this._channelNameLabel = new System.Windows.Forms.Label();
      this._destinationPanel = new System.Windows.Forms.Panel();
      this._allChannelsRadioButton = new System.Windows.Forms.RadioButton();
      this._targetGroupNameComboBox = new System.Windows.Forms.ComboBox();
      this._namedGroupRadioButton = new System.Windows.Forms.RadioButton();
      this._serviceProviderRadioButton = new System.Windows.Forms.RadioButton();
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this._destinationPanel.SuspendLayout();
      this.groupBox1.SuspendLayout();
      this.SuspendLayout();
      // 
      // _okButton
      // 
      this._okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this._okButton.Location = new System.Drawing.Point(269, 132);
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
      this._cancelButton.Location = new System.Drawing.Point(350, 132);
      this._cancelButton.Name = "_cancelButton";
      this._cancelButton.Size = new System.Drawing.Size(75, 23);
      this._cancelButton.TabIndex = 12;
      this._cancelButton.Text = "Cancel";
      this._cancelButton.UseVisualStyleBackColor = true;
      // 
      // _channelNameLabel
      // 
      this._channelNameLabel.AutoSize = true;
      this._channelNameLabel.Location = new System.Drawing.Point(67, 15);
      this._channelNameLabel.Name = "_channelNameLabel";
      this._channelNameLabel.Size = new System.Drawing.Size(0, 13);
      this._channelNameLabel.TabIndex = 2;
      // 
      // _destinationPanel
      // 
      this._destinationPanel.Controls.Add(this._allChannelsRadioButton);
      this._destinationPanel.Controls.Add(this._targetGroupNameComboBox);
      this._destinationPanel.Controls.Add(this._namedGroupRadioButton);
      this._destinationPanel.Controls.Add(this._serviceProviderRadioButton);
      this._destinationPanel.Location = new System.Drawing.Point(10, 19);
      this._destinationPanel.Name = "_destinationPanel";
      this._destinationPanel.Size = new System.Drawing.Size(297, 76);
      this._destinationPanel.TabIndex = 13;
      // 
      // _allChannelsRadioButton
      // 
      this._allChannelsRadioButton.AutoSize = true;
      this._allChannelsRadioButton.Location = new System.Drawing.Point(0, 26);
      this._allChannelsRadioButton.Name = "_allChannelsRadioButton";
      this._allChannelsRadioButton.Size = new System.Drawing.Size(131, 17);
      this._allChannelsRadioButton.TabIndex = 13;
      this._allChannelsRadioButton.TabStop = true;
      this._allChannelsRadioButton.Text = "the All Channels group";
      this._allChannelsRadioButton.UseVisualStyleBackColor = true;
      this._allChannelsRadioButton.CheckedChanged += new System.EventHandler(this.RadioButton_CheckedChanged);
      // 
      // _targetGroupNameComboBox
      // 
      this._targetGroupNameComboBox.FormattingEnabled = true;
      this._targetGroupNameComboBox.Location = new System.Drawing.Point(77, 48);
      this._targetGroupNameComboBox.Name = "_targetGroupNameComboBox";
      this._targetGroupNameComboBox.Size = new System.Drawing.Size(163, 21);
      this._targetGroupNameComboBox.TabIndex = 16;
      this._targetGroupNameComboBox.Text = "Imported Channels";
      this._targetGroupNameComboBox.SelectedIndexChanged += new System.EventHandler(this._targetGroupNameComboBox_SelectedIndexChanged);
      this._targetGroupNameComboBox.TextChanged += new System.EventHandler(this._targetGroupNameComboBox_TextChanged);
      // 
      // _namedGroupRadioButton
      // 
      this._namedGroupRadioButton.AutoSize = true;
      this._namedGroupRadioButton.Location = new System.Drawing.Point(0, 49);
      this._namedGroupRadioButton.Name = "_namedGroupRadioButton";
      this._namedGroupRadioButton.Size = new System.Drawing.Size(74, 17);
      this._namedGroupRadioButton.TabIndex = 11;
      this._namedGroupRadioButton.Text = "this group:";
      this._namedGroupRadioButton.UseVisualStyleBackColor = true;
      this._namedGroupRadioButton.CheckedChanged += new System.EventHandler(this.RadioButton_CheckedChanged);
      // 
      // _serviceProviderRadioButton
      // 
      this._serviceProviderRadioButton.AutoSize = true;
      this._serviceProviderRadioButton.Checked = true;
      this._serviceProviderRadioButton.Location = new System.Drawing.Point(0, 3);
      this._serviceProviderRadioButton.Name = "_serviceProviderRadioButton";
      this._serviceProviderRadioButton.Size = new System.Drawing.Size(179, 17);
      this._serviceProviderRadioButton.TabIndex = 10;
      this._serviceProviderRadioButton.TabStop = true;
      this._serviceProviderRadioButton.Text = "group named as service provider";
      this._serviceProviderRadioButton.UseVisualStyleBackColor = true;
      this._serviceProviderRadioButton.CheckedChanged += new System.EventHandler(this.RadioButton_CheckedChanged);
      // 
      // groupBox1
      // 
      this.groupBox1.Controls.Add(this._destinationPanel);
      this.groupBox1.Location = new System.Drawing.Point(12, 12);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.Size = new System.Drawing.Size(413, 107);
      this.groupBox1.TabIndex = 15;
      this.groupBox1.TabStop = false;
      this.groupBox1.Text = "Create Channel(s) in";
      // 
      // CreateChannelInForm
      // 
      this.AcceptButton = this._okButton;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this._cancelButton;
      this.ClientSize = new System.Drawing.Size(437, 167);
      this.Controls.Add(this.groupBox1);
      this.Controls.Add(this._channelNameLabel);
      this.Controls.Add(this._cancelButton);
      this.Controls.Add(this._okButton);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.MinimumSize = new System.Drawing.Size(100, 150);
      this.Name = "CreateChannelInForm";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Create Channel";
      this.Load += new System.EventHandler(this.LinkChannelForm_Load);
      this._destinationPanel.ResumeLayout(false);
      this._destinationPanel.PerformLayout();
      this.groupBox1.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    private System.Windows.Forms.Button _okButton;
    private System.Windows.Forms.Button _cancelButton;
    private System.Windows.Forms.Label _channelNameLabel;
    private System.Windows.Forms.Panel _destinationPanel;
    private System.Windows.Forms.RadioButton _allChannelsRadioButton;
    private System.Windows.Forms.RadioButton _namedGroupRadioButton;
    private System.Windows.Forms.RadioButton _serviceProviderRadioButton;
    private System.Windows.Forms.GroupBox groupBox1;
    private System.Windows.Forms.ComboBox _targetGroupNameComboBox;
  }
}
