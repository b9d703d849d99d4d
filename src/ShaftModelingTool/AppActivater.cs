/*
 * Brings to the foreground, via Win32 SetForegroundWindow, the first running process that has a
 * main window and whose name contains the given text, ignoring case.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ShaftModelingTool
{
    public class AppActivater
    {
        // 지정된 프로세스를 전면으로 띄우는 메서드
        public static bool ActivateApplication(string processName)
        {
            // 대소문자를 무시하고 프로세스 이름 검색
            var targetProcess = Process.GetProcesses()
                .Where(p => p.ProcessName.IndexOf(processName, StringComparison.OrdinalIgnoreCase) >= 0);

            foreach (var p in targetProcess)
            {
                IntPtr windowHandle = p.MainWindowHandle;
                // Windowless matches are skipped, and the first windowed match ends the search, so
                // its result is returned even when it is false.
                if (windowHandle != IntPtr.Zero)
                {
                    return SetForegroundWindow(windowHandle);
                }
            }

            return false; // 전면 활성화 실패 시
        }

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);
    }
}
