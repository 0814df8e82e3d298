/*
 * Tests the registration dialog by showing it modally and driving its controls either from its
 * Shown handler or from Ui.WhenOpen timers, so every click and check runs inside the dialog's own
 * message loop. Each test gets a licence path that is emptied in the constructor and a second temp
 * file of unrelated text, and Dispose deletes both.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

// Behind the licence check: the dialog alone, with a serial number that no licence holds.
public class RegistrationFormTests : IDisposable
{
    private readonly string licensePath = Path.GetTempFileName();
    private readonly string otherPath = Path.GetTempFileName();

    public RegistrationFormTests()
    {
        // GetTempFileName creates the file, so it is removed here so the form starts with no
        // licence file, which the first test checks again at the end.
        File.Delete(licensePath);
    }

    public void Dispose()
    {
        File.Delete(licensePath);
        File.Delete(otherPath);
    }

    [Fact]
    public void RegisterButtonIgnoresEmptyPathAndRejectsOtherFile()
    {
        File.WriteAllText(otherPath, "something else");
        string errorCaption = null;
        RegistrationForm form = new RegistrationForm("ABCDE-12345", "SERIAL-NUMBER", 30, 50, licensePath);
        form.Shown += (sender, e) =>
        {
            Ui.Click(form, "cmdCancel");
            // With networkLocation still empty, clicking cmdCancel leaves DialogResult at None, so
            // the dialog stays open.
            Assert.Equal(DialogResult.None, form.DialogResult);
            Ui.Get<TextBox>(form, "networkLocation").Text = otherPath;
            // The watcher is set up before the second click, so its timer fires inside the message
            // box's modal loop and records that box's caption.
            Ui.WhenOpen(f => f != form, box =>
            {
                errorCaption = box.Text;
                box.Close();
            });
            Ui.Click(form, "cmdCancel");
            // Closing here ends ShowDialog, which lets the asserts below run.
            form.Close();
        };
        form.ShowDialog();
        Assert.Equal("-1997882827", errorCaption);
        Assert.False(File.Exists(licensePath));
    }

    [Fact]
    public void StepTwoIsEnabledAfterCountdownAndAnswersRetry()
    {
        RegistrationForm form = new RegistrationForm("ABCDE-12345", "SERIAL-NUMBER", 30, 50, licensePath);
        Button stepTwo = Ui.Get<Button>(form, "cmdOK");
        Assert.False(stepTwo.Enabled);
        // Polls until cmdOK becomes enabled, since it starts disabled, and then clicks it. That
        // click makes ShowDialog return Retry.
        Ui.WhenOpen(f => f == form && stepTwo.Enabled, f => Ui.Click(f, "cmdOK"));
        Assert.Equal(DialogResult.Retry, form.ShowDialog());
        Assert.Equal("Step 2 of 2", stepTwo.Text);
    }
}
