/*
 * xUnit tests for the console manager, run against a test install created by TestInstall.start,
 * optionally with a saved language. They check the state right after setup, the settings that are
 * written to preference files and the registry, and the log line format. Some tests capture
 * console output or read private fields to see what the console passed to the messaging layer or
 * scheduled.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Spell.Logger;
using Spell.Properties;
using Spell.Security;
using Xunit;

public class ConsoleTests
{
    [Fact]
    public void SetUpLoadsConfigPreferencesAndTheSavedLanguagesTexts()
    {
        // Created before start, so the assertion shows that constants which already exist are
        // switched to the saved language, not only ones made later.
        StringConstant madeBeforeSetUp = GlobalConstants.newStringConstant("/root/console/form/ApplyButtonText", "Apply");
        ConsoleMan consoleMan = TestInstall.start("ru");

        Assert.Equal("Применить", madeBeforeSetUp.value);
        Assert.Equal("ru", consoleMan.consoleProperties.getString("ConsoleLanguageName"));
        Assert.True(File.Exists(TestInstall.userDataPath + "version_2.3.nfo"));
        Assert.Equal(LicenseStatus.False, consoleMan.licenseInfo.licenseStatus);
        ComboBox languages = new ComboBox();
        consoleMan.loadLanguages(languages);
        // The two items are compared only when there are exactly two, so a wrong count fails the
        // assertion against null instead of throwing.
        Assert.Equal(new object[] { "English", "Русский" }, languages.Items.Count == 2 ? new[] { languages.Items[0], languages.Items[1] } : null);
        // The saved language ru is preselected as the second entry.
        Assert.Equal(1, languages.SelectedIndex);
        Assert.Contains(";Start", File.ReadAllText(TestInstall.userDataPath + "ConsoleLog.csv"));
    }

    [Fact]
    public void ChosenLanguageIsSavedInBothPreferenceFiles()
    {
        ConsoleMan consoleMan = TestInstall.start();
        ComboBox languages = new ComboBox();
        consoleMan.loadLanguages(languages);
        languages.SelectedIndex = 1;

        // Message boxes raised by the call are captured into messages.
        var messages = Dialogs.closingMessages(() => consoleMan.setLanguagAccordingComboBox(languages));

        Assert.Equal(new[] { "New language will be available after Ursa-Speller restart" }, messages);
        Assert.Contains("<ConsoleLanguageName>ru</ConsoleLanguageName>", File.ReadAllText(TestInstall.userDataPath + "ConsolePreferences.xml"));
        Assert.Contains("<InterfaceLanguage>ru</InterfaceLanguage>", File.ReadAllText(TestInstall.userDataPath + "InnerPreferences.xml"));
    }

    [Fact]
    public void AutostartIsWrittenAndRemoved()
    {
        ConsoleMan consoleMan = TestInstall.start();

        // Writes 1 and then 0, reading each back, so both directions of the registry setting are
        // covered.
        consoleMan.setAutoStartToRegistry(1);
        Assert.Equal(1, consoleMan.getAutoStartFromRegistry());
        consoleMan.setAutoStartToRegistry(0);
        Assert.Equal(0, consoleMan.getAutoStartFromRegistry());
        // Removing it again, with no value there, must not throw.
        consoleMan.setAutoStartToRegistry(0);
    }

    [Fact]
    public void LoggerWritesEventsOfItsLevelAsCsvLines()
    {
        string logFile = Path.GetTempFileName();
        Logger logger = new Logger();
        logger.addAppender(new CSVFileAppender(logFile));
        // At level 1, the level-0 event is dropped, as the single remaining line shows.
        logger.setLevel(1);

        logger.log(0, "below the level");
        logger.log(1, "Start destroy");

        string[] lines = File.ReadAllLines(logFile);
        Assert.Single(lines);
        // Each line is level;timestamp with milliseconds;message, separated by semicolons.
        Assert.Matches(new Regex(@"^1;\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\.\d{3};Start destroy$"), lines[0]);
    }

    [Fact]
    public void UpdateCheckIsScheduledOnlyWhenDue()
    {
        // Eight days after the last check a timer is created, and one day after it is not, so the
        // due interval lies between the two.
        Assert.NotNull(updateTimerAfter(DateTime.Now.AddDays(-8)));
        Assert.Null(updateTimerAfter(DateTime.Now.AddDays(-1)));
    }

    static object updateTimerAfter(DateTime lastCheck)
    {
        string file = Path.GetTempFileName();
        // ToString("s") writes the sortable yyyy-MM-ddTHH:mm:ss form.
        File.WriteAllText(file, "<preferences><LastUpdatesCheckDate>" + lastCheck.ToString("s") + "</LastUpdatesCheckDate></preferences>");
        Spell.Update.Updater updater = new Spell.Update.Updater();
        updater.propertiesObject = new SimpleProperties(file);
        updater.initializeChecking();
        // The timer is a private field read by reflection; null means no check was scheduled.
        return typeof(Spell.Update.Updater).GetField("FTimer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(updater);
    }

    [Fact]
    public void SpellingSwitchReachesTheMessengerWithTheHookLibrary()
    {
        ConsoleMan consoleMan = TestInstall.start();
        StringWriter output = new StringWriter();
        TextWriter standardOutput = Console.Out;
        // Console output is redirected to capture what the messenger prints, and restored in
        // finally so that a failure doesn't leave later output going into the StringWriter.
        Console.SetOut(output);
        try
        {
            consoleMan.disableSpelling();
            consoleMan.enableSpelling();
            consoleMan.reloadInnerConfigs();
        }
        finally
        {
            Console.SetOut(standardOutput);
        }

        string library = Path.GetDirectoryName(TestInstall.chatFolder + "chat.exe") + "\\riched20.dll";
        // After spelling is enabled again, reloadConfig reports enabled=True, and each line names
        // riched20.dll in the chat program's folder.
        Assert.Equal(new[] {
            "Messager: enableSpelling library=" + library + " enabled=False",
            "Messager: enableSpelling library=" + library + " enabled=True",
            "Messager: reloadConfig library=" + library + " enabled=True" },
            output.ToString().Trim().Split(new[] { Environment.NewLine }, StringSplitOptions.None));
        Assert.True(consoleMan.getIsSpellingEnabled());
    }

    [Fact]
    public void HookRequestsRaiseConsoleManEvents()
    {
        ConsoleMan consoleMan = TestInstall.start();
        string raised = "";
        consoleMan.OnShowSettings += () => raised += "settings;";
        consoleMan.OnShowLangSettings += () => raised += "languages;";

        // Simulates the hook asking for the two settings windows; both handlers must run, in call
        // order.
        spell.messaging.Locals.messagingMan.fireShowSettings();
        spell.messaging.Locals.messagingMan.fireShowLangSettings();

        Assert.Equal("settings;languages;", raised);
    }
}
