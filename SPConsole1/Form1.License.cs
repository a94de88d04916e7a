/*
 * Fills the Licensing tab's status label with a localizable text for the installed licence's
 * status.
 */
using Spell.Properties;
using Spell.Security;

namespace SPConsole1
{
  public partial class Form1
  {
    static string[] C_LicenseStatusDefaultTexts = { "undefined", "the licence file can't be read", "none", "expired", "valid" };

    /// <summary>
    /// Shows the installed licence's state on the Licensing tab.
    /// </summary>
    public void setInstalledLicense(LicenseInfo licenseInfo)
    {
      LicenseStatus status = licenseInfo.licenseStatus;
      StringConstant strLicenseStatusLabel = GlobalConstants.newStringConstant("/root/console/form/licenseStatusLabelText", "Installed license: {0}");
      // The status is cast to an index into C_LicenseStatusDefaultTexts, so that array must follow
      // the enum's order; the constant's key ends in the status name, for example
      // .../licenseStatus/Valid.
      StringConstant strLicenseStatus = GlobalConstants.newStringConstant("/root/console/form/licenseStatus/" + status, C_LicenseStatusDefaultTexts[(int)status]);

      licenseStatusLabel.Text = string.Format(strLicenseStatusLabel.value, strLicenseStatus.value);
    }
  }
}
