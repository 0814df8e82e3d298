/*
 * Copies the caller's list, and the list box holds the same ServiceInfo objects as the copy, so
 * Remove takes the selection out of both. The caller reads GetServices after an OK result, and OK
 * and Cancel close the dialog through their DialogResult, with no handler.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace ServiceControl
{
    /// <summary>
    /// Dialog that removes watched services. It edits a copy, so Cancel leaves the caller's list as
    /// it was.
    /// </summary>
    public sealed class ManageServicesForm : XtraForm
    {
        private IContainer components;
        private ListBox serviceListBox;
        private SimpleButton removeButton;
        private SimpleButton okButton;
        private SimpleButton cancelButton;
        private readonly List<ServiceInfo> services;

        public ManageServicesForm(List<ServiceInfo> services)
        {
            InitializeComponent();
            // The copy is shallow: removals leave the caller's list alone, but the elements are
            // still the caller's objects.
            this.services = new List<ServiceInfo>(services);
            serviceListBox.DisplayMember = "DisplayName";
            serviceListBox.Items.AddRange(this.services.ToArray());
        }

        /// <summary>
        /// The edited list.
        /// </summary>
        public List<ServiceInfo> GetServices()
        {
            return services;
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
            serviceListBox = new ListBox();
            removeButton = new SimpleButton();
            okButton = new SimpleButton();
            cancelButton = new SimpleButton();
            SuspendLayout();

            serviceListBox.Location = new Point(12, 12);
            serviceListBox.Name = "serviceListBox";
            serviceListBox.Size = new Size(257, 160);
            serviceListBox.TabIndex = 0;

            removeButton.Location = new Point(275, 12);
            removeButton.Name = "removeButton";
            removeButton.Size = new Size(75, 23);
            removeButton.TabIndex = 1;
            removeButton.Text = "Remove";
            removeButton.Click += RemoveButton_Click;

            okButton.DialogResult = DialogResult.OK;
            okButton.Location = new Point(194, 182);
            okButton.Name = "okButton";
            okButton.Size = new Size(75, 23);
            okButton.TabIndex = 2;
            okButton.Text = "OK";

            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new Point(275, 182);
            cancelButton.Name = "cancelButton";
            cancelButton.Size = new Size(75, 23);
            cancelButton.TabIndex = 3;
            cancelButton.Text = "Cancel";

            AcceptButton = okButton;
            CancelButton = cancelButton;
            ClientSize = new Size(362, 217);
            Controls.Add(serviceListBox);
            Controls.Add(removeButton);
            Controls.Add(okButton);
            Controls.Add(cancelButton);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ManageServicesForm";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Manage services";
            ResumeLayout(false);
        }

        private void RemoveButton_Click(object sender, EventArgs e)
        {
            ServiceInfo service = serviceListBox.SelectedItem as ServiceInfo;
            if (service == null)
            {
                return;
            }
            // List.Remove drops the first element that Equals the selection, while the list box
            // drops the selected object itself.
            services.Remove(service);
            serviceListBox.Items.Remove(service);
        }
    }
}
