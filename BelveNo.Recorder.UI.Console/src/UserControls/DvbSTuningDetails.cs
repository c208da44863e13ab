/*
 * Shows one satellite tuning as text in the twelve disabled text boxes built by
 * InitializeComponent, so the control only displays values and never edits them. Assigning the
 * DvbSTuning property stores the object and then calls UpdateControls, which either fills every
 * box from it or, for null, calls ClearControls. Numbers are formatted with the current culture,
 * and flags are shown as "Yes" or "No".
 */
using System;
using System.Windows.Forms;
using BelveNo.Recorder.DataContracts;
using System.Globalization;

namespace BelveNo.Recorder.UI.Console.UserControls
{
  public partial class DvbSTuningDetails : UserControl
  {
    #region Members

    /// <summary>
    /// The tuning on display, where null means the boxes are blank; the property setter is the only
    /// code here that changes it.
    /// </summary>
    DvbSTuning _dvbSTuning = null;

    #endregion

    #region Constructors

    public DvbSTuningDetails()
    {
      InitializeComponent();
    }

    #endregion

    #region Properties

    public DvbSTuning DvbSTuning
    {
      get { return _dvbSTuning; }
      set
      {
        _dvbSTuning = value;
        // Every assignment rewrites all boxes, even for the same object, so a caller that changes
        // the object's values must assign it again to refresh the display.
        UpdateControls();
      }
    }
    
    #endregion

    #region Private methods

    void UpdateControls()
    {
      // Null goes through this early return, so none of the property reads below ever run on a
      // null tuning.
      if (_dvbSTuning == null)
      {
        ClearControls();
        return;
      }
      _providerNameTextBox.Text = DvbSTuning.ProviderName;
      _networkIdTextBox.Text = DvbSTuning.ONID.ToString(CultureInfo.CurrentCulture);
      _serviceIdTextBox.Text = DvbSTuning.SID.ToString(CultureInfo.CurrentCulture);
      _transportStreamIdTextBox.Text = DvbSTuning.TSID.ToString(CultureInfo.CurrentCulture);
      _isFreeToAirTextBox.Text = _dvbSTuning.IsFreeToAir ? "Yes" : "No";
      // Frequency and polarisation share one box: a frequency of 11778 is shown as "11778, "
      // followed by the polarisation's text.
      _frequencyTextBox.Text = _dvbSTuning.Frequency.ToString(CultureInfo.CurrentCulture) + ", " + _dvbSTuning.SignalPolarisation;
      _serviceNameTextBox.Text = _dvbSTuning.Name;
      _modulationTextBox.Text = _dvbSTuning.Modulation.ToString();
      _symbolRateTextBox.Text = _dvbSTuning.SymbolRate.ToString(CultureInfo.CurrentCulture);
      _orbitalPositionTextBox.Text = _dvbSTuning.OrbitalPosition.ToString(CultureInfo.CurrentCulture);
      // A missing logical channel number shows as an empty box rather than as zero.
      if (DvbSTuning.LogicalChannelNumber.HasValue)
      {
	      _logicalChannelNumberTextBox.Text = DvbSTuning.LogicalChannelNumber.Value.ToString(CultureInfo.CurrentCulture);
      }
      else
      {
        _logicalChannelNumberTextBox.Text = String.Empty;
      }
      _isDvbS2TextBox.Text = _dvbSTuning.IsDvbS2 ? "Yes" : "No";
    }

    /// <summary>
    /// Blanks the same twelve boxes that UpdateControls fills; a box added there must also be added
    /// here, or it keeps the previous tuning's text after null is assigned.
    /// </summary>
    void ClearControls()
    {
      _providerNameTextBox.Text = String.Empty;
      _networkIdTextBox.Text = String.Empty;
      _serviceIdTextBox.Text = String.Empty;
      _transportStreamIdTextBox.Text = String.Empty;
      _isFreeToAirTextBox.Text = String.Empty;
      _frequencyTextBox.Text = String.Empty;
      _serviceNameTextBox.Text = String.Empty;
      _modulationTextBox.Text = String.Empty;
      _symbolRateTextBox.Text = String.Empty;
      _orbitalPositionTextBox.Text = String.Empty;
      _logicalChannelNumberTextBox.Text = String.Empty;
      _isDvbS2TextBox.Text = String.Empty;
    }

    #endregion
  }
}
