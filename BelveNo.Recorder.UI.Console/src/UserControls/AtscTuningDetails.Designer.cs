namespace BelveNo.Recorder.UI.Console.UserControls
{
    partial class AtscTuningDetails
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
            this._innerFecRateTextBox = new System.Windows.Forms.TextBox();
            this._innerFecRateLabel = new System.Windows.Forms.Label();
            this._symbolRateTextBox = new System.Windows.Forms.TextBox();
            this._modulationTextBox = new System.Windows.Forms.TextBox();
            this._physicalChannelTextBox = new System.Windows.Forms.TextBox();
            this._symbolRateLabel = new System.Windows.Forms.Label();
            this._modulationLabel = new System.Windows.Forms.Label();
            this._physicalChannelLabel = new System.Windows.Forms.Label();
            this._frequencyTextBox = new System.Windows.Forms.TextBox();
            this._FrequencyLabel = new System.Windows.Forms.Label();
            this._isFreeToAirTextBox = new System.Windows.Forms.TextBox();
            this._isFreeToAirLabel = new System.Windows.Forms.Label();
            this._serviceIdTextBox = new System.Windows.Forms.TextBox();
            this._transportStreamIdTextBox = new System.Windows.Forms.TextBox();
            this._networkIdTextBox = new System.Windows.Forms.TextBox();
            this._logicalChannelNumberTextBox = new System.Windows.Forms.TextBox();
            this._serviceIdLabel = new System.Windows.Forms.Label();
            this._transportStreamIdLabel = new System.Windows.Forms.Label();
            this._NetworkIdLabel = new System.Windows.Forms.Label();
            this._logicalChannelNumberLabel = new System.Windows.Forms.Label();
            this._providerNameTextBox = new System.Windows.Forms.TextBox();
            this._providerNameLabel = new System.Windows.Forms.Label();
            this._serviceNameLabel = new System.Windows.Forms.Label();
            this._serviceNameTextBox = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // _innerFecRateTextBox
            // 
            this._innerFecRateTextBox.AcceptsReturn = true;
            this._innerFecRateTextBox.Enabled = false;
            this._innerFecRateTextBox.Location = new System.Drawing.Point(535, 7);
            this._innerFecRateTextBox.Name = "_innerFecRateTextBox";
            this._innerFecRateTextBox.Size = new System.Drawing.Size(90, 20);
            this._innerFecRateTextBox.TabIndex = 46;
            // 
            // _innerFecRateLabel
            // 
            this._innerFecRateLabel.AutoSize = true;
            this._innerFecRateLabel.Location = new System.Drawing.Point(409, 10);
            this._innerFecRateLabel.Name = "_innerFecRateLabel";
            this._innerFecRateLabel.Size = new System.Drawing.Size(75, 13);
            this._innerFecRateLabel.TabIndex = 45;
            this._innerFecRateLabel.Text = "InnerFecRate:";
            // 
            // _symbolRateTextBox
            // 
            this._symbolRateTextBox.Enabled = false;
            this._symbolRateTextBox.Location = new System.Drawing.Point(309, 79);
            this._symbolRateTextBox.Name = "_symbolRateTextBox";
            this._symbolRateTextBox.Size = new System.Drawing.Size(95, 20);
            this._symbolRateTextBox.TabIndex = 42;
            // 
            // _modulationTextBox
            // 
            this._modulationTextBox.Enabled = false;
            this._modulationTextBox.Location = new System.Drawing.Point(309, 55);
            this._modulationTextBox.Name = "_modulationTextBox";
            this._modulationTextBox.Size = new System.Drawing.Size(95, 20);
            this._modulationTextBox.TabIndex = 41;
            // 
            // _physicalChannelTextBox
            // 
            this._physicalChannelTextBox.Enabled = false;
            this._physicalChannelTextBox.Location = new System.Drawing.Point(309, 31);
            this._physicalChannelTextBox.Name = "_physicalChannelTextBox";
            this._physicalChannelTextBox.Size = new System.Drawing.Size(95, 20);
            this._physicalChannelTextBox.TabIndex = 40;
            // 
            // _symbolRateLabel
            // 
            this._symbolRateLabel.AutoSize = true;
            this._symbolRateLabel.Location = new System.Drawing.Point(213, 82);
            this._symbolRateLabel.Name = "_symbolRateLabel";
            this._symbolRateLabel.Size = new System.Drawing.Size(65, 13);
            this._symbolRateLabel.TabIndex = 39;
            this._symbolRateLabel.Text = "Symbol rate:";
            // 
            // _modulationLabel
            // 
            this._modulationLabel.AutoSize = true;
            this._modulationLabel.Location = new System.Drawing.Point(213, 57);
            this._modulationLabel.Name = "_modulationLabel";
            this._modulationLabel.Size = new System.Drawing.Size(62, 13);
            this._modulationLabel.TabIndex = 38;
            this._modulationLabel.Text = "Modulation:";
            // 
            // _physicalChannelLabel
            // 
            this._physicalChannelLabel.AutoSize = true;
            this._physicalChannelLabel.Location = new System.Drawing.Point(213, 34);
            this._physicalChannelLabel.Name = "_physicalChannelLabel";
            this._physicalChannelLabel.Size = new System.Drawing.Size(90, 13);
            this._physicalChannelLabel.TabIndex = 37;
            this._physicalChannelLabel.Text = "Physical channel:";
            // 
            // _frequencyTextBox
            // 
            this._frequencyTextBox.Enabled = false;
            this._frequencyTextBox.Location = new System.Drawing.Point(309, 7);
            this._frequencyTextBox.Name = "_frequencyTextBox";
            this._frequencyTextBox.Size = new System.Drawing.Size(95, 20);
            this._frequencyTextBox.TabIndex = 36;
            // 
            // _FrequencyLabel
            // 
            this._FrequencyLabel.AutoSize = true;
            this._FrequencyLabel.Location = new System.Drawing.Point(213, 10);
            this._FrequencyLabel.Name = "_FrequencyLabel";
            this._FrequencyLabel.Size = new System.Drawing.Size(60, 13);
            this._FrequencyLabel.TabIndex = 35;
            this._FrequencyLabel.Text = "Frequency:";
            // 
            // _isFreeToAirTextBox
            // 
            this._isFreeToAirTextBox.Enabled = false;
            this._isFreeToAirTextBox.Location = new System.Drawing.Point(535, 54);
            this._isFreeToAirTextBox.Name = "_isFreeToAirTextBox";
            this._isFreeToAirTextBox.Size = new System.Drawing.Size(90, 20);
            this._isFreeToAirTextBox.TabIndex = 34;
            // 
            // _isFreeToAirLabel
            // 
            this._isFreeToAirLabel.AutoSize = true;
            this._isFreeToAirLabel.Location = new System.Drawing.Point(409, 57);
            this._isFreeToAirLabel.Name = "_isFreeToAirLabel";
            this._isFreeToAirLabel.Size = new System.Drawing.Size(57, 13);
            this._isFreeToAirLabel.TabIndex = 33;
            this._isFreeToAirLabel.Text = "Free to air:";
            // 
            // _serviceIdTextBox
            // 
            this._serviceIdTextBox.Enabled = false;
            this._serviceIdTextBox.Location = new System.Drawing.Point(114, 79);
            this._serviceIdTextBox.Name = "_serviceIdTextBox";
            this._serviceIdTextBox.Size = new System.Drawing.Size(95, 20);
            this._serviceIdTextBox.TabIndex = 32;
            // 
            // _transportStreamIdTextBox
            // 
            this._transportStreamIdTextBox.Enabled = false;
            this._transportStreamIdTextBox.Location = new System.Drawing.Point(114, 55);
            this._transportStreamIdTextBox.Name = "_transportStreamIdTextBox";
            this._transportStreamIdTextBox.Size = new System.Drawing.Size(95, 20);
            this._transportStreamIdTextBox.TabIndex = 31;
            // 
            // _networkIdTextBox
            // 
            this._networkIdTextBox.Enabled = false;
            this._networkIdTextBox.Location = new System.Drawing.Point(114, 31);
            this._networkIdTextBox.Name = "_networkIdTextBox";
            this._networkIdTextBox.Size = new System.Drawing.Size(95, 20);
            this._networkIdTextBox.TabIndex = 30;
            // 
            // _logicalChannelNumberTextBox
            // 
            this._logicalChannelNumberTextBox.Enabled = false;
            this._logicalChannelNumberTextBox.Location = new System.Drawing.Point(535, 31);
            this._logicalChannelNumberTextBox.Name = "_logicalChannelNumberTextBox";
            this._logicalChannelNumberTextBox.Size = new System.Drawing.Size(90, 20);
            this._logicalChannelNumberTextBox.TabIndex = 29;
            // 
            // _serviceIdLabel
            // 
            this._serviceIdLabel.AutoSize = true;
            this._serviceIdLabel.Location = new System.Drawing.Point(3, 81);
            this._serviceIdLabel.Name = "_serviceIdLabel";
            this._serviceIdLabel.Size = new System.Drawing.Size(60, 13);
            this._serviceIdLabel.TabIndex = 28;
            this._serviceIdLabel.Text = "Service ID:";
            // 
            // _transportStreamIdLabel
            // 
            this._transportStreamIdLabel.AutoSize = true;
            this._transportStreamIdLabel.Location = new System.Drawing.Point(3, 57);
            this._transportStreamIdLabel.Name = "_transportStreamIdLabel";
            this._transportStreamIdLabel.Size = new System.Drawing.Size(103, 13);
            this._transportStreamIdLabel.TabIndex = 27;
            this._transportStreamIdLabel.Text = "Transport stream ID:";
            // 
            // _NetworkIdLabel
            // 
            this._NetworkIdLabel.AutoSize = true;
            this._NetworkIdLabel.Location = new System.Drawing.Point(3, 33);
            this._NetworkIdLabel.Name = "_NetworkIdLabel";
            this._NetworkIdLabel.Size = new System.Drawing.Size(64, 13);
            this._NetworkIdLabel.TabIndex = 26;
            this._NetworkIdLabel.Text = "Network ID:";
            // 
            // _logicalChannelNumberLabel
            // 
            this._logicalChannelNumberLabel.AutoSize = true;
            this._logicalChannelNumberLabel.Location = new System.Drawing.Point(409, 34);
            this._logicalChannelNumberLabel.Name = "_logicalChannelNumberLabel";
            this._logicalChannelNumberLabel.Size = new System.Drawing.Size(123, 13);
            this._logicalChannelNumberLabel.TabIndex = 25;
            this._logicalChannelNumberLabel.Text = "Logical channel number:";
            // 
            // _providerNameTextBox
            // 
            this._providerNameTextBox.Enabled = false;
            this._providerNameTextBox.Location = new System.Drawing.Point(114, 7);
            this._providerNameTextBox.Name = "_providerNameTextBox";
            this._providerNameTextBox.Size = new System.Drawing.Size(95, 20);
            this._providerNameTextBox.TabIndex = 48;
            // 
            // _providerNameLabel
            // 
            this._providerNameLabel.AutoSize = true;
            this._providerNameLabel.Location = new System.Drawing.Point(3, 10);
            this._providerNameLabel.Name = "_providerNameLabel";
            this._providerNameLabel.Size = new System.Drawing.Size(78, 13);
            this._providerNameLabel.TabIndex = 47;
            this._providerNameLabel.Text = "Provider name:";
            // 
            // _serviceNameLabel
            // 
            this._serviceNameLabel.AutoSize = true;
            this._serviceNameLabel.Location = new System.Drawing.Point(410, 81);
            this._serviceNameLabel.Name = "_serviceNameLabel";
            this._serviceNameLabel.Size = new System.Drawing.Size(77, 13);
            this._serviceNameLabel.TabIndex = 49;
            this._serviceNameLabel.Text = "Service Name:";
            // 
            // _serviceNameTextBox
            // 
            this._serviceNameTextBox.Enabled = false;
            this._serviceNameTextBox.Location = new System.Drawing.Point(535, 78);
            this._serviceNameTextBox.Name = "_serviceNameTextBox";
            this._serviceNameTextBox.Size = new System.Drawing.Size(90, 20);
            this._serviceNameTextBox.TabIndex = 50;
            // 
            // AtscTuningDetails
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._serviceNameTextBox);
            this.Controls.Add(this._serviceNameLabel);
            this.Controls.Add(this._providerNameTextBox);
            this.Controls.Add(this._providerNameLabel);
            this.Controls.Add(this._innerFecRateTextBox);
            this.Controls.Add(this._innerFecRateLabel);
            this.Controls.Add(this._symbolRateTextBox);
            this.Controls.Add(this._modulationTextBox);
            this.Controls.Add(this._physicalChannelTextBox);
            this.Controls.Add(this._symbolRateLabel);
            this.Controls.Add(this._modulationLabel);
            this.Controls.Add(this._physicalChannelLabel);
            this.Controls.Add(this._frequencyTextBox);
            this.Controls.Add(this._FrequencyLabel);
            this.Controls.Add(this._isFreeToAirTextBox);
            this.Controls.Add(this._isFreeToAirLabel);
            this.Controls.Add(this._serviceIdTextBox);
            this.Controls.Add(this._transportStreamIdTextBox);
            this.Controls.Add(this._networkIdTextBox);
            this.Controls.Add(this._logicalChannelNumberTextBox);
            this.Controls.Add(this._serviceIdLabel);
            this.Controls.Add(this._transportStreamIdLabel);
            this.Controls.Add(this._NetworkIdLabel);
            this.Controls.Add(this._logicalChannelNumberLabel);
            this.Name = "AtscTuningDetails";
            this.Size = new System.Drawing.Size(632, 110);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.TextBox _innerFecRateTextBox;
        private System.Windows.Forms.Label _innerFecRateLabel;
        private System.Windows.Forms.TextBox _symbolRateTextBox;
        private System.Windows.Forms.TextBox _modulationTextBox;
        private System.Windows.Forms.TextBox _physicalChannelTextBox;
        private System.Windows.Forms.Label _symbolRateLabel;
        private System.Windows.Forms.Label _modulationLabel;
        private System.Windows.Forms.Label _physicalChannelLabel;
        private System.Windows.Forms.TextBox _frequencyTextBox;
        private System.Windows.Forms.Label _FrequencyLabel;
        private System.Windows.Forms.TextBox _isFreeToAirTextBox;
        private System.Windows.Forms.Label _isFreeToAirLabel;
        private System.Windows.Forms.TextBox _serviceIdTextBox;
        private System.Windows.Forms.TextBox _transportStreamIdTextBox;
        private System.Windows.Forms.TextBox _networkIdTextBox;
        private System.Windows.Forms.TextBox _logicalChannelNumberTextBox;
        private System.Windows.Forms.Label _serviceIdLabel;
        private System.Windows.Forms.Label _transportStreamIdLabel;
        private System.Windows.Forms.Label _NetworkIdLabel;
        private System.Windows.Forms.Label _logicalChannelNumberLabel;
        private System.Windows.Forms.TextBox _providerNameTextBox;
        private System.Windows.Forms.Label _providerNameLabel;
        private System.Windows.Forms.Label _serviceNameLabel;
        private System.Windows.Forms.TextBox _serviceNameTextBox;
    }
}
