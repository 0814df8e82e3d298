/*
 * Lists the installed services that are not yet watched, sorted by display name. On OK it turns
 * the chosen service and the trimmed icon-file text into a ServiceInfo, which the caller reads
 * from SelectedService after an OK result. Cancel closes the dialog through its DialogResult,
 * while OK closes it only from its click handler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using TordaBex.Utilities;

namespace ServiceControl
{
    /// <summary>
    /// Dialog that picks an installed service that isn't watched yet, with an optional icon file.
    /// </summary>
    public sealed class AddServiceForm : XtraForm
    {
        private IContainer components;
        private LabelControl serviceLabel;
        private ComboBox serviceComboBox;
        private LabelControl iconLabel;
        private TextEdit iconTextEdit;
        private SimpleButton okButton;
        private SimpleButton cancelButton;

        /// <summary>
        /// The chosen service, set when the dialog answers OK.
        /// </summary>
        public ServiceInfo SelectedService;

        public AddServiceForm(List<ServiceInfo> services)
        {
            InitializeComponent();
            serviceComboBox.DisplayMember = "DisplayName";
            // Each installed service is tested against the watched list with a ServiceInfo built
            // from its service name alone, so the exclusion rests on how ServiceInfo compares
            // instances.
            serviceComboBox.DataSource = SrvController.GetServiceNames()
                .Where(service => !services.Contains(new ServiceInfo(service.ServiceName)))
                .OrderBy(service => service.DisplayName)
                .ToList();
            // Binding a non-empty list selects its first item, and -1 clears that so the user must
            // make a choice.
            serviceComboBox.SelectedIndex = -1;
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
            serviceLabel = new LabelControl();
            serviceComboBox = new ComboBox();
            iconLabel = new LabelControl();
            iconTextEdit = new TextEdit();
            okButton = new SimpleButton();
            cancelButton = new SimpleButton();
            ((ISupportInitialize)iconTextEdit.Properties).BeginInit();
            SuspendLayout();

            serviceLabel.Location = new Point(12, 15);
            serviceLabel.Name = "serviceLabel";
            serviceLabel.TabIndex = 0;
            serviceLabel.Text = "Service:";

            serviceComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            serviceComboBox.Location = new Point(90, 12);
            serviceComboBox.Name = "serviceComboBox";
            serviceComboBox.Size = new Size(260, 21);
            serviceComboBox.TabIndex = 1;

            iconLabel.Location = new Point(12, 44);
            iconLabel.Name = "iconLabel";
            iconLabel.TabIndex = 2;
            iconLabel.Text = "Icon file:";

            iconTextEdit.Location = new Point(90, 41);
            iconTextEdit.Name = "iconTextEdit";
            iconTextEdit.Size = new Size(260, 20);
            iconTextEdit.TabIndex = 3;

            okButton.Location = new Point(194, 75);
            okButton.Name = "okButton";
            okButton.Size = new Size(75, 23);
            okButton.TabIndex = 4;
            okButton.Text = "OK";
            okButton.Click += OkButton_Click;

            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new Point(275, 75);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new Size(75, 23);
            cancelButton.TabIndex = 5;
            cancelButton.Text = "Cancel";

            AcceptButton = okButton;
            CancelButton = cancelButton;
            ClientSize = new Size(362, 110);
            Controls.Add(serviceLabel);
            Controls.Add(serviceComboBox);
            Controls.Add(iconLabel);
            Controls.Add(iconTextEdit);
            Controls.Add(okButton);
            Controls.Add(cancelButton);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "AddServiceForm";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Add service";
            ((ISupportInitialize)iconTextEdit.Properties).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        private void OkButton_Click(object sender, EventArgs e)
        {
            SrvController.Service service = serviceComboBox.SelectedItem as SrvController.Service;
            // With no service chosen the dialog stays open.
            if (service == null)
            {
                return;
            }
            SelectedService = new ServiceInfo(service.DisplayName, service.ServiceName, iconTextEdit.Text.Trim());
            // Setting DialogResult closes the modal dialog. okButton has no DialogResult of its
            // own, so with nothing chosen the dialog stays open.
            DialogResult = DialogResult.OK;
        }
    }
}
