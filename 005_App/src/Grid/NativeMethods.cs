using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace App.Grid
{
    /// <summary>
    /// The user32/gdi32 calls the 005 controls make. Painting (BeginPaint, EndPaint, BitBlt) goes
    /// to user32/gdi32 on Windows only; elsewhere BeginPaint is a plain stand-in that reports an
    /// empty paint area, so callers fall back to the normal paint path. The system parameter and
    /// the version-resource names are read with the managed Windows Forms calls.
    /// </summary>
    internal static class NativeMethods
    {
        internal enum ResourceKey
        {
            tc,
            tD
        }

        [StructLayout(LayoutKind.Sequential)]
        internal struct Rect
        {
            public int Left;
            public int Top;
            public int sf;
            public int sG;
        }

        /// <summary>
        /// PAINTSTRUCT.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        internal struct EY
        {
            public IntPtr Hdc;
            public int Erase;
            public Rect TC;
            public int Restore;
            public int IncUpdate;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public byte[] Reserved;
        }

        private static bool IsWindows
        {
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
        }

        /// <summary>
        /// BeginPaint.
        /// </summary>
        public static IntPtr A(IntPtr hwnd, ref EY paint)
        {
            if (!IsWindows)
            {
                paint = new EY();
                return IntPtr.Zero;
            }
            return BeginPaint(hwnd, ref paint);
        }

        /// <summary>
        /// EndPaint.
        /// </summary>
        public static bool a(IntPtr hwnd, ref EY paint)
        {
            if (!IsWindows)
                return true;
            return EndPaint(hwnd, ref paint);
        }

        /// <summary>
        /// BitBlt.
        /// </summary>
        public static bool A(IntPtr hdc, int x, int y, int width, int height, IntPtr hdcSource, int xSource, int ySource, int rop)
        {
            return BitBlt(hdc, x, y, width, height, hdcSource, xSource, ySource, rop);
        }

        /// <summary>
        /// SystemParametersInfo; the only action asked for is SPI_GETFONTSMOOTHINGTYPE (8202).
        /// </summary>
        public static bool A(int action, int parameter, out int value, int winIni)
        {
            value = SystemInformation.FontSmoothingType;
            return true;
        }

        /// <summary>
        /// SendMessage; the one message sent is WM_SETREDRAW (11), which has no managed
        /// counterpart, so elsewhere than on Windows the control keeps drawing.
        /// </summary>
        public static IntPtr SendMessage(IntPtr hwnd, int message, int wParam, int lParam)
        {
            if (!IsWindows)
                return IntPtr.Zero;
            return SendMessageW(hwnd, message, (IntPtr)wParam, (IntPtr)lParam);
        }

        /// <summary>
        /// The product (tc) or company (tD) name from the program's version resource.
        /// </summary>
        public static string A(ResourceKey key)
        {
            return key == ResourceKey.tc ? Application.ProductName : Application.CompanyName;
        }

        [DllImport("user32.dll")]
        private static extern IntPtr BeginPaint(IntPtr hwnd, ref EY paint);

        [DllImport("user32.dll")]
        private static extern bool EndPaint(IntPtr hwnd, ref EY paint);

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessageW(IntPtr hwnd, int message, IntPtr wParam, IntPtr lParam);

        [DllImport("gdi32.dll")]
        private static extern bool BitBlt(IntPtr hdc, int x, int y, int width, int height, IntPtr hdcSource, int xSource, int ySource, int rop);
    }
}
