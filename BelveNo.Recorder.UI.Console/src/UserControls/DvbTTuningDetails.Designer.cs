namespace BelveNo.Recorder.UI.Console.UserControls
{
    partial class DvbTTuningDetails
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label _providerNameLabel;
        private System.Windows.Forms.TextBox _serviceIdTextBox;
        private System.Windows.Forms.TextBox _transportStreamIdTextBox;
        private System.Windows.Forms.TextBox _networkIdTextBox;
        private System.Windows.Forms.TextBox _logicalChannelNumberTextBox;
        private System.Windows.Forms.TextBox _providerNameTextBox;
        private System.Windows.Forms.Label _serviceIdLabel;
        private System.Windows.Forms.Label _transportStreamIdLabel;
        private System.Windows.Forms.Label _NetworkIdLabel;
        private System.Windows.Forms.Label _logicalChannelNumberLabel;
        private System.Windows.Forms.TextBox _frequencyTextBox;
        private System.Windows.Forms.Label _frequencyLabel;
        private System.Windows.Forms.TextBox _serviceNameTextBox;
        private System.Windows.Forms.Label _serviceNamelabel;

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
            this._providerNameLabel = new System.Windows.Forms.Label();
            this._serviceIdTextBox = new System.Windows.Forms.TextBox();
            this._transportStreamIdTextBox = new System.Windows.Forms.TextBox();
            this._networkIdTextBox = new System.Windows.Forms.TextBox();
            this._logicalChannelNumberTextBox = new System.Windows.Forms.TextBox();
            this._providerNameTextBox = new System.Windows.Forms.TextBox();
            this._serviceIdLabel = new System.Windows.Forms.Label();
            this._transportStreamIdLabel = new System.Windows.Forms.Label();
            this._NetworkIdLabel = new System.Windows.Forms.Label();
            this._logicalChannelNumberLabel = new System.Windows.Forms.Label();
            this._frequencyTextBox = new System.Windows.Forms.TextBox();
            this._frequencyLabel = new System.Windows.Forms.Label();
            this._serviceNameTextBox = new System.Windows.Forms.TextBox();
            this._serviceNamelabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _providerNameLabel
            // 
            this._providerNameLabel.AutoSize = true;
            this._providerNameLabel.Location = new System.Drawing.Point(3, 10);
            this._providerNameLabel.Name = "_providerNameLabel";
            this._providerNameLabel.Size = new System.Drawing.Size(78, 13);
            this._providerNameLabel.TabIndex = 20;
            this._providerNameLabel.Text = "Provider name:";
            // 
            // _serviceIdTextBox
            // 
            this._serviceIdTextBox.Enabled = false;
            this._serviceIdTextBox.Location = new System.Drawing.Point(437, 55);
            this._serviceIdTextBox.Name = "_serviceIdTextBox";
            this._serviceIdTextBox.Size = new System.Drawing.Size(135, 20);
            this._serviceIdTextBox.TabIndex = 19;
            // 
            // _transportStreamIdTextBox
            // 
            this._transportStreamIdTextBox.Enabled = false;
            this._transportStreamIdTextBox.Location = new System.Drawing.Point(437, 31);
            this._transportStreamIdTextBox.Name = "_transportStreamIdTextBox";
            this._transportStreamIdTextBox.Size = new System.Drawing.Size(135, 20);
            this._transportStreamIdTextBox.TabIndex = 18;
            // 
            // _networkIdTextBox
            // 
            this._networkIdTextBox.Enabled = false;
            this._networkIdTextBox.Location = new System.Drawing.Point(437, 7);
            this._networkIdTextBox.Name = "_networkIdTextBox";
            this._networkIdTextBox.Size = new System.Drawing.Size(135, 20);
            this._networkIdTextBox.TabIndex = 17;
            // 
            // _logicalChannelNumberTextBox
            // 
            this._logicalChannelNumberTextBox.Enabled = false;
            this._logicalChannelNumberTextBox.Location = new System.Drawing.Point(132, 31);
            this._logicalChannelNumberTextBox.Name = "_logicalChannelNumberTextBox";
            this._logicalChannelNumberTextBox.Size = new System.Drawing.Size(135, 20);
            this._logicalChannelNumberTextBox.TabIndex = 16;
            // 
            // _providerNameTextBox
            // 
            this._providerNameTextBox.Enabled = false;
            this._providerNameTextBox.Location = new System.Drawing.Point(132, 7);
            this._providerNameTextBox.Name = "_providerNameTextBox";
            this._providerNameTextBox.Size = new System.Drawing.Size(135, 20);
            this._providerNameTextBox.TabIndex = 15;
            // 
            // _serviceIdLabel
            // 
            this._serviceIdLabel.AutoSize = true;
            this._serviceIdLabel.Location = new System.Drawing.Point(298, 58);
            this._serviceIdLabel.Name = "_serviceIdLabel";
            this._serviceIdLabel.Size = new System.Drawing.Size(60, 13);
            this._serviceIdLabel.TabIndex = 14;
            this._serviceIdLabel.Text = "Service ID:";
            // 
            // _transportStreamIdLabel
            // 
            this._transportStreamIdLabel.AutoSize = true;
            this._transportStreamIdLabel.Location = new System.Drawing.Point(298, 34);
            this._transportStreamIdLabel.Name = "_transportStreamIdLabel";
            this._transportStreamIdLabel.Size = new System.Drawing.Size(103, 13);
            this._transportStreamIdLabel.TabIndex = 13;
            this._transportStreamIdLabel.Text = "Transport stream ID:";
            // 
            // _NetworkIdLabel
            // 
            this._NetworkIdLabel.AutoSize = true;
            this._NetworkIdLabel.Location = new System.Drawing.Point(298, 10);
            this._NetworkIdLabel.Name = "_NetworkIdLabel";
            this._NetworkIdLabel.Size = new System.Drawing.Size(64, 13);
            this._NetworkIdLabel.TabIndex = 12;
            this._NetworkIdLabel.Text = "Network ID:";
            // 
            // _logicalChannelNumberLabel
            // 
            this._logicalChannelNumberLabel.AutoSize = true;
            this._logicalChannelNumberLabel.Location = new System.Drawing.Point(3, 34);
            this._logicalChannelNumberLabel.Name = "_logicalChannelNumberLabel";
            this._logicalChannelNumberLabel.Size = new System.Drawing.Size(123, 13);
            this._logicalChannelNumberLabel.TabIndex = 11;
            this._logicalChannelNumberLabel.Text = "Logical channel number:";
            // 
            // _frequencyTextBox
            // 
            this._frequencyTextBox.Enabled = false;
            this._frequencyTextBox.Location = new System.Drawing.Point(132, 55);
            this._frequencyTextBox.Name = "_frequencyTextBox";
            this._frequencyTextBox.Size = new System.Drawing.Size(135, 20);
            this._frequencyTextBox.TabIndex = 22;
            // 
            // _frequencyLabel
            // 
            this._frequencyLabel.AutoSize = true;
            this._frequencyLabel.Location = new System.Drawing.Point(3, 58);
            this._frequencyLabel.Name = "_frequencyLabel";
            this._frequencyLabel.Size = new System.Drawing.Size(60, 13);
            this._frequencyLabel.TabIndex = 21;
            this._frequencyLabel.Text = "Frequency:";
            // 
            // _serviceNameTextBox
            // 
            this._serviceNameTextBox.Enabled = false;
            this._serviceNameTextBox.Location = new System.Drawing.Point(437, 79);
            this._serviceNameTextBox.Name = "_serviceNameTextBox";
            this._serviceNameTextBox.Size = new System.Drawing.Size(135, 20);
            this._serviceNameTextBox.TabIndex = 24;
            // 
            // _serviceNamelabel
            // 
            this._serviceNamelabel.AutoSize = true;
            this._serviceNamelabel.Location = new System.Drawing.Point(298, 81);
            this._serviceNamelabel.Name = "_serviceNamelabel";
            this._serviceNamelabel.Size = new System.Drawing.Size(77, 13);
            this._serviceNamelabel.TabIndex = 23;
            this._serviceNamelabel.Text = "Service Name:";
            // 
            // DvbTTuningDetails
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._serviceNameTextBox);
            this.Controls.Add(this._serviceNamelabel);
            this.Controls.Add(this._frequencyTextBox);
            this.Controls.Add(this._frequencyLabel);
            this.Controls.Add(this._providerNameLabel);
            this.Controls.Add(this._serviceIdTextBox);
            this.Controls.Add(this._transportStreamIdTextBox);
            this.Controls.Add(this._networkIdTextBox);
            this.Controls.Add(this._logicalChannelNumberTextBox);
            this.Controls.Add(this._providerNameTextBox);
            this.Controls.Add(this._serviceIdLabel);
            this.Controls.Add(this._transportStreamIdLabel);
            this.Controls.Add(this._NetworkIdLabel);
            this.Controls.Add(this._logicalChannelNumberLabel);
            this.Name = "DvbTTuningDetails";
            this.Size = new System.Drawing.Size(589, 110);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
