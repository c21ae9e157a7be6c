// Stand-in for the DevExpress WinForms editors (DevExpress.XtraEditors): thin System.Windows.Forms
// controls with the members the settings tool sets and reads.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    /// <summary>Look-and-feel settings: kept, with no effect on the plain controls.</summary>
    public class UserLookAndFeel
    {
        public string SkinName { get; set; }
        public bool UseDefaultLookAndFeel { get; set; } = true;
    }

    public class AppearanceOptions
    {
        public bool UseBackColor { get; set; }
        public bool UseForeColor { get; set; }
    }

    /// <summary>Colours that reach the control they belong to.</summary>
    public class AppearanceObject
    {
        private readonly Control owner;
        public AppearanceObject(Control owner) { this.owner = owner; }
        public AppearanceOptions Options { get; } = new AppearanceOptions();
        /// <summary>
        /// The colours go straight to the owner control whatever Options says; in DevExpress an
        /// appearance colour takes effect only while its matching Use option is set.
        /// </summary>
        public Color BackColor { get => owner.BackColor; set => owner.BackColor = value; }
        public Color ForeColor { get => owner.ForeColor; set => owner.ForeColor = value; }
    }

    public class LabelControl : Label
    {
        public LabelControl() { AutoSize = true; Appearance = new AppearanceObject(this); }
        public AppearanceObject Appearance { get; }
    }

    public class GroupControl : Panel, ISupportInitialize
    {
        /// <summary>
        /// ShowCaption is only stored, and this Panel draws no caption, while the DevExpress
        /// GroupControl shows its Text as a header when ShowCaption is true.
        /// </summary>
        public bool ShowCaption { get; set; } = true;
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class SimpleButton : Button
    {
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
    }

    /// <summary>A text box; EditValue is its text.</summary>
    public class TextEdit : TextBox
    {
        public RepositoryItemTextEdit Properties { get; } = new RepositoryItemTextEdit();

        public virtual object EditValue { get => Text; set => Text = value?.ToString() ?? ""; }
    }

    /// <summary>A number editor with spin buttons; text that is no number is not taken.</summary>
    public class SpinEdit : TextEdit
    {
        public SpinEdit() { TextAlign = HorizontalAlignment.Right; }

        public new RepositoryItemSpinEdit Properties { get; } = new RepositoryItemSpinEdit();

        public override object EditValue
        {
            get => decimal.TryParse(Text, NumberStyles.Number, CultureInfo.CurrentCulture, out decimal value) ? value : Properties.MinValue;
            set => Text = Convert.ToDecimal(value).ToString(CultureInfo.CurrentCulture);
        }

        public override string Text
        {
            get => base.Text;
            set
            {
                if (decimal.TryParse(value, NumberStyles.Number, CultureInfo.CurrentCulture, out decimal number))
                    base.Text = number.ToString(Properties.Mask.EditMask == "d" ? "0" : "G", CultureInfo.CurrentCulture);
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Up and down spin the value within MinValue and MaxValue.
            if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
            {
                decimal value = (decimal)EditValue + (e.KeyCode == Keys.Up ? 1 : -1);
                // Here a MaxValue of 0 lifts the upper limit whatever MinValue is, and MinValue
                // still sets the floor; DevExpress treats the range as unlimited only when both
                // are 0.
                EditValue = Math.Max(Properties.MinValue, Math.Min(Properties.MaxValue == 0 ? decimal.MaxValue : Properties.MaxValue, value));
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }
    }

    /// <summary>An editable drop-down list; Properties.Items are its items.</summary>
    public class ComboBoxEdit : ComboBox
    {
        public ComboBoxEdit()
        {
            Properties = new RepositoryItemComboBox(Items);
        }

        public RepositoryItemComboBox Properties { get; }

        public object EditValue { get => Text; set => Text = value?.ToString() ?? ""; }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonPredefines
    {
        Ellipsis,
        Combo,
        SpinUp,
        SpinDown,
        Glyph
    }

    public class EditorButton
    {
        public EditorButton() : this(ButtonPredefines.Ellipsis) { }
        public EditorButton(ButtonPredefines kind) { Kind = kind; }
        public ButtonPredefines Kind { get; set; }
    }

    public class EditorButtonCollection : System.Collections.Generic.List<EditorButton>
    {
    }

    public class MaskProperties
    {
        public string EditMask { get; set; }
    }
}

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>An editor's settings; BeginInit and EndInit bracket the designer's assignments.</summary>
    public class RepositoryItemTextEdit : ISupportInitialize
    {
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
        public EditorButtonCollection Buttons { get; } = new EditorButtonCollection();
        public MaskProperties Mask { get; } = new MaskProperties();
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class RepositoryItemSpinEdit : RepositoryItemTextEdit
    {
        public decimal MinValue { get; set; }
        public decimal MaxValue { get; set; }
    }

    public class RepositoryItemComboBox : RepositoryItemTextEdit
    {
        public RepositoryItemComboBox(ComboBox.ObjectCollection items) { Items = items; }
        public ComboBox.ObjectCollection Items { get; }
    }

    /// <summary>A check editor's settings.</summary>
    public class RepositoryItemCheckEdit : ISupportInitialize
    {
        private readonly Control owner;
        public RepositoryItemCheckEdit(Control owner) { this.owner = owner; }
        public string Caption { get => owner.Text; set => owner.Text = value; }
        public void BeginInit() { }
        public void EndInit() { }
    }
}

namespace DevExpress.DataAccess.UI.Wizard
{
    /// <summary>A check editor drawn as a radio button: each one is checked and cleared on its own.</summary>
    public class RadioButton : CheckBox
    {
        public RadioButton()
        {
            AutoSize = true;
            Properties = new RepositoryItemCheckEdit(this);
        }

        public RepositoryItemCheckEdit Properties { get; }
    }
}
