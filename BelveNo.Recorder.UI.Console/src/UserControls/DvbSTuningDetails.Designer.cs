namespace BelveNo.Recorder.UI.Console.UserControls
{
    partial class DvbSTuningDetails
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label _logicalChannelNumberLabel;
        private System.Windows.Forms.Label _NetworkIdLabel;
        private System.Windows.Forms.Label _transportStreamIdLabel;
        private System.Windows.Forms.Label _serviceIdLabel;
        private System.Windows.Forms.TextBox _logicalChannelNumberTextBox;
        private System.Windows.Forms.TextBox _networkIdTextBox;
        private System.Windows.Forms.TextBox _transportStreamIdTextBox;
        private System.Windows.Forms.TextBox _serviceIdTextBox;
        private System.Windows.Forms.Label _isFreeToAirLabel;
        private System.Windows.Forms.TextBox _isFreeToAirTextBox;
        private System.Windows.Forms.Label _FrequencyLabel;
        private System.Windows.Forms.TextBox _frequencyTextBox;
        private System.Windows.Forms.Label _serviceNameLabel;
        private System.Windows.Forms.Label _modulationLabel;
        private System.Windows.Forms.Label _symbolRateLabel;
        private System.Windows.Forms.TextBox _serviceNameTextBox;
        private System.Windows.Forms.TextBox _modulationTextBox;
        private System.Windows.Forms.TextBox _symbolRateTextBox;
        private System.Windows.Forms.Label _isDvbS2Label;
        private System.Windows.Forms.TextBox _isDvbS2TextBox;
        private System.Windows.Forms.Label _orbitalPostionLabel;
        private System.Windows.Forms.TextBox _orbitalPositionTextBox;
        private System.Windows.Forms.Label _providerNameLabel;
        private System.Windows.Forms.TextBox _providerNameTextBox;
        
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
            this._logicalChannelNumberLabel = new System.Windows.Forms.Label();
            this._NetworkIdLabel = new System.Windows.Forms.Label();
            this._transportStreamIdLabel = new System.Windows.Forms.Label();
            this._serviceIdLabel = new System.Windows.Forms.Label();
            this._logicalChannelNumberTextBox = new System.Windows.Forms.TextBox();
            this._networkIdTextBox = new System.Windows.Forms.TextBox();
            this._transportStreamIdTextBox = new System.Windows.Forms.TextBox();
            this._serviceIdTextBox = new System.Windows.Forms.TextBox();
            this._isFreeToAirLabel = new System.Windows.Forms.Label();
            this._isFreeToAirTextBox = new System.Windows.Forms.TextBox();
            this._FrequencyLabel = new System.Windows.Forms.Label();
            this._frequencyTextBox = new System.Windows.Forms.TextBox();
            this._serviceNameLabel = new System.Windows.Forms.Label();
            this._modulationLabel = new System.Windows.Forms.Label();
            this._symbolRateLabel = new System.Windows.Forms.Label();
            this._serviceNameTextBox = new System.Windows.Forms.TextBox();
            this._modulationTextBox = new System.Windows.Forms.TextBox();
            this._symbolRateTextBox = new System.Windows.Forms.TextBox();
            this._isDvbS2Label = new System.Windows.Forms.Label();
            this._isDvbS2TextBox = new System.Windows.Forms.TextBox();
            this._orbitalPostionLabel = new System.Windows.Forms.Label();
            this._orbitalPositionTextBox = new System.Windows.Forms.TextBox();
            this._providerNameLabel = new System.Windows.Forms.Label();
            this._providerNameTextBox = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // _logicalChannelNumberLabel
            // 
            this._logicalChannelNumberLabel.AutoSize = true;
            this._logicalChannelNumberLabel.Location = new System.Drawing.Point(434, 34);
            this._logicalChannelNumberLabel.Name = "_logicalChannelNumberLabel";
            this._logicalChannelNumberLabel.Size = new System.Drawing.Size(123, 13);
            this._logicalChannelNumberLabel.TabIndex = 1;
            this._logicalChannelNumberLabel.Text = "Logical channel number:";
            // 
            // _NetworkIdLabel
            // 
            this._NetworkIdLabel.AutoSize = true;
            this._NetworkIdLabel.Location = new System.Drawing.Point(5, 34);
            this._NetworkIdLabel.Name = "_NetworkIdLabel";
            this._NetworkIdLabel.Size = new System.Drawing.Size(64, 13);
            this._NetworkIdLabel.TabIndex = 2;
            this._NetworkIdLabel.Text = "Network ID:";
            // 
            // _transportStreamIdLabel
            // 
            this._transportStreamIdLabel.AutoSize = true;
            this._transportStreamIdLabel.Location = new System.Drawing.Point(5, 58);
            this._transportStreamIdLabel.Name = "_transportStreamIdLabel";
            this._transportStreamIdLabel.Size = new System.Drawing.Size(103, 13);
            this._transportStreamIdLabel.TabIndex = 3;
            this._transportStreamIdLabel.Text = "Transport stream ID:";
            // 
            // _serviceIdLabel
            // 
            this._serviceIdLabel.AutoSize = true;
            this._serviceIdLabel.Location = new System.Drawing.Point(5, 82);
            this._serviceIdLabel.Name = "_serviceIdLabel";
            this._serviceIdLabel.Size = new System.Drawing.Size(60, 13);
            this._serviceIdLabel.TabIndex = 4;
            this._serviceIdLabel.Text = "Service ID:";
            // 
            // _logicalChannelNumberTextBox
            // 
            this._logicalChannelNumberTextBox.Enabled = false;
            this._logicalChannelNumberTextBox.Location = new System.Drawing.Point(561, 31);
            this._logicalChannelNumberTextBox.Name = "_logicalChannelNumberTextBox";
            this._logicalChannelNumberTextBox.Size = new System.Drawing.Size(43, 20);
            this._logicalChannelNumberTextBox.TabIndex = 6;
            // 
            // _networkIdTextBox
            // 
            this._networkIdTextBox.Enabled = false;
            this._networkIdTextBox.Location = new System.Drawing.Point(110, 31);
            this._networkIdTextBox.Name = "_networkIdTextBox";
            this._networkIdTextBox.Size = new System.Drawing.Size(99, 20);
            this._networkIdTextBox.TabIndex = 7;
            // 
            // _transportStreamIdTextBox
            // 
            this._transportStreamIdTextBox.Enabled = false;
            this._transportStreamIdTextBox.Location = new System.Drawing.Point(110, 55);
            this._transportStreamIdTextBox.Name = "_transportStreamIdTextBox";
            this._transportStreamIdTextBox.Size = new System.Drawing.Size(99, 20);
            this._transportStreamIdTextBox.TabIndex = 8;
            // 
            // _serviceIdTextBox
            // 
            this._serviceIdTextBox.Enabled = false;
            this._serviceIdTextBox.Location = new System.Drawing.Point(110, 79);
            this._serviceIdTextBox.Name = "_serviceIdTextBox";
            this._serviceIdTextBox.Size = new System.Drawing.Size(99, 20);
            this._serviceIdTextBox.TabIndex = 9;
            // 
            // _isFreeToAirLabel
            // 
            this._isFreeToAirLabel.AutoSize = true;
            this._isFreeToAirLabel.Location = new System.Drawing.Point(434, 82);
            this._isFreeToAirLabel.Name = "_isFreeToAirLabel";
            this._isFreeToAirLabel.Size = new System.Drawing.Size(57, 13);
            this._isFreeToAirLabel.TabIndex = 11;
            this._isFreeToAirLabel.Text = "Free to air:";
            // 
            // _isFreeToAirTextBox
            // 
            this._isFreeToAirTextBox.Enabled = false;
            this._isFreeToAirTextBox.Location = new System.Drawing.Point(561, 79);
            this._isFreeToAirTextBox.Name = "_isFreeToAirTextBox";
            this._isFreeToAirTextBox.Size = new System.Drawing.Size(43, 20);
            this._isFreeToAirTextBox.TabIndex = 12;
            // 
            // _FrequencyLabel
            // 
            this._FrequencyLabel.AutoSize = true;
            this._FrequencyLabel.Location = new System.Drawing.Point(223, 34);
            this._FrequencyLabel.Name = "_FrequencyLabel";
            this._FrequencyLabel.Size = new System.Drawing.Size(60, 13);
            this._FrequencyLabel.TabIndex = 13;
            this._FrequencyLabel.Text = "Frequency:";
            // 
            // _frequencyTextBox
            // 
            this._frequencyTextBox.Enabled = false;
            this._frequencyTextBox.Location = new System.Drawing.Point(322, 31);
            this._frequencyTextBox.Name = "_frequencyTextBox";
            this._frequencyTextBox.Size = new System.Drawing.Size(99, 20);
            this._frequencyTextBox.TabIndex = 14;
            // 
            // _serviceNameLabel
            // 
            this._serviceNameLabel.AutoSize = true;
            this._serviceNameLabel.Location = new System.Drawing.Point(223, 10);
            this._serviceNameLabel.Name = "_serviceNameLabel";
            this._serviceNameLabel.Size = new System.Drawing.Size(77, 13);
            this._serviceNameLabel.TabIndex = 15;
            this._serviceNameLabel.Text = "Service Name:";
            // 
            // _modulationLabel
            // 
            this._modulationLabel.AutoSize = true;
            this._modulationLabel.Location = new System.Drawing.Point(223, 57);
            this._modulationLabel.Name = "_modulationLabel";
            this._modulationLabel.Size = new System.Drawing.Size(62, 13);
            this._modulationLabel.TabIndex = 16;
            this._modulationLabel.Text = "Modulation:";
            // 
            // _symbolRateLabel
            // 
            this._symbolRateLabel.AutoSize = true;
            this._symbolRateLabel.Location = new System.Drawing.Point(223, 82);
            this._symbolRateLabel.Name = "_symbolRateLabel";
            this._symbolRateLabel.Size = new System.Drawing.Size(65, 13);
            this._symbolRateLabel.TabIndex = 17;
            this._symbolRateLabel.Text = "Symbol rate:";
            // 
            // _serviceNameTextBox
            // 
            this._serviceNameTextBox.Enabled = false;
            this._serviceNameTextBox.Location = new System.Drawing.Point(322, 7);
            this._serviceNameTextBox.Name = "_serviceNameTextBox";
            this._serviceNameTextBox.Size = new System.Drawing.Size(99, 20);
            this._serviceNameTextBox.TabIndex = 18;
            // 
            // _modulationTextBox
            // 
            this._modulationTextBox.Enabled = false;
            this._modulationTextBox.Location = new System.Drawing.Point(322, 55);
            this._modulationTextBox.Name = "_modulationTextBox";
            this._modulationTextBox.Size = new System.Drawing.Size(99, 20);
            this._modulationTextBox.TabIndex = 19;
            // 
            // _symbolRateTextBox
            // 
            this._symbolRateTextBox.Enabled = false;
            this._symbolRateTextBox.Location = new System.Drawing.Point(322, 79);
            this._symbolRateTextBox.Name = "_symbolRateTextBox";
            this._symbolRateTextBox.Size = new System.Drawing.Size(99, 20);
            this._symbolRateTextBox.TabIndex = 20;
            // 
            // _isDvbS2Label
            // 
            this._isDvbS2Label.AutoSize = true;
            this._isDvbS2Label.Location = new System.Drawing.Point(434, 57);
            this._isDvbS2Label.Name = "_isDvbS2Label";
            this._isDvbS2Label.Size = new System.Drawing.Size(48, 13);
            this._isDvbS2Label.TabIndex = 21;
            this._isDvbS2Label.Text = "DVB-S2:";
            // 
            // _isDvbS2TextBox
            // 
            this._isDvbS2TextBox.Enabled = false;
            this._isDvbS2TextBox.Location = new System.Drawing.Point(561, 54);
            this._isDvbS2TextBox.Name = "_isDvbS2TextBox";
            this._isDvbS2TextBox.Size = new System.Drawing.Size(43, 20);
            this._isDvbS2TextBox.TabIndex = 22;
            // 
            // _orbitalPostionLabel
            // 
            this._orbitalPostionLabel.AutoSize = true;
            this._orbitalPostionLabel.Location = new System.Drawing.Point(434, 10);
            this._orbitalPostionLabel.Name = "_orbitalPostionLabel";
            this._orbitalPostionLabel.Size = new System.Drawing.Size(80, 13);
            this._orbitalPostionLabel.TabIndex = 23;
            this._orbitalPostionLabel.Text = "Orbital Position:";
            // 
            // _orbitalPositionTextBox
            // 
            this._orbitalPositionTextBox.Enabled = false;
            this._orbitalPositionTextBox.Location = new System.Drawing.Point(561, 7);
            this._orbitalPositionTextBox.Name = "_orbitalPositionTextBox";
            this._orbitalPositionTextBox.Size = new System.Drawing.Size(43, 20);
            this._orbitalPositionTextBox.TabIndex = 24;
            // 
            // _providerNameLabel
            // 
            this._providerNameLabel.AutoSize = true;
            this._providerNameLabel.Location = new System.Drawing.Point(5, 10);
            this._providerNameLabel.Name = "_providerNameLabel";
            this._providerNameLabel.Size = new System.Drawing.Size(78, 13);
            this._providerNameLabel.TabIndex = 25;
            this._providerNameLabel.Text = "Provider name:";
            // 
            // _providerNameTextBox
            // 
            this._providerNameTextBox.Enabled = false;
            this._providerNameTextBox.Location = new System.Drawing.Point(110, 7);
            this._providerNameTextBox.Name = "_providerNameTextBox";
            this._providerNameTextBox.Size = new System.Drawing.Size(99, 20);
            this._providerNameTextBox.TabIndex = 26;
            // 
            // DvbSTuningDetails
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._providerNameTextBox);
            this.Controls.Add(this._providerNameLabel);
            this.Controls.Add(this._orbitalPositionTextBox);
            this.Controls.Add(this._orbitalPostionLabel);
            this.Controls.Add(this._isDvbS2TextBox);
            this.Controls.Add(this._isDvbS2Label);
            this.Controls.Add(this._symbolRateTextBox);
            this.Controls.Add(this._modulationTextBox);
            this.Controls.Add(this._serviceNameTextBox);
            this.Controls.Add(this._symbolRateLabel);
            this.Controls.Add(this._modulationLabel);
            this.Controls.Add(this._serviceNameLabel);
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
            this.Name = "DvbSTuningDetails";
            this.Size = new System.Drawing.Size(618, 110);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
