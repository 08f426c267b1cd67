// Stand-in for the PDSA library, which can't be had: PDSA.Common, written from its callers in
// KidsSong and OnlineVideo.
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Runtime.InteropServices;
using System.Windows.Input;

namespace PDSA.Common
{
    public class PDSACommonBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// Folders without a trailing separator: callers append "\\name".
    /// </summary>
    public static class PDSAFileCommon
    {
        public static string GetCurrentDirectory()
        {
            return Environment.CurrentDirectory.TrimEnd('\\', '/');
        }

        public static string GetExeDirectory()
        {
            return AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/');
        }
    }

    public static class PDSAGlobal
    {
        /// <summary>
        /// Appends a line to gpkidslog.txt in the exe's folder, the file KidsSong deletes at start.
        /// </summary>
        public static void Log(string text)
        {
            try
            {
                File.AppendAllText(PDSAFileCommon.GetExeDirectory() + "\\gpkidslog.txt",
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + text + Environment.NewLine);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }

        public static void WebOpenURL(string url)
        {
            Process.Start(url);
        }
    }

    /// <summary>
    /// The wave output volume of this process, from 0 to 1.
    /// </summary>
    public static class PDSAVolume
    {
        [DllImport("winmm.dll")]
        static extern int waveOutGetVolume(IntPtr hwo, out uint dwVolume);

        [DllImport("winmm.dll")]
        static extern int waveOutSetVolume(IntPtr hwo, uint dwVolume);

        public static double GetVolume()
        {
            uint dwVolume;
            waveOutGetVolume(IntPtr.Zero, out dwVolume);
            return (dwVolume & 0xFFFF) / (double)0xFFFF;
        }

        public static void SetVolume(double volume)
        {
            uint nChannel = (uint)(Math.Max(0, Math.Min(1, volume)) * 0xFFFF);
            waveOutSetVolume(IntPtr.Zero, (nChannel << 16) | nChannel);
        }
    }

    /// <summary>
    /// Shows the wait cursor until it is disposed.
    /// </summary>
    public class WaitCursor : IDisposable
    {
        readonly Cursor _previousCursor;

        public WaitCursor()
        {
            _previousCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
        }

        public void Dispose()
        {
            Mouse.OverrideCursor = _previousCursor;
        }
    }

    public static class PDSAWindow
    {
        [DllImport("user32.dll")]
        public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        [DllImport("user32.dll")]
        public static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
    }

    public static class PDSASystem
    {
        [DllImport("user32.dll")]
        public static extern bool SetCursorPos(int x, int y);

        [DllImport("user32.dll")]
        public static extern void mouse_event(int dwFlags, int dx, int dy, int cButtons, int dwExtraInfo);

        /// <summary>
        /// Turns the computer off.
        /// </summary>
        public static void Shutdown()
        {
            ProcessStartInfo startInfo = new ProcessStartInfo("shutdown", "/s /t 0");
            startInfo.CreateNoWindow = true;
            startInfo.UseShellExecute = false;
            Process.Start(startInfo);
        }

        /// <summary>
        /// The first processor's id, or "" when it can't be read.
        /// </summary>
        public static string GetProcessorID()
        {
            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT ProcessorId FROM Win32_Processor"))
                {
                    foreach (ManagementBaseObject processor in searcher.Get())
                    {
                        return Convert.ToString(processor["ProcessorId"]).Trim();
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
            return "";
        }
    }

    public static class PDSATaskbar
    {
        [StructLayout(LayoutKind.Sequential)]
        struct RECT
        {
            public int Left, Top, Right, Bottom;
        }

        [DllImport("user32.dll")]
        static extern bool GetWindowRect(IntPtr hWnd, out RECT lpRect);

        /// <summary>
        /// The taskbar's rectangle in device pixels; empty when there is no taskbar.
        /// </summary>
        public static System.Windows.Rect GetTaskbarRect()
        {
            RECT rc;
            IntPtr hwndTaskbar = PDSAWindow.FindWindow("Shell_TrayWnd", null);
            if (hwndTaskbar == IntPtr.Zero || !GetWindowRect(hwndTaskbar, out rc))
                return new System.Windows.Rect(0, 0, 0, 0);
            return new System.Windows.Rect(rc.Left, rc.Top, rc.Right - rc.Left, rc.Bottom - rc.Top);
        }
    }

    public static class Unmanaged
    {
        [DllImport("user32.dll", EntryPoint = "IsWindow")]
        public static extern bool ApiIsWindow(IntPtr hWnd);

        [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
        public static extern bool ApiSetForegroundWindow(IntPtr hWnd);
    }
}
