using System.IO;
using System.Xml;
using Microsoft.Win32;
using spell.messaging;
using Spell.Properties;
using Spell.Security;

public partial class ConsoleMan
{
    /// <summary>
    /// Language files are named after the language, e.g. Languages\en.xml under appPath.
    /// </summary>
    static string C_Lang_LanguagesFolder = "Languages";
    static string C_LogFileName = "ConsoleLog.csv";
    static string C_LicenseSiteNodePath = "/config/License/LicenseSite";

    Spell.Update.Updater updater;

    /// <summary>
    /// Reads the install folder from the registry and sets every field that the other methods
    /// read. Must run before the form is given this ConsoleMan.
    /// </summary>
    public void initialize()
    {
        appPath = (string)Registry.GetValue(C_RegPath_BaseApp_Key, C_RegPath_BaseApp_Val, null);
        userAppDataPath = checkUserApplicationDataFolder();

        rootConfDoc = new XmlDocument();
        rootConfDoc.Load(appPath + consoleConfigFile);
        rootConfElem = rootConfDoc.DocumentElement;

        rootInnerConfDoc = new XmlDocument();
        rootInnerConfDoc.Load(userAppDataPath + innerConfigFile);
        rootInnerConfElem = rootInnerConfDoc.DocumentElement;

        consoleProperties = new SimpleProperties(userAppDataPath + consolePropertiesFile);

        string languageName = consoleProperties.getString(C_Lang_LanguageNameParam);
        if (languageName == null || languageName.Equals(""))
        {
            languageName = C_Lang_DefaultLanguageName;
        }
        GlobalConstants.loadLanguage(appPath + C_Lang_LanguagesFolder + "\\" + languageName + ".xml");

        log = new Spell.Logger.Logger();
        log.addAppender(new Spell.Logger.CSVFileAppender(userAppDataPath + C_LogFileName));
        log.log(0, "Start");

        messagingMan = new MessagingMan();
        messagingMan.setLogger(log);
        messagingMan.ShowSettings += new SimpleEvent(onShowSettings);
        messagingMan.ShowLangSettings += new SimpleEvent(onShowLangSettings);

        object appPathValue = Registry.GetValue(C_RegPath_BaseApp_Key, "SkypePath", null);
        if (appPathValue != null)
        {
            communicationDllFileName = Path.GetDirectoryName(appPathValue.ToString()) + "\\" + C_INJ_DLL_Name;
        }
        loadConfiguredAppPathes(rootConfDoc.DocumentElement);

        licenseFileName = rootConfElem.SelectSingleNode(C_LicenseFileNodePath).InnerText;
        Licensing.LicenseSiteUrl = rootConfElem.SelectSingleNode(C_LicenseSiteNodePath).InnerText;
        FlicenseInfo = new LicenseInfo(userAppDataPath + licenseFileName);

        updater = new Spell.Update.Updater();
        updater.propertiesObject = consoleProperties;
        updater.initializeChecking();
    }

    /// <summary>
    /// Reads the licence file again after a new one was installed, and tells the window.
    /// </summary>
    public void reinitConfigOnActivationCodeChange()
    {
        FlicenseInfo = new LicenseInfo(userAppDataPath + licenseFileName);
        fireLicenseChanged();
    }
}
