/*
 * Calls SrvController's static methods by service name. It checks that start, stop, restart and
 * start-mode changes answer true or false, and that status and start mode read back as strings.
 * Service states carry over between calls within the process, so the tests rely on the starting
 * states they assert, such as W32Time being Disabled and Themes being Stopped. The assembly
 * attribute in Ui.cs turns off parallel runs.
 */
using System;
using TordaBex.Utilities;
using Xunit;

// Each test acts on its own services of stubs/services.txt, which the stand-in holds for the process.
public class SrvControllerTests
{
    [Fact]
    public void StopStartAndRestartReachTheirStatus()
    {
        Assert.True(SrvController.StopService("Spooler", 30000));
        Assert.Equal("Stopped", SrvController.GetServiceStatus("Spooler"));
        Assert.True(SrvController.StartService("Spooler", 30000));
        Assert.Equal("Running", SrvController.GetServiceStatus("Spooler"));
        Assert.True(SrvController.RestartService("Spooler", 30000));
        Assert.Equal("Running", SrvController.GetServiceStatus("Spooler"));
    }

    [Fact]
    public void DisabledServiceIsSetToAutoAndStarted()
    {
        // W32Time must start Disabled, and StartService switches it to Auto before it is running.
        Assert.Equal("Disabled", SrvController.GetStartMode("W32Time"));
        Assert.True(SrvController.StartService("W32Time", 30000));
        Assert.Equal("Auto", SrvController.GetStartMode("W32Time"));
        Assert.Equal("Running", SrvController.GetServiceStatus("W32Time"));
    }

    [Fact]
    public void StopLeavesDisabledServiceDisabled()
    {
        // Stopping succeeds but does not change a Disabled start mode.
        Assert.True(SrvController.StopService("RemoteRegistry", 30000));
        Assert.Equal("Disabled", SrvController.GetStartMode("RemoteRegistry"));
    }

    [Fact]
    public void RestartOfStoppedServiceStartsIt()
    {
        Assert.Equal("Stopped", SrvController.GetServiceStatus("Themes"));
        // Restarting a stopped service succeeds and leaves it Running.
        Assert.True(SrvController.RestartService("Themes", 30000));
        Assert.Equal("Running", SrvController.GetServiceStatus("Themes"));
    }

    [Fact]
    public void FailuresAnswerFalseAndUnknownServiceStatusThrows()
    {
        // An unknown service makes StartService answer false and GetStartMode answer an empty
        // string, while GetServiceStatus throws.
        Assert.False(SrvController.StartService("NoSuchService", 30000));
        Assert.Throws<InvalidOperationException>(() => SrvController.GetServiceStatus("NoSuchService"));
        Assert.Equal("", SrvController.GetStartMode("NoSuchService"));
        // An unrecognised mode string is rejected. The second stop of Dhcp answers false because
        // the service is already stopped.
        Assert.False(SrvController.SetStartMode("Themes", "Sometimes"));
        Assert.True(SrvController.StopService("Dhcp", 30000));
        Assert.False(SrvController.StopService("Dhcp", 30000));
    }

    [Fact]
    public void NameWithQuoteReachesItsService()
    {
        // A name containing an apostrophe must reach its service unchanged, both when reading and
        // when setting the start mode.
        Assert.Equal("Manual", SrvController.GetStartMode("MSSQL'Backup"));
        Assert.True(SrvController.SetStartMode("MSSQL'Backup", "Disabled"));
        Assert.Equal("Disabled", SrvController.GetStartMode("MSSQL'Backup"));
    }
}
