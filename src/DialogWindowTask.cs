/*
 * Shows a modal Windows Forms dialog built from the nested field elements, one row per field, and
 * writes each row's text into the build property named by that field's resultPropertyName.
 * ExecuteTask builds the form into the shared dialog field, adds a label, a value control and an
 * error marker for each field, adds Ok and Cancel buttons, then blocks in ShowDialog until a click
 * handler closes the form. okBtn_Click finds the value controls by name, marks empty required
 * fields with "*" and closes the form only when none are marked.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using System.Drawing;
using NAnt.Core;
using NAnt.Core.Attributes;
using Label = System.Windows.Forms.Label;

namespace CustomNantTasks {
  [TaskName("dialogWindow")]
  internal class DialogWindowTask : Task {
    /// <summary>
    /// Shared with the click handlers, which run only while ShowDialog is blocking in ExecuteTask,
    /// so it is always set when they use it.
    /// </summary>
    private Form dialog;

    /// <summary>
    /// With no field elements the list stays empty and the form shows only the two buttons.
    /// </summary>
    public DialogWindowTask() {
      Title = string.Empty;
      Fields = new List<DialogFieldElement>();
    }

    private string _title;

    [TaskAttribute("title", Required = false)]
    public string Title
    {
      get { return _title; }
      set { _title = value; }
    }


    private List<DialogFieldElement> _fields;

    [BuildElementArray("field", ElementType = typeof(DialogFieldElement))]
    public List<DialogFieldElement> Fields
    {
      get { return _fields; }
      set { _fields = value; }
    }

    /// <summary>
    /// One dialog row. Label also forms the names of the row's label and error controls, and
    /// ResultPropertyName names both the value control and the property written on Ok.
    /// </summary>
    public class DialogFieldElement : Element {

      private string _label;
      [TaskAttribute("label", Required = true)]
      [StringValidator(AllowEmpty = false)]
      public string Label
      {
        get { return _label; }
        set { _label = value; }
      }

      private string _labelColor;
      [TaskAttribute("labelColor")]
      public string LabelColor
      {
        get { return _labelColor; }
        set { _labelColor = value; }
      }

      private string _resultPropertyName;
      [TaskAttribute("resultPropertyName", Required = true)]
      [StringValidator(AllowEmpty = false)]
      public string ResultPropertyName
      {
        get { return _resultPropertyName; }
        set { _resultPropertyName = value; }
      }

      private string _value;
      [TaskAttribute("value")]
      public string Value
      {
        get { return _value; }
        set { _value = value; }
      }

      /// <summary>
      /// "label", compared case-insensitively, gives a read-only Label; any other value, or none,
      /// gives an editable TextBox.
      /// </summary>
      private string _valueType;
      [TaskAttribute("valueType")]
      public string ValueType
      {
        get { return _valueType; }
        set { _valueType = value; }
      }

      private string _valueColor;
      [TaskAttribute("valueColor")]
      public string ValueColor
      {
        get { return _valueColor; }
        set { _valueColor = value; }
      }

      private bool _notEmpty;

      /// <summary>
      /// When true, okBtn_Click marks this row with "*" and keeps the dialog open while its text is
      /// empty.
      /// </summary>
      [BooleanValidator]
      [TaskAttribute("notEmpty", Required = false)]
      public bool NotEmpty
      {
        get { return _notEmpty; }
        set { _notEmpty = value; }
      }
    }

    protected override void ExecuteTask()
    {
      dialog = new Form();
      dialog.Text = Title;
      dialog.FormBorderStyle = FormBorderStyle.FixedToolWindow;
      dialog.MaximizeBox = false;
      dialog.MinimizeBox = false;
      dialog.StartPosition = FormStartPosition.CenterScreen;


      var height = 0;
      var width = 0;

      const int labelWidth = 130;
      const int valueWidth = 250;
      const int errorLabelWidth = 10;

      const int offsetLabelX = 5;
      const int offsetLabelToPropValue = 2;
      const int offsetPropValueToErrorLabel = 3;

      const int offsetStartLocationFirstRowY = 10;
      const int offsetRows = 5;
      var generalVertOffset = 0;

      foreach (var field in Fields)
      {
        var l = new Label();
        l.Name = string.Format("lbl{0}", field.Label);
        l.Text = field.Label;

        if (!string.IsNullOrEmpty(field.LabelColor))
        {
          l.ForeColor = Color.FromName(field.LabelColor);
        }

        // Row n sits at y = 10 + n * (h + 10), where h is the label's height, so the first-row
        // offset of 10 also serves as the row gap. If h were 23, rows would start at 10, 43 and
        // 76.
        var currentY = l.Height * generalVertOffset + offsetStartLocationFirstRowY + offsetStartLocationFirstRowY * generalVertOffset;
        l.Location = new Point(offsetLabelX, currentY);
        l.Width = labelWidth;

        Control c = null;
        if (string.Equals(field.ValueType, "label", System.StringComparison.OrdinalIgnoreCase))
        {
          c = new Label();
        }
        else
        {
          c = new TextBox();
        }

        c.Name = field.ResultPropertyName;
        // The value control starts at x = 130 + 5 + 2 = 137, and the error label at 137 + 250 + 3
        // = 390.
        c.Location = new Point(l.Width + offsetLabelX + offsetLabelToPropValue, currentY);
        c.Width = valueWidth;
        c.Text = field.Value;

        if (!string.IsNullOrEmpty(field.ValueColor))
        {
          c.ForeColor = Color.FromName(field.ValueColor);
        }

        var e = new Label();
        e.Name = string.Format("errorLbl{0}", field.Label);
        e.ForeColor = Color.Red;
        e.Width = errorLabelWidth;
        e.Location = new Point(c.Location.X + c.Width + offsetPropValueToErrorLabel, currentY);

        dialog.Controls.Add(l);
        dialog.Controls.Add(c);
        dialog.Controls.Add(e);

        // Tracks the bottom of the last row; with no fields it stays 0 and the buttons sit near
        // the top.
        height = c.Top + c.Height;
        generalVertOffset++;
      }

      // 5 + 130 + 2 + 250 + 3 + 10 + 5 gives a form width of 405.
      width = offsetLabelX + labelWidth + offsetLabelToPropValue + valueWidth + offsetPropValueToErrorLabel + errorLabelWidth + offsetRows;

      const int offsetButtonsFirstRow = 20;
      height += offsetButtonsFirstRow;

      var okBtn = new Button();
      okBtn.Text = "Ok";
      // dialog.Width is assigned only further down, so the buttons are placed from the form's
      // default width, not from the 405 computed above. If that width is 300, Ok sits at x 50.
      okBtn.Location = new Point(dialog.Width / 6, height);
      okBtn.Click += okBtn_Click;

      var cancelBtn = new Button();
      cancelBtn.Text = "Cancel";
      cancelBtn.Location = new Point(okBtn.Left + okBtn.Width + 3 * dialog.Width / 6, height);
      cancelBtn.Click += cancelBtn_Click;

      dialog.Controls.Add(okBtn);
      dialog.Controls.Add(cancelBtn);

      const int offsetHeightPlus = 30;

      // The form's Height includes its title bar and borders; the 30 extra pixels leave room for
      // them below the buttons.
      height += okBtn.Height + offsetHeightPlus;

      dialog.Height = height;
      dialog.Width = width;

      // Blocks until a button handler or the window's close box closes the form; the form and its
      // controls are then disposed.
      dialog.ShowDialog();
      dialog.Dispose();
    }

    /// <summary>
    /// Closes without writing any properties, though earlier rejected Ok clicks may already have
    /// written some.
    /// </summary>
    private void cancelBtn_Click(object sender, System.EventArgs e) {
      Log(NAnt.Core.Level.Info, string.Format("[Cancel] was clicked on [{0}] dialog", Title));
      dialog.Close();
    }

    private void okBtn_Click(object sender, System.EventArgs e) {
      var hasErrors = false;
      foreach (var field in Fields) {
        // Searches child controls recursively by name; fields whose control is not found are
        // skipped.
        var results = dialog.Controls.Find(field.ResultPropertyName, true);
        if (!results.Any()) continue;
        var prop = results[0];
        // Only a field flagged notEmpty can have an error, and only when its text is empty.
        var hasError = field.NotEmpty && string.IsNullOrEmpty(prop.Text);
        hasErrors = hasErrors || hasError;
        // Clears the marker on valid rows, so a corrected field loses its "*" on the next click.
        dialog.Controls.Find(string.Format("errorLbl{0}", field.Label), true)[0].Text = hasError ? "*" : string.Empty;
        // Written for every found field, even when other rows have errors and the dialog stays
        // open.
        Properties[prop.Name] = prop.Text;
      }

      if (!hasErrors) {
        Log(NAnt.Core.Level.Info, string.Format("[Ok] was clicked on [{0}] dialog", Title));
        dialog.Close();
      }
    }
  }
}
