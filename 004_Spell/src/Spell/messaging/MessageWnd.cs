using System;
using System.Windows.Forms;
using spell.messaging;

/// <summary>
/// Signature for showing a tray balloon tip; timeout is passed through as given.
/// </summary>
public delegate void ShowBalloonTipEvent(int timeout, string tipTitle, string tipText, ToolTipIcon tipIcon);

namespace spell.messaging
{
    /// <summary>
    /// Carries a window handle to add to the message window list.
    /// </summary>
    public delegate void AddWndToInnerAppMessageWndListDelegate(IntPtr phwnd);
    public delegate void SimpleEvent();
}
