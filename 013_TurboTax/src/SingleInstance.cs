/*
 * Looks for another process that has the same name and was started from the same directory as the
 * current executable. If it finds one, it brings that process's main window forward and restores
 * it. The scan stops at the first such process. If reading a same-named process's module path
 * throws Win32Exception, that process is taken to belong to another user and the scan ends there.
 * The returned state tells the caller which of the three cases applied.
 */
using System;
using System.Linq;
using System.Diagnostics;
using Intuit.Dalvevik.Map;
using System.IO;
using Intuit.Dalvevik.Map.Win32;

namespace TurboTax
{
    static class SingleInstance
    {
        public enum SingleInstanceStates
        {
            NotRunning,
            RunningAsSameUser,
            RunningAsDifferentUser
        }

        public static SingleInstanceStates ActivateOriginalInstance()
        {
            // Stays NotRunning unless the loop finds a match or hits a process it cannot read.
            SingleInstanceStates singleInstanceStates = SingleInstanceStates.NotRunning;


            Process currentProcess = Process.GetCurrentProcess();
            string currentProcessName = currentProcess.ProcessName;
            string currentProcessDirName;

            // Our own MainModule is read outside any try block, so a failure here goes straight to
            // the caller.
            currentProcessDirName = Path.GetDirectoryName(currentProcess.MainModule.FileName);

            //
            // Need to look accross all processes
            //
            Process[] allProcesses = Process.GetProcesses();

            foreach (Process curProcess in allProcesses)
            {
                //
                // Make sure this isn't us
                //
                if (curProcess.Id == currentProcess.Id)
                {
                    continue;
                }

                //
                // Compare the process name first which cheaper than getting
                // the process directory name
                //
                string curProcessName = curProcess.ProcessName;

                if (currentProcessName != curProcessName)
                {
                    continue;
                }

                string curProcessDirName;

                // The directory check comes after this block. So any same-named process whose
                // module cannot be read ends the scan as RunningAsDifferentUser, even one started
                // from another directory.
                try
                {
                    curProcessDirName = Path.GetDirectoryName(curProcess.MainModule.FileName);
                }
                catch (System.ComponentModel.Win32Exception wEx)
                {
                    Logger.Instance().Error(wEx);

                    Logger.Instance().Info("SingleInstance.ActivateOriginalInstance assuming that we are already running as another user");

                    singleInstanceStates = SingleInstanceStates.RunningAsDifferentUser;

                    break;
                }

                //
                // Compare the process path name next we have two processes running the same
                // name from different directories which is possible
                //
                if (currentProcessDirName != curProcessDirName)
                {
                    continue;
                }

                //
                //    Bring the process to the front
                //
                if (curProcess.MainWindowHandle != IntPtr.Zero)
                {
                    // If the match has no main window handle (zero), it is still reported as
                    // RunningAsSameUser, just without being activated.
                    NativeMethods.SetForegroundWindow (curProcess.MainWindowHandle);
                    NativeMethods.ShowWindow (curProcess.MainWindowHandle,
                        NativeTypes.WindowShowStyle.Restore);
                }

                //
                // set singleInstanceState and break out of loop
                //
                singleInstanceStates = SingleInstanceStates.RunningAsSameUser;

                break;
            }

            return singleInstanceStates;
        }
    }
}
