// Stand-in for the C++ standard library that the native bridge was linked with:
// the std::list of listener pointers and its helpers, laid out as Module1.NativeBridge.cs reads them
// (32-bit: pointers are 4 bytes). Only what Module1.NativeBridge.cs uses is here.
using System.Runtime.InteropServices;

namespace std
{
  /// <summary>The list: proxy at 0, allocators at 4..16, head node at 20, size at 24.</summary>
  [StructLayout(LayoutKind.Sequential, Size = 28)]
  internal struct list
  {
    /// <summary>Iterator: container proxy at 0, node at 4.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct iterator { }

    /// <summary>Const iterator, the same layout as iterator.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    internal struct const_iterator { }
  }

  /// <summary>List node base (proxy, allocators).</summary>
  [StructLayout(LayoutKind.Sequential, Size = 12)]
  internal struct _List_nod
  {
    /// <summary>Node: next at 0, previous at 4, value at 8.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    internal struct _Node { }
  }

  [StructLayout(LayoutKind.Sequential, Size = 20)] internal struct _List_val { }
  [StructLayout(LayoutKind.Sequential, Size = 16)] internal struct _List_ptr { }
  /// <summary>Container base that owns the auxiliary proxy block at offset 0.</summary>
  [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct _Container_base_aux_alloc_real { }
  /// <summary>Allocators: empty, one byte each.</summary>
  [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct aux_allocator { }
  [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct node_allocator { }
  [StructLayout(LayoutKind.Sequential, Size = 1)] internal struct nodeptr_allocator { }
  /// <summary>Iterator bases: the container proxy pointer.</summary>
  [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct list_iterator_base { }
  [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct iterator_base { }
  /// <summary>Auxiliary proxy block: a pointer back to its container.</summary>
  [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct _Aux_cont { }
  [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct _Container_base_aux { }
  [StructLayout(LayoutKind.Sequential, Size = 4)] internal struct _Iterator_base_aux { }
  /// <summary>A held copy of a C string: its pointer and a null character.</summary>
  [StructLayout(LayoutKind.Sequential, Size = 8)] internal struct _Yarn { }
  /// <summary>std::exception: virtual table and message.</summary>
  [StructLayout(LayoutKind.Sequential, Size = 12)] internal struct exception { }
}

internal partial class Module1
{
  /// <summary>Frees the container's auxiliary proxy block.</summary>
  internal unsafe static void FreeContainerAux(std._Container_base_aux_alloc_real* pThis)
  {
    FreeAllocatedBlock((std.aux_allocator*)((int)pThis + 4), *(std._Aux_cont**)pThis, 1u);
    *(int*)pThis = 0;
  }

  /// <summary>The container that an iterator belongs to, through its proxy.</summary>
  internal unsafe static std._Container_base_aux* GetIteratorContainer(std._Iterator_base_aux* _this)
  {
    return GetContainerBase(*(std._Aux_cont**)_this);
  }

  /// <summary>Allocates _Count list nodes.</summary>
  internal unsafe static std._List_nod._Node* AllocateNodeArray(uint _Count, int hint)
  {
    return (std._List_nod._Node*)Allocate(_Count * 12u);
  }

  /// <summary>Allocates _Count proxy blocks.</summary>
  internal unsafe static std._Aux_cont* AllocateAuxArray(uint _Count, int hint)
  {
    return (std._Aux_cont*)Allocate(_Count * 4u);
  }
}
