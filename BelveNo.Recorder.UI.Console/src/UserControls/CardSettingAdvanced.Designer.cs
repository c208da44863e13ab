using System;
using System.Windows.Forms;

namespace BelveNo.Recorder.UI.Console.UserControls
{
    partial class CardSettingAdvanced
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
            this._folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            this._pauseGraphWhenIdleCheckBox = new System.Windows.Forms.CheckBox();
            this._resetGraphWhenIdleCheckBox = new System.Windows.Forms.CheckBox();
            this._graphGroupBox = new System.Windows.Forms.GroupBox();
            this._tuningGroupBox = new System.Windows.Forms.GroupBox();
            this._waitDecryptionSecsLabel = new System.Windows.Forms.Label();
            this._waitDecryptionLabel = new System.Windows.Forms.Label();
            this._waitDecryptionUpDown = new System.Windows.Forms.NumericUpDown();
            this._waitServiceSecsLabel = new System.Windows.Forms.Label();
            this._waitServiceLabel = new System.Windows.Forms.Label();
            this._waitServiceUpDown = new System.Windows.Forms.NumericUpDown();
            this._signalSecondsLabel = new System.Windows.Forms.Label();
            this._waitSignalLabel = new System.Windows.Forms.Label();
            this._waitSignalUpDown = new System.Windows.Forms.NumericUpDown();
            this._scanTimeoutSecsLabel = new System.Windows.Forms.Label();
            this._scanTimeoutLabel = new System.Windows.Forms.Label();
            this._scanTimeoutUpDown = new System.Windows.Forms.NumericUpDown();
            this._scanningGroupBox = new System.Windows.Forms.GroupBox();
            this._graphGroupBox.SuspendLayout();
            this._tuningGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._waitDecryptionUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._waitServiceUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._waitSignalUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._scanTimeoutUpDown)).BeginInit();
            this._scanningGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // _pauseGraphWhenIdleCheckBox
            // 
            this._pauseGraphWhenIdleCheckBox.AutoSize = true;
            this._pauseGraphWhenIdleCheckBox.Location = new System.Drawing.Point(12, 21);
            this._pauseGraphWhenIdleCheckBox.Name = "_pauseGraphWhenIdleCheckBox";
            this._pauseGraphWhenIdleCheckBox.Size = new System.Drawing.Size(138, 17);
            this._pauseGraphWhenIdleCheckBox.TabIndex = 0;
            this._pauseGraphWhenIdleCheckBox.Text = "Pause when card is idle";
            this._pauseGraphWhenIdleCheckBox.UseVisualStyleBackColor = true;
            this._pauseGraphWhenIdleCheckBox.CheckedChanged += new System.EventHandler(this._pauseGraphWhenIdleCheckBox_CheckedChanged);
            // 
            // _resetGraphWhenIdleCheckBox
            // 
            this._resetGraphWhenIdleCheckBox.AutoSize = true;
            this._resetGraphWhenIdleCheckBox.Location = new System.Drawing.Point(12, 47);
            this._resetGraphWhenIdleCheckBox.Name = "_resetGraphWhenIdleCheckBox";
            this._resetGraphWhenIdleCheckBox.Size = new System.Drawing.Size(136, 17);
            this._resetGraphWhenIdleCheckBox.TabIndex = 1;
            this._resetGraphWhenIdleCheckBox.Text = "Reset when card is idle";
            this._resetGraphWhenIdleCheckBox.UseVisualStyleBackColor = true;
            this._resetGraphWhenIdleCheckBox.CheckedChanged += new System.EventHandler(this._resetGraphWhenIdleCheckBox_CheckedChanged);
            // 
            // _graphGroupBox
            // 
            this._graphGroupBox.Controls.Add(this._pauseGraphWhenIdleCheckBox);
            this._graphGroupBox.Controls.Add(this._resetGraphWhenIdleCheckBox);
            this._graphGroupBox.Location = new System.Drawing.Point(280, 57);
            this._graphGroupBox.Name = "_graphGroupBox";
            this._graphGroupBox.Size = new System.Drawing.Size(231, 73);
            this._graphGroupBox.TabIndex = 2;
            this._graphGroupBox.TabStop = false;
            this._graphGroupBox.Text = "DirectShow Graph";
            // 
            // _tuningGroupBox
            // 
            this._tuningGroupBox.Controls.Add(this._waitDecryptionSecsLabel);
            this._tuningGroupBox.Controls.Add(this._waitDecryptionLabel);
            this._tuningGroupBox.Controls.Add(this._waitDecryptionUpDown);
            this._tuningGroupBox.Controls.Add(this._waitServiceSecsLabel);
            this._tuningGroupBox.Controls.Add(this._waitServiceLabel);
            this._tuningGroupBox.Controls.Add(this._waitServiceUpDown);
            this._tuningGroupBox.Controls.Add(this._signalSecondsLabel);
            this._tuningGroupBox.Controls.Add(this._waitSignalLabel);
            this._tuningGroupBox.Controls.Add(this._waitSignalUpDown);
            this._tuningGroupBox.Location = new System.Drawing.Point(0, 0);
            this._tuningGroupBox.Name = "_tuningGroupBox";
            this._tuningGroupBox.Size = new System.Drawing.Size(274, 130);
            this._tuningGroupBox.TabIndex = 0;
            this._tuningGroupBox.TabStop = false;
            this._tuningGroupBox.Text = "Service Tuning";
            // 
            // _waitDecryptionSecsLabel
            // 
            this._waitDecryptionSecsLabel.AutoSize = true;
            this._waitDecryptionSecsLabel.Location = new System.Drawing.Point(206, 74);
            this._waitDecryptionSecsLabel.Name = "_waitDecryptionSecsLabel";
            this._waitDecryptionSecsLabel.Size = new System.Drawing.Size(47, 13);
            this._waitDecryptionSecsLabel.TabIndex = 8;
            this._waitDecryptionSecsLabel.Text = "seconds";
            // 
            // _waitDecryptionLabel
            // 
            this._waitDecryptionLabel.AutoSize = true;
            this._waitDecryptionLabel.Location = new System.Drawing.Point(10, 74);
            this._waitDecryptionLabel.Name = "_waitDecryptionLabel";
            this._waitDecryptionLabel.Size = new System.Drawing.Size(129, 13);
            this._waitDecryptionLabel.TabIndex = 6;
            this._waitDecryptionLabel.Text = "Wait for signal decryption:";
            // 
            // _waitDecryptionUpDown
            // 
            this._waitDecryptionUpDown.DecimalPlaces = 1;
            this._waitDecryptionUpDown.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this._waitDecryptionUpDown.Location = new System.Drawing.Point(145, 72);
            this._waitDecryptionUpDown.Maximum = new decimal(new int[] {
            60,
            0,
            0,
            0});
            this._waitDecryptionUpDown.Name = "_waitDecryptionUpDown";
            this._waitDecryptionUpDown.Size = new System.Drawing.Size(59, 20);
            this._waitDecryptionUpDown.TabIndex = 7;
            // 
            // _waitServiceSecsLabel
            // 
            this._waitServiceSecsLabel.AutoSize = true;
            this._waitServiceSecsLabel.Location = new System.Drawing.Point(206, 48);
            this._waitServiceSecsLabel.Name = "_waitServiceSecsLabel";
            this._waitServiceSecsLabel.Size = new System.Drawing.Size(47, 13);
            this._waitServiceSecsLabel.TabIndex = 5;
            this._waitServiceSecsLabel.Text = "seconds";
            // 
            // _waitServiceLabel
            // 
            this._waitServiceLabel.AutoSize = true;
            this._waitServiceLabel.Location = new System.Drawing.Point(10, 48);
            this._waitServiceLabel.Name = "_waitServiceLabel";
            this._waitServiceLabel.Size = new System.Drawing.Size(110, 13);
            this._waitServiceLabel.TabIndex = 3;
            this._waitServiceLabel.Text = "Wait for service PMT:";
            // 
            // _waitServiceUpDown
            // 
            this._waitServiceUpDown.DecimalPlaces = 1;
            this._waitServiceUpDown.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this._waitServiceUpDown.Location = new System.Drawing.Point(145, 46);
            this._waitServiceUpDown.Maximum = new decimal(new int[] {
            60,
            0,
            0,
            0});
            this._waitServiceUpDown.Name = "_waitServiceUpDown";
            this._waitServiceUpDown.Size = new System.Drawing.Size(59, 20);
            this._waitServiceUpDown.TabIndex = 4;
            // 
            // _signalSecondsLabel
            // 
            this._signalSecondsLabel.AutoSize = true;
            this._signalSecondsLabel.Location = new System.Drawing.Point(206, 22);
            this._signalSecondsLabel.Name = "_signalSecondsLabel";
            this._signalSecondsLabel.Size = new System.Drawing.Size(47, 13);
            this._signalSecondsLabel.TabIndex = 2;
            this._signalSecondsLabel.Text = "seconds";
            // 
            // _waitSignalLabel
            // 
            this._waitSignalLabel.AutoSize = true;
            this._waitSignalLabel.Location = new System.Drawing.Point(10, 22);
            this._waitSignalLabel.Name = "_waitSignalLabel";
            this._waitSignalLabel.Size = new System.Drawing.Size(77, 13);
            this._waitSignalLabel.TabIndex = 0;
            this._waitSignalLabel.Text = "Wait for signal:";
            // 
            // _waitSignalUpDown
            // 
            this._waitSignalUpDown.DecimalPlaces = 1;
            this._waitSignalUpDown.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            this._waitSignalUpDown.Location = new System.Drawing.Point(145, 20);
            this._waitSignalUpDown.Maximum = new decimal(new int[] {
            60,
            0,
            0,
            0});
            this._waitSignalUpDown.Name = "_waitSignalUpDown";
            this._waitSignalUpDown.Size = new System.Drawing.Size(59, 20);
            this._waitSignalUpDown.TabIndex = 1;
            // 
            // _scanTimeoutSecsLabel
            // 
            this._scanTimeoutSecsLabel.AutoSize = true;
            this._scanTimeoutSecsLabel.Location = new System.Drawing.Point(177, 22);
            this._scanTimeoutSecsLabel.Name = "_scanTimeoutSecsLabel";
            this._scanTimeoutSecsLabel.Size = new System.Drawing.Size(47, 13);
            this._scanTimeoutSecsLabel.TabIndex = 2;
            this._scanTimeoutSecsLabel.Text = "seconds";
            // 
            // _scanTimeoutLabel
            // 
            this._scanTimeoutLabel.AutoSize = true;
            this._scanTimeoutLabel.Location = new System.Drawing.Point(10, 22);
            this._scanTimeoutLabel.Name = "_scanTimeoutLabel";
            this._scanTimeoutLabel.Size = new System.Drawing.Size(100, 13);
            this._scanTimeoutLabel.TabIndex = 0;
            this._scanTimeoutLabel.Text = "Scan frequency for:";
            // 
            // _scanTimeoutUpDown
            // 
            this._scanTimeoutUpDown.Location = new System.Drawing.Point(116, 20);
            this._scanTimeoutUpDown.Maximum = new decimal(new int[] {
            100,
            0,
            0,
            0});
            this._scanTimeoutUpDown.Name = "_scanTimeoutUpDown";
            this._scanTimeoutUpDown.Size = new System.Drawing.Size(59, 20);
            this._scanTimeoutUpDown.TabIndex = 1;
            // 
            // _scanningGroupBox
            // 
            this._scanningGroupBox.Controls.Add(this._scanTimeoutSecsLabel);
            this._scanningGroupBox.Controls.Add(this._scanTimeoutLabel);
            this._scanningGroupBox.Controls.Add(this._scanTimeoutUpDown);
            this._scanningGroupBox.Location = new System.Drawing.Point(280, 0);
            this._scanningGroupBox.Name = "_scanningGroupBox";
            this._scanningGroupBox.Size = new System.Drawing.Size(231, 51);
            this._scanningGroupBox.TabIndex = 1;
            this._scanningGroupBox.TabStop = false;
            this._scanningGroupBox.Text = "Services Scanning";
            // 
            // CardSettingAdvanced
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._scanningGroupBox);
            this.Controls.Add(this._tuningGroupBox);
            this.Controls.Add(this._graphGroupBox);
            this.Name = "CardSettingAdvanced";
            this.Size = new System.Drawing.Size(632, 130);
            this._graphGroupBox.ResumeLayout(false);
            this._graphGroupBox.PerformLayout();
            this._tuningGroupBox.ResumeLayout(false);
            this._tuningGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._waitDecryptionUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._waitServiceUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._waitSignalUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._scanTimeoutUpDown)).EndInit();
            this._scanningGroupBox.ResumeLayout(false);
            this._scanningGroupBox.PerformLayout();
            this.ResumeLayout(false);

        }

        private FolderBrowserDialog _folderBrowserDialog;
        private CheckBox _pauseGraphWhenIdleCheckBox;
        private CheckBox _resetGraphWhenIdleCheckBox;
        private GroupBox _graphGroupBox;
        private GroupBox _tuningGroupBox;
        private Label _waitDecryptionSecsLabel;
        private Label _waitDecryptionLabel;
        private NumericUpDown _waitDecryptionUpDown;
        private Label _waitServiceSecsLabel;
        private Label _waitServiceLabel;
        private NumericUpDown _waitServiceUpDown;
        private Label _signalSecondsLabel;
        private Label _waitSignalLabel;
        private NumericUpDown _waitSignalUpDown;
        private Label _scanTimeoutSecsLabel;
        private Label _scanTimeoutLabel;
        private NumericUpDown _scanTimeoutUpDown;
        private GroupBox _scanningGroupBox;
    }
}
