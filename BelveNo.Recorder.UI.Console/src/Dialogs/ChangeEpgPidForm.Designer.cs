namespace BelveNo.Recorder.UI.Console.Dialogs
{
  partial class ChangeEpgPidForm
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

    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this._okButton = new System.Windows.Forms.Button();
      this._cancelButton = new System.Windows.Forms.Button();
      this._epgPidGroupBox = new System.Windows.Forms.GroupBox();
      this._atscPidNumericUpDown = new System.Windows.Forms.NumericUpDown();
      this._dvbTPidNumericUpDown = new System.Windows.Forms.NumericUpDown();
      this._dvbSPidNumericUpDown = new System.Windows.Forms.NumericUpDown();
      this._dvbCPidNumericUpDown = new System.Windows.Forms.NumericUpDown();
      this._atscLabel = new System.Windows.Forms.Label();
      this._dvbTLabel = new System.Windows.Forms.Label();
      this._dvbSLabel = new System.Windows.Forms.Label();
      this._dvbCLabel = new System.Windows.Forms.Label();
      this._serviceNameLabel = new System.Windows.Forms.Label();
      this._serviceLabel = new System.Windows.Forms.Label();
      this._toolTip = new System.Windows.Forms.ToolTip(this.components);
      this._epgPidGroupBox.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this._dvbCPidNumericUpDown)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._dvbSPidNumericUpDown)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._dvbTPidNumericUpDown)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._atscPidNumericUpDown)).BeginInit();
      this.SuspendLayout();
      // 
      // _okButton
      // 
      this._okButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this._okButton.Location = new System.Drawing.Point(150, 122);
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
      this._cancelButton.Location = new System.Drawing.Point(231, 122);
      this._cancelButton.Name = "_cancelButton";
      this._cancelButton.Size = new System.Drawing.Size(75, 23);
      this._cancelButton.TabIndex = 12;
      this._cancelButton.Text = "Cancel";
      this._cancelButton.UseVisualStyleBackColor = true;
      // 
      // _epgPidGroupBox
      // 
      this._epgPidGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this._epgPidGroupBox.Controls.Add(this._atscPidNumericUpDown);
      this._epgPidGroupBox.Controls.Add(this._dvbTPidNumericUpDown);
      this._epgPidGroupBox.Controls.Add(this._dvbSPidNumericUpDown);
      this._epgPidGroupBox.Controls.Add(this._dvbCPidNumericUpDown);
      this._epgPidGroupBox.Controls.Add(this._atscLabel);
      this._epgPidGroupBox.Controls.Add(this._dvbTLabel);
      this._epgPidGroupBox.Controls.Add(this._dvbSLabel);
      this._epgPidGroupBox.Controls.Add(this._dvbCLabel);
      this._epgPidGroupBox.Location = new System.Drawing.Point(12, 30);
      this._epgPidGroupBox.Name = "_epgPidGroupBox";
      this._epgPidGroupBox.Size = new System.Drawing.Size(294, 80);
      this._epgPidGroupBox.TabIndex = 2;
      this._epgPidGroupBox.TabStop = false;
      this._epgPidGroupBox.Text = "EPG PID";
      // 
      // _atscPidNumericUpDown
      // 
      this._atscPidNumericUpDown.Location = new System.Drawing.Point(205, 46);
      this._atscPidNumericUpDown.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
      this._atscPidNumericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
      this._atscPidNumericUpDown.Name = "_atscPidNumericUpDown";
      this._atscPidNumericUpDown.Size = new System.Drawing.Size(70, 20);
      this._atscPidNumericUpDown.TabIndex = 7;
      this._atscPidNumericUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
      // 
      // _dvbTPidNumericUpDown
      // 
      this._dvbTPidNumericUpDown.Location = new System.Drawing.Point(205, 20);
      this._dvbTPidNumericUpDown.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
      this._dvbTPidNumericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
      this._dvbTPidNumericUpDown.Name = "_dvbTPidNumericUpDown";
      this._dvbTPidNumericUpDown.Size = new System.Drawing.Size(70, 20);
      this._dvbTPidNumericUpDown.TabIndex = 5;
      this._dvbTPidNumericUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
      // 
      // _dvbSPidNumericUpDown
      // 
      this._dvbSPidNumericUpDown.Location = new System.Drawing.Point(59, 46);
      this._dvbSPidNumericUpDown.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
      this._dvbSPidNumericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
      this._dvbSPidNumericUpDown.Name = "_dvbSPidNumericUpDown";
      this._dvbSPidNumericUpDown.Size = new System.Drawing.Size(70, 20);
      this._dvbSPidNumericUpDown.TabIndex = 3;
      this._dvbSPidNumericUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
      // 
      // _dvbCPidNumericUpDown
      // 
      this._dvbCPidNumericUpDown.Location = new System.Drawing.Point(59, 20);
      this._dvbCPidNumericUpDown.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
      this._dvbCPidNumericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
      this._dvbCPidNumericUpDown.Name = "_dvbCPidNumericUpDown";
      this._dvbCPidNumericUpDown.Size = new System.Drawing.Size(70, 20);
      this._dvbCPidNumericUpDown.TabIndex = 1;
      this._dvbCPidNumericUpDown.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
      // 
      // _atscLabel
      // 
      this._atscLabel.AutoSize = true;
      this._atscLabel.Location = new System.Drawing.Point(157, 48);
      this._atscLabel.Name = "_atscLabel";
      this._atscLabel.Size = new System.Drawing.Size(38, 13);
      this._atscLabel.TabIndex = 6;
      this._atscLabel.Text = "ATSC:";
      // 
      // _dvbTLabel
      // 
      this._dvbTLabel.AutoSize = true;
      this._dvbTLabel.Location = new System.Drawing.Point(157, 22);
      this._dvbTLabel.Name = "_dvbTLabel";
      this._dvbTLabel.Size = new System.Drawing.Size(42, 13);
      this._dvbTLabel.TabIndex = 4;
      this._dvbTLabel.Text = "DVB-T:";
      // 
      // _dvbSLabel
      // 
      this._dvbSLabel.AutoSize = true;
      this._dvbSLabel.Location = new System.Drawing.Point(11, 48);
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
      // ChangeEpgPidForm
      // 
      this.AcceptButton = this._okButton;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this._cancelButton;
      this.ClientSize = new System.Drawing.Size(318, 157);
      this.Controls.Add(this._serviceNameLabel);
      this.Controls.Add(this._serviceLabel);
      this.Controls.Add(this._epgPidGroupBox);
      this.Controls.Add(this._cancelButton);
      this.Controls.Add(this._okButton);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.MinimumSize = new System.Drawing.Size(100, 150);
      this.Name = "ChangeEpgPidForm";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "Change EPG PID";
      this.Load += new System.EventHandler(this.ChangeEpgPidForm_Load);
      this._epgPidGroupBox.ResumeLayout(false);
      this._epgPidGroupBox.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this._dvbCPidNumericUpDown)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._dvbSPidNumericUpDown)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._dvbTPidNumericUpDown)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._atscPidNumericUpDown)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.Button _okButton;
    private System.Windows.Forms.Button _cancelButton;
    private System.Windows.Forms.GroupBox _epgPidGroupBox;
    private System.Windows.Forms.Label _atscLabel;
    private System.Windows.Forms.Label _dvbTLabel;
    private System.Windows.Forms.Label _dvbSLabel;
    private System.Windows.Forms.Label _dvbCLabel;
    private System.Windows.Forms.Label _serviceNameLabel;
    private System.Windows.Forms.Label _serviceLabel;
    private System.Windows.Forms.ToolTip _toolTip;
    private System.Windows.Forms.NumericUpDown _atscPidNumericUpDown;
    private System.Windows.Forms.NumericUpDown _dvbTPidNumericUpDown;
    private System.Windows.Forms.NumericUpDown _dvbSPidNumericUpDown;
    private System.Windows.Forms.NumericUpDown _dvbCPidNumericUpDown;
  }
}
