/*
 * Checks that CharacterFilterTextBox filters its current Text again whenever a setting changes.
 * Also checks that ServiceInfo compares and hashes by service name alone, case-sensitively, and
 * keeps its other fields through binary serialization.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using ServiceControl;
using Xunit;

public class RulesTests
{
    [Fact]
    public void CharacterFilterRemovesExcludedAndFilteredCharacters()
    {
        CharacterFilterTextBox box = new CharacterFilterTextBox();
        box.SetExcludedCharacters("-");
        box.Text = "ab-12-c";
        Assert.Equal("ab12c", box.Text);
        box.SetForceUpperCase(true);
        // Turning on upper case rewrites the existing text without a new assignment: "ab12c"
        // becomes "AB12C".
        Assert.Equal("AB12C", box.Text);
        box.SetFilterMode(CharacterFilterTextBox.FilterMode.Numbers);
        // Numbers mode drops the letters of "AB12C", leaving "12".
        Assert.Equal("12", box.Text);
        box.SetFilterMode(CharacterFilterTextBox.FilterMode.Letters);
        box.Text = "x1y";
        // Upper case stays on across mode changes: "x1y" loses the digit and becomes "XY".
        Assert.Equal("XY", box.Text);
    }

    [Fact]
    public void ServiceInfoEqualsByServiceNameAndSurvivesSerialization()
    {
        ServiceInfo info = new ServiceInfo("Print Spooler", "Spooler", "printer.png");
        Assert.Equal(info, new ServiceInfo("Spooler"));
        Assert.NotEqual(info, new ServiceInfo("spooler"));
        // The lookup only succeeds if GetHashCode agrees with Equals for objects that share a
        // service name.
        Assert.True(new HashSet<ServiceInfo> { info }.Contains(new ServiceInfo("Spooler")));
        BinaryFormatter formatter = new BinaryFormatter();
        using (MemoryStream stream = new MemoryStream())
        {
            formatter.Serialize(stream, info);
            // Rewinds so deserialization reads from the start of what was just written.
            stream.Position = 0;
            ServiceInfo copy = (ServiceInfo)formatter.Deserialize(stream);
            Assert.Equal("Print Spooler", copy.DisplayName);
            Assert.Equal("printer.png", copy.IconName);
        }
    }
}
