/*
 * Builds a throwaway installation for each test and drives modal windows. start copies the shipped
 * data from the test binaries' folder into a new temp folder. It then points the config
 * environment variable and the program's registry values at that folder, and only after that
 * creates and initializes the ConsoleMan. The registry values found before the first start are
 * saved once and, when the app domain unloads, written back, or deleted if they were absent.
 * Dialogs polls the open forms with a timer on the test thread while the action blocks in its
 * modal loop, and it answers each newly visible window once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh install folder (the shipped data), user data folder and chat program folder for each
/// test, registered as the installer does; the registry values are put back when the tests end.
/// </summary>
static class TestInstall
{
    const string BaseKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\Ursa Spelling";
    /// <summary>
    /// Stays null until the first start, which is how saveRegistryOnce knows it has already run.
    /// </summary>
    static Dictionary<string, object> savedValues;

    /// <summary>
    /// These paths are set again by every start call and are read by the tests afterwards.
    /// </summary>
    public static string appPath;
    public static string userDataPath;
    public static string chatFolder;

    public static ConsoleMan start(string languageName = "en")
    {
        saveRegistryOnce();
        // A GUID in the folder name gives each call its own root, so no test sees an earlier
        // test's files.
        string root = Path.Combine(Path.GetTempPath(), "spconsole-test-" + Guid.NewGuid().ToString("N"));
        appPath = root + "/install/";
        chatFolder = root + "/chat/";
        Directory.CreateDirectory(appPath);
        Directory.CreateDirectory(chatFolder);
        File.WriteAllText(chatFolder + "riched20.dll", "");
        string shipped = AppDomain.CurrentDomain.BaseDirectory;
        foreach (string name in new[] { "ConsoleConfig.xml", "AvailableDictionaries.xml" })
            File.Copy(Path.Combine(shipped, name), appPath + name);
        foreach (string folder in new[] { "Languages", "UserData" })
            copyFolder(Path.Combine(shipped, folder), appPath + folder);
        // Swaps the ">en<" text in the preferences for the requested language; with the default
        // "en" the file is unchanged.
        File.WriteAllText(appPath + "UserData/ConsolePreferences.xml",
            File.ReadAllText(appPath + "UserData/ConsolePreferences.xml").Replace(">en<", ">" + languageName + "<"));

        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", root + "/config");
        // The user data folder the tests expect, placed under the config root set above.
        userDataPath = root + "/config/VeldaRia/UrsaSpelling/";
        Registry.SetValue(BaseKey, "BasePath", appPath);
        Registry.SetValue(BaseKey, "SkypePath", chatFolder + "chat.exe");

        // The ConsoleMan is created only after the files, environment and registry are in place,
        // so that it reads them during initialize.
        ConsoleMan consoleMan = new ConsoleMan();
        consoleMan.initialize();
        return consoleMan;
    }

    public static int freePort()
    {
        // Port 0 lets the system pick a free port. The listener is stopped at once, so the port is
        // free but not reserved.
        System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        probe.Start();
        int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    static void copyFolder(string source, string dest)
    {
        Directory.CreateDirectory(dest);
        // Copies only the top-level files; subfolders are not copied.
        foreach (string file in Directory.GetFiles(source))
            File.Copy(file, Path.Combine(dest, Path.GetFileName(file)));
    }

    static void saveRegistryOnce()
    {
        if (savedValues != null)
            return;
        savedValues = new Dictionary<string, object>();
        foreach (string name in new[] { "BasePath", "SkypePath" })
            savedValues[name] = Registry.GetValue(BaseKey, name, null);
        AppDomain.CurrentDomain.DomainUnload += (s, e) =>
        {
            foreach (KeyValuePair<string, object> value in savedValues)
            {
                if (value.Value != null)
                    Registry.SetValue(BaseKey, value.Key, value.Value);
                else
                    using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Ursa Spelling", true))
                        key.DeleteValue(value.Key, false);
            }
        };
    }
}

/// <summary>
/// Answers the modal windows that open while an action runs: a WinForms timer on the test's
/// thread hands each new window to the answer once.
/// </summary>
static class Dialogs
{
    public static void answer(Action action, Action<Form> answerWindow)
    {
        // Windows open before the action starts are marked as known, so they are never answered.
        HashSet<Form> known = new HashSet<Form>(Application.OpenForms.Cast<Form>());
        // A WinForms timer ticks on this thread only while a message loop runs, which is the case
        // inside the modal dialogs the action opens.
        using (Timer timer = new Timer())
        {
            timer.Interval = 100;
            timer.Tick += (s, e) =>
            {
                // The list is copied first because the answer may close forms, which changes
                // OpenForms during the loop.
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    // Add returns true only the first time a form is seen, so each visible window
                    // is answered once.
                    if (form.Visible && known.Add(form))
                        answerWindow(form);
                }
            };
            timer.Start();
            action();
        }
    }

    /// <summary>
    /// Runs the action, closing every message box; returns their texts.
    /// </summary>
    public static List<string> closingMessages(Action action)
    {
        List<string> texts = new List<string>();
        answer(action, form =>
        {
            // Message boxes are matched by type name, and any other window is left open.
            if (form.GetType().Name == "MessageBoxForm")
            {
                texts.Add(messageText(form));
                form.Close();
            }
        });
        return texts;
    }

    public static string messageText(Form messageBox)
    {
        // Reads the message from the private msgbox_text field when it exists; otherwise it falls
        // back to the form's Text.
        System.Reflection.FieldInfo field = messageBox.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        return (field != null) ? (string)field.GetValue(messageBox) : messageBox.Text;
    }
}
