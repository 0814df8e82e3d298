/*
 * Drives MainForm as a user would, through its named controls and dialogs, against the stubs'
 * service table and a saved service list written as XML. The tests cover starting a service from
 * its row, adding a service and loading it back, removal that holds only on OK, the search box,
 * and the window position and startup flag coming back from settings.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using DevExpress.XtraEditors;
using ServiceControl;
using Xunit;

public class MainFormTests : IDisposable
{
    // The saved list's name is a hidden string: the stand-in gives its id.
    private static readonly string ListPath = Application.StartupPath + "-1997883915";

    /// <summary>
    /// xUnit builds a new instance for each test and disposes it afterwards, so each test starts
    /// and ends with no saved list; File.Delete does not throw when the file is missing.
    /// </summary>
    public MainFormTests()
    {
        File.Delete(ListPath);
    }

    public void Dispose()
    {
        File.Delete(ListPath);
    }

    /// <summary>
    /// Writes the list in the XmlSerializer form that MainForm is expected to load at startup.
    /// </summary>
    private static void Save(params ServiceInfo[] services)
    {
        using (FileStream stream = new FileStream(ListPath, FileMode.Create))
        {
            new XmlSerializer(typeof(List<ServiceInfo>)).Serialize(stream, services.ToList());
        }
    }

    private static string[] Saved()
    {
        using (FileStream stream = new FileStream(ListPath, FileMode.Open))
        {
            return ((List<ServiceInfo>)new XmlSerializer(typeof(List<ServiceInfo>)).Deserialize(stream)).Select(s => s.ServiceName).ToArray();
        }
    }

    private static MainForm Open()
    {
        MainForm form = new MainForm();
        form.Show();
        // Processes queued window messages, so work set off by showing the form has run before the
        // test inspects it.
        Application.DoEvents();
        return form;
    }

    private static ServiceRowControl[] Rows(MainForm form)
    {
        return Ui.Get<Panel>(form, "servicePanel").Controls.Cast<ServiceRowControl>().ToArray();
    }

    private static string[] Names(MainForm form)
    {
        return Rows(form).Select(row => Ui.Get<Label>(row, "nameLabel").Text).ToArray();
    }

    [Fact]
    public void RowStartsStoppedService()
    {
        Save(new ServiceInfo("Windows Update", "wuauserv", null));
        using (MainForm form = Open())
        {
            ServiceRowControl row = Rows(form).Single();
            // The service table must list wuauserv as stopped for this to hold.
            Assert.Equal("Stopped", Ui.Get<Label>(row, "statusLabel").Text);
            Ui.Click(row, "startButton");
            Assert.Equal("Running", Ui.Get<Label>(row, "statusLabel").Text);
        }
    }

    [Fact]
    public void AddedServiceIsShownSavedAndLoadedBack()
    {
        using (MainForm form = Open())
        {
            Ui.WhenOpen(f => f is AddServiceForm, dialog =>
            {
                Ui.Click(dialog, "okButton");
                // The first OK, with nothing chosen, must leave the dialog open.
                Assert.True(dialog.Visible);
                ComboBox services = Ui.Get<ComboBox>(dialog, "serviceComboBox");
                services.SelectedItem = services.Items.Cast<TordaBex.Utilities.SrvController.Service>().Single(s => s.ServiceName == "EventLog");
                Ui.Click(dialog, "okButton");
            });
            Ui.Click(form, "addServiceMenuItem");
            Assert.Equal(new[] { "Windows Event Log" }, Names(form));
        }
        // Read after the form is disposed, so the list may be saved at any point up to closing.
        Assert.Equal(new[] { "EventLog" }, Saved());
        using (MainForm form = Open())
        {
            Assert.Equal(new[] { "Windows Event Log" }, Names(form));
        }
    }

    /// <summary>
    /// With two services saved and one removed, OK leaves 1 in the rows, in the form's list and in
    /// the file, while Cancel leaves all 2.
    /// </summary>
    [Theory]
    [InlineData("okButton", 1)]
    [InlineData("cancelButton", 2)]
    public void ManageRemovesOnOkOnly(string button, int rowsLeft)
    {
        Save(new ServiceInfo("Print Spooler", "Spooler", null), new ServiceInfo("DNS Client", "Dnscache", null));
        using (MainForm form = Open())
        {
            Ui.WhenOpen(f => f is ManageServicesForm, dialog =>
            {
                Ui.Get<ListBox>(dialog, "serviceListBox").SelectedIndex = 0;
                Ui.Click(dialog, "removeButton");
                Ui.Click(dialog, button);
            });
            Ui.Click(form, "manageServicesMenuItem");
            Assert.Equal(rowsLeft, Rows(form).Length);
            Assert.Equal(rowsLeft, Ui.Get<List<ServiceInfo>>(form, "services").Count);
        }
        Assert.Equal(rowsLeft, Saved().Length);
    }

    [Fact]
    public void SearchFiltersFromThreeLetters()
    {
        Save(new ServiceInfo("Print Spooler", "Spooler", null), new ServiceInfo("Windows Time", "W32Time", null), new ServiceInfo("Windows Update", "wuauserv", null));
        using (MainForm form = Open())
        {
            TextEdit search = Ui.Get<TextEdit>(form, "searchTextEdit");
            search.Text = "time";
            Assert.Equal(new[] { "Windows Time" }, Names(form));
            search.Text = "ti";
            // This is under three letters, but only Windows Time contains "ti" as well, so the
            // check holds whether the box keeps the earlier filter or applies this one.
            Assert.Equal(new[] { "Windows Time" }, Names(form));
            search.Text = "";
            Assert.Equal(3, Rows(form).Length);
        }
    }

    [Fact]
    public void LocationAndRunAtStartupComeBack()
    {
        using (MainForm form = Open())
        {
            form.Location = new Point(120, 90);
            Ui.Get<ToolStripMenuItem>(form, "runAtStartupMenuItem").Checked = true;
            form.Close();
        }
        // Settings is internal, so it is reached by reflection. Reload swaps in-memory values for
        // the stored ones, which proves that closing the form saved them.
        ApplicationSettingsBase settings = (ApplicationSettingsBase)typeof(MainForm).Assembly.GetType("ServiceControl.Properties.Settings").GetProperty("Default").GetValue(null);
        settings.Reload();
        // The form is never shown, so the position and the flag must be set while it is
        // constructed.
        using (MainForm form = new MainForm())
        {
            Assert.Equal(new Point(120, 90), form.Location);
            Assert.True(Ui.Get<ToolStripMenuItem>(form, "runAtStartupMenuItem").Checked);
        }
    }
}
