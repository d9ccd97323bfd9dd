/*
 * Loads the key=value launch arguments into Args and RoomInfo before the main window is created,
 * then runs that window's message loop on this STA thread.
 */
using System;
using System.Windows.Forms;
using ALVOTECCourseLiving.Model;

namespace ZxAssistantClient
{
    internal static class Program
    {
        /// <summary>
        /// 启动参数为 key=value，如 sdkAppId=1400000001 userId=teacher1 userSig=sig roomId=1001 rt=rt1
        /// </summary>
        [STAThread]
        private static void Main(string[] args)
        {
            Argument.Load(args);
            Application.EnableVisualStyles();
            Application.Run(new MainForm());
        }
    }
}
