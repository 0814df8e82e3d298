/*
 * Shows one watched service: the constructor fills in the name, the icon decoded from IconName and
 * the current status. Each button passes the service name and a 30-second limit to SrvController,
 * then rereads the status and shows an error box when the call returned false. A status lookup
 * that throws puts the exception's message in the status label instead.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using TordaBex.Utilities;

namespace ServiceControl
{
    /// <summary>
    /// One row of MainForm: the service's icon, name and status, with Start, Stop and Restart.
    /// </summary>
    public sealed class ServiceRowControl : UserControl
    {
        private const int TimeoutMilliseconds = 30000;

        private IContainer components;
        private PictureBox iconPictureBox;
        private Label nameLabel;
        private Label statusLabel;
        private SimpleButton startButton;
        private SimpleButton stopButton;
        private SimpleButton restartButton;
        private readonly ServiceInfo service;

        public ServiceRowControl(ServiceInfo service)
        {
            InitializeComponent();
            this.service = service;
            nameLabel.Text = service.DisplayName;
            iconPictureBox.Image = LoadIcon(service.IconName);
            ShowStatus();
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
            iconPictureBox = new PictureBox();
            nameLabel = new Label();
            statusLabel = new Label();
            startButton = new SimpleButton();
            stopButton = new SimpleButton();
            restartButton = new SimpleButton();
            ((ISupportInitialize)iconPictureBox).BeginInit();
            SuspendLayout();

            iconPictureBox.Location = new Point(3, 3);
            iconPictureBox.Name = "iconPictureBox";
            iconPictureBox.Size = new Size(64, 64);
            iconPictureBox.SizeMode = PictureBoxSizeMode.Zoom;
            iconPictureBox.TabIndex = 0;
            iconPictureBox.TabStop = false;

            nameLabel.AutoEllipsis = true;
            nameLabel.Font = new Font(Font, FontStyle.Bold);
            nameLabel.Location = new Point(73, 4);
            nameLabel.Name = "nameLabel";
            nameLabel.Size = new Size(320, 16);
            nameLabel.TabIndex = 1;

            statusLabel.Location = new Point(73, 22);
            statusLabel.Name = "statusLabel";
            statusLabel.Size = new Size(320, 16);
            statusLabel.TabIndex = 2;

            startButton.Location = new Point(73, 42);
            startButton.Name = "startButton";
            startButton.Size = new Size(75, 23);
            startButton.TabIndex = 3;
            startButton.Text = "Start";
            startButton.Click += StartButton_Click;

            stopButton.Location = new Point(154, 42);
            stopButton.Name = "stopButton";
            stopButton.Size = new Size(75, 23);
            stopButton.TabIndex = 4;
            stopButton.Text = "Stop";
            stopButton.Click += StopButton_Click;

            restartButton.Location = new Point(235, 42);
            restartButton.Name = "restartButton";
            restartButton.Size = new Size(75, 23);
            restartButton.TabIndex = 5;
            restartButton.Text = "Restart";
            restartButton.Click += RestartButton_Click;

            BorderStyle = BorderStyle.FixedSingle;
            Controls.Add(iconPictureBox);
            Controls.Add(nameLabel);
            Controls.Add(statusLabel);
            Controls.Add(startButton);
            Controls.Add(stopButton);
            Controls.Add(restartButton);
            Name = "ServiceRowControl";
            Size = new Size(400, 70);
            ((ISupportInitialize)iconPictureBox).EndInit();
            ResumeLayout(false);
        }

        private void StartButton_Click(object sender, EventArgs e)
        {
            Report(SrvController.StartService(service.ServiceName, TimeoutMilliseconds), "start");
        }

        private void StopButton_Click(object sender, EventArgs e)
        {
            Report(SrvController.StopService(service.ServiceName, TimeoutMilliseconds), "stop");
        }

        private void RestartButton_Click(object sender, EventArgs e)
        {
            Report(SrvController.RestartService(service.ServiceName, TimeoutMilliseconds), "restart");
        }

        private void Report(bool succeeded, string action)
        {
            // The status is reread before any error box, so the row shows the state that a failed
            // call left behind.
            ShowStatus();
            if (!succeeded)
            {
                // For example "Could not stop Print Spooler.", with the display name as the
                // caption.
                XtraMessageBox.Show(startButton.LookAndFeel, "Could not " + action + " " + service.DisplayName + ".", service.DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        private void ShowStatus()
        {
            try
            {
                statusLabel.Text = SrvController.GetServiceStatus(service.ServiceName);
            }
            catch (Exception ex)
            {
                statusLabel.Text = ex.Message;
            }
        }

        /// <summary>
        /// IconName holds Base64 image data once MainForm has converted an icon file; anything else
        /// shows no icon.
        /// </summary>
        private static Image LoadIcon(string iconName)
        {
            // Null or empty leaves the picture box blank.
            if (string.IsNullOrEmpty(iconName))
            {
                return null;
            }
            try
            {
                // A plain file name such as icon.png is not Base64 and gives FormatException, and
                // Base64 that is not an image makes Image.FromStream throw ArgumentException. The
                // stream is left undisposed because GDI+ needs it for the image's whole life.
                return Image.FromStream(new MemoryStream(Convert.FromBase64String(iconName)));
            }
            catch (FormatException)
            {
                return null;
            }
            catch (ArgumentException)
            {
                return null;
            }
        }
    }
}
