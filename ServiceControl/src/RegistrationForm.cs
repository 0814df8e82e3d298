/*
 * Shows the trial status and accepts a license file. A chosen file whose content matches the
 * expected code is copied to the license path, and the dialog closes with OK. The Load handler
 * starts a one-second timer that counts down on cmdOK before enabling it. The Cancel-captioned
 * button, which is also the accept button, does the file check, while the OK-captioned button only
 * returns Retry.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

public sealed class RegistrationForm : Form {
    private IContainer components;
    #region GUI
    private Button cmdCancel;
    private Button cmdOK;
    private GroupBox grpStep1;
    private Label lblLockCode;
    private Label lblTimes;
    private Label lblNetInfo;
    private Label lblDays;
    private Label lblDaysDisplay;
    private Label lblMonths;
    private Label lblMonthsDisplay;
    private GroupBox grpStep2;
    private Label lblAttScreenName;
    private LinkLabel linkAttScreenVal;
    private ProgressBar pBar;
    private Timer tmrCountDown;
    private LinkLabel linkNetInfoVal;
    private Label lblNetInfoVal;
    private CharacterFilterTextBox lockCodeBox;
    private TextBox networkLocation;
    private Button browseNetworkPath;
    private OpenFileDialog networkBrowser;
    #endregion
    /// <summary>
    /// inputRegNumber is the path the license is written to, and inputLockCode is the value a
    /// chosen file must match. Both are set only by the constructor.
    /// </summary>
    private string inputRegNumber = string.Empty, inputLockCode = string.Empty;
    /// <summary>
    /// Counts timer ticks; tmrCountDown_Tick stops counting at 11.
    /// </summary>
    private int numLoops = 0;

    /// <summary>
    /// Registration dialog constructor
    /// </summary>
    /// <param name="attScreenVal">the code of this machine, shown to the user</param>
    /// <param name="lockCode">The serial number a valid license file must contain</param>
    /// <param name="date">Days remaining until registration is required</param>
    /// <param name="x">number of times the program can still be run until registration</param>
    /// <param name="networkLoc">location to save the license to when the user registers</param>
    public RegistrationForm(string attScreenVal, string lockCode, int date, int x, string networkLoc) {
        this.InitializeComponent();
        lockCodeBox.Text = attScreenVal;
        inputLockCode = lockCode;
        lblMonthsDisplay.Text = date.ToString() + " remain";
        lblDaysDisplay.Text = x.ToString() + " left";
        inputRegNumber = networkLoc;
        if (date <= 0 || x <= 0) // if no more time/times, then disable the OK button because there's no way to use the program anymore
        {
            lblMonthsDisplay.Text = "No time remains";
            lblDaysDisplay.Text = "No time remains";
            cmdOK.Enabled = false;
        }
    }

    protected override void Dispose(bool disposing) {
        if (disposing && this.components != null) {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent() {
        components = new Container();
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RegistrationForm));
        this.cmdCancel = new Button();
        this.cmdOK = new Button();
        this.grpStep1 = new GroupBox();
        this.browseNetworkPath = new Button();
        this.networkLocation = new TextBox();
        this.linkNetInfoVal = new LinkLabel();
        this.lblNetInfoVal = new Label();
        this.lblTimes = new Label();
        this.lblLockCode = new Label();
        this.lblNetInfo = new Label();
        this.lblDays = new Label();
        this.lblDaysDisplay = new Label();
        this.lblMonths = new Label();
        this.lblMonthsDisplay = new Label();
        this.grpStep2 = new GroupBox();
        this.lblAttScreenName = new Label();
        this.linkAttScreenVal = new LinkLabel();
        this.pBar = new ProgressBar();
        this.tmrCountDown = new Timer(this.components);
        this.networkBrowser = new OpenFileDialog();
        this.lockCodeBox = new CharacterFilterTextBox();
        this.grpStep1.SuspendLayout();
        this.grpStep2.SuspendLayout();
        this.SuspendLayout();
        // 
        // cmdCancel
        // 
        this.cmdCancel.AutoSize = true;
        this.cmdCancel.Location = new System.Drawing.Point(259, 129);
        this.cmdCancel.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
        this.cmdCancel.Name = "cmdCancel";
        this.cmdCancel.Size = new System.Drawing.Size(105, 27);
        this.cmdCancel.TabIndex = 5;
        this.cmdCancel.Text = "Cancel";
        this.cmdCancel.UseVisualStyleBackColor = true;
        this.cmdCancel.Click += new System.EventHandler(cmdCancel_Click);
        // 
        // cmdOK
        // 
        this.cmdOK.AutoSize = true;
        this.cmdOK.Enabled = false;
        this.cmdOK.Location = new System.Drawing.Point(259, 84);
        this.cmdOK.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
        this.cmdOK.Name = "cmdOK";
        this.cmdOK.Size = new System.Drawing.Size(105, 27);
        this.cmdOK.TabIndex = 2;
        this.cmdOK.Text = "Step 2 of 2";
        this.cmdOK.UseVisualStyleBackColor = true;
        this.cmdOK.Click += new System.EventHandler(cmdOK_Click);
        // 
        // grpStep1
        // 
        this.grpStep1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top
        | System.Windows.Forms.AnchorStyles.Left)
        | System.Windows.Forms.AnchorStyles.Right));
        this.grpStep1.Controls.Add(this.browseNetworkPath);
        this.grpStep1.Controls.Add(this.networkLocation);
        this.grpStep1.Controls.Add(this.lockCodeBox);
        this.grpStep1.Controls.Add(this.linkNetInfoVal);
        this.grpStep1.Controls.Add(this.lblLockCode);
        this.grpStep1.Controls.Add(this.lblNetInfo);
        this.grpStep1.Controls.Add(this.lblDays);
        this.grpStep1.Controls.Add(this.cmdCancel);
        this.grpStep1.Location = new System.Drawing.Point(12, 83);
        this.grpStep1.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
        this.grpStep1.Name = "grpStep1";
        this.grpStep1.Padding = new System.Windows.Forms.Padding(3, 4, 3, 4);
        this.grpStep1.Size = new System.Drawing.Size(370, 163);
        this.grpStep1.TabIndex = 1;
        this.grpStep1.TabStop = false;
        this.grpStep1.Text = "Version 2 of License has been emailed to ";
        // 
        // browseNetworkPath
        // 
        this.browseNetworkPath.AutoSize = true;
        this.browseNetworkPath.Location = new System.Drawing.Point(259, 90);
        this.browseNetworkPath.Name = "browseNetworkPath";
        this.browseNetworkPath.Size = new System.Drawing.Size(105, 27);
        this.browseNetworkPath.TabIndex = 11;
        this.browseNetworkPath.Text = "Browse...";
        this.browseNetworkPath.UseVisualStyleBackColor = true;
        this.browseNetworkPath.Click += new System.EventHandler(this.browseNetworkPath_Click);
        // 
        // networkLocation
        // 
        this.networkLocation.Location = new System.Drawing.Point(3, 92);
        this.networkLocation.Name = "networkLocation";
        this.networkLocation.Size = new System.Drawing.Size(250, 25);
        this.networkLocation.TabIndex = 10;
        // 
        // linkNetInfoVal
        // 
        this.linkNetInfoVal.AutoSize = true;
        this.linkNetInfoVal.Location = new System.Drawing.Point(325, 47);
        this.linkNetInfoVal.Name = "linkNetInfoVal";
        this.linkNetInfoVal.Size = new System.Drawing.Size(38, 17);
        this.linkNetInfoVal.TabIndex = 7;
        this.linkNetInfoVal.TabStop = true;
        this.linkNetInfoVal.Text = "label2";
        this.linkNetInfoVal.LinkClicked += new LinkLabelLinkClickedEventHandler(linkNetInfoVal_LinkClicked);
        // 
        // lblLockCode
        // 
        this.lblLockCode.Location = new System.Drawing.Point(10, 241);
        this.lblLockCode.Name = "lblLockCode";
        this.lblLockCode.Size = new System.Drawing.Size(345, 46);
        this.lblLockCode.TabIndex = 6;
        // 
        // lblNetInfo
        // 
        this.lblNetInfo.AutoSize = true;
        this.lblNetInfo.Location = new System.Drawing.Point(6, 72);
        this.lblNetInfo.Name = "lblNetInfo";
        this.lblNetInfo.Size = new System.Drawing.Size(80, 17);
        this.lblNetInfo.TabIndex = 3;
        this.lblNetInfo.Text = "Your name:";
        // 
        // lblDays
        // 
        this.lblDays.AutoSize = true;
        this.lblDays.Location = new System.Drawing.Point(10, 21);
        this.lblDays.Name = "lblDays";
        this.lblDays.Size = new System.Drawing.Size(82, 17);
        this.lblDays.TabIndex = 1;
        this.lblDays.Text = "Days remain:";
        // 
        // lblAttScreenName
        // 
        this.lblAttScreenName.Location = new System.Drawing.Point(12, 12);
        this.lblAttScreenName.Name = "lblAttScreenName";
        this.lblAttScreenName.Size = new System.Drawing.Size(370, 68);
        this.lblAttScreenName.TabIndex = 0;
        this.lblAttScreenName.Text = "label1";
        // 
        // lblMonths
        // 
        this.lblMonths.AutoSize = true;
        this.lblMonths.Location = new System.Drawing.Point(10, 29);
        this.lblMonths.Name = "lblMonths";
        this.lblMonths.Size = new System.Drawing.Size(150, 17);
        this.lblMonths.TabIndex = 3;
        this.lblMonths.Text = "Months remain for use:";
        // 
        // lblMonthsDisplay
        // 
        this.lblMonthsDisplay.AutoSize = true;
        this.lblMonthsDisplay.ForeColor = System.Drawing.Color.Red;
        this.lblMonthsDisplay.Location = new System.Drawing.Point(167, 29);
        this.lblMonthsDisplay.Name = "lblMonthsDisplay";
        this.lblMonthsDisplay.Size = new System.Drawing.Size(44, 17);
        this.lblMonthsDisplay.TabIndex = 4;
        this.lblMonthsDisplay.Text = "display";
        // 
        // lblTimes
        // 
        this.lblTimes.AutoSize = true;
        this.lblTimes.Location = new System.Drawing.Point(10, 46);
        this.lblTimes.Name = "lblDaysDisplay";
        this.lblTimes.Size = new System.Drawing.Size(90, 17);
        this.lblTimes.TabIndex = 5;
        this.lblTimes.Text = "Times remain:";
        // 
        // lblDaysDisplay
        // 
        this.lblDaysDisplay.AutoSize = true;
        this.lblDaysDisplay.ForeColor = System.Drawing.Color.Red;
        this.lblDaysDisplay.Location = new System.Drawing.Point(167, 46);
        this.lblDaysDisplay.Name = "lblDays";
        this.lblDaysDisplay.Size = new System.Drawing.Size(50, 17);
        this.lblDaysDisplay.TabIndex = 6;
        this.lblDaysDisplay.Text = "display";
        // 
        // grpStep2
        // 
        this.grpStep2.Controls.Add(this.linkAttScreenVal);
        this.grpStep2.Controls.Add(this.lblNetInfoVal);
        this.grpStep2.Controls.Add(this.pBar);
        this.grpStep2.Controls.Add(this.lblMonths);
        this.grpStep2.Controls.Add(this.lblTimes);
        this.grpStep2.Controls.Add(this.lblMonthsDisplay);
        this.grpStep2.Controls.Add(this.lblDaysDisplay);
        this.grpStep2.Controls.Add(this.cmdOK);
        this.grpStep2.Location = new System.Drawing.Point(12, 257);
        this.grpStep2.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
        this.grpStep2.Name = "grpStep2";
        this.grpStep2.Padding = new System.Windows.Forms.Padding(3, 4, 3, 4);
        this.grpStep2.Size = new System.Drawing.Size(370, 136);
        this.grpStep2.TabIndex = 8;
        this.grpStep2.TabStop = false;
        this.grpStep2.Text = "Read this information before entering serial number above!!";
        // 
        // linkAttScreenVal
        // 
        this.linkAttScreenVal.AutoSize = true;
        this.linkAttScreenVal.Location = new System.Drawing.Point(10, 113);
        this.linkAttScreenVal.Name = "linkAttScreenVal";
        this.linkAttScreenVal.Size = new System.Drawing.Size(59, 17);
        this.linkAttScreenVal.TabIndex = 9;
        this.linkAttScreenVal.TabStop = true;
        this.linkAttScreenVal.Text = "label1";
        this.linkAttScreenVal.LinkClicked += new LinkLabelLinkClickedEventHandler((object sender, LinkLabelLinkClickedEventArgs e) => {
            Process.Start("http://" + lockCodeBox.Text);
        });
        // 
        // lblNetInfoVal
        // 
        this.lblNetInfoVal.AutoSize = true;
        this.lblNetInfoVal.Location = new System.Drawing.Point(6, 89);
        this.lblNetInfoVal.Name = "lblNetInfo";
        this.lblNetInfoVal.Size = new System.Drawing.Size(182, 17);
        this.lblNetInfoVal.TabIndex = 8;
        this.lblNetInfoVal.Text = "Computer network location:";
        // 
        // pBar
        // 
        this.pBar.Location = new System.Drawing.Point(6, 70);
        this.pBar.MarqueeAnimationSpeed = 10;
        this.pBar.Maximum = 1;
        this.pBar.Name = "pBar";
        this.pBar.Size = new System.Drawing.Size(358, 8);
        this.pBar.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
        this.pBar.TabIndex = 7;
        // 
        // tmrCountDown
        // 
        this.tmrCountDown.Interval = 1000;
        this.tmrCountDown.Tick += new System.EventHandler(tmrCountDown_Tick);
        // 
        // networkBrowser
        // 
        this.networkBrowser.Filter = "Network license file|*.*";
        // 
        // networkLocationVal
        // 
        lockCodeBox.Font = new System.Drawing.Font("Courier New", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(178)));
        lockCodeBox.Location = new System.Drawing.Point(6, 42);
        lockCodeBox.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
        lockCodeBox.Name = "networkLocationVal";
        lockCodeBox.Size = new System.Drawing.Size(315, 27);
        lockCodeBox.TabIndex = 9;
        // 
        // RegistrationForm
        // 
        this.AcceptButton = cmdCancel;
        this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.BackColor = System.Drawing.Color.White;
        this.ClientSize = new System.Drawing.Size(398, 406);
        this.Controls.Add(this.lblAttScreenName);
        this.Controls.Add(this.grpStep2);
        this.Controls.Add(this.grpStep1);
        this.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.Icon = ((System.Drawing.Icon)(resources.GetObject("SerialNumberForm.Icon")));
        this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "SerialNumberForm";
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.Text = "Congratulations!";
        this.Load += new EventHandler((object sender, EventArgs e) => {
            this.tmrCountDown.Start();
        });
        this.grpStep1.ResumeLayout(false);
        this.grpStep1.PerformLayout();
        this.grpStep2.ResumeLayout(false);
        this.grpStep2.PerformLayout();
        this.ResumeLayout(false);

    }

    #region GUI event handlers

    /// <summary>
    /// Despite its caption, this button performs registration. Pressing Enter also triggers it
    /// because it is the AcceptButton.
    /// </summary>
    private void cmdCancel_Click(object sender, EventArgs e) {
        // A blank path returns without any message, so the dialog stays open.
        if (string.IsNullOrEmpty(this.networkLocation.Text.Trim())) {
            return;
        }
        string fileCode = string.Empty;
        // Any read failure is swallowed, leaving fileCode empty, and execution falls through to
        // the comparison.
        try {
            fileCode = LicenseStore.fq(this.networkLocation.Text);
        }
        catch (Exception) {
        }
        if (inputLockCode == fileCode) {
            // The matched value is written to the networkLoc path given to the constructor.
            // Setting DialogResult then closes the modal dialog with OK.
            LicenseStore.fr(inputRegNumber, fileCode);
            MessageBox.Show(StringTable.ei(-1997883031), StringTable.ei(-1997882992), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            return;
        }
        MessageBox.Show(StringTable.ei(-1997882894), StringTable.ei(-1997882827), MessageBoxButtons.OK, MessageBoxIcon.Hand);
    }

    /// <summary>
    /// RunRegistration maps Retry to a trial or expired result, depending on the remaining days and
    /// uses.
    /// </summary>
    private void cmdOK_Click(object sender, EventArgs e) {
        this.DialogResult = System.Windows.Forms.DialogResult.Retry;

    }

    /// <summary>
    /// Copies the displayed machine code so the user can paste it elsewhere.
    /// </summary>
    void linkNetInfoVal_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
        Clipboard.SetText(this.lockCodeBox.Text);
    }

    /// <summary>
    /// The timer is stopped on each tick and restarted only while counting, so it fires 12 times.
    /// Ticks 1 to 11 show 10 down to 0 on cmdOK, and the 12th enables it.
    /// </summary>
    private void tmrCountDown_Tick(object sender, System.EventArgs e) {
        this.tmrCountDown.Stop();
        if (numLoops < 11) {
            numLoops++;
            this.cmdOK.Text = Convert.ToString(11 - numLoops);
            this.tmrCountDown.Start();
        }
        else {
            // Maximum is 1, so setting Value to 1 fills the bar solid.
            this.pBar.Style = ProgressBarStyle.Blocks;
            this.pBar.Value = 1;
            this.cmdOK.Text = "Step 2 of 2";
            this.cmdOK.Enabled = true;
        }			
    }

    /// <summary>
    /// Only an OK from the file dialog replaces the path; cancelling keeps the current text.
    /// </summary>
    private void browseNetworkPath_Click(object sender, EventArgs e) {
        if (this.networkBrowser.ShowDialog(this) == DialogResult.OK) {
            this.networkLocation.Text = networkBrowser.FileName;
        }
    }
    #endregion
}
