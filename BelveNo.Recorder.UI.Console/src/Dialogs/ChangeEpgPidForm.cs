/*
 * Edits the EPG PID of a service's ATSC, DVB-C, DVB-S and DVB-T tunings. ShowDialog stores the
 * service, the Load handler fills each box from its tuning and disables boxes whose tuning is
 * null, and the OK handler writes back only the enabled boxes.
 */
using System;
using System.Windows.Forms;
using BelveNo.Recorder.DataContracts;

namespace BelveNo.Recorder.UI.Console.Dialogs
{
  public partial class ChangeEpgPidForm : Form
  {
    private Service _service;

    public ChangeEpgPidForm()
    {
      InitializeComponent();
    }

    public DialogResult ShowDialog(ContentPanel owner, Service service)
    {
      // Set before base.ShowDialog because the Load handler runs inside that call and dereferences
      // this field.
      _service = service;
      return base.ShowDialog(owner);
    }

    private void ChangeEpgPidForm_Load(object sender, EventArgs e)
    {
      // Clears tooltips from any earlier showing, so a now-null tuning keeps no stale text.
      _toolTip.RemoveAll();
      _serviceNameLabel.Text = _service.DisplayName;
      InitEpgTextBox(_atscLabel, _atscPidNumericUpDown, _service.AtscTuning);
      InitEpgTextBox(_dvbCLabel, _dvbCPidNumericUpDown, _service.DvbCTuning);
      InitEpgTextBox(_dvbSLabel, _dvbSPidNumericUpDown, _service.DvbSTuning);
      InitEpgTextBox(_dvbTLabel, _dvbTPidNumericUpDown, _service.DvbTTuning);
    }

    private void InitEpgTextBox(Label label, NumericUpDown upDownControl, Entities.ITuning tuning)
    {
      if (tuning == null)
      {
        // Disabling is what makes the OK handler skip this tuning, so a null tuning is never
        // written to.
        upDownControl.Value = 18;
        upDownControl.Enabled = false;
      }
      else
      {
        // NumericUpDown throws if the stored PID lies outside 1–65535.
        upDownControl.Value = tuning.EpgPid;
        upDownControl.Enabled = true;
        _toolTip.SetToolTip(label, tuning.ToString());
      }
    }

    private void _okButton_Click(object sender, EventArgs e)
    {
      if (_atscPidNumericUpDown.Enabled)
      {
        _service.AtscTuning.EpgPid = (int)_atscPidNumericUpDown.Value;
        // The |= only raises the service flag and never clears it.
        _service.IsModified |= _service.AtscTuning.IsModified;
      }
      if (_dvbCPidNumericUpDown.Enabled)
      {
        _service.DvbCTuning.EpgPid = (int)_dvbCPidNumericUpDown.Value;
        _service.IsModified |= _service.DvbCTuning.IsModified;
      }
      if (_dvbSPidNumericUpDown.Enabled)
      {
        _service.DvbSTuning.EpgPid = (int)_dvbSPidNumericUpDown.Value;
        _service.IsModified |= _service.DvbSTuning.IsModified;
      }
      if (_dvbTPidNumericUpDown.Enabled)
      {
        _service.DvbTTuning.EpgPid = (int)_dvbTPidNumericUpDown.Value;
        _service.IsModified |= _service.DvbTTuning.IsModified;
      }
      DialogResult = DialogResult.OK;
      this.Close();
    }
  }
}
