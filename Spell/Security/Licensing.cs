/*
 * Licensing sets up localized message templates, each from a key path and an English default, and
 * records the product version and product code. A static helper hashes this machine's computer
 * name, Windows product id and a caller-given date into a Base64 digest. An instance can open the
 * manual license download page. Two registry helpers read and write the installed version under
 * HKEY_LOCAL_MACHINE\SOFTWARE\Ursa Spelling.
 */
using System;
using System.Text;
using Microsoft.Win32;
using Spell.Properties;
using System.Windows.Forms;
using System.Security.Cryptography;
using Spell.Utils;

namespace Spell.Security
{
    public enum LicenseType
    {
        Undefined = 0,
        Trial = 1,
        Permanent = 2
    }

    public enum LicenseStatus
    {
        Undefined = 0,
        Error = 1,
        False = 2,
        Expired = 3,
        Valid = 4
    }

    public partial class Licensing
    {
        private StringConstant errorGetingLicenseFromSiteText;
        private StringConstant errorInstallingLicenseText;
        private StringConstant undefinedErrorGetingLicenseText;
        private StringConstant messageText;

        private string manuallyDownloadLicenseUrl;

        public static string UrsaVersion = "2.3";
        /// <summary>
        /// Built once when the class is initialized, giving "version_2.3.nfo"; assigning
        /// UrsaVersion later does not change it.
        /// </summary>
        public static string VersionFileName = "version_" + Licensing.UrsaVersion + ".nfo";
        public static string UrsaProduct = "ACT_CODE_01";

        public StringConstant invalidActivationCodeExcText;

        #region Constructor
        public Licensing()
        {
            // The three placeholders take a status, its status text and additional information, in
            // that order.
            this.invalidActivationCodeExcText = GlobalConstants.newStringConstant("/root/console/licenseForm/invalidActivationCodeExc",
                "Unfortunately the error occurred while getting a license file. Status: {0} Status text: {1} Aditional information: {2}");

            this.errorGetingLicenseFromSiteText = GlobalConstants.newStringConstant("/root/console/form/error/errorGetingLicenseFromSite",
                    "Error geting license from site. Message: {0}");

            this.errorInstallingLicenseText = GlobalConstants.newStringConstant("/root/console/form/error/errorInstallingLicense",
                "Error installing license. Message: {0}");

            this.undefinedErrorGetingLicenseText = GlobalConstants.newStringConstant("/root/console/form/error/undefinedErrorGetingLicense",
                "Undefined Error geting license from site");

            // {0} takes the connection error message and {1} the download link shown to the user.
            this.messageText = GlobalConstants.newStringConstant("/root/console/form/license/DLMessageText",
                "Ursa Spell Checker could not connect to web page to get a license file. It can be caused by the different reasons, your proxy settings etc." +
                " The error message: {0} To get a license file you can follow the link \n\n {1} \n\n " +
                "or press the button below \"Go to webpage\" and manually download a license file and copy this file to the folder where Ursa Spell Checker is installed.");
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Missing registry values become empty text in the concatenation, so the digest still
        /// depends on the date. ASCIIEncoding turns any non-ASCII character into '?'. The 32-byte
        /// SHA-256 hash encodes to 44 characters ending in one padding '=', which
        /// Utils.ToBase64String writes as '['.
        /// </summary>
        public static string getCompNameWinProdIdForDateDigBase64(string date)
        {
            string computerName = null;
            string productId = null;
            string str = null;
            SHA256 sha256 = null;
            ASCIIEncoding encoding = null;
            byte[] data = null;
            byte[] hash = null;
            string digBase64 = null;

            computerName = (string)Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\SYSTEM\CurrentControlSet\Control\ComputerName\ComputerName",
                "ComputerName", null);

            productId = (string)Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion",
                "ProductId", null);

            str = computerName + productId + date;

            sha256 = new SHA256Managed();
            encoding = new ASCIIEncoding();

            data = encoding.GetBytes(str);
            hash = sha256.ComputeHash(data);

            digBase64 = Utils.Utils.ToBase64String(hash);
            return digBase64;
        }

        /// <summary>
        /// Opens manuallyDownloadLicenseUrl with the shell's default handler. Any exception from
        /// starting it is shown in a message box rather than passed to the caller.
        /// </summary>
        public void goToDownloadLicensePage()
        {
            try
            {
                System.Diagnostics.Process.Start(manuallyDownloadLicenseUrl);
            }
            catch (Exception e)
            {
                MessageBox.Show("Cann not open webpage: " + e.Message, "Ursa Spelling");
            }
        }
        #endregion

        #region Private methods
        /// <summary>
        /// True only when the stored Version exactly equals UrsaVersion. With "2.3" current, a
        /// stored "2.2" or a missing value gives false.
        /// </summary>
        private static bool isTrialAllreadyInstalled()
        {
            string version = null;
            bool result;
            version = (string)Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Ursa Spelling", "Version", null);
            if (version != null)
                result = version.Equals(Licensing.UrsaVersion);
            else
                result = false;

            return result;
        }

        /// <summary>
        /// After this write, isTrialAllreadyInstalled returns true for the same UrsaVersion.
        /// Writing under HKEY_LOCAL_MACHINE usually needs elevated rights, and a refusal surfaces
        /// as an exception.
        /// </summary>
        private static void setIsTrialAllreadyInstalled()
        {
            Microsoft.Win32.Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Ursa Spelling", "Version", Licensing.UrsaVersion);
        }
        #endregion
    }
}
