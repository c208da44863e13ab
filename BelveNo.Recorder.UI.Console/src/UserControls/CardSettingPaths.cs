/*
 * A user control that edits a card's timeshift and recording folder settings and shows each
 * folder's UNC form. Assigning the admin agent fetches the two global folder values and writes
 * them into hint labels. Assigning a card calls UpdateControls, which loads the card's settings
 * into the text boxes. It also fills each read-only UNC box from the entered path, or from the
 * global value when the box is empty. The agent should be set before the card, or that fallback
 * uses unset globals. UpdateModel writes the edited text back into the card settings.
 */
using System;
using BelveNo.Recorder.UI.Process;
using System.Windows.Forms;
using BelveNo.Recorder.ServiceContracts;
using BelveNo.Recorder.DataContracts;

namespace BelveNo.Recorder.UI.Console.UserControls
{
	public partial class CardSettingPaths : UserControl
	{
		/// <summary>
		/// Source of the global folder values and the agent passed to every UNC conversion.
		/// </summary>
		private IRecorderAdminService _recorderAdminAgent;
		private Card _card;
		private string _globalTimeShiftFolder;
		private string _globalRecordingFolder;
	
		public CardSettingPaths()
		{
			InitializeComponent();
		}

		public IRecorderAdminService RecorderTunerAdminAgent
		{
			get { return _recorderAdminAgent; }
			set
			{
				_recorderAdminAgent = value;
				if (_recorderAdminAgent != null)
				{
					// Globals are read only when a non-null agent is assigned, so assigning null
					// keeps the previous values and labels.
					_globalTimeShiftFolder = RecorderTunerAdminAgent.GetConfigurationStringValue("TimeshiftFolder");
					_globalRecordingFolder = RecorderTunerAdminAgent.GetConfigurationStringValue("RecordingFolder");
					_noTimeShiftFolderSpecifiedLabel.Text = "Global setting: " + _globalTimeShiftFolder;
					_noRecordingFolderSpecifiedLabel.Text = "Global setting: " + _globalRecordingFolder;
				}
			}
		}

		public Card Card
		{
			get { return _card; }
			set
			{
				_card = value;
				this.UpdateControls();
			}
		}

		public void UpdateControls()
		{
			// With no card every path control is disabled and emptied, and stays so until a card
			// is assigned.
			this.EnableDisableControls(_card != null);
			if (_card == null)
			{
				this.ClearControls();
				return;
			}

			Utility.CardSettingToControl(_card.CardSettings, "TimeshiftFolder", _timeshiftFolderTextBox);
			Utility.CardSettingToControl(_card.CardSettings, "RecordingFolder", _recordingFolderTextBox);
			// The hint label overlays its text box and is shown only over an empty box, for
			// example when the card has no timeshift setting.
			_noTimeShiftFolderSpecifiedLabel.Visible = (_timeshiftFolderTextBox.Text.Length == 0);
			_noRecordingFolderSpecifiedLabel.Visible = (_recordingFolderTextBox.Text.Length == 0);
			// An empty box falls back to the global folder, so the UNC box always reflects the
			// folder that applies to the card.
			Utility.ConvertToUncPath(this.RecorderTunerAdminAgent, _timeshiftFolderUncTextBox, _timeshiftFolderTextBox.Text.Length > 0 ? _timeshiftFolderTextBox.Text : _globalTimeShiftFolder);
			Utility.ConvertToUncPath(this.RecorderTunerAdminAgent, _recordingFolderUncTextBox, _recordingFolderTextBox.Text.Length > 0 ? _recordingFolderTextBox.Text : _globalRecordingFolder);
		}

		/// <summary>
		/// Edits are not written on Leave or browse, so this must be called before the card
		/// settings are saved; it does nothing without a card.
		/// </summary>
		public void UpdateModel()
		{
			if (_card != null)
			{
				Utility.CardSettingFromControl(_card.CardSettings, "TimeshiftFolder", _timeshiftFolderTextBox);
				Utility.CardSettingFromControl(_card.CardSettings, "RecordingFolder", _recordingFolderTextBox);
			}
		}

		private void ClearControls()
		{
			_timeshiftFolderTextBox.Text = String.Empty;
			_recordingFolderTextBox.Text = String.Empty;
			_noTimeShiftFolderSpecifiedLabel.Visible = false;
			_noRecordingFolderSpecifiedLabel.Visible = false;
			_recordingFolderUncTextBox.Text = String.Empty;
			// Restores the designer's Control back colour so a cleared UNC box looks as it does at
			// start-up.
			_recordingFolderUncTextBox.BackColor = System.Drawing.SystemColors.Control;
			_timeshiftFolderUncTextBox.Text = String.Empty;
			_timeshiftFolderUncTextBox.BackColor = System.Drawing.SystemColors.Control;
		}

		private void EnableDisableControls(bool enabled)
		{
			_timeshiftFolderTextBox.Enabled = enabled;
			_timeshiftFolderUncTextBox.Enabled = enabled;
			_timeshiftFolderBrowseButton.Enabled = enabled;
			_recordingFolderTextBox.Enabled = enabled;
			_recordingFolderUncTextBox.Enabled = enabled;
			_recordingFolderBrowseButton.Enabled = enabled;
		}

		private void _timeshiftFolderBrowseButton_Click(object sender, EventArgs e)
		{
			// An empty box leaves SelectedPath alone, so the dialog, shared by both buttons,
			// reopens at whichever folder was last chosen.
			if (_timeshiftFolderTextBox.Text.Length > 0)
			{
				_folderBrowserDialog.SelectedPath = _timeshiftFolderTextBox.Text;
			}
			if (_folderBrowserDialog.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
			{
				_timeshiftFolderTextBox.Text = _folderBrowserDialog.SelectedPath;
				// A chosen folder refreshes the hint and UNC box the same way the Leave handler
				// does.
				_noTimeShiftFolderSpecifiedLabel.Visible = (_timeshiftFolderTextBox.Text.Length == 0);
				Utility.ConvertToUncPath(this.RecorderTunerAdminAgent, _timeshiftFolderUncTextBox, _timeshiftFolderTextBox.Text.Length > 0 ? _timeshiftFolderTextBox.Text : _globalTimeShiftFolder);
			}
		}

		private void _recordingFolderBrowseButton_Click(object sender, EventArgs e)
		{
			if (_recordingFolderTextBox.Text.Length > 0)
			{
				_folderBrowserDialog.SelectedPath = _recordingFolderTextBox.Text;
			}
			if (_folderBrowserDialog.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
			{
				_recordingFolderTextBox.Text = _folderBrowserDialog.SelectedPath;
				_noRecordingFolderSpecifiedLabel.Visible = (_recordingFolderTextBox.Text.Length == 0);
				Utility.ConvertToUncPath(this.RecorderTunerAdminAgent, _recordingFolderUncTextBox, _recordingFolderTextBox.Text.Length > 0 ? _recordingFolderTextBox.Text : _globalRecordingFolder);
			}
		}

		/// <summary>
		/// Leaving the box shows the hint again if it was left empty and recomputes the UNC form
		/// from the typed text.
		/// </summary>
		private void _timeshiftFolderTextBox_Leave(object sender, EventArgs e)
		{
			_noTimeShiftFolderSpecifiedLabel.Visible = (_timeshiftFolderTextBox.Text.Length == 0);
			Utility.ConvertToUncPath(this.RecorderTunerAdminAgent, _timeshiftFolderUncTextBox, _timeshiftFolderTextBox.Text.Length > 0 ? _timeshiftFolderTextBox.Text : _globalTimeShiftFolder);
		}

		private void _recordingFolderTextBox_Leave(object sender, EventArgs e)
		{
			_noRecordingFolderSpecifiedLabel.Visible = (_recordingFolderTextBox.Text.Length == 0);
			Utility.ConvertToUncPath(this.RecorderTunerAdminAgent, _recordingFolderUncTextBox, _recordingFolderTextBox.Text.Length > 0 ? _recordingFolderTextBox.Text : _globalRecordingFolder);
		}

		/// <summary>
		/// Entering the box hides the overlaid hint so it does not cover typing.
		/// </summary>
		private void _recordingFolderTextBox_Enter(object sender, EventArgs e)
		{
			_noRecordingFolderSpecifiedLabel.Visible = false;
		}

		private void _timeshiftFolderTextBox_Enter(object sender, EventArgs e)
		{
			_noTimeShiftFolderSpecifiedLabel.Visible = false;
		}

		/// <summary>
		/// The hint covers the text box, so a click on it moves focus to the box, whose Enter
		/// handler then hides the hint.
		/// </summary>
		private void _noTimeShiftFolderSpecifiedLabel_Click(object sender, EventArgs e)
		{
			_timeshiftFolderTextBox.Focus();
		}

		private void _noRecordingFolderSpecifiedLabel_Click(object sender, EventArgs e)
		{
			_recordingFolderTextBox.Focus();
		}
	}
}
