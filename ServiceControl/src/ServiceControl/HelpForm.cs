/*
 * Shows a fixed help text in one label that fills a dialog the user can't resize; it keeps no
 * state and reads nothing from the rest of the program.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace ServiceControl
{
    /// <summary>
    /// Help window: what the menus and the rows do.
    /// </summary>
    public sealed class HelpForm : XtraForm
    {
        private IContainer components;
        private Label helpLabel;

        public HelpForm()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            helpLabel = new Label();
            SuspendLayout();

            helpLabel.Dock = DockStyle.Fill;
            helpLabel.Name = "helpLabel";
            helpLabel.Padding = new Padding(8);
            helpLabel.TabIndex = 0;
            helpLabel.Text = "Each row shows a watched service with its status. Start, Stop and Restart act on that service and the row shows the status that follows.\r\n\r\n"
                + "Add service picks an installed service to watch, with an optional icon file from the icons folder.\r\n\r\n"
                + "Manage services removes services from the list.\r\n\r\n"
                + "The search box, from three letters on, shows only the services whose name holds them; an empty box shows all.\r\n\r\n"
                + "The tray icon shows or hides the window; its menu also sets the program to run at startup, checks for an update, opens this help and exits.";

            ClientSize = new Size(420, 240);
            Controls.Add(helpLabel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "HelpForm";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Help";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
