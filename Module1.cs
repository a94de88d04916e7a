using System.Windows.Forms;
using Spell.Menu;

internal partial class Module1
{
    /// <summary>
    /// An update check is due once this many days have passed since the last one.
    /// </summary>
    internal const int MaxDaysWithoutUpdating = 7;

    /// <summary>
    /// A due update check runs this many seconds after start.
    /// </summary>
    internal const int SecondsToCheckUpdatesAfterStart = 60;

    /// <summary>
    /// The counterpart of CreateContextMenu: the item gets its container and ToolStripMenuItem,
    /// its list index at offset 0, a zero tag and an empty listener list at offset 8.
    /// </summary>
    internal unsafe static Spell.Menu.NCMenuItem* CreateMenuItem(Spell.Menu.NCMenuItem* _this)
    {
        DNMContainer container = new DNMContainer();
        container.containerType = DNMContainerType.dnmMenuItem;
        container.ncMenuItem = _this;
        container.menuItem = new ToolStripMenuItem();
        container.menuItem.Click += new System.EventHandler(container.menuToolStripMenuItem_Click);
        Globals.dnmContainerList.Add(container);
        *(int*)_this = Globals.dnmContainerList.Count - 1;
        *(int*)((int)_this + 4) = 0;

        // The list owns an auxiliary block pointing back at it and a head node linked to itself.
        std.list* list = (std.list*)((int)_this + 8);
        std._Aux_cont* aux = AllocateContainerAux((std.aux_allocator*)((int)list + 4), 1u);
        SetContainerBase(aux, (std._Container_base_aux*)list);
        *(std._Aux_cont**)list = aux;
        std._List_nod._Node* head = AllocateNodes((std.node_allocator*)((int)list + 8), 1u);
        ConstructNodePtr((std.nodeptr_allocator*)((int)list + 12), GetNodeHandle(head), &head);
        ConstructNodePtr((std.nodeptr_allocator*)((int)list + 12), GetNodeNext(head), &head);
        *(std._List_nod._Node**)((int)list + 20) = head;
        *(int*)((int)list + 24) = 0;
        return _this;
    }

    /// <summary>
    /// Calls every listener of the clicked item, from the first node to the head.
    /// </summary>
    internal unsafe static void HandleMenuItemClick(Spell.Menu.NCMenuItem* item)
    {
        std.list* list = (std.list*)((int)item + 8);
        std.list.iterator current;
        std.list.iterator end;
        ListInsertBefore(list, &current);
        ListInsertHead(list, &end);
        while (IteratorNotEqual((std.list.const_iterator*)&current, (std.list.const_iterator*)&end))
        {
            MenuItemListener.onMenuItemClick(*GetListItemListener(&current), item);
            AdvanceListItem(&current);
        }
    }

    /// <summary>
    /// The menu item's destructor: clears and frees its listener list and releases its
    /// ToolStripMenuItem. The container stays in the list so that other indices keep their place.
    /// </summary>
    internal unsafe static void MenuItemDestructor(Spell.Menu.NCMenuItem* item)
    {
        std.list* list = (std.list*)((int)item + 8);
        ClearList(list);
        ClearListBase((std._List_val*)list);
        DNMContainer container = Globals.dnmContainerList[*(int*)item];
        container.menuItem.Dispose();
        container.menuItem = null;
        container.ncMenuItem = null;
    }

    /// <summary>
    /// The context menu's destructor: releases its ContextMenuStrip.
    /// </summary>
    internal unsafe static void ContextMenuDestructor(Spell.Menu.NCContextMenu* menu)
    {
        DNMContainer container = Globals.dnmContainerList[*(int*)menu];
        container.contextMenuStrip.Dispose();
        container.contextMenuStrip = null;
        container.ncContexMenu = null;
    }
}
