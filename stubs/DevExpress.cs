// Stand-in for the DevExpress XtraEditors controls the forms use, which no registry here serves:
// plain Windows Forms controls under the same names, with look-and-feel settings kept but not drawn.
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    public class LookAndFeel
    {
        public string SkinName { get; set; }
        public bool UseDefaultLookAndFeel { get; set; } = true;
    }

    public class XtraForm : Form
    {
        public LookAndFeel LookAndFeel { get; } = new LookAndFeel();
    }

    public class SimpleButton : Button
    {
        public LookAndFeel LookAndFeel { get; } = new LookAndFeel();
    }

    public class LabelControl : Label
    {
        public LabelControl()
        {
            AutoSize = true;
        }
    }

    public class TextEditProperties : ISupportInitialize
    {
        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class TextEdit : TextBox
    {
        public TextEditProperties Properties { get; } = new TextEditProperties();

        public event EventHandler EditValueChanged;

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            EditValueChanged?.Invoke(this, e);
        }
    }

    public static class XtraMessageBox
    {
        /// <summary>
        /// The look-and-feel argument is ignored and a plain MessageBox is shown, where DevExpress
        /// draws the box in that skin.
        /// </summary>
        public static DialogResult Show(LookAndFeel lookAndFeel, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            return MessageBox.Show(text, caption, buttons, icon);
        }
    }
}
