using System;
using System.Globalization;
using System.Windows.Forms;
using BelveNo.Recorder.DataContracts;

namespace BelveNo.Recorder.UI.Console.UserControls
{
  /// <summary>
  /// Shows the DVB-C tuning of a service, as its DVB-S and DVB-T twins do.
  /// </summary>
  public class DvbCTuningDetails : UserControl
  {
    #region Members

    DvbCTuning _dvbCTuning = null;
    TextBox _serviceNameTextBox, _providerNameTextBox, _logicalChannelNumberTextBox, _networkIdTextBox, _transportStreamIdTextBox,
      _serviceIdTextBox, _frequencyTextBox, _symbolRateTextBox, _modulationTextBox, _isFreeToAirTextBox;

    #endregion

    #region Constructors

    public DvbCTuningDetails()
    {
      TableLayoutPanel table = new TableLayoutPanel() { ColumnCount = 4, Dock = DockStyle.Fill };
      _serviceNameTextBox = AddField(table, "Service Name:");
      _providerNameTextBox = AddField(table, "Provider name:");
      _logicalChannelNumberTextBox = AddField(table, "Logical channel number:");
      _isFreeToAirTextBox = AddField(table, "Free to air:");
      _networkIdTextBox = AddField(table, "Network ID:");
      _frequencyTextBox = AddField(table, "Frequency:");
      _transportStreamIdTextBox = AddField(table, "Transport stream ID:");
      _symbolRateTextBox = AddField(table, "Symbol rate:");
      _serviceIdTextBox = AddField(table, "Service ID:");
      _modulationTextBox = AddField(table, "Modulation:");
      this.Controls.Add(table);
    }

    private static TextBox AddField(TableLayoutPanel table, string label)
    {
      TextBox textBox = new TextBox() { ReadOnly = true, Width = 200 };
      table.Controls.Add(new Label() { Text = label, AutoSize = true, Anchor = AnchorStyles.Left });
      table.Controls.Add(textBox);
      return textBox;
    }

    #endregion

    #region Properties

    public DvbCTuning DvbCTuning
    {
      get { return _dvbCTuning; }
      // Each assignment redraws the panel; null clears every field.
      set
      {
        _dvbCTuning = value;
        UpdateControls();
      }
    }

    #endregion

    #region Private methods

    void UpdateControls()
    {
      if (_dvbCTuning == null)
      {
        foreach (Control control in this.Controls[0].Controls)
        {
          if (control is TextBox)
          {
            control.Text = String.Empty;
          }
        }
        return;
      }
      _serviceNameTextBox.Text = _dvbCTuning.Name;
      _providerNameTextBox.Text = _dvbCTuning.ProviderName;
      _logicalChannelNumberTextBox.Text = _dvbCTuning.LogicalChannelNumber.HasValue ?
        _dvbCTuning.LogicalChannelNumber.Value.ToString(CultureInfo.CurrentCulture) : String.Empty;
      _isFreeToAirTextBox.Text = _dvbCTuning.IsFreeToAir ? "Yes" : "No";
      _networkIdTextBox.Text = _dvbCTuning.ONID.ToString(CultureInfo.CurrentCulture);
      _transportStreamIdTextBox.Text = _dvbCTuning.TSID.ToString(CultureInfo.CurrentCulture);
      _serviceIdTextBox.Text = _dvbCTuning.SID.ToString(CultureInfo.CurrentCulture);
      _frequencyTextBox.Text = _dvbCTuning.Frequency.ToString(CultureInfo.CurrentCulture);
      _symbolRateTextBox.Text = _dvbCTuning.SymbolRate.ToString(CultureInfo.CurrentCulture);
      _modulationTextBox.Text = _dvbCTuning.Modulation.ToString();
    }

    #endregion
  }
}
