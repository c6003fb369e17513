/// <summary>
/// The game's Insert License dialog, checking with the licence server through LicenseChecker.
/// </summary>
public class InsertLicenseDialog : InsertLicenseDialogBase
{
    private readonly LicenseChecker licenseChecker = new LicenseChecker();

    protected override ILicenseChecker LicenseChecker => licenseChecker;
}
