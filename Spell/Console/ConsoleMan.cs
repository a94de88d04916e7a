using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;

using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

using spell.messaging;
using Spell.Properties;
using Spell.Utils;
using Spell.Security;
using Spell.Console;

using Spell.Dictionaries;
using Microsoft.Win32;


namespace Spell.Console
{


    [DebuggerDisplay("Checked={checked}, Name={name}")]
    public class AppDispInfo
    {
        bool _checked;
        public bool @checked { get { return _checked; } set { _checked = value; } }
        string _name;
        public string name { get { return _name; } set { _name = value; } }

    }
}

/// <summary>
/// raise_OnShowBalloonTip passes the arguments on unchanged.
/// </summary>
public delegate void ShowBalloonTipEvent(int timeout, string tipTitle, string tipText, ToolTipIcon tipIcon);

public partial class ConsoleMan : IDisposable
{
    StringConstant newLangAfteRestartWarningText;

    #region members
    /// <summary>
    /// innerConfigFile is resolved under userAppDataPath; AvailableDictionariesFile is resolved
    /// under appPath.
    /// </summary>
    static string consoleConfigFile = "ConsoleConfig.xml";
    static string innerConfigFile = "InnerConfig.xml";
    static string DownloadFolder = "Download";
    static string DictionariesFolder = "Dictionaries";
    static string AvailableDictionariesFile = "AvailableDictionaries.xml";
    static string consolePropertiesFile = "ConsolePreferences.xml";

    static string C_innerPreferencesFileName = "InnerPreferences.xml";

    static string C_RunRegistryValueName = "UrsaSpellChecker";
    /// <summary>
    /// The Run key appears in two forms. The full path is for Registry.GetValue/SetValue and the
    /// relative one for Registry.LocalMachine.OpenSubKey, so both must stay in sync.
    /// </summary>
    static string C_RunRegistryPath = @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows\CurrentVersion\Run";
    static string C_RunRegistryPath_WithoutLocalMachine = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";


    static string C_RegPath_BaseApp_Key = "HKEY_LOCAL_MACHINE\\SOFTWARE\\Ursa Spelling";
    static string C_RegPath_BaseApp_Val = "BasePath";

    /// <summary>
    /// These XPaths are evaluated against rootConfElem.
    /// </summary>
    static string C_LicenseFileNodePath = "/config/License/LicenseFile";
    static string C_LicenseGetActCodeUrlNodePath = "/config/License/GetActCodePage";
    static string C_ManualUrlNodePath = "/config/Help/ManualPage";

    static string C_ConfiguredApplicationsNodePath = "/root/AppPaths";

    static string C_AppPathNodePath = "./App/Path";

    /// <summary>
    /// This file is expected next to the executable whose path loadConfiguredAppPathes reads from
    /// the registry.
    /// </summary>
    static string C_INJ_DLL_Name = "riched20.dll";

    static string C_Lang_LanguageNameParam = "ConsoleLanguageName";
    /// <summary>
    /// Each lang node has name and caption children. The combo box items follow the order of these
    /// nodes.
    /// </summary>
    static string C_Lang_LanguagesListPath = "/config/Interface/languages/lang";
    static string C_Lang_LangNameNodeName = "name";
    static string C_Lang_LangCaptionNodeName = "caption";

    /// <summary>
    /// Used when the saved preference is null or empty.
    /// </summary>
    static string C_Lang_DefaultLanguageName = "en";

    static string C_Lang_InnerParamsLanguageTagName = "InterfaceLanguage";

    static string C_UserAppDataRelPath = @"VeldaRia\UrsaSpelling";

    XmlDocument rootConfDoc;
    XmlNode rootConfElem;

    XmlNodeList virtualKeysNodes;

    XmlDocument rootInnerConfDoc;
    XmlNode rootInnerConfElem;

    MessagingMan messagingMan;

    string appPath;
    string userAppDataPath;
    string communicationDllFileName;

    /// <summary>
    /// This folder under appPath is copied to seed a new user data folder.
    /// </summary>
    static string C_FolderToCopyToUserAppData = "UserData";

    #endregion

    /// <summary>
    /// Copies recursively. File.Copy does not overwrite here, so an existing file in destPath
    /// throws.
    /// </summary>
    private void copyDirectory(string sourcePath, string destPath)
    {
        if (!Directory.Exists(destPath))
        {
            Directory.CreateDirectory(destPath);
        }

        foreach (string file in Directory.GetFiles(sourcePath))
        {
            string dest = Path.Combine(destPath, Path.GetFileName(file));
            File.Copy(file, dest);
        }

        foreach (string folder in Directory.GetDirectories(sourcePath))
        {
            string dest = Path.Combine(destPath, Path.GetFileName(folder));
            copyDirectory(folder, dest);
        }
    }


    /// <summary>
    /// Returns the user data path with a trailing backslash, because callers append file names
    /// directly. appPath is concatenated the same way and must end with a separator.
    /// </summary>
    private string checkUserApplicationDataFolder()
    {
        string res;

        string appData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

        // For example, "<ApplicationData>\VeldaRia\UrsaSpelling\".
        res = appData + @"\" + C_UserAppDataRelPath + @"\";

        if (!Directory.Exists(res))
        {
            copyDirectory(appPath + C_FolderToCopyToUserAppData, res);
        }
        else if (!File.Exists(res + Spell.Security.Licensing.VersionFileName))
        {
            try
            {
                Directory.Delete(res, true);
                copyDirectory(appPath + C_FolderToCopyToUserAppData, res);
            }
            catch (Exception)
            {
                // A folder left half deleted or half copied must not be used: the start fails with
                // the error.
                throw;
            }
        }

        string path = appPath + "splicense.xml";

        // The licence file is copied and overwritten on every call whenever the install folder has
        // one.
        if (File.Exists(path))
        {
            File.Copy(path, res + "splicense.xml", true);
        }

        return res;
    }

    private void fireLicenseChanged()
    {
        raise_OnLicenseChanged();
    }

    private void onShowSettings()
    {
        fireShowSettings();
    }

    private void onShowLangSettings()
    {
        fireShowLangSettings();
    }

    private void fireShowSettings()
    {
        raise_OnShowSettings();
    }
    private void fireShowLangSettings()
    {
        raise_OnShowLangSettings();
    }

    /// <summary>
    /// Warns when the registry value is missing or the DLL is not in the same folder as the
    /// executable the value names.
    /// </summary>
    private void loadConfiguredAppPathes(XmlElement configElement)
    {
        bool shouldReinstallApp = false;

        object path_obj;
        string path_str;

        path_obj = Registry.GetValue(C_RegPath_BaseApp_Key, "SkypePath", null);

        if (path_obj != null)
        {
            path_str = path_obj.ToString();

            if (!File.Exists(Path.GetDirectoryName(path_str) + "\\" + C_INJ_DLL_Name))
            {
                shouldReinstallApp = true;
            }
        }
        else
        {
            shouldReinstallApp = true;
        }


        if (shouldReinstallApp)
        {
            MessageBox.Show("Application is not properly installed(no edit dll in target folder)! Please reinstall it.");
        }


    }
    #region public methods

    public ConsoleMan()
        : base()
    {
        rootConfDoc = null;
        rootConfElem = null;
        virtualKeysNodes = null;
        // Spelling starts enabled. messagingMan, log and the paths are not set here and must be
        // set before the other methods are used.
        isSpellingEnabled = true;

        newLangAfteRestartWarningText = GlobalConstants.newStringConstant("/root/console/form/warning/newLangAfteRestart", "New language will be available after Ursa-Speller restart");
    }

    /// <summary>
    /// Turns spelling off through the messaging layer during shutdown.
    /// </summary>
    public void destroy()
    {
        log.log(0, "Start destroy");

        messagingMan.enableSpelling(communicationDllFileName, false);

        log.log(0, "End destroy");
    }

    private void ManFinalize()
    {
    }

    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            ManFinalize();
        }

    }

    #region IDisposable Members

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    #endregion IDisposable Members

    #region Getters/Setters
    public Spell.Logger.Logger getLogger()
    {
        return log;
    }




    Spell.Logger.Logger log;

    private SimpleProperties _consoleProperties;
    public SimpleProperties consoleProperties
    {
        get
        {
            return _consoleProperties;
        }
        set
        {
            _consoleProperties = value;
        }
    }


    private List<AppDispInfo> _dispAppList;
    public List<AppDispInfo> dispAppList
    {
        get
        {
            return _dispAppList;
        }
        set
        {
            _dispAppList = value;
        }
    }

    bool isSpellingEnabled;

    public bool getIsSpellingEnabled()
    {
        return isSpellingEnabled;
    }

    public void enableSpelling()
    {
        // The flag is set before the call, so it reflects the request even if the call throws.
        isSpellingEnabled = true;

        messagingMan.enableSpelling(communicationDllFileName, true);
    }

    public void disableSpelling()
    {
        isSpellingEnabled = false;

        messagingMan.enableSpelling(communicationDllFileName, false);
    }


    #endregion
    public void reloadInnerConfigs()
    {
        messagingMan.reloadInnerConfigs();
    }

    public void saveInnerConfig()
    {
        // Written under user data, never to the install folder.
        rootInnerConfDoc.Save(userAppDataPath + ConsoleMan.innerConfigFile);
    }

    #region RegistryManagement

    /// <summary>
    /// Returns 1 only if the stored value equals the current executable path exactly
    /// (case-sensitive), so an entry for another copy counts as 0.
    /// </summary>
    public int getAutoStartFromRegistry()
    {
        int res;

        object runValue = Registry.GetValue(C_RunRegistryPath, C_RunRegistryValueName, null);

        if (runValue != null)
        {
            res = (runValue.ToString().Equals(System.Windows.Forms.Application.ExecutablePath)) ? 1 : 0;
        }
        else
        {
            res = 0;
        }

        return res;
    }

    /// <summary>
    /// Nonzero writes the Run value and 0 removes it. Writing under HKEY_LOCAL_MACHINE needs
    /// administrative rights.
    /// </summary>
    public void setAutoStartToRegistry(int autoStart)
    {

        if (autoStart != 0)
        {
            Registry.SetValue(C_RunRegistryPath, C_RunRegistryValueName, System.Windows.Forms.Application.ExecutablePath);
        }
        else
        {
            RegistryKey winRegKey = Registry.LocalMachine.OpenSubKey(C_RunRegistryPath_WithoutLocalMachine, true);
            if (winRegKey != null)
            {
                winRegKey.DeleteValue(C_RunRegistryValueName, false);
                winRegKey.Close();
            }
        }



    }
    #endregion


    #region Language Management
    public void loadLanguages(ComboBox langCB)
    {
        string selectedLanguageName = consoleProperties.getString(C_Lang_LanguageNameParam);

        if (selectedLanguageName == null || selectedLanguageName.Equals(""))
        {
            selectedLanguageName = C_Lang_DefaultLanguageName;
        }

        int currentLanguageIndex = -1;
        langCB.Items.Clear();

        XmlNodeList langNodeList = rootConfElem.SelectNodes(C_Lang_LanguagesListPath);

        for (int i = 0; i < langNodeList.Count; i++)
        {
            XmlNode langNode = langNodeList.Item(i);

            string landCaption = Spell.Utils.XmlUtils.getChildNode(langNode, C_Lang_LangCaptionNodeName).InnerText;

            langCB.Items.Add(landCaption);

            // The first lang node whose name matches wins. If none match, the index stays -1 and
            // nothing is selected.
            if (currentLanguageIndex == -1)
            {
                string langName = Spell.Utils.XmlUtils.getChildNode(langNode, C_Lang_LangNameNodeName).InnerText;

                if (langName.Equals(selectedLanguageName))
                {
                    currentLanguageIndex = i;
                }
            }
        }

        langCB.SelectedIndex = currentLanguageIndex;
    }

    /// <summary>
    /// SelectedIndex selects the lang node in the same order loadLanguages filled the box.
    /// </summary>
    public void setLanguagAccordingComboBox(ComboBox langCB)
    {
        XmlNodeList langNodeList = rootConfElem.SelectNodes(C_Lang_LanguagesListPath);
        XmlNode langNode = langNodeList.Item(langCB.SelectedIndex);

        string langName = Spell.Utils.XmlUtils.getChildNode(langNode, C_Lang_LangNameNodeName).InnerText;

        // The language is stored both in the console preferences and in the inner preferences
        // file. It takes effect after restart.
        this.consoleProperties.setString(C_Lang_LanguageNameParam, langName);
        this.consoleProperties.save();

        XmlDocument innerPrefDoc = new XmlDocument();
        innerPrefDoc.Load(userAppDataPath + C_innerPreferencesFileName);

        Spell.Utils.XmlUtils.setChildElementValue(innerPrefDoc.DocumentElement, C_Lang_InnerParamsLanguageTagName, langName);

        innerPrefDoc.Save(userAppDataPath + C_innerPreferencesFileName);

        MessageBox.Show(newLangAfteRestartWarningText.value, "Ursa-Spelling", MessageBoxButtons.OK, MessageBoxIcon.Information);
    }
    #endregion

    #region License info managing
    public void licenseBye()
    {
        try
        {

            // A missing node or a failed launch ends up in the same message box.
            string prURL = (rootConfElem.SelectSingleNode(ConsoleMan.C_LicenseGetActCodeUrlNodePath)).InnerText;
            Process.Start(prURL);
        }
        catch (Exception e)
        {
            MessageBox.Show("Cann not open webpage: " + e.Message, "Ursa Spelling");
        }
    }

    public void licenseEnterActCode()
    {
        Spell.Security.InputActivationCodeForm actCodeForm = null;

        actCodeForm = new Spell.Security.InputActivationCodeForm();

        if (actCodeForm.ShowDialog() == DialogResult.OK)
        {

            string actCode = actCodeForm.getActivationCode();

            Licensing licManager = new Licensing();

            bool instalResult = false;

            // When this returns false, nothing is shown to the user.
            instalResult = licManager.makePermanentLicense(userAppDataPath + licenseFileName, actCode);

            if (instalResult)
            {
                MessageBox.Show("License is successfully installed", "Ursa Spelling");
                reinitConfigOnActivationCodeChange();
            }
        }

    }
    #endregion

    #region License manag
    public LicenseInfo licenseInfo
    {

        get
        {
            return FlicenseInfo;
        }
    }

    #endregion

    #endregion member functions
    public InstalledDictionaries getInstalledDictionariesControl()
    {
        // A new control replaces the field each time. add_removeDictionaries uses that field, so
        // this must be called first.
        installedDicsControl = new InstalledDictionaries();

        // The download and dictionaries paths are full paths under user data. dictionariesFolder
        // keeps only the relative name.
        installedDicsControl.downloadFolder = userAppDataPath + ConsoleMan.DownloadFolder;
        installedDicsControl.fullDictionariesFolder = userAppDataPath + ConsoleMan.DictionariesFolder;
        installedDicsControl.dictionariesFolder = ConsoleMan.DictionariesFolder;

        installedDicsControl.loadInstalledDictionaries(rootInnerConfElem);

        return installedDicsControl;
    }

    public void add_removeDictionaries()
    {
        XmlDocument availableDictionariesDoc = new XmlDocument();
        // The list of available dictionaries is read from the install folder, not from user data.
        availableDictionariesDoc.Load(appPath + AvailableDictionariesFile);

        DialogResult dr = installedDicsControl.add_removeDictionaries(this.rootInnerConfElem, availableDictionariesDoc.DocumentElement);

        if (dr == DialogResult.OK)
        {
            // The save runs before the reload so the native side reads the updated file.
            this.saveInnerConfig();
            reloadInnerConfigs();
        }
    }

    Spell.Dictionaries.InstalledDictionaries installedDicsControl;
    Spell.Security.LicenseInfo FlicenseInfo;

    string licenseFileName;

    public event spell.messaging.SimpleEvent OnShowSettings;
    protected void raise_OnShowSettings()
    {
        spell.messaging.SimpleEvent c = OnShowSettings;

        if (c != null)
        {
            c();
        }
    }


    public event spell.messaging.SimpleEvent OnShowLangSettings;
    protected void raise_OnShowLangSettings()
    {
        spell.messaging.SimpleEvent c = OnShowLangSettings;

        if (c != null)
        {
            c();
        }
    }

    public event spell.messaging.SimpleEvent OnLicenseChanged;
    protected void raise_OnLicenseChanged()
    {
        spell.messaging.SimpleEvent c = OnLicenseChanged;

        if (c != null)
        {
            c();
        }
    }

    public event ShowBalloonTipEvent OnShowBalloonTip;
    protected void raise_OnShowBalloonTip(int timeout, string tipTitle, string tipText, ToolTipIcon tipIcon)
    {
        ShowBalloonTipEvent c = OnShowBalloonTip;

        if (c != null)
        {
            c(timeout, tipTitle, tipText, tipIcon);
        }
    }

    #region test user control
    public void openManualUrl()
    {
        try
        {
            string prURL = (rootConfElem.SelectSingleNode(ConsoleMan.C_ManualUrlNodePath)).InnerText;
            Process.Start(prURL);
        }
        catch (Exception e)
        {
            MessageBox.Show("Cann not open webpage: " + e.Message, "Ursa Spelling");
        }
    }

    public void addAppPath()
    {
        OpenFileDialog openDlg = new OpenFileDialog();
        openDlg.Filter = "Executables | *.exe";
        openDlg.Title = "Select folder in which app  resides";
        openDlg.InitialDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);

        openDlg.ShowDialog();
    }
    #endregion
}
