/*
 * Sets up Windows Forms rendering and asks LicenseChecker about the licence and trial files in the
 * program's folder. It runs MainForm only for a ValidLockFile or TempLockFile answer, and any
 * other answer ends the process with no window.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace ServiceControl
{
    internal static class Program
    {
        private const string LicenseFileName = "ServiceControl.lic";
        private const string TrialFileName = "ServiceControl.trial";
        private const int TrialDays = 30;
        private const int TrialRuns = 50;
        private const string SerialSalt = "ServiceControl";

        /// <summary>
        /// Runs MainForm only when the licence is valid or the trial goes on.
        /// </summary>
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            // This call must come before any window exists, so it stays ahead of the licence
            // check.
            Application.SetCompatibleTextRenderingDefault(false);
            LicenseChecker checker = new LicenseChecker(Environment.MachineName,
                Path.Combine(Application.StartupPath, LicenseFileName),
                Path.Combine(Application.StartupPath, TrialFileName),
                TrialDays, TrialRuns, SerialSalt);
            LicenseChecker.VerificationResult result = checker.RunRegistration();
            if (result == LicenseChecker.VerificationResult.ValidLockFile || result == LicenseChecker.VerificationResult.TempLockFile)
            {
                Application.Run(new MainForm());
            }
        }
    }
}
