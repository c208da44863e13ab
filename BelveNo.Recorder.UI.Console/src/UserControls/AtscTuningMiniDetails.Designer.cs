namespace BelveNo.Recorder.UI.Console.UserControls
{
    partial class AtscTuningMiniDetails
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
            this._NetworkIdLabel = new System.Windows.Forms.Label();
            this._transportStreamIdLabel = new System.Windows.Forms.Label();
            this._serviceIdLabel = new System.Windows.Forms.Label();
            this._networkIdTextBox = new System.Windows.Forms.TextBox();
            this._transportStreamIdTextBox = new System.Windows.Forms.TextBox();
            this._serviceIdTextBox = new System.Windows.Forms.TextBox();
            this._isFreeToAirLabel = new System.Windows.Forms.Label();
            this._isFreeToAirTextBox = new System.Windows.Forms.TextBox();
            this._FrequencyLabel = new System.Windows.Forms.Label();
            this._frequencyTextBox = new System.Windows.Forms.TextBox();
            this._physicalChannelLabel = new System.Windows.Forms.Label();
            this._physicalChannelTextBox = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // _NetworkIdLabel
            // 
            this._NetworkIdLabel.AutoSize = true;
            this._NetworkIdLabel.Location = new System.Drawing.Point(0, 9);
            this._NetworkIdLabel.Name = "_NetworkIdLabel";
            this._NetworkIdLabel.Size = new System.Drawing.Size(64, 13);
            this._NetworkIdLabel.TabIndex = 2;
            this._NetworkIdLabel.Text = "Network ID:";
            // 
            // _transportStreamIdLabel
            // 
            this._transportStreamIdLabel.AutoSize = true;
            this._transportStreamIdLabel.Location = new System.Drawing.Point(0, 31);
            this._transportStreamIdLabel.Name = "_transportStreamIdLabel";
            this._transportStreamIdLabel.Size = new System.Drawing.Size(103, 13);
            this._transportStreamIdLabel.TabIndex = 3;
            this._transportStreamIdLabel.Text = "Transport stream ID:";
            // 
            // _serviceIdLabel
            // 
            this._serviceIdLabel.AutoSize = true;
            this._serviceIdLabel.Location = new System.Drawing.Point(0, 54);
            this._serviceIdLabel.Name = "_serviceIdLabel";
            this._serviceIdLabel.Size = new System.Drawing.Size(60, 13);
            this._serviceIdLabel.TabIndex = 4;
            this._serviceIdLabel.Text = "Service ID:";
            // 
            // _networkIdTextBox
            // 
            this._networkIdTextBox.Enabled = false;
            this._networkIdTextBox.Location = new System.Drawing.Point(102, 6);
            this._networkIdTextBox.Name = "_networkIdTextBox";
            this._networkIdTextBox.Size = new System.Drawing.Size(70, 20);
            this._networkIdTextBox.TabIndex = 7;
            // 
            // _transportStreamIdTextBox
            // 
            this._transportStreamIdTextBox.Enabled = false;
            this._transportStreamIdTextBox.Location = new System.Drawing.Point(102, 28);
            this._transportStreamIdTextBox.Name = "_transportStreamIdTextBox";
            this._transportStreamIdTextBox.Size = new System.Drawing.Size(70, 20);
            this._transportStreamIdTextBox.TabIndex = 8;
            // 
            // _serviceIdTextBox
            // 
            this._serviceIdTextBox.Enabled = false;
            this._serviceIdTextBox.Location = new System.Drawing.Point(102, 51);
            this._serviceIdTextBox.Name = "_serviceIdTextBox";
            this._serviceIdTextBox.Size = new System.Drawing.Size(70, 20);
            this._serviceIdTextBox.TabIndex = 9;
            // 
            // _isFreeToAirLabel
            // 
            this._isFreeToAirLabel.AutoSize = true;
            this._isFreeToAirLabel.Location = new System.Drawing.Point(174, 54);
            this._isFreeToAirLabel.Name = "_isFreeToAirLabel";
            this._isFreeToAirLabel.Size = new System.Drawing.Size(57, 13);
            this._isFreeToAirLabel.TabIndex = 11;
            this._isFreeToAirLabel.Text = "Free to air:";
            // 
            // _isFreeToAirTextBox
            // 
            this._isFreeToAirTextBox.Enabled = false;
            this._isFreeToAirTextBox.Location = new System.Drawing.Point(265, 51);
            this._isFreeToAirTextBox.Name = "_isFreeToAirTextBox";
            this._isFreeToAirTextBox.Size = new System.Drawing.Size(70, 20);
            this._isFreeToAirTextBox.TabIndex = 12;
            // 
            // _FrequencyLabel
            // 
            this._FrequencyLabel.AutoSize = true;
            this._FrequencyLabel.Location = new System.Drawing.Point(174, 31);
            this._FrequencyLabel.Name = "_FrequencyLabel";
            this._FrequencyLabel.Size = new System.Drawing.Size(60, 13);
            this._FrequencyLabel.TabIndex = 13;
            this._FrequencyLabel.Text = "Frequency:";
            // 
            // _frequencyTextBox
            // 
            this._frequencyTextBox.Enabled = false;
            this._frequencyTextBox.Location = new System.Drawing.Point(265, 28);
            this._frequencyTextBox.Name = "_frequencyTextBox";
            this._frequencyTextBox.Size = new System.Drawing.Size(70, 20);
            this._frequencyTextBox.TabIndex = 14;
            // 
            // _physicalChannelLabel
            // 
            this._physicalChannelLabel.AutoSize = true;
            this._physicalChannelLabel.Location = new System.Drawing.Point(174, 9);
            this._physicalChannelLabel.Name = "_physicalChannelLabel";
            this._physicalChannelLabel.Size = new System.Drawing.Size(90, 13);
            this._physicalChannelLabel.TabIndex = 23;
            this._physicalChannelLabel.Text = "Physical channel:";
            // 
            // _physicalChannelTextBox
            // 
            this._physicalChannelTextBox.AcceptsReturn = true;
            this._physicalChannelTextBox.Enabled = false;
            this._physicalChannelTextBox.Location = new System.Drawing.Point(265, 6);
            this._physicalChannelTextBox.Name = "_physicalChannelTextBox";
            this._physicalChannelTextBox.Size = new System.Drawing.Size(70, 20);
            this._physicalChannelTextBox.TabIndex = 24;
            // 
            // AtscTuningMiniDetails
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._physicalChannelTextBox);
            this.Controls.Add(this._physicalChannelLabel);
            this.Controls.Add(this._frequencyTextBox);
            this.Controls.Add(this._FrequencyLabel);
            this.Controls.Add(this._isFreeToAirTextBox);
            this.Controls.Add(this._isFreeToAirLabel);
            this.Controls.Add(this._serviceIdTextBox);
            this.Controls.Add(this._transportStreamIdTextBox);
            this.Controls.Add(this._networkIdTextBox);
            this.Controls.Add(this._serviceIdLabel);
            this.Controls.Add(this._transportStreamIdLabel);
            this.Controls.Add(this._NetworkIdLabel);
            this.Name = "AtscTuningMiniDetails";
            this.Size = new System.Drawing.Size(342, 77);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.Label _NetworkIdLabel;
        private System.Windows.Forms.Label _transportStreamIdLabel;
        private System.Windows.Forms.Label _serviceIdLabel;
        private System.Windows.Forms.TextBox _networkIdTextBox;
        private System.Windows.Forms.TextBox _transportStreamIdTextBox;
        private System.Windows.Forms.TextBox _serviceIdTextBox;
        private System.Windows.Forms.Label _isFreeToAirLabel;
        private System.Windows.Forms.TextBox _isFreeToAirTextBox;
        private System.Windows.Forms.Label _FrequencyLabel;
        private System.Windows.Forms.TextBox _frequencyTextBox;
        private System.Windows.Forms.Label _physicalChannelLabel;
        private System.Windows.Forms.TextBox _physicalChannelTextBox;
    }
}
