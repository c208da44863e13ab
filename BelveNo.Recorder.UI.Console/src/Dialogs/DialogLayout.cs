using System;
using System.Windows.Forms;

namespace BelveNo.Recorder.UI.Console.Dialogs
{
  /// <summary>
  /// Lays out a small dialog: label and field pairs in two columns, then OK and Cancel.
  /// </summary>
  internal static class DialogLayout
  {
    public static Button Build(Form form, Control[] labelsAndFields, EventHandler okClick)
    {
      TableLayoutPanel table = new TableLayoutPanel() { ColumnCount = 2, AutoSize = true, Dock = DockStyle.Fill, Padding = new Padding(8) };
      for (int index = 0; index < labelsAndFields.Length; index++)
      {
        Control control = labelsAndFields[index] ?? new Label();
        if (control is Label)
        {
          control.Anchor = AnchorStyles.Left;
          ((Label)control).AutoSize = true;
        }
        table.Controls.Add(control, index % 2, index / 2);
      }
      Button okButton = new Button() { Text = "OK" };
      Button cancelButton = new Button() { Text = "Cancel", DialogResult = DialogResult.Cancel };
      okButton.Click += okClick;
      FlowLayoutPanel buttons = new FlowLayoutPanel() { FlowDirection = FlowDirection.RightToLeft, AutoSize = true, Dock = DockStyle.Fill };
      buttons.Controls.Add(cancelButton);
      buttons.Controls.Add(okButton);
      table.Controls.Add(buttons, 1, (labelsAndFields.Length + 1) / 2);
      form.Controls.Add(table);
      form.AcceptButton = okButton;
      form.CancelButton = cancelButton;
      form.FormBorderStyle = FormBorderStyle.FixedDialog;
      form.StartPosition = FormStartPosition.CenterParent;
      form.MaximizeBox = false;
      form.MinimizeBox = false;
      form.ShowInTaskbar = false;
      form.AutoSize = true;
      form.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      return okButton;
    }
  }
}
