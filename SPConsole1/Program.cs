using System;
using System.Windows.Forms;

namespace SPConsole1
{
  static class Program
  {
    /// <summary>
    /// Sets up the ConsoleMan, then runs the console's window, which starts in the tray.
    /// </summary>
    [STAThread]
    static void Main()
    {
      Application.EnableVisualStyles();
      Application.SetCompatibleTextRenderingDefault(false);

      ConsoleMan consoleMan = new ConsoleMan();
      consoleMan.initialize();

      Application.Run(createForm(consoleMan));
    }

    /// <summary>
    /// The window starts out of the taskbar, as Form1_Load wants it. Under Mono, changing
    /// ShowInTaskbar in Load remakes the minimized window's handle and waits for it to be mapped,
    /// which never happens; set here, before the handle exists, Load's change is no change.
    /// </summary>
    internal static Form1 createForm(ConsoleMan consoleMan)
    {
      Form1 form = new Form1();
      form.ShowInTaskbar = false;
      form.setConsoleMan(consoleMan);
      return form;
    }
  }
}
