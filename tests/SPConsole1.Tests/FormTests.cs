/*
 * xUnit tests that drive the console's main form and its helper dialogs the way a user would,
 * through tray menu items, hook events, the folder dialog and the list of installed applications.
 * Private controls are reached by reflection through field<T>.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using SPConsole1;
using Xunit;

public class FormTests
{
    static T field<T>(object owner, string name)
    {
        // Looks up a non-public instance field by exact name on the runtime type; with a wrong
        // name GetField returns null and the test fails with NullReferenceException.
        return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
    }

    [Fact]
    public void ConsoleStartsInTheTrayAndItsMenuShowsHidesAndExits()
    {
        ConsoleMan consoleMan = TestInstall.start("ru");
        Form1 form = Program.createForm(consoleMan);
        form.Show();
        // Lets pending messages run, so the form is already hidden by the time visibility is
        // checked.
        Application.DoEvents();
        TabControl tabs = field<TabControl>(form, "tabControl1");

        Assert.False(form.Visible);
        Assert.Equal("Показать", field<ToolStripMenuItem>(form, "TrayShowMenuItem").Text);
        // With no licence file the status is False, which is shown with the ru text for it.
        Assert.Equal("Установленная лицензия: нет", field<Label>(form, "licenseStatusLabel").Text);

        // About shows the form and selects the About tab.
        field<ToolStripMenuItem>(form, "TrayAboutMenuItem").PerformClick();
        Assert.True(form.Visible);
        Assert.Same(field<TabPage>(form, "aboutTabPage"), tabs.SelectedTab);
        Assert.StartsWith("Версия: 2.3", field<RichTextBox>(form, "aboutRichTextBox").Text);

        field<ToolStripMenuItem>(form, "TrayHideMenuItem").PerformClick();
        Assert.False(form.Visible);
        // The language-settings request from the hook shows the hidden form on the Dictionaries
        // tab.
        spell.messaging.Locals.messagingMan.fireShowLangSettings();
        Assert.True(form.Visible);
        Assert.Same(field<TabPage>(form, "dictionariesTabPage"), tabs.SelectedTab);
        spell.messaging.Locals.messagingMan.fireShowSettings();
        Assert.Same(field<TabPage>(form, "generalTabPage"), tabs.SelectedTab);

        field<ToolStripMenuItem>(form, "TrayExitMenuItem").PerformClick();
        // Exit disposes the form and clears the tray icon, and the log ends with the destroy
        // entry.
        Assert.True(form.IsDisposed);
        Assert.Null(field<NotifyIcon>(form, "notifyIcon1").Icon);
        Assert.EndsWith(";End destroy", File.ReadAllText(TestInstall.userDataPath + "ConsoleLog.csv").Trim());
    }

    [Fact]
    public void AddAppPathOpensTheFileDialogForAnApplication()
    {
        ConsoleMan consoleMan = TestInstall.start();
        string title = null;

        Dialogs.answer(() => consoleMan.addAppPath(), form =>
        {
            title = form.Text;
            form.Close();
        });

        // The double space is part of the expected caption.
        Assert.Equal("Select folder in which app  resides", title);
    }

    [Fact]
    public void NewAppFolderFormListsTheInstalledApplications()
    {
        const string uninstallKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";
        // A temporary uninstall key, removed again in finally; writing under HKLM needs
        // administrator rights.
        Registry.LocalMachine.CreateSubKey(uninstallKey + @"\spconsoletestapp").Close();
        try
        {
            NewAppFolderForm form = new NewAppFolderForm();
            form.Show();
            Assert.Contains("spconsoletestapp", field<CheckedListBox>(form, "checkedListBox1").Items.Cast<object>());
            form.Close();
        }
        finally
        {
            Registry.LocalMachine.DeleteSubKeyTree(uninstallKey + @"\spconsoletestapp");
        }
    }
}
