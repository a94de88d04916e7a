/*
 * Activates a licence online. It sends a GET request to the licence site carrying the activation
 * code, this install's fingerprint for today's date, the product and the version, and it saves the
 * response body as the licence file. The same date string goes into both the fingerprint and the
 * date parameter. Every failure is shown to the user and reported as false.
 */
using System;
using System.IO;
using System.Net;
using System.Windows.Forms;
using license;

namespace Spell.Security
{
    public partial class Licensing
    {
        /// <summary>
        /// The licence site's address, from ConsoleConfig.xml.
        /// </summary>
        public static string LicenseSiteUrl;

        /// <summary>
        /// Asks the licence site for this install's licence file and writes the answer to
        /// licenseFilePath. On failure the user is told why and false is returned.
        /// </summary>
        public bool makePermanentLicense(string licenseFilePath, string activationCode)
        {
            // yyyy-MM-dd gives a fixed-width date with dashes, which needs no URL escaping.
            string date = DateTime.Now.ToString("yyyy-MM-dd");
            // Kept in the manuallyDownloadLicenseUrl field and also shown in the error message
            // below; every other value is escaped with Uri.EscapeDataString.
            manuallyDownloadLicenseUrl = LicenseSiteUrl
                + "?actcode=" + Uri.EscapeDataString(activationCode)
                + "&fingerprint=" + Uri.EscapeDataString(getCompNameWinProdIdForDateDigBase64(date))
                + "&date=" + date
                + "&product=" + Uri.EscapeDataString(UrsaProduct)
                + "&version=" + Uri.EscapeDataString(UrsaVersion);

            string licenseText;
            try
            {
                WebRequest request = WebRequest.Create(manuallyDownloadLicenseUrl);
                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    licenseText = reader.ReadToEnd();
                }
            }
            catch (WebException e)
            {
                // An HTTP error status still comes with a response; its code, description and body
                // fill placeholders {0}, {1} and {2} of invalidActivationCodeExcText.
                HttpWebResponse errorResponse = e.Response as HttpWebResponse;
                if (errorResponse != null)
                {
                    string body;
                    using (StreamReader reader = new StreamReader(errorResponse.GetResponseStream()))
                    {
                        body = reader.ReadToEnd();
                    }
                    MessageBox.Show(string.Format(invalidActivationCodeExcText.value, (int)errorResponse.StatusCode, errorResponse.StatusDescription, body), "Ursa Spelling");
                }
                else
                {
                    // With no response, for example after a connection or name-resolution failure,
                    // the install dialog shows the error together with the request URL.
                    LicenceInstallDlg installDlg = new LicenceInstallDlg();
                    installDlg.setErrorMessage(string.Format(messageText.value, e.Message, manuallyDownloadLicenseUrl));
                    installDlg.setLicensing(this);
                    installDlg.ShowDialog();
                }
                return false;
            }
            catch (Exception e)
            {
                MessageBox.Show(string.Format(errorGetingLicenseFromSiteText.value, e.Message), "Ursa Spelling");
                return false;
            }

            try
            {
                // Overwrites any existing licence file without checking the text; whether it is
                // valid is decided only when LicenseInfo reads it.
                File.WriteAllText(licenseFilePath, licenseText);
            }
            catch (Exception e)
            {
                MessageBox.Show(string.Format(errorInstallingLicenseText.value, e.Message), "Ursa Spelling");
                return false;
            }
            return true;
        }
    }
}
