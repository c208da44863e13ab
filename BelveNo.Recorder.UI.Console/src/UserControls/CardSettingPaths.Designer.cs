namespace BelveNo.Recorder.UI.Console.UserControls
{
	partial class CardSettingPaths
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
			this._recordingFolderTextBox = new System.Windows.Forms.TextBox();
			this._recordingPathLabel = new System.Windows.Forms.Label();
			this._timeshiftFolderTextBox = new System.Windows.Forms.TextBox();
			this._timeshiftPathLabel = new System.Windows.Forms.Label();
			this._timeshiftFolderBrowseButton = new System.Windows.Forms.Button();
			this._recordingFolderBrowseButton = new System.Windows.Forms.Button();
			this._noTimeShiftFolderSpecifiedLabel = new System.Windows.Forms.Label();
			this._noRecordingFolderSpecifiedLabel = new System.Windows.Forms.Label();
			this._folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
			this._timeshiftFolderUncTextBox = new System.Windows.Forms.TextBox();
			this._timeshiftUncLabel = new System.Windows.Forms.Label();
			this._recordingFolderUncTextBox = new System.Windows.Forms.TextBox();
			this._recordingUncLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// _recordingFolderTextBox
			// 
			this._recordingFolderTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this._recordingFolderTextBox.Location = new System.Drawing.Point(97, 70);
			this._recordingFolderTextBox.Name = "_recordingFolderTextBox";
			this._recordingFolderTextBox.Size = new System.Drawing.Size(456, 20);
			this._recordingFolderTextBox.TabIndex = 7;
			this._recordingFolderTextBox.Enter += new System.EventHandler(this._recordingFolderTextBox_Enter);
			this._recordingFolderTextBox.Leave += new System.EventHandler(this._recordingFolderTextBox_Leave);
			// 
			// _recordingPathLabel
			// 
			this._recordingPathLabel.AutoSize = true;
			this._recordingPathLabel.Location = new System.Drawing.Point(3, 73);
			this._recordingPathLabel.Name = "_recordingPathLabel";
			this._recordingPathLabel.Size = new System.Drawing.Size(88, 13);
			this._recordingPathLabel.TabIndex = 6;
			this._recordingPathLabel.Text = "Recordings path:";
			// 
			// _timeshiftFolderTextBox
			// 
			this._timeshiftFolderTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this._timeshiftFolderTextBox.Location = new System.Drawing.Point(97, 7);
			this._timeshiftFolderTextBox.Name = "_timeshiftFolderTextBox";
			this._timeshiftFolderTextBox.Size = new System.Drawing.Size(456, 20);
			this._timeshiftFolderTextBox.TabIndex = 1;
			this._timeshiftFolderTextBox.Enter += new System.EventHandler(this._timeshiftFolderTextBox_Enter);
			this._timeshiftFolderTextBox.Leave += new System.EventHandler(this._timeshiftFolderTextBox_Leave);
			// 
			// _timeshiftPathLabel
			// 
			this._timeshiftPathLabel.AutoSize = true;
			this._timeshiftPathLabel.Location = new System.Drawing.Point(3, 10);
			this._timeshiftPathLabel.Name = "_timeshiftPathLabel";
			this._timeshiftPathLabel.Size = new System.Drawing.Size(76, 13);
			this._timeshiftPathLabel.TabIndex = 0;
			this._timeshiftPathLabel.Text = "Timeshift path:";
			// 
			// _timeshiftFolderBrowseButton
			// 
			this._timeshiftFolderBrowseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._timeshiftFolderBrowseButton.Location = new System.Drawing.Point(555, 6);
			this._timeshiftFolderBrowseButton.Name = "_timeshiftFolderBrowseButton";
			this._timeshiftFolderBrowseButton.Size = new System.Drawing.Size(24, 22);
			this._timeshiftFolderBrowseButton.TabIndex = 3;
			this._timeshiftFolderBrowseButton.Text = "...";
			this._timeshiftFolderBrowseButton.UseVisualStyleBackColor = true;
			this._timeshiftFolderBrowseButton.Click += new System.EventHandler(this._timeshiftFolderBrowseButton_Click);
			// 
			// _recordingFolderBrowseButton
			// 
			this._recordingFolderBrowseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._recordingFolderBrowseButton.Location = new System.Drawing.Point(555, 69);
			this._recordingFolderBrowseButton.Name = "_recordingFolderBrowseButton";
			this._recordingFolderBrowseButton.Size = new System.Drawing.Size(24, 22);
			this._recordingFolderBrowseButton.TabIndex = 9;
			this._recordingFolderBrowseButton.Text = "...";
			this._recordingFolderBrowseButton.UseVisualStyleBackColor = true;
			this._recordingFolderBrowseButton.Click += new System.EventHandler(this._recordingFolderBrowseButton_Click);
			// 
			// _noTimeShiftFolderSpecifiedLabel
			// 
			this._noTimeShiftFolderSpecifiedLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this._noTimeShiftFolderSpecifiedLabel.AutoSize = true;
			this._noTimeShiftFolderSpecifiedLabel.BackColor = System.Drawing.Color.White;
			this._noTimeShiftFolderSpecifiedLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic);
			this._noTimeShiftFolderSpecifiedLabel.ForeColor = System.Drawing.Color.DimGray;
			this._noTimeShiftFolderSpecifiedLabel.Location = new System.Drawing.Point(100, 10);
			this._noTimeShiftFolderSpecifiedLabel.Name = "_noTimeShiftFolderSpecifiedLabel";
			this._noTimeShiftFolderSpecifiedLabel.Size = new System.Drawing.Size(263, 13);
			this._noTimeShiftFolderSpecifiedLabel.TabIndex = 2;
			this._noTimeShiftFolderSpecifiedLabel.Text = "When no setting is entered, the default setting is used.";
			this._noTimeShiftFolderSpecifiedLabel.Click += new System.EventHandler(this._noTimeShiftFolderSpecifiedLabel_Click);
			// 
			// _noRecordingFolderSpecifiedLabel
			// 
			this._noRecordingFolderSpecifiedLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this._noRecordingFolderSpecifiedLabel.AutoSize = true;
			this._noRecordingFolderSpecifiedLabel.BackColor = System.Drawing.Color.White;
			this._noRecordingFolderSpecifiedLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Italic);
			this._noRecordingFolderSpecifiedLabel.ForeColor = System.Drawing.Color.DimGray;
			this._noRecordingFolderSpecifiedLabel.Location = new System.Drawing.Point(100, 73);
			this._noRecordingFolderSpecifiedLabel.Name = "_noRecordingFolderSpecifiedLabel";
			this._noRecordingFolderSpecifiedLabel.Size = new System.Drawing.Size(263, 13);
			this._noRecordingFolderSpecifiedLabel.TabIndex = 8;
			this._noRecordingFolderSpecifiedLabel.Text = "When no setting is entered, the default setting is used.";
			this._noRecordingFolderSpecifiedLabel.Click += new System.EventHandler(this._noRecordingFolderSpecifiedLabel_Click);
			// 
			// _timeshiftFolderUncTextBox
			// 
			this._timeshiftFolderUncTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this._timeshiftFolderUncTextBox.BackColor = System.Drawing.SystemColors.Control;
			this._timeshiftFolderUncTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._timeshiftFolderUncTextBox.Location = new System.Drawing.Point(97, 30);
			this._timeshiftFolderUncTextBox.Name = "_timeshiftFolderUncTextBox";
			this._timeshiftFolderUncTextBox.ReadOnly = true;
			this._timeshiftFolderUncTextBox.Size = new System.Drawing.Size(456, 20);
			this._timeshiftFolderUncTextBox.TabIndex = 5;
			this._timeshiftFolderUncTextBox.TabStop = false;
			// 
			// _timeshiftUncLabel
			// 
			this._timeshiftUncLabel.AutoSize = true;
			this._timeshiftUncLabel.Location = new System.Drawing.Point(3, 32);
			this._timeshiftUncLabel.Name = "_timeshiftUncLabel";
			this._timeshiftUncLabel.Size = new System.Drawing.Size(77, 13);
			this._timeshiftUncLabel.TabIndex = 4;
			this._timeshiftUncLabel.Text = "As UNC share:";
			// 
			// _recordingFolderUncTextBox
			// 
			this._recordingFolderUncTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this._recordingFolderUncTextBox.BackColor = System.Drawing.SystemColors.Control;
			this._recordingFolderUncTextBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._recordingFolderUncTextBox.Location = new System.Drawing.Point(97, 95);
			this._recordingFolderUncTextBox.Name = "_recordingFolderUncTextBox";
			this._recordingFolderUncTextBox.ReadOnly = true;
			this._recordingFolderUncTextBox.Size = new System.Drawing.Size(456, 20);
			this._recordingFolderUncTextBox.TabIndex = 11;
			this._recordingFolderUncTextBox.TabStop = false;
			// 
			// _recordingUncLabel
			// 
			this._recordingUncLabel.AutoSize = true;
			this._recordingUncLabel.Location = new System.Drawing.Point(3, 97);
			this._recordingUncLabel.Name = "_recordingUncLabel";
			this._recordingUncLabel.Size = new System.Drawing.Size(77, 13);
			this._recordingUncLabel.TabIndex = 10;
			this._recordingUncLabel.Text = "As UNC share:";
			// 
			// CardSettingPaths
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._timeshiftPathLabel);
			this.Controls.Add(this._noTimeShiftFolderSpecifiedLabel);
			this.Controls.Add(this._timeshiftFolderTextBox);
			this.Controls.Add(this._timeshiftFolderBrowseButton);
			this.Controls.Add(this._timeshiftUncLabel);
			this.Controls.Add(this._timeshiftFolderUncTextBox);
			this.Controls.Add(this._recordingPathLabel);
			this.Controls.Add(this._noRecordingFolderSpecifiedLabel);
			this.Controls.Add(this._recordingFolderTextBox);
			this.Controls.Add(this._recordingFolderBrowseButton);
			this.Controls.Add(this._recordingUncLabel);
			this.Controls.Add(this._recordingFolderUncTextBox);
			this.Name = "CardSettingPaths";
			this.Size = new System.Drawing.Size(588, 126);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.TextBox _recordingFolderTextBox;
		private System.Windows.Forms.Label _recordingPathLabel;
		private System.Windows.Forms.TextBox _timeshiftFolderTextBox;
		private System.Windows.Forms.Label _timeshiftPathLabel;
		private System.Windows.Forms.Button _timeshiftFolderBrowseButton;
		private System.Windows.Forms.Button _recordingFolderBrowseButton;
		private System.Windows.Forms.Label _noTimeShiftFolderSpecifiedLabel;
		private System.Windows.Forms.Label _noRecordingFolderSpecifiedLabel;
		private System.Windows.Forms.FolderBrowserDialog _folderBrowserDialog;
		private System.Windows.Forms.TextBox _timeshiftFolderUncTextBox;
		private System.Windows.Forms.Label _timeshiftUncLabel;
		private System.Windows.Forms.TextBox _recordingFolderUncTextBox;
		private System.Windows.Forms.Label _recordingUncLabel;
	}
}
