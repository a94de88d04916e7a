/*
 * Links a Windows Forms menu item or context menu strip to native menu pointers, and forwards item
 * clicks to Module1.
 */
using System;
using System.Windows.Forms;

namespace Spell.Menu
{
  public class DNMContainer
  {
    public DNMContainerType containerType;
    public ToolStripMenuItem menuItem;
    public unsafe NCMenuItem* ncMenuItem;
    public unsafe NCContextMenu* ncContexMenu;
    public ContextMenuStrip contextMenuStrip;

    /// <summary>
    /// Reads ncMenuItem only when the click fires, so it must be assigned before the first click.
    /// </summary>
    public unsafe void menuToolStripMenuItem_Click(object sender, EventArgs e)
    {
      Module1.HandleMenuItemClick(ncMenuItem);
    }
  }
}
