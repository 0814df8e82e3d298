/*
 * Shows a saved list of services as stacked row controls, lets the user add, manage and search
 * them, and keeps the window reachable from a tray icon. The services list is loaded from an XML
 * file next to the executable on Load. It is redrawn into servicePanel after every change and
 * written back after adds and edits. Tray commands show or hide the window, switch start-up
 * registration by running an external process, and start an update check. That check's download
 * completes in a callback that marshals its message onto the UI thread. On closing, the window
 * position and the start-up flag are saved to settings.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using DevExpress.XtraEditors;
using ServiceControl;
using ServiceControl.Properties;
using TordaBex.Utilities;

public sealed class MainForm : XtraForm
{
    private IContainer components;
    private Panel servicePanel;
    private MenuStrip menuStrip;
    private ToolStripMenuItem addServiceMenuItem;
    private ToolStripMenuItem manageServicesMenuItem;
    private NotifyIcon notifyIcon;
    private ContextMenuStrip trayMenu;
    private ToolStripMenuItem showMenuItem;
    private ToolStripMenuItem hideMenuItem;
    private ToolStripSeparator separator1;
    private ToolStripMenuItem runAtStartupMenuItem;
    private ToolStripSeparator separator2;
    private ToolStripMenuItem helpMenuItem;
    private ToolStripMenuItem exitMenuItem;
    private ToolStripSeparator separator3;
    private BackgroundWorker updateWorker;
    private ToolStripMenuItem checkUpdateMenuItem;
    private TextEdit searchTextEdit;
    private List<ServiceInfo> services;

    public MainForm()
    {
        InitializeComponent();
        services = new List<ServiceInfo>();
        Point location = Settings.Default.Location;
        // A saved position is applied only when both coordinates are non-zero; otherwise the
        // centered start position set in InitializeComponent stays.
        if (location.X != 0 && location.Y != 0)
        {
            StartPosition = FormStartPosition.Manual;
            Location = location;
        }
        // The checkmark comes from settings, not from querying the external start-up registration.
        runAtStartupMenuItem.Checked = Settings.Default.RunAtStartup;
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
        ComponentResourceManager resources = new ComponentResourceManager(typeof(MainForm));
        servicePanel = new Panel();
        menuStrip = new MenuStrip();
        addServiceMenuItem = new ToolStripMenuItem();
        manageServicesMenuItem = new ToolStripMenuItem();
        notifyIcon = new NotifyIcon(components);
        trayMenu = new ContextMenuStrip(components);
        showMenuItem = new ToolStripMenuItem();
        hideMenuItem = new ToolStripMenuItem();
        separator1 = new ToolStripSeparator();
        runAtStartupMenuItem = new ToolStripMenuItem();
        separator2 = new ToolStripSeparator();
        checkUpdateMenuItem = new ToolStripMenuItem();
        helpMenuItem = new ToolStripMenuItem();
        separator3 = new ToolStripSeparator();
        exitMenuItem = new ToolStripMenuItem();
        updateWorker = new BackgroundWorker();
        searchTextEdit = new TextEdit();
        menuStrip.SuspendLayout();
        trayMenu.SuspendLayout();
        ((ISupportInitialize)searchTextEdit.Properties).BeginInit();
        SuspendLayout();

        servicePanel.AutoScroll = true;
        servicePanel.Dock = DockStyle.Fill;
        servicePanel.Location = new Point(0, 24);
        servicePanel.Name = StringTable.ei(-1997882597);
        servicePanel.Size = new Size(406, 149);
        servicePanel.TabIndex = 2;

        menuStrip.BackColor = Color.Transparent;
        menuStrip.Font = new Font(StringTable.ei(-1997883102), 12f, FontStyle.Regular, GraphicsUnit.World);
        menuStrip.Items.AddRange(new ToolStripItem[] { addServiceMenuItem, manageServicesMenuItem });
        menuStrip.Location = new Point(0, 0);
        menuStrip.Name = StringTable.ei(-1997882609);
        menuStrip.Size = new Size(406, 24);
        menuStrip.TabIndex = 3;

        addServiceMenuItem.Image = (Image)o.ff();
        addServiceMenuItem.Name = StringTable.ei(-1997882497);
        addServiceMenuItem.Size = new Size(97, 20);
        addServiceMenuItem.Text = StringTable.ei(-1997882531);
        addServiceMenuItem.Click += AddServiceMenuItem_Click;

        manageServicesMenuItem.Image = (Image)o.fi();
        manageServicesMenuItem.Name = StringTable.ei(-1997882549);
        manageServicesMenuItem.Size = new Size(116, 20);
        manageServicesMenuItem.Text = StringTable.ei(-1997882456);
        manageServicesMenuItem.Click += ManageServicesMenuItem_Click;

        notifyIcon.ContextMenuStrip = trayMenu;
        notifyIcon.Icon = (Icon)resources.GetObject(StringTable.ei(-1997882496));
        notifyIcon.Visible = true;
        notifyIcon.MouseClick += NotifyIcon_MouseClick;

        trayMenu.Font = new Font(StringTable.ei(-1997883102), 12f, FontStyle.Regular, GraphicsUnit.World);
        trayMenu.Items.AddRange(new ToolStripItem[]
        {
            showMenuItem,
            hideMenuItem,
            separator1,
            runAtStartupMenuItem,
            separator2,
            checkUpdateMenuItem,
            helpMenuItem,
            separator3,
            exitMenuItem
        });
        trayMenu.Name = StringTable.ei(-1997882374);
        trayMenu.Size = new Size(186, 154);

        showMenuItem.Name = StringTable.ei(-1997882413);
        showMenuItem.Size = new Size(185, 22);
        showMenuItem.Text = StringTable.ei(-1997884356);
        showMenuItem.Click += ShowMenuItem_Click;

        hideMenuItem.Name = StringTable.ei(-1997884396);
        hideMenuItem.Size = new Size(185, 22);
        hideMenuItem.Text = StringTable.ei(-1997884291);
        hideMenuItem.Click += HideMenuItem_Click;

        separator1.Name = StringTable.ei(-1997884331);
        separator1.Size = new Size(182, 6);

        runAtStartupMenuItem.Name = StringTable.ei(-1997884341);
        runAtStartupMenuItem.Size = new Size(185, 22);
        runAtStartupMenuItem.Text = StringTable.ei(-1997884269);
        runAtStartupMenuItem.Click += RunAtStartupMenuItem_Click;

        separator2.Name = StringTable.ei(-1997884278);
        separator2.Size = new Size(182, 6);

        checkUpdateMenuItem.Name = StringTable.ei(-1997884192);
        checkUpdateMenuItem.Size = new Size(185, 22);
        checkUpdateMenuItem.Text = StringTable.ei(-1997884215);
        checkUpdateMenuItem.Click += CheckUpdateMenuItem_Click;

        helpMenuItem.Name = StringTable.ei(-1997884126);
        helpMenuItem.Size = new Size(185, 22);
        helpMenuItem.Text = StringTable.ei(-1997884155);
        helpMenuItem.Click += HelpMenuItem_Click;

        separator3.Name = StringTable.ei(-1997884151);
        separator3.Size = new Size(182, 6);

        exitMenuItem.Name = StringTable.ei(-1997884049);
        exitMenuItem.Size = new Size(185, 22);
        exitMenuItem.Text = StringTable.ei(-1997884093);
        exitMenuItem.Click += ExitMenuItem_Click;

        updateWorker.DoWork += UpdateWorker_DoWork;

        searchTextEdit.Location = new Point(242, 2);
        searchTextEdit.Name = StringTable.ei(-1997884088);
        searchTextEdit.Size = new Size(152, 20);
        searchTextEdit.TabIndex = 0;
        searchTextEdit.EditValueChanged += SearchTextEdit_EditValueChanged;

        AutoScaleDimensions = new SizeF(6f, 13f);
        AutoScaleMode = AutoScaleMode.Font;
        AutoSize = true;
        ClientSize = new Size(406, 173);
        Controls.Add(searchTextEdit);
        Controls.Add(servicePanel);
        Controls.Add(menuStrip);
        FormBorderStyle = FormBorderStyle.FixedDialog;
        Icon = (Icon)resources.GetObject(StringTable.ei(-1997883117));
        LookAndFeel.SkinName = StringTable.ei(-1997882077);
        LookAndFeel.UseDefaultLookAndFeel = false;
        MaximizeBox = false;
        Name = StringTable.ei(-1997883999);
        StartPosition = FormStartPosition.CenterScreen;
        Text = StringTable.ei(-1997884014);
        FormClosing += MainForm_FormClosing;
        Load += MainForm_Load;
        Resize += MainForm_Resize;

        menuStrip.ResumeLayout(false);
        menuStrip.PerformLayout();
        trayMenu.ResumeLayout(false);
        ((ISupportInitialize)searchTextEdit.Properties).EndInit();
        ResumeLayout(false);
        PerformLayout();
    }

    private void MainForm_Load(object sender, EventArgs e)
    {
        try
        {
            // Loading has to come before drawing. Any exception from either step, including a
            // malformed services file, is shown with its stack trace and leaves the form open with
            // whatever was drawn.
            LoadServices();
            ShowServices();
        }
        catch (Exception ex)
        {
            MessageBox.Show(ex.Message + ex.StackTrace);
        }
    }

    private void AddServiceMenuItem_Click(object sender, EventArgs e)
    {
        // The dialog receives the current list. Only on OK is the chosen service appended, the
        // panel cleared and rebuilt, and the file rewritten.
        AddServiceForm form = new AddServiceForm(services);
        if (form.ShowDialog() == DialogResult.OK)
        {
            services.Add(form.SelectedService);
            servicePanel.Controls.Clear();
            ShowServices();
            SaveServices();
        }
        form.Dispose();
    }

    private void ManageServicesMenuItem_Click(object sender, EventArgs e)
    {
        ManageServicesForm form = new ManageServicesForm(services);
        if (form.ShowDialog() == DialogResult.OK)
        {
            // The list is replaced entirely by what the dialog returns, so any removals or
            // reordering there become the new row order and the new saved order.
            services = form.GetServices();
            servicePanel.Controls.Clear();
            ShowServices();
            SaveServices();
        }
        form.Dispose();
    }

    private void ShowMenuItem_Click(object sender, EventArgs e)
    {
        if (!Visible)
        {
            Show();
            if (WindowState != FormWindowState.Normal)
            {
                WindowState = FormWindowState.Normal;
            }
        }
    }

    private void HideMenuItem_Click(object sender, EventArgs e)
    {
        if (Visible)
        {
            Hide();
        }
    }

    private void RunAtStartupMenuItem_Click(object sender, EventArgs e)
    {
        Process process = new Process();
        process.StartInfo.FileName = StringTable.ei(-1997883949);
        Version osVersion = Environment.OSVersion.Version;
        string arguments = string.Empty;
        // The checkmark flips before the process runs, whatever the process's exit code.
        // Unchecking runs the removal arguments. Checking picks one of two argument formats by OS
        // major version (below 6, or 6 and above), each filled in with the executable path.
        if (runAtStartupMenuItem.Checked)
        {
            arguments = StringTable.ei(-1997883968);
            runAtStartupMenuItem.Checked = false;
        }
        else
        {
            string executablePath = Application.StartupPath + StringTable.ei(-1997883815);
            if (osVersion.Major < 6)
            {
                arguments = string.Format(StringTable.ei(-1997883873), executablePath);
            }
            else
            {
                arguments = string.Format(StringTable.ei(-1997883722), executablePath);
            }
            runAtStartupMenuItem.Checked = true;
        }
        process.StartInfo.Arguments = arguments;
        process.StartInfo.CreateNoWindow = true;
        process.StartInfo.UseShellExecute = false;
        process.Start();
        // WaitForExit blocks the UI thread until the external command ends.
        process.WaitForExit();
        process.Close();
    }

    private void CheckUpdateMenuItem_Click(object sender, EventArgs e)
    {
        updateWorker.RunWorkerAsync();
    }

    private void UpdateWorker_DoWork(object sender, DoWorkEventArgs e)
    {
        // DoWork only starts the asynchronous download and returns at once. The result arrives in
        // UpdateCheck_OpenReadCompleted, which may run off the UI thread.
        WebClient client = new WebClient();
        WebProxy proxy = new WebProxy();
        proxy.UseDefaultCredentials = true;
        client.Proxy = proxy;
        Uri versionUri = new Uri(StringTable.ei(-1997883679));
        client.OpenReadCompleted += UpdateCheck_OpenReadCompleted;
        client.OpenReadAsync(versionUri);
    }

    private void SearchTextEdit_EditValueChanged(object sender, EventArgs e)
    {
        string keyword = searchTextEdit.Text.Trim();
        if (string.IsNullOrEmpty(keyword))
        {
            servicePanel.Controls.Clear();
            ShowServices();
            return;
        }
        // A keyword of one or two characters leaves the panel as it is, while an empty or
        // whitespace-only box restores the full list.
        if (keyword.Length < 3)
        {
            return;
        }
        // Matching is case-insensitive because both sides are upper-cased; for example, "sql"
        // matches the display name "MySQL Server".
        List<ServiceInfo> matches = services
            .Where(service => service.DisplayName.ToUpper().Contains(keyword.ToUpper()))
            .ToList();
        servicePanel.Controls.Clear();
        ShowServices(matches);
    }

    private void SaveServices()
    {
        string path = Application.StartupPath + StringTable.ei(-1997883915);
        // FileMode.Create truncates any existing file, so the whole list is rewritten on every
        // save.
        using (FileStream stream = new FileStream(path, FileMode.Create))
        {
            XmlSerializer serializer = new XmlSerializer(typeof(List<ServiceInfo>));
            serializer.Serialize(stream, services);
            stream.Flush();
            stream.Close();
        }
    }

    private void LoadServices()
    {
        string path = Application.StartupPath + StringTable.ei(-1997883915);
        // With no file, services keeps the empty list created in the constructor.
        if (File.Exists(path))
        {
            using (FileStream stream = new FileStream(path, FileMode.Open))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(List<ServiceInfo>));
                services = (List<ServiceInfo>)serializer.Deserialize(stream);
            }
        }
    }

    private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
    {
        // Windows reports a placeholder position for a minimized window, so the location is saved
        // only when the window is not minimized.
        if (WindowState != FormWindowState.Minimized)
        {
            Settings.Default.Location = Location;
        }
        Settings.Default.RunAtStartup = runAtStartupMenuItem.Checked;
        Settings.Default.Save();
    }

    private void ShowServices()
    {
        // More than two rows widen the form to 438 and keep its height; two rows or fewer reset it
        // to 422 by 212.
        if (services.Count > 2)
        {
            Size = new Size(438, Height);
        }
        else
        {
            Size = new Size(422, 212);
        }
        for (int i = 0; i < services.Count; i++)
        {
            ServiceInfo service = services[i];
            // When a file named by IconName exists under the icon folder, its image is read and
            // stored back into IconName as Base64. The entry is then written back into the list,
            // so the next SaveServices stores the encoded image instead of the file name.
            if (!string.IsNullOrEmpty(service.IconName) && File.Exists(Application.StartupPath + StringTable.ei(-1997883935) + service.IconName))
            {
                using (FileStream stream = new FileStream(Application.StartupPath + StringTable.ei(-1997883935) + service.IconName, FileMode.Open, FileAccess.Read))
                {
                    service.IconName = Convert.ToBase64String(ImageUtil.ImageToBytes(Image.FromStream(stream)));
                }
                services[i] = service;
            }
            ServiceRowControl row = new ServiceRowControl(service);
            // Each row sits 73 pixels below the one before it; for example, row index 2 lands at y
            // = 149.
            row.Location = new Point(3, i * 73 + 3);
            servicePanel.Controls.Add(row);
        }
    }

    private void ShowServices(List<ServiceInfo> list)
    {
        if (list.Count > 2)
        {
            Size = new Size(438, Height);
        }
        else
        {
            Size = new Size(422, 212);
        }
        for (int i = 0; i < list.Count; i++)
        {
            // Unlike the overload without parameters, this one draws the given list as it is and
            // converts no icon files.
            ServiceRowControl row = new ServiceRowControl(list[i]);
            row.Location = new Point(3, i * 73 + 3);
            servicePanel.Controls.Add(row);
        }
    }

    private void MainForm_Resize(object sender, EventArgs e)
    {
        // Minimizing hides the window, so it can then be reached only through the tray icon.
        if (WindowState == FormWindowState.Minimized)
        {
            Hide();
        }
    }

    private void NotifyIcon_MouseClick(object sender, MouseEventArgs e)
    {
        // Only a left click toggles visibility; other buttons are left to the tray's context menu.
        if (e.Button != MouseButtons.Left)
        {
            return;
        }
        if (!Visible)
        {
            Show();
            if (WindowState != FormWindowState.Normal)
            {
                WindowState = FormWindowState.Normal;
            }
        }
        else
        {
            Hide();
        }
    }

    private void HelpMenuItem_Click(object sender, EventArgs e)
    {
        // An open help form is focused instead of a second one being opened.
        foreach (XtraForm form in Application.OpenForms)
        {
            if (form is HelpForm)
            {
                form.Focus();
                return;
            }
        }
        HelpForm helpForm = new HelpForm();
        helpForm.ShowDialog();
    }

    private void ExitMenuItem_Click(object sender, EventArgs e)
    {
        Close();
    }

    private void UpdateCheck_OpenReadCompleted(object sender, OpenReadCompletedEventArgs e)
    {
        ((WebClient)sender).Dispose();
        if (e.Error != null)
        {
            ReportError();
            return;
        }
        Version currentVersion = Assembly.GetExecutingAssembly().GetName().Version;
        Version latestVersion = null;
        Stream stream = e.Result;
        XmlTextReader reader = new XmlTextReader(stream);
        // The reader neither processes a DTD nor resolves external references in the downloaded
        // document.
        reader.DtdProcessing = DtdProcessing.Ignore;
        reader.XmlResolver = null;
        try
        {
            // The first text node anywhere in the document is taken as the latest version number.
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Text)
                {
                    latestVersion = new Version(reader.Value);
                    break;
                }
            }
        }
        catch (Exception)
        {
            // Malformed XML or a text that is no version number is reported like a failed download.
            reader.Close();
            stream.Close();
            ReportError();
            return;
        }
        reader.Close();
        stream.Close();
        stream.Dispose();
        // This still runs on the callback thread; CompareVersions moves itself onto the UI thread.
        CompareVersions(currentVersion, latestVersion);
    }

    private void CompareVersions(Version currentVersion, Version latestVersion)
    {
        if (InvokeRequired)
        {
            // Invoke re-enters this method on the UI thread with the same arguments, and the early
            // return stops the off-thread call from showing anything.
            Invoke(new CompareVersionsDelegate(CompareVersions), currentVersion, latestVersion);
            return;
        }
        // Version's equality operator compares component by component, so any difference, newer or
        // older, opens AboutForm with both versions.
        if (currentVersion == latestVersion)
        {
            XtraMessageBox.Show(LookAndFeel, StringTable.ei(-1997883585), StringTable.ei(-1997883545), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            return;
        }
        AboutForm aboutForm = new AboutForm(currentVersion, latestVersion);
        aboutForm.ShowDialog(this);
    }

    private void ReportError()
    {
        if (InvokeRequired)
        {
            // This uses the same marshalling as CompareVersions, so the error box is shown from
            // the UI thread.
            Invoke(new ReportErrorDelegate(ReportError));
            return;
        }
        XtraMessageBox.Show(LookAndFeel, StringTable.ei(-1997883555), StringTable.ei(-1997883482), MessageBoxButtons.OK, MessageBoxIcon.Hand);
    }

    private delegate void CompareVersionsDelegate(Version currentVersion, Version latestVersion);

    private delegate void ReportErrorDelegate();
}
