/*
 * Shows one terrestrial tuning in seven disabled text boxes, so the control only displays values.
 * Assigning DvbTTuning stores the object and calls UpdateControls, which fills the boxes using the
 * current culture, or clears them all when the value is null.
 */
using System;
using System.Windows.Forms;
using BelveNo.Recorder.DataContracts;
using System.Globalization;

namespace BelveNo.Recorder.UI.Console.UserControls
{
  public partial class DvbTTuningDetails : UserControl
  {
    #region Members

    DvbTTuning _dvbTTuning = null;

    #endregion

    #region Constructors

    public DvbTTuningDetails()
    {
      InitializeComponent();
    }

    #endregion

    #region Properties

    public DvbTTuning DvbTTuning
    {
      get { return _dvbTTuning; }
      set
      {
        _dvbTTuning = value;
        // The display is refreshed only when this property is set, so changes made later to the
        // same object stay hidden until it is assigned again.
        UpdateControls();
      }
    }
    
    #endregion

    #region Private methods

    void UpdateControls()
    {
      // Null clears every box and returns here, before any member of the tuning is read.
      if (_dvbTTuning == null)
      {
        ClearControls();
        return;
      }
      _providerNameTextBox.Text = DvbTTuning.ProviderName;
      // A null logical channel number shows as an empty box rather than as zero.
      if (DvbTTuning.LogicalChannelNumber.HasValue)
      {
        _logicalChannelNumberTextBox.Text = DvbTTuning.LogicalChannelNumber.Value.ToString(CultureInfo.CurrentCulture);
      }
      else
      {
        _logicalChannelNumberTextBox.Text = String.Empty;
      }
      _networkIdTextBox.Text = DvbTTuning.ONID.ToString(CultureInfo.CurrentCulture);
      _serviceIdTextBox.Text = DvbTTuning.SID.ToString(CultureInfo.CurrentCulture);
      _transportStreamIdTextBox.Text = DvbTTuning.TSID.ToString(CultureInfo.CurrentCulture);
      // The frequency is shown alone, with no polarisation appended as the satellite control does.
      _frequencyTextBox.Text = DvbTTuning.Frequency.ToString(CultureInfo.CurrentCulture);
      _serviceNameTextBox.Text = DvbTTuning.Name;
    }

    /// <summary>
    /// Blanks the seven boxes that UpdateControls fills; both lists must be kept in step.
    /// </summary>
    void ClearControls()
    {
      _providerNameTextBox.Text = String.Empty;
      _logicalChannelNumberTextBox.Text = String.Empty;
      _networkIdTextBox.Text = String.Empty;
      _serviceIdTextBox.Text = String.Empty;
      _transportStreamIdTextBox.Text = String.Empty;
      _frequencyTextBox.Text = String.Empty;
      _serviceNameTextBox.Text = String.Empty;
    }

    #endregion
  }
}
