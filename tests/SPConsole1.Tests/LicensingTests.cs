/*
 * Tests the licensing code: reading a license file, asking the licence site for a permanent
 * license, the RSA key helper and the encoding helpers. The window-driven tests run their action
 * through Dialogs.answer, which fills in or closes each window as it appears. They point the
 * static Licensing.LicenseSiteUrl at a local address: either a stub site started as a separate
 * process, or a port nobody listens on. Temporary paths come from GetTempFileName followed by a
 * delete, which gives a unique name with no file behind it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Numerics;
using System.Security.Cryptography;
using System.Threading;
using System.Windows.Forms;
using Spell.Security;
using Xunit;

public class LicensingTests
{
    [Fact]
    public void LicenseIsNotValidWithoutFileNorWithForgedOneAndUnreadableIsError()
    {
        string licenseFile = Path.GetTempFileName();
        File.Delete(licenseFile);
        // A missing file gives False rather than Error, so the absence of a license is not treated
        // as a fault.
        Assert.Equal(LicenseStatus.False, new LicenseInfo(licenseFile).licenseStatus);

        // Seeding Random with 1 makes the 128 forged signature bytes the same on every run.
        byte[] forgedSignature = new byte[128];
        new Random(1).NextBytes(forgedSignature);
        // The file is well formed and only the signature is wrong, so this checks that a bad
        // signature yields False, not Error.
        File.WriteAllText(licenseFile, "<license><date>2026-12-14</date><signature>" + Spell.Utils.Utils.ToBase64String(forgedSignature) + "</signature></license>");
        Assert.Equal(LicenseStatus.False, new LicenseInfo(licenseFile).licenseStatus);

        File.WriteAllText(licenseFile, "not a licence");
        // Content that cannot be read as a license is the one case expected to give Error.
        Assert.Equal(LicenseStatus.Error, new LicenseInfo(licenseFile).licenseStatus);
    }

    static string repositoryFile(string relativePath)
    {
        // Climbs from the test binaries' folder until the relative path exists. If no ancestor
        // holds it, the walk reaches the root, whose Parent is null, and the loop then throws.
        DirectoryInfo folder = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
        while (!File.Exists(Path.Combine(folder.FullName, relativePath)))
            folder = folder.Parent;
        return Path.Combine(folder.FullName, relativePath);
    }

    [Fact]
    public void ActivationCodeGoesToTheRefusingLicenceSiteAndInstallsNothing()
    {
        ConsoleMan consoleMan = TestInstall.start();
        int port = TestInstall.freePort();
        using (Process site = Process.Start(new ProcessStartInfo("python3", "\"" + repositoryFile("stubs/licence_site.py") + "\" " + port) { UseShellExecute = false }))
        {
            try
            {
                // Polls up to 100 times, 100 ms apart (about ten seconds), for the stub to accept
                // connections. If it never does, the test still goes on and fails at the
                // assertions.
                for (int tries = 0; tries < 100 && !listening(port); tries++)
                    Thread.Sleep(100);
                Licensing.LicenseSiteUrl = "http://127.0.0.1:" + port + "/license";
                List<string> messages = new List<string>();

                // The activation code window gets a made-up code and OK; every other window is
                // taken as a message, recorded and closed.
                Dialogs.answer(() => consoleMan.licenseEnterActCode(), form =>
                {
                    if (form is InputActivationCodeForm)
                    {
                        form.Controls.OfType<TextBox>().Single().Text = "MADE-UP-CODE";
                        form.DialogResult = DialogResult.OK;
                    }
                    else
                    {
                        messages.Add(Dialogs.messageText(form));
                        form.Close();
                    }
                });

                // Exactly one message must appear, and it carries the site's 403 status and its
                // refusal text.
                Assert.Single(messages);
                Assert.Contains("Status: 403", messages[0]);
                Assert.Contains("Activation code refused", messages[0]);
                Assert.False(File.Exists(TestInstall.userDataPath + "splicense.xml"));
                Assert.Equal(LicenseStatus.False, consoleMan.licenseInfo.licenseStatus);
            }
            finally
            {
                // Kill sits in finally so the stub process does not outlive a failed assertion.
                site.Kill();
            }
        }
    }

    static bool listening(int port)
    {
        try
        {
            // A connection succeeds only once the stub is accepting; until then the constructor
            // throws SocketException.
            using (TcpClient client = new TcpClient("127.0.0.1", port))
                return true;
        }
        catch (SocketException)
        {
            return false;
        }
    }

    [Fact]
    public void UnreachableLicenceSiteOffersTheDownloadLink()
    {
        // freePort returns a port it has just released, so the request finds nothing listening
        // there.
        Licensing.LicenseSiteUrl = "http://127.0.0.1:" + TestInstall.freePort() + "/license";
        string licenseFile = Path.GetTempFileName();
        File.Delete(licenseFile);
        string shownText = null;

        Dialogs.answer(() => new Licensing().makePermanentLicense(licenseFile, "CODE"), form =>
        {
            if (form is license.LicenceInstallDlg)
            {
                // Pending window messages are processed before the text box is read.
                Application.DoEvents();
                shownText = form.Controls.OfType<RichTextBox>().Single().Text;
                form.Close();
            }
        });

        // The shown text must hold the site address with the actcode and fingerprint query
        // parameters.
        Assert.Contains(Licensing.LicenseSiteUrl + "?actcode=CODE&fingerprint=", shownText);
        Assert.False(File.Exists(licenseFile));
    }

    static string hex(byte[] bigEndian)
    {
        // Reverses the big-endian bytes into BigInteger's little-endian order and appends a zero
        // byte so the value is read as positive. For example, {0x80} becomes {0x80, 0x00}, which
        // is 128; "x" formats it as "080" and the trim leaves "80".
        return new BigInteger(Enumerable.Reverse(bigEndian).Concat(new byte[] { 0 }).ToArray()).ToString("x").TrimStart('0');
    }

    [Fact]
    public unsafe void RsaManagerDecryptsWhatItsPrivateKeyEncryptedAndKeyStringsRoundTrip()
    {
        RSAParameters key = new RSACryptoServiceProvider(512).ExportParameters(true);
        string modulusHex = hex(key.Modulus);
        // The leading "0" keeps the value positive, because with AllowHexSpecifier a hex string
        // whose first digit is 8 or higher parses as negative.
        string modulusDecimal = BigInteger.Parse("0" + modulusHex, System.Globalization.NumberStyles.AllowHexSpecifier).ToString();

        // Loading and writing back a key must return the same string, in both the hex and the
        // decimal form.
        Assert.Equal(modulusHex, RSAManager.writeKeyHex(RSAManager.loadKeyHex(modulusHex)));
        Assert.Equal(modulusDecimal, RSAManager.writeKey(RSAManager.loadKey(modulusDecimal)));

        byte[] source = System.Text.Encoding.ASCII.GetBytes(Licensing.getCompNameWinProdIdForDateDigBase64("2026-12-14"));
        byte[] encrypted = null;
        byte[] decrypted = null;
        using (RSAManager rsaManager = new RSAManager())
        {
            rsaManager.setModulus(RSAManager.loadKey(modulusDecimal));
            rsaManager.setPrivateKey(RSAManager.loadKeyHex(hex(key.D)));
            rsaManager.setPublicKey(RSAManager.loadKeyHex(hex(key.Exponent)));
            // Encrypts with the private exponent and decrypts with the public one, the direction a
            // signature check uses.
            rsaManager.encryptPrivate(source, &encrypted);
            uint length = rsaManager.dencryptPublic(encrypted, &decrypted);
            // The returned length must equal the source length, so no padding is left in the
            // decrypted bytes.
            Assert.Equal((uint)source.Length, length);
            // Disposed again by using: the keys must not be freed twice.
            rsaManager.Dispose();
        }
        Assert.NotEqual(source, encrypted);
        Assert.Equal(source, decrypted);
    }

    [Fact]
    public void UtilsBase64AndHexFormsAndTheInstallFingerprint()
    {
        byte[] data = { 0xFB, 0xFF };
        Assert.Equal("*-8[", Spell.Utils.Utils.ToBase64String(data));
        Assert.Equal(data, Spell.Utils.Utils.FromBase64String("*-8["));
        // Each byte becomes hex without padding to two digits, and the bytes are joined by colons:
        // 10 gives "a" and 255 gives "ff".
        Assert.Equal("a:ff", Spell.Utils.Utils.BinaryToHex(new byte[] { 10, 255 }));

        string fingerprint = Licensing.getCompNameWinProdIdForDateDigBase64("2026-12-14");
        Assert.Equal(44, fingerprint.Length);
        Assert.EndsWith("[", fingerprint);
        // The fingerprint changes with the date argument, so a license made for one date cannot
        // match another.
        Assert.NotEqual(fingerprint, Licensing.getCompNameWinProdIdForDateDigBase64("2026-12-15"));
    }
}
