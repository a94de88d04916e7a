/*
 * Declares a delegate type that takes a window handle and returns nothing.
 */
using System;
using System.Windows.Forms;
using spell.messaging;

namespace spell.messaging
{
    public delegate void AddWndToInnerAppMessageWndListDelegate(IntPtr phwnd);
}
