/*
 * Kills every process with the given name. A failure is logged rather than thrown, and the loop
 * moves on to the next process.
 */
using System;
using System.Diagnostics;
using System.Linq;
using ALVOTECCourseLiving.Utils.Logger;

namespace ALVOTECCourseLiving.Utils
{
    public static class ProcessManager
    {
        /// <summary>
        /// Kills every process of that name, this one last.
        /// </summary>
        public static void KillProcess(string name)
        {
            int currentId = Process.GetCurrentProcess().Id;
            // Ordering by a bool puts false first, so the current process comes last; killing it
            // earlier would end the loop before the others are killed.
            foreach (var process in Process.GetProcessesByName(name).OrderBy(p => p.Id == currentId))
            {
                try
                {
                    process.Kill();
                }
                catch (Exception ex)
                {
                    LogHelper.Error($"结束进程失败 {name}：{ex.Message}");
                }
            }
        }
    }
}
