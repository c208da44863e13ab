using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.ServiceContracts;

namespace BelveNo.Recorder.UI.Console.Panels
{
  /// <summary>
  /// The recorder's configuration values (ConfigurationKey); the core services' server and port
  /// are saved by reconnecting to them.
  /// </summary>
  public class SettingsPanel : ContentPanel
  {
    private TableLayoutPanel _table = new TableLayoutPanel() { ColumnCount = 2, Dock = DockStyle.Top, AutoSize = true, Padding = new Padding(8) };
    private Dictionary<string, Control> _controls = new Dictionary<string, Control>();
    private Dictionary<string, object> _loadedValues = new Dictionary<string, object>();

    public SettingsPanel()
    {
      AddSetting(ConfigurationKey.RecordingFolder, "Recordings folder:", new TextBox() { Width = 400 });
      AddSetting(ConfigurationKey.TimeshiftFolder, "Timeshift folder:", new TextBox() { Width = 400 });
      AddSetting(ConfigurationKey.TimeshiftFileSizeInMB, "Timeshift file size (MB):", new NumericUpDown() { Minimum = 1, Maximum = 100000 });
      AddSetting(ConfigurationKey.TimeshiftFilesCount, "Timeshift files:", new NumericUpDown() { Minimum = 1, Maximum = 100 });
      AddSetting(ConfigurationKey.CoreServicesServer, "Core services server:", new TextBox() { Width = 200 });
      AddSetting(ConfigurationKey.CoreServicesPort, "Core services port:", new NumericUpDown() { Minimum = 1, Maximum = 65535 });
      AddSetting(ConfigurationKey.GrabEpgDataOnceEveryMinutes, "Grab guide data every (minutes):", new NumericUpDown() { Minimum = 1, Maximum = 100000 });
      AddSetting(ConfigurationKey.GrabEpgStartHour, "Grab guide data from hour:", new NumericUpDown() { Minimum = 0, Maximum = 23 });
      AddSetting(ConfigurationKey.GrabEpgDurationHours, "Grab guide data for (hours):", new NumericUpDown() { Minimum = 1, Maximum = 24 });
      AddSetting(ConfigurationKey.GrabEpgOnLiveTvAndRecordings, "Grab guide data while recording or watching:", new CheckBox());
      AddSetting(ConfigurationKey.EpgLanguages, "Guide languages (e.g. NL,EN):", new TextBox() { Width = 200 });
      AddSetting(ConfigurationKey.EpgCountry, "Guide country (e.g. NL):", new TextBox() { Width = 200 });
      AddSetting(ConfigurationKey.DefaultTSTextEncoding, "Default text code page:", new TextBox() { Width = 200 });
      AddSetting(ConfigurationKey.DelayAfterResumeSeconds, "Delay after resume (seconds):", new NumericUpDown() { Minimum = 0, Maximum = 600 });
      this.AutoScroll = true;
      this.Controls.Add(_table);
      this.Load += SettingsPanel_Load;
    }

    public override string Title
    {
      get { return "Settings"; }
    }

    private void AddSetting(string key, string label, Control control)
    {
      _table.Controls.Add(new Label() { Text = label, AutoSize = true, Anchor = AnchorStyles.Left });
      _table.Controls.Add(control);
      _controls.Add(key, control);
    }

    private void SettingsPanel_Load(object sender, EventArgs e)
    {
      try
      {
        Cursor.Current = Cursors.WaitCursor;
        IRecorderAdminService agent = this.MainForm.RecorderTunerAdminAgent;
        foreach (KeyValuePair<string, Control> setting in _controls)
        {
          if (setting.Value is NumericUpDown)
          {
            NumericUpDown upDown = (NumericUpDown)setting.Value;
            upDown.Value = Math.Max(upDown.Minimum, Math.Min(upDown.Maximum, agent.GetConfigurationIntValue(setting.Key)));
          }
          else if (setting.Value is CheckBox)
          {
            ((CheckBox)setting.Value).Checked = agent.GetConfigurationBooleanValue(setting.Key);
          }
          else
          {
            setting.Value.Text = agent.GetConfigurationStringValue(setting.Key);
          }
          _loadedValues[setting.Key] = GetValue(setting.Value);
        }
        this.MainForm.SetMenuMode(MainMenuMode.SaveCancel);
      }
      catch (Exception ex)
      {
        MessageBox.Show(this, ex.Message, null, MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
      finally
      {
        Cursor.Current = Cursors.Default;
      }
    }

    public override void OnClosed()
    {
      this.MainForm.SetMenuMode(MainMenuMode.Normal);
      base.OnClosed();
    }

    private static object GetValue(Control control)
    {
      if (control is NumericUpDown)
      {
        return (int)((NumericUpDown)control).Value;
      }
      if (control is CheckBox)
      {
        return ((CheckBox)control).Checked;
      }
      return control.Text.Trim();
    }

    private bool IsChanged(string key)
    {
      return !Object.Equals(_loadedValues[key], GetValue(_controls[key]));
    }

    public override void OnSave()
    {
      if (((string)GetValue(_controls[ConfigurationKey.RecordingFolder])).Length == 0 ||
          ((string)GetValue(_controls[ConfigurationKey.TimeshiftFolder])).Length == 0)
      {
        MessageBox.Show(this, "Please enter the recordings and timeshift folders.", null, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        return;
      }
      try
      {
        Cursor.Current = Cursors.WaitCursor;
        IRecorderAdminService agent = this.MainForm.RecorderTunerAdminAgent;
        foreach (KeyValuePair<string, Control> setting in _controls)
        {
          if (IsChanged(setting.Key) && setting.Key != ConfigurationKey.CoreServicesServer && setting.Key != ConfigurationKey.CoreServicesPort)
          {
            object value = GetValue(setting.Value);
            if (value is int)
            {
              agent.SetConfigurationIntValue(setting.Key, (int)value);
            }
            else if (value is bool)
            {
              agent.SetConfigurationBooleanValue(setting.Key, (bool)value);
            }
            else
            {
              agent.SetConfigurationStringValue(setting.Key, (string)value);
            }
          }
        }
        if (IsChanged(ConfigurationKey.CoreServicesServer) || IsChanged(ConfigurationKey.CoreServicesPort))
        {
          string errorMessage;
          if (!agent.ReconnectToCoreServices((string)GetValue(_controls[ConfigurationKey.CoreServicesServer]),
                (int)GetValue(_controls[ConfigurationKey.CoreServicesPort]), out errorMessage))
          {
            Cursor.Current = Cursors.Default;
            MessageBox.Show(this, "Failed to connect to the core services:" + Environment.NewLine + Environment.NewLine + errorMessage,
              null, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return;
          }
        }
        ClosePanel();
      }
      catch (Exception ex)
      {
        MessageBox.Show(this, ex.Message, null, MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
      finally
      {
        Cursor.Current = Cursors.Default;
      }
    }
  }
}
