/*
 * Appends one line per call, formatted as "HH:mm:ss.fff [LEVEL] message", to a file named after
 * today's date in a Logs folder under the application base directory. The static lock serializes
 * writers within this process. The folder is created again on each write if it is missing. The
 * protected constructor lets Logger.LogHelper derive from this class.
 */
using System;
using System.IO;

namespace ALVOTECCourseLiving.Utils.Logger
{
    /// <summary>
    /// Appends log lines to the file of the day in the Logs folder beside the program.
    /// </summary>
    public class LogHelper
    {
        private static readonly object locker = new object();

        protected LogHelper()
        {
        }

        public static void Info(string msg) => Write("INFO", msg);

        public static void Warn(string msg) => Write("WARN", msg);

        public static void Error(string msg) => Write("ERROR", msg);

        private static void Write(string level, string msg)
        {
            string dicPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs");
            lock (locker)
            {
                Directory.CreateDirectory(dicPath);
                File.AppendAllText(Path.Combine(dicPath, $"{DateTime.Now:yyyy-MM-dd}.log"), $"{DateTime.Now:HH:mm:ss.fff} [{level}] {msg}{Environment.NewLine}");
            }
        }
    }
}
