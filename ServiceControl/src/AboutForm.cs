/*
 * Shows a fixed-size dialog with two version labels. The two-argument constructor fills the
 * labels. Yes opens a download page and closes with DialogResult.Yes. No closes with
 * DialogResult.No.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.ComponentModel;
using DevExpress.XtraEditors;

public sealed class AboutForm : DevExpress.XtraEditors.XtraForm
{
    private IContainer components;
    #region GUI
    private PictureBox pictureBox1;
    private LabelControl label1;
    private LabelControl label3;
    private LabelControl latestVersion;
    private LabelControl currentVersion;
    private LabelControl infoMessage;
    private SimpleButton cmdYes;
    private SimpleButton cmdCancel;
    #endregion

    public AboutForm()
    {
        // The labels keep the "label5" placeholder text set in InitializeComponent.
        InitializeComponent();
    }

    public AboutForm(Version current, Version newVersion)
    {
        // Both versions are dereferenced with ToString, so neither may be null.
        InitializeComponent();
        // newVersion is placed beside the "Current version:" caption and current beside "Client's
        // version:", following the label positions.
        this.latestVersion.Text = newVersion.ToString();
        this.currentVersion.Text = current.ToString();
    }


    #region GUI
    protected override void Dispose( bool disposing )
    {
        if( disposing && components != null )
        {
            components.Dispose();
        }
        base.Dispose( disposing );
    }

    private void InitializeComponent()
    {
        this.pictureBox1 = new System.Windows.Forms.PictureBox();
        this.label1 = new LabelControl();
        this.label3 = new LabelControl();
        this.latestVersion = new LabelControl();
        this.currentVersion = new LabelControl();
        this.infoMessage = new LabelControl();
        this.cmdYes = new SimpleButton();
        this.cmdCancel = new SimpleButton();
        ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
        this.SuspendLayout();
        // 
        // pictureBox1
        // 
        this.pictureBox1.Image = o.fl();
        this.pictureBox1.Location = new System.Drawing.Point(12, 12);
        this.pictureBox1.Name = "pictureBox1";
        this.pictureBox1.Size = new System.Drawing.Size(64, 64);
        this.pictureBox1.TabIndex = 0;
        this.pictureBox1.TabStop = false;
        // 
        // label1
        // 
        this.label1.Location = new System.Drawing.Point(108, 31);
        this.label1.Name = "label1";
        this.label1.Size = new System.Drawing.Size(75, 13);
        this.label1.TabIndex = 1;
        this.label1.Text = "Current version:";
        // 
        // label3
        // 
        this.label3.Location = new System.Drawing.Point(101, 50);
        this.label3.Name = "label3";
        this.label3.Size = new System.Drawing.Size(82, 13);
        this.label3.TabIndex = 2;
        this.label3.Text = "Client's version:";
        // 
        // latestVersion
        // 
        this.latestVersion.Location = new System.Drawing.Point(189, 31);
        this.latestVersion.Name = "latestVersion";
        this.latestVersion.Size = new System.Drawing.Size(6, 13);
        this.latestVersion.TabIndex = 3;
        this.latestVersion.Text = "label5";
        // 
        // currentVersion
        // 
        this.currentVersion.Location = new System.Drawing.Point(189, 50);
        this.currentVersion.Name = "currentVersion";
        this.currentVersion.Size = new System.Drawing.Size(6, 13);
        this.currentVersion.TabIndex = 4;
        this.currentVersion.Text = "label5";
        // 
        // infoMessage
        // 
        this.infoMessage.Location = new System.Drawing.Point(16, 82);
        this.infoMessage.Name = "infoMessage";
        this.infoMessage.Size = new System.Drawing.Size(391, 13);
        this.infoMessage.TabIndex = 5;
        this.infoMessage.Text = "The client can continue to use the program until their serial number expires or s" +
            "implified coding expires.";
        // 
        // cmdYes
        // 
        this.cmdYes.Location = new System.Drawing.Point(251, 105);
        this.cmdYes.LookAndFeel.SkinName = "McSkin";
        this.cmdYes.LookAndFeel.UseDefaultLookAndFeel = false;
        this.cmdYes.Name = "cmdYes";
        this.cmdYes.Size = new System.Drawing.Size(75, 23);
        this.cmdYes.TabIndex = 6;
        this.cmdYes.Text = "Yes";
        this.cmdYes.Click += (object sender, EventArgs e) => {
            Process.Start("http://www.product.example/download");
            this.DialogResult = System.Windows.Forms.DialogResult.Yes;
        };
        // 
        // cmdCancel
        // 
        this.cmdCancel.Location = new System.Drawing.Point(332, 105);
        this.cmdCancel.LookAndFeel.SkinName = "McSkin";
        this.cmdCancel.LookAndFeel.UseDefaultLookAndFeel = false;
        this.cmdCancel.Name = "cmdCancel";
        this.cmdCancel.Size = new System.Drawing.Size(75, 23);
        this.cmdCancel.TabIndex = 7;
        this.cmdCancel.Text = "No";
        this.cmdCancel.Click += (object sender, EventArgs e) => { this.DialogResult = System.Windows.Forms.DialogResult.No; };
        // 
        // AboutForm
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.ClientSize = new System.Drawing.Size(423, 140);
        this.Controls.Add(this.cmdCancel);
        this.Controls.Add(this.cmdYes);
        this.Controls.Add(this.infoMessage);
        this.Controls.Add(this.currentVersion);
        this.Controls.Add(this.latestVersion);
        this.Controls.Add(this.label3);
        this.Controls.Add(this.label1);
        this.Controls.Add(this.pictureBox1);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
        this.LookAndFeel.SkinName = "McSkin";
        this.LookAndFeel.UseDefaultLookAndFeel = false;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "infoMessage";
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.Text = "New version found";
        ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
        this.ResumeLayout(false);
        this.PerformLayout();

    }
    #endregion
}
