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

      Form1 form = new Form1();
      form.setConsoleMan(consoleMan);
      Application.Run(form);
    }
  }
}
