/*
 * Checks the licence file once, in the constructor, and keeps only the resulting status. The
 * file's signature is decrypted with the issuer key through RSAManager. The result, read as ASCII,
 * is then compared with Licensing's fingerprint for the date stored in the file.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;

namespace Spell.Security
{
    /// <summary>
    /// The installed licence file: a date and a signature. The signature, decrypted with the
    /// issuer's public key, must equal this install's fingerprint for that date.
    /// </summary>
    public class LicenseInfo
    {
        /// <summary>
        /// The issuer's public key. Its private half is not kept anywhere.
        /// </summary>
        static string C_IssuerPublicKeyHex = "10001";
        static string C_IssuerModulusHex = "ab7ec9fc7b6ff5e8b280901c2107c1e104880a1a7859f0d96453cee7da43b091ea7c6b9dd28e14747312c8310debaea3b3c89000073a166620f189dab2a4333c811e1dfad43af646353b170717d2efb8f86b4a5916dbd60d13de494e5a9a54f73b322af07d8381cc67e9243e6dfa68759aedb21ba384cc2ce574db8a0c436c5b";

        static string C_DateNodePath = "/license/date";
        static string C_SignatureNodePath = "/license/signature";

        /// <summary>
        /// False when the file is missing or the signature doesn't match, Error when reading,
        /// parsing or decrypting throws, and Valid otherwise.
        /// </summary>
        private LicenseStatus FlicenseStatus;

        /// <summary>
        /// unsafe because dencryptPublic writes its result through a pointer to the local digest
        /// variable.
        /// </summary>
        public unsafe LicenseInfo(string licenseFileName)
        {
            if (!File.Exists(licenseFileName))
            {
                FlicenseStatus = LicenseStatus.False;
                return;
            }

            try
            {
                XmlDocument licenseDoc = new XmlDocument();
                licenseDoc.Load(licenseFileName);
                // If the date or signature node is missing, SelectSingleNode returns null and the
                // access throws, which ends as Error.
                string date = licenseDoc.SelectSingleNode(C_DateNodePath).InnerText;
                byte[] signature = Utils.Utils.FromBase64String(licenseDoc.SelectSingleNode(C_SignatureNodePath).InnerText);
                byte[] digest = null;

                using (RSAManager rsaManager = new RSAManager())
                {
                    rsaManager.setPublicKey(RSAManager.loadKeyHex(C_IssuerPublicKeyHex));
                    rsaManager.setModulus(RSAManager.loadKeyHex(C_IssuerModulusHex));
                    rsaManager.dencryptPublic(signature, &digest);
                }

                // The fingerprint is computed for the date read from the file, not for today, so
                // the result does not change from one day to the next.
                bool signatureMatches = Encoding.ASCII.GetString(digest).Equals(Licensing.getCompNameWinProdIdForDateDigBase64(date));
                FlicenseStatus = signatureMatches ? LicenseStatus.Valid : LicenseStatus.False;
            }
            catch (Exception)
            {
                FlicenseStatus = LicenseStatus.Error;
            }
        }

        public LicenseStatus licenseStatus
        {
            get { return FlicenseStatus; }
        }
    }
}
