// Stand-in for the native messenger (Messager) that reaches the spelling hook inside the chat
// program through the hook library; neither can be had here. It keeps the library's name and
// the spelling state in unmanaged memory and tells on standard output what it was asked.
using System;
using System.Runtime.InteropServices;

namespace spell.messaging
{
    public unsafe struct Messager
    {
        IntPtr libraryName;
        int spellingEnabled;

        public void enableSpelling(string dllFileName, bool enable)
        {
            if (libraryName != IntPtr.Zero)
                Marshal.FreeHGlobal(libraryName);
            libraryName = Marshal.StringToHGlobalUni(dllFileName);
            spellingEnabled = enable ? 1 : 0;
            System.Console.WriteLine("Messager: enableSpelling library={0} enabled={1}", dllFileName, enable);
        }

        public void reloadConfig()
        {
            System.Console.WriteLine("Messager: reloadConfig library={0} enabled={1}",
                Marshal.PtrToStringUni(libraryName), spellingEnabled != 0);
        }

        public void destruct()
        {
            if (libraryName != IntPtr.Zero)
                Marshal.FreeHGlobal(libraryName);
            libraryName = IntPtr.Zero;
            System.Console.WriteLine("Messager: destroyed");
        }
    }

    public partial class MessagingMan
    {
        static unsafe Messager* Messager_ctor()
        {
            Messager* messager = (Messager*)Marshal.AllocHGlobal(sizeof(Messager));
            *messager = new Messager();
            return messager;
        }

        static unsafe void Messager_dtor(Messager* messager)
        {
            messager->destruct();
            Marshal.FreeHGlobal((IntPtr)messager);
        }
    }
}
