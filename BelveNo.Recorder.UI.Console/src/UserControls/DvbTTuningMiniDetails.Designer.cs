using System.Windows.Forms;

namespace BelveNo.Recorder.UI.Console.UserControls
{
    partial class DvbTTuningMiniDetails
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
            this._serviceIdTextBox = new System.Windows.Forms.TextBox();
            this._transportStreamIdTextBox = new System.Windows.Forms.TextBox();
            this._networkIdTextBox = new System.Windows.Forms.TextBox();
            this._serviceIdLabel = new System.Windows.Forms.Label();
            this._transportStreamIdLabel = new System.Windows.Forms.Label();
            this._NetworkIdLabel = new System.Windows.Forms.Label();
            this._frequencyTextBox = new System.Windows.Forms.TextBox();
            this._FrequencyLabel = new System.Windows.Forms.Label();
            this._isFreeToAirTextBox = new System.Windows.Forms.TextBox();
            this._isFreeToAirLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // _serviceIdTextBox
            // 
            this._serviceIdTextBox.Enabled = false;
            this._serviceIdTextBox.Location = new System.Drawing.Point(104, 51);
            this._serviceIdTextBox.Name = "_serviceIdTextBox";
            this._serviceIdTextBox.Size = new System.Drawing.Size(75, 20);
            this._serviceIdTextBox.TabIndex = 19;
            // 
            // _transportStreamIdTextBox
            // 
            this._transportStreamIdTextBox.Enabled = false;
            this._transportStreamIdTextBox.Location = new System.Drawing.Point(104, 29);
            this._transportStreamIdTextBox.Name = "_transportStreamIdTextBox";
            this._transportStreamIdTextBox.Size = new System.Drawing.Size(75, 20);
            this._transportStreamIdTextBox.TabIndex = 18;
            // 
            // _networkIdTextBox
            // 
            this._networkIdTextBox.Enabled = false;
            this._networkIdTextBox.Location = new System.Drawing.Point(104, 6);
            this._networkIdTextBox.Name = "_networkIdTextBox";
            this._networkIdTextBox.Size = new System.Drawing.Size(75, 20);
            this._networkIdTextBox.TabIndex = 17;
            // 
            // _serviceIdLabel
            // 
            this._serviceIdLabel.AutoSize = true;
            this._serviceIdLabel.Location = new System.Drawing.Point(0, 54);
            this._serviceIdLabel.Name = "_serviceIdLabel";
            this._serviceIdLabel.Size = new System.Drawing.Size(60, 13);
            this._serviceIdLabel.TabIndex = 14;
            this._serviceIdLabel.Text = "Service ID:";
            // 
            // _transportStreamIdLabel
            // 
            this._transportStreamIdLabel.AutoSize = true;
            this._transportStreamIdLabel.Location = new System.Drawing.Point(0, 31);
            this._transportStreamIdLabel.Name = "_transportStreamIdLabel";
            this._transportStreamIdLabel.Size = new System.Drawing.Size(103, 13);
            this._transportStreamIdLabel.TabIndex = 13;
            this._transportStreamIdLabel.Text = "Transport stream ID:";
            // 
            // _NetworkIdLabel
            // 
            this._NetworkIdLabel.AutoSize = true;
            this._NetworkIdLabel.Location = new System.Drawing.Point(0, 9);
            this._NetworkIdLabel.Name = "_NetworkIdLabel";
            this._NetworkIdLabel.Size = new System.Drawing.Size(64, 13);
            this._NetworkIdLabel.TabIndex = 12;
            this._NetworkIdLabel.Text = "Network ID:";
            // 
            // _frequencyTextBox
            // 
            this._frequencyTextBox.Enabled = false;
            this._frequencyTextBox.Location = new System.Drawing.Point(263, 6);
            this._frequencyTextBox.Name = "_frequencyTextBox";
            this._frequencyTextBox.Size = new System.Drawing.Size(75, 20);
            this._frequencyTextBox.TabIndex = 21;
            // 
            // _FrequencyLabel
            // 
            this._FrequencyLabel.AutoSize = true;
            this._FrequencyLabel.Location = new System.Drawing.Point(184, 9);
            this._FrequencyLabel.Name = "_FrequencyLabel";
            this._FrequencyLabel.Size = new System.Drawing.Size(60, 13);
            this._FrequencyLabel.TabIndex = 20;
            this._FrequencyLabel.Text = "Frequency:";
            // 
            // _isFreeToAirTextBox
            // 
            this._isFreeToAirTextBox.Enabled = false;
            this._isFreeToAirTextBox.Location = new System.Drawing.Point(263, 29);
            this._isFreeToAirTextBox.Name = "_isFreeToAirTextBox";
            this._isFreeToAirTextBox.Size = new System.Drawing.Size(75, 20);
            this._isFreeToAirTextBox.TabIndex = 23;
            // 
            // _isFreeToAirLabel
            // 
            this._isFreeToAirLabel.AutoSize = true;
            this._isFreeToAirLabel.Location = new System.Drawing.Point(184, 32);
            this._isFreeToAirLabel.Name = "_isFreeToAirLabel";
            this._isFreeToAirLabel.Size = new System.Drawing.Size(57, 13);
            this._isFreeToAirLabel.TabIndex = 22;
            this._isFreeToAirLabel.Text = "Free to air:";
            // 
            // DvbTTuningMiniDetails
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._isFreeToAirTextBox);
            this.Controls.Add(this._isFreeToAirLabel);
            this.Controls.Add(this._frequencyTextBox);
            this.Controls.Add(this._FrequencyLabel);
            this.Controls.Add(this._serviceIdTextBox);
            this.Controls.Add(this._transportStreamIdTextBox);
            this.Controls.Add(this._networkIdTextBox);
            this.Controls.Add(this._serviceIdLabel);
            this.Controls.Add(this._transportStreamIdLabel);
            this.Controls.Add(this._NetworkIdLabel);
            this.Name = "DvbTTuningMiniDetails";
            this.Size = new System.Drawing.Size(345, 77);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private TextBox _serviceIdTextBox;
        private TextBox _transportStreamIdTextBox;
        private TextBox _networkIdTextBox;
        private Label _serviceIdLabel;
        private Label _transportStreamIdLabel;
        private Label _NetworkIdLabel;
        private TextBox _frequencyTextBox;
        private Label _FrequencyLabel;
        private TextBox _isFreeToAirTextBox;
        private Label _isFreeToAirLabel;
    }
}
