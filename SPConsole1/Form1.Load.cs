using System;

namespace SPConsole1
{
  public partial class Form1
  {
    private bool loadRaised;

    /// <summary>
    /// Load is raised once, as on Windows. Mono raises it again each time the handle is remade
    /// (showWindow's ShowInTaskbar does that), and Form1_Load would then minimize the shown
    /// window again.
    /// </summary>
    protected override void OnLoad(EventArgs e)
    {
      if (loadRaised)
        return;
      loadRaised = true;
      base.OnLoad(e);
    }
  }
}
