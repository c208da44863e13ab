/*
 * Lets the user pick a text encoding code page for each of a service's four tunings: ATSC, DVB-C,
 * DVB-S and DVB-T. The constructor builds one shared list of encodings, with a "Default" entry
 * first, and binds it to every combo box. ShowDialog stores the service, and Load then selects
 * each box's entry from that tuning's current code page. On OK, every enabled box writes its
 * choice back to its tuning and flags the service as modified if any value changed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using BelveNo.Recorder.DataContracts;
using BelveNo.Recorder.Entities;
using BelveNo.Recorder.UI.Process;
using BelveNo.Recorder.UI.Process.Services;

namespace BelveNo.Recorder.UI.Console.Dialogs
{
  public partial class ChangeTextEncodingForm : Form
  {
    private Service _service;
    /// <summary>
    /// Index 0 holds a null encoding, meaning no code page is stored. The other entries follow in
    /// the order they are added.
    /// </summary>
    private List<TextValuePair<Encoding>> _encodings = new List<TextValuePair<Encoding>>();

    public ChangeTextEncodingForm()
    {
      InitializeComponent();

      _encodings.Add(new TextValuePair<Encoding>(null, "Default"));
      AddTextEncoding(Encoding.GetEncoding(28591));
      AddTextEncoding(Encoding.GetEncoding(28592));
      AddTextEncoding(Encoding.GetEncoding(28605));
      AddTextEncoding(Encoding.GetEncoding(20269));

      // Each combo box has its own BindingSource over this one list, so the four boxes keep
      // independent selections.
      InitEncodingComboBox(_atscTextEncodingComboBox);
      InitEncodingComboBox(_dvbCTextEncodingComboBox);
      InitEncodingComboBox(_dvbSTextEncodingComboBox);
      InitEncodingComboBox(_dvbTTextEncodingComboBox);
    }

    private void InitEncodingComboBox(ComboBox combobox)
    {
      // Relies on InitializeComponent having already assigned a BindingSource as the box's
      // DataSource.
      BindingSource bindingSource = combobox.DataSource as BindingSource;
      bindingSource.DataSource = _encodings;
      bindingSource.ResetBindings(false);
    }

    /// <summary>
    /// The service must be set here before the base ShowDialog raises Load, because Load reads it.
    /// </summary>
    public DialogResult ShowDialog(ContentPanel owner, Service service)
    {
      _service = service;
      return base.ShowDialog(owner);
    }

    private void ChangeEpgPidForm_Load(Object sender, EventArgs e)
    {
      _toolTip.RemoveAll();

      _serviceNameLabel.Text = _service.DisplayName;
      InitEncodingDropdown(_atscLabel, _atscTextEncodingComboBox, _service.AtscTuning);
      InitEncodingDropdown(_dvbCLabel, _dvbCTextEncodingComboBox, _service.DvbCTuning);
      InitEncodingDropdown(_dvbSLabel, _dvbSTextEncodingComboBox, _service.DvbSTuning);
      InitEncodingDropdown(_dvbTLabel, _dvbTTextEncodingComboBox, _service.DvbTTuning);
    }

    /// <summary>
    /// Selects the list entry whose code page equals the tuning's. For example, a stored 28592
    /// selects index 2. A missing tuning, a null code page or a code page not in the list all
    /// select index 0, "Default".
    /// </summary>
    private void InitEncodingDropdown(Label label, ComboBox combobox, ITuning tuning)
    {
      int index = -1;
      if (tuning == null || !tuning.TextEncodingCodePage.HasValue)
      {
        index = 0;
      }
      else
      {
        index = _encodings.IndexOf(_encodings.FirstOrDefault(e => e.Value != null && e.Value.CodePage == tuning.TextEncodingCodePage.Value));
      }
      combobox.SelectedIndex = index > 0 ? index : 0;
      // A disabled box is skipped by ApplySetting, so a null tuning is never written to.
      combobox.Enabled = (tuning != null);

      if (tuning != null)
      {
        _toolTip.SetToolTip(label, tuning.ToString());
      }
    }

    private void _okButton_Click(Object sender, EventArgs e)
    {
      // Using |= leaves IsModified set if it was already true. Each ApplySetting call still runs,
      // so all four tunings are applied.
      _service.IsModified |= ApplySetting(_atscTextEncodingComboBox, _service.AtscTuning);
      _service.IsModified |= ApplySetting(_dvbCTextEncodingComboBox, _service.DvbCTuning);
      _service.IsModified |= ApplySetting(_dvbSTextEncodingComboBox, _service.DvbSTuning);
      _service.IsModified |= ApplySetting(_dvbTTextEncodingComboBox, _service.DvbTTuning);

      DialogResult = DialogResult.OK;
      Close();
    }

    private bool ApplySetting(ComboBox combobox, ITuning tuning)
    {
      if (combobox.Enabled)
      {
        Encoding encoding = ((TextValuePair<Encoding>)combobox.SelectedItem).Value;
        // Choosing "Default" stores a null code page, which clears any override. Returns true only
        // when the stored value actually changes.
        int? codePage = (encoding == null) ? (int?)null : encoding.CodePage;
        if (tuning.TextEncodingCodePage != codePage)
        {
          tuning.TextEncodingCodePage = codePage;
          return true;
        }
      }
      return false;
    }

    private void AddTextEncoding(Encoding encoding)
    {
      // The display text joins the encoding's name and web name, for example "<EncodingName>  |
      // <WebName>".
      _encodings.Add(new TextValuePair<Encoding>(encoding, encoding.EncodingName + "  |  " + encoding.WebName));
    }
  }
}
