/*
 * Sends IM messages through the shared SdkManager.Tic, passing each TicImType as an int. The C2C
 * variants address userId; the group and board variants pass null as the recipient. Each callback
 * is handed over as its Invoke method group, so a null callback throws while the arguments are
 * built, before SendMessage runs.
 */
using ALVOTECCourseLiving.Defination;
using ALVOTECCourseLiving.Model;

namespace ALVOTECCourseLiving.BLL
{
    /// <summary>
    /// IM 消息发送：单聊发给 userId，群消息发给教室内其他成员
    /// </summary>
    public static class IMWrapper
    {
        public static void SendTextMessage(string userId, string text, TicWrapperCallback callback)
        {
            SdkManager.Tic.SendMessage((int)TicImType.StringC2CTextMsg, userId, text, callback.Invoke);
        }

        public static void SendGroupTextMessage(string text, TicWrapperCallback callback)
        {
            SdkManager.Tic.SendMessage((int)TicImType.StringGroupTextMsg, null, text, callback.Invoke);
        }

        public static void SendCustomMessage(string userId, string msg, TicWrapperCallback callback)
        {
            SdkManager.Tic.SendMessage((int)TicImType.StringC2CCustomMsg, userId, msg, callback.Invoke);
        }

        public static void SendGroupCustomMessage(string msg, TicWrapperCallback callback)
        {
            SdkManager.Tic.SendMessage((int)TicImType.StringGroupCustomMsg, null, msg, callback.Invoke);
        }

        /// <summary>
        /// Board messages go like group messages, with a null recipient but their own type value.
        /// </summary>
        public static void SendBoardMessage(string msg, TicWrapperCallback callback)
        {
            SdkManager.Tic.SendMessage((int)TicImType.StringBoardMsg, null, msg, callback.Invoke);
        }
    }
}
