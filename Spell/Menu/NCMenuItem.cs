using System.Runtime.InteropServices;

namespace Spell.Menu
{
  /// <summary>
  /// The native menu item as Module1 reads it: the index into Globals.dnmContainerList at offset
  /// 0, the tag at offset 4 and the list of MenuItemListener pointers (a std.list) at offset 8.
  /// </summary>
  [StructLayout(LayoutKind.Explicit, Size = 36)]
  public unsafe struct NCMenuItem
  {
    [FieldOffset(0)] public int index;
    [FieldOffset(4)] public int tag;
    [FieldOffset(8)] internal std.list listeners;
  }

  /// <summary>
  /// The native context menu: the list index at offset 0 and the tag at offset 4.
  /// </summary>
  [StructLayout(LayoutKind.Explicit, Size = 8)]
  public struct NCContextMenu
  {
    [FieldOffset(0)] public int index;
    [FieldOffset(4)] public int tag;
  }

  public enum DNMContainerType
  {
    dnmMenuItem = 0,
    dnmContexMenu = 1
  }

  /// <summary>
  /// A native listener: its first pointer is its virtual table, whose first slot is the click
  /// handler that receives the clicked item.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, Size = 4)]
  public unsafe struct MenuItemListener
  {
    public static void onMenuItemClick(MenuItemListener* listener, NCMenuItem* item)
    {
      void** vtable = *(void***)listener;
      ((delegate* unmanaged[Thiscall]<MenuItemListener*, NCMenuItem*, void>)vtable[0])(listener, item);
    }
  }
}
