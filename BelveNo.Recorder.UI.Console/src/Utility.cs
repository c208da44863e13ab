using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using BelveNo.Recorder.Constants;
using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.ServiceContracts;

namespace BelveNo.Recorder.UI.Console
{
  internal static class Utility
  {
    /// <summary>
    /// The designer's column widths are for 96 dpi; they are scaled to the screen's dpi.
    /// </summary>
    public static void ResizeDataGridViewColumnsForCurrentDpi(DataGridView dataGridView)
    {
      using (Graphics graphics = dataGridView.CreateGraphics())
      {
        float factor = graphics.DpiX / 96f;
        if (factor != 1f)
        {
          foreach (DataGridViewColumn column in dataGridView.Columns)
          {
            column.Width = (int)(column.Width * factor);
          }
        }
      }
    }

    /// <summary>
    /// The error's name in words, e.g. "Service scrambled".
    /// </summary>
    public static string GetCardError(CardError cardError)
    {
      string text = Regex.Replace(cardError.ToString(), "(?<=[a-z])([A-Z])", " $1").Replace('_', ' ');
      return text.Substring(0, 1) + text.Substring(1).ToLowerInvariant();
    }

    public static void CardSettingToControl(List<CardSetting> cardSettings, string name, CheckBox checkBox)
    {
      CardSetting cardSetting = FindCardSetting(cardSettings, name);
      checkBox.Checked = (cardSetting != null && cardSetting.BooleanValue);
    }

    public static void CardSettingToControl(List<CardSetting> cardSettings, string name, NumericUpDown upDown)
    {
      CardSetting cardSetting = FindCardSetting(cardSettings, name);
      if (cardSetting != null)
      {
        upDown.Value = Math.Max(upDown.Minimum, Math.Min(upDown.Maximum, cardSetting.DecimalValue));
      }
    }

    public static void CardSettingToControl(List<CardSetting> cardSettings, string name, TextBox textBox)
    {
      CardSetting cardSetting = FindCardSetting(cardSettings, name);
      textBox.Text = (cardSetting == null) ? String.Empty : cardSetting.Value;
    }

    public static void CardSettingFromControl(List<CardSetting> cardSettings, string name, CheckBox checkBox)
    {
      GetOrAddCardSetting(cardSettings, name).SetValue(checkBox.Checked);
    }

    public static void CardSettingFromControl(List<CardSetting> cardSettings, string name, NumericUpDown upDown)
    {
      GetOrAddCardSetting(cardSettings, name).SetValue(upDown.Value);
    }

    public static void CardSettingFromControl(List<CardSetting> cardSettings, string name, TextBox textBox)
    {
      GetOrAddCardSetting(cardSettings, name).Value = textBox.Text.Trim();
    }

    /// <summary>
    /// Shows the share path of a folder on the recorder; a folder that is not shared is marked.
    /// </summary>
    public static void ConvertToUncPath(IRecorderAdminService recorderAdminAgent, TextBox uncTextBox, string path)
    {
      string uncPath = String.IsNullOrEmpty(path) ? null : recorderAdminAgent.ConvertLocalPathToUnc(path);
      uncTextBox.Text = uncPath ?? (String.IsNullOrEmpty(path) ? String.Empty : "(not shared)");
      uncTextBox.BackColor = (uncPath == null && !String.IsNullOrEmpty(path)) ? Color.MistyRose : SystemColors.Control;
    }

    private static CardSetting FindCardSetting(List<CardSetting> cardSettings, string name)
    {
      return cardSettings.Find(s => String.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));
    }

    private static CardSetting GetOrAddCardSetting(List<CardSetting> cardSettings, string name)
    {
      CardSetting cardSetting = FindCardSetting(cardSettings, name);
      if (cardSetting == null)
      {
        cardSetting = new CardSetting() { Name = name };
        cardSettings.Add(cardSetting);
      }
      return cardSetting;
    }
  }
}
