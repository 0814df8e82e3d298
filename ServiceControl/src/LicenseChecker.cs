using System;
using System.Security.AccessControl;
using System.IO;
using Microsoft.VisualBasic;
using System.Windows.Forms;

/// <summary>
/// Class that helps the user control and validate their serial number, handles lock files and extends/renews times in programs
/// </summary>
public sealed class LicenseChecker
{
    #region class variables
    private string lockCode, serialNumber, identity, licenseFilePath, trialFilePath;
    private int daysAllowed, timesAllowed;
    private string serialSalt;
    #endregion
    /// <summary>
    /// Instantiates a new LicenseChecker object.  This object validates if a user has valid
    /// authorization to use the program through the license file and counts the remaining trial time.
    /// </summary>
    /// <param name="_identity">The value the lock code of this machine is derived from</param>
    /// <param name="_licenseFilePath">The path of the license file</param>
    /// <param name="_trialFilePath">The path of the file that holds the trial state</param>
    /// <param name="_daysAllowed">The total number of days allowed without validation</param>
    /// <param name="_totalAllowed">The total number of times the program can be run without validation</param>
    /// <param name="_salt">The value the serial number is derived with</param>
    public LicenseChecker(string _identity, string _licenseFilePath, string _trialFilePath, int _daysAllowed, int _totalAllowed, string _salt)
    {
        this.identity = _identity;
        this.serialSalt = _salt;
        // SetDefaultSettings derives the lock code and serial number from identity and serialSalt,
        // so both must be assigned before this call.
        SetDefaultSettings();
        this.daysAllowed = _daysAllowed;
        this.timesAllowed = _totalAllowed;
        this.licenseFilePath = _licenseFilePath;
        this.trialFilePath = _trialFilePath;
    }

    #region class functions

    /// <summary>
    /// Sets the default program settings and derives the lock code and serial number
    /// </summary>
    private void SetDefaultSettings() {
        b.bq = false;
        b.bp = false;
        b.bv = false;
        b.bu = false;
        b.br = false;
        b.bt = false;
        b.bo = true;
        b.bs = false;
        b.bw = false;
        // The serial number is derived from the lock code, so the lock code has to be generated
        // first.
        GenerateLockCode();
        GenerateSerialNumber();
    }

    /// <summary>
    /// Derives the lock code that identifies this machine
    /// </summary>
    private void GenerateLockCode() {
        lockCode = i.dv(i.ds(b.bx(identity), 10));
    }

    /// <summary>
    /// Derives the serial number a valid license file must contain
    /// </summary>
    private void GenerateSerialNumber() {
        serialNumber = i.dw(lockCode, serialSalt);
    }

    /// <summary>
    /// Checks the license file and, if it is not valid, shows the registration dialog.
    /// </summary>
    /// <returns>ValidLockFile if registered, TempLockFile if the trial goes on, LockExpired if no trial time is left, BadLockFile otherwise</returns>
    public VerificationResult RunRegistration()
    {
        VerificationResult result = VerificationResult.BadLockFile;
        if (ValidateGoodLockFile()) {
            return VerificationResult.ValidLockFile;
        }
        RegistrationForm form = new RegistrationForm(lockCode, serialNumber, checkForReset(), timesAllowed, licenseFilePath);
        // Rewrites the trial file with the current time and the counts checkForReset just updated.
        // For example, 30 days written three days ago and 10 runs are stored back as 27 days and 9
        // runs.
        SaveLocal();
        DialogResult fResult = form.ShowDialog();
        if (fResult == DialogResult.OK) {
            SaveLicense();
            result = VerificationResult.ValidLockFile;
        }
        else if (fResult == DialogResult.Retry) {
            if (checkForReset() <= 0 || timesAllowed <= 0)
                result = VerificationResult.LockExpired;
            else
                result = VerificationResult.TempLockFile;
        }

        return result;

    }

    /// <summary>
    /// Writes the serial number to the license file
    /// </summary>
    private void SaveLicense() {
        LicenseStore.fr(licenseFilePath, serialNumber);
    }

    /// <summary>
    /// Validate the serial number in the license file
    /// </summary>
    /// <returns>If the serial number is good to run the program</returns>
    private bool ValidateGoodLockFile() {
        string lockVal = LicenseStore.fq(licenseFilePath);
        // Only an exact, case-sensitive match with the derived serial number counts as registered.
        if (serialNumber == lockVal) {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Starts the trial if it has not begun yet, else reads the remaining days
    /// </summary>
    /// <returns>number of days remaining</returns>
    private int checkForReset() {
        FileInfo myInfo = new FileInfo(trialFilePath);
        // With no trial file, the trial starts now with the full number of days.
        if (!myInfo.Exists) {
            SaveLocal();
            return daysAllowed;
        }
        // go here if the file exists
        return GetNumDays();
    }

    /// <summary>
    /// Saves the trial state to the local machine's disk drive
    /// </summary>
    private void SaveLocal()
    {
        // GetNumDays reads these fields by position (ticks, days, runs, lock code), so their order
        // must not change. The separator from getSep must be the character getSepChar splits on.
        string content = DateTime.Now.Ticks + getSep() + daysAllowed + getSep() + timesAllowed + getSep() + lockCode;
        LicenseStore.fr(trialFilePath, content);
        // The rule inherits to child folders and files but only one level down, because of
        // NoPropagateInherit.
        SetDirAccess(trialFilePath);
        return;
    }

    /// <summary>
    /// Grants the NETWORK SERVICE account full control of this path.
    /// </summary>
    /// <param name="dir">the path to access</param>
    /// <returns></returns>
    private bool SetDirAccess(String dir) {
        // Create a new DirectoryInfo object.
        DirectoryInfo dInfo = new DirectoryInfo(dir);

        // Get a DirectorySecurity object that represents the 
        // current security settings.
        DirectorySecurity dSecurity = dInfo.GetAccessControl();

        // Add the FileSystemAccessRule to the security settings. 
        dSecurity.AddAccessRule(new FileSystemAccessRule("NETWORK SERVICE", FileSystemRights.FullControl, InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.NoPropagateInherit, AccessControlType.Allow));

        // Set the new access settings.
        dInfo.SetAccessControl(dSecurity);
        return true;
    }

    /// <summary>
    /// Reads the trial file and updates the remaining days and uses.
    /// </summary>
    /// <returns>number of days remaining</returns>
    private int GetNumDays()
    {
        string locLock = LicenseStore.fq(trialFilePath);
        string[] tempLock = locLock.Split(getSepChar());

        // A trial file written for another lock code is ignored, and the current daysAllowed is
        // returned unchanged. A file with fewer than four fields throws here.
        if (lockCode == tempLock[3])
        {
            int arbDays = Convert.ToInt32(tempLock[1]);		// number of days allowed when the file was written
            // A stored day count of zero or less ends the trial for both days and runs.
            if (arbDays <= 0) {
                timesAllowed = 0;
                daysAllowed = 0;
                return 0;
            }
            // get previous date
            DateTime prevDay = new DateTime(Convert.ToInt64(tempLock[0]));
            // get the number of days since the previous date
            Int64 numDays = Microsoft.VisualBasic.DateAndTime.DateDiff(DateInterval.Day,
                prevDay.Date, DateTime.Now.Date, FirstDayOfWeek.Saturday, FirstWeekOfYear.FirstFullWeek);
            arbDays = Convert.ToInt32(tempLock[1]);
            timesAllowed = Convert.ToInt32(tempLock[2]);
            // Every read of a matching trial file uses up one run.
            timesAllowed -= 1;
            // DateDiff compares calendar dates only, and the week settings have no effect on a day
            // interval. Abs counts a clock set back the same as one moved forward.
            numDays = System.Math.Abs(numDays);
            daysAllowed = arbDays - Convert.ToInt32(numDays);
        }
        return daysAllowed;

    }

    /// <summary>
    /// Gets the string that separates the fields of the trial file
    /// </summary>
    /// <returns>the separator</returns>
    private string getSep()
    {
        return StringTable.ei(-1997885869);
    }
    /// <summary>
    /// Gets the char of the seperation character, that is a ';'
    /// </summary>
    /// <returns>the ';' character</returns>
    private char getSepChar() {
        return ';';
    }
    #endregion class functions

    #region class properties

    public string GetLicenseFilePath() {
        return licenseFilePath;
    }
    public void SetLicenseFilePath(string value) {
        licenseFilePath = value;
    }

    public string GetTrialFilePath() {
        return trialFilePath;
    }
    public void SetTrialFilePath(string value) {
        trialFilePath = value;
    }

    public int GetDaysRemaining() {
        return daysAllowed;
    }

    public byte[] GetStoredBytes() {
        return LicenseStore.fo;
    }
    public void SetStoredBytes(byte[] value) {
        LicenseStore.fo = value;
    }

    public bool IsInitialized() {
        return b.bo;
    }
    public void SetInitialized(bool value) {
        b.bo = value;
    }

    public bool IsValidated() {
        return b.bp;
    }
    public void SetValidated(bool value) {
        b.bp = value;
    }

    public bool IsExpired() {
        return b.bv;
    }
    public void SetExpired(bool value) {
        b.bv = value;
    }

    public bool IsRegistered() {
        return b.br;
    }
    public void SetRegistered(bool value) {
        b.br = value;
    }

    public bool IsBlocked() {
        return b.bs;
    }
    public void SetBlocked(bool value) {
        b.bs = value;
    }

    public bool IsWarned() {
        return b.bt;
    }
    public void SetWarned(bool value) {
        b.bt = value;
    }

    public bool IsRevoked() {
        return b.bu;
    }
    public void SetRevoked(bool value) {
        b.bu = value;
    }

    /// <summary>
    /// Shares b.bv with IsExpired, so setting either one changes both.
    /// </summary>
    public bool IsTrialExpired() {
        return b.bv;
    }
    public void SetTrialExpired(bool value) {
        b.bv = value;
    }

    public bool IsTampered() {
        return b.bw;
    }
    public void SetTampered(bool value) {
        b.bw = value;
    }

    #endregion

    /// <summary>
    /// The numeric values do not follow declaration order. Any code that stores or compares them as
    /// integers depends on these exact numbers.
    /// </summary>
    public enum VerificationResult {
        ValidLockFile = 1,
        BadLockFile = 3,
        TempLockFile = 0,
        LockExpired = 2
    }
}
