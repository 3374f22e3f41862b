using System;
using System.Windows;
using System.Windows.Interop;

namespace Rozhlas.Objects
{
    /// <summary>
    /// Exposes a WPF window's native handle as a WinForms IWin32Window so WinForms dialogs can use
    /// it as their owner.
    /// </summary>
    public class Wpf32Window : System.Windows.Forms.IWin32Window
    {
        public IntPtr Handle { get; private set; }

        public Wpf32Window(Window wpfWindow)
        {
            Handle = new WindowInteropHelper(wpfWindow).Handle;
        }
    }
}
