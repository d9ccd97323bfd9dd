/*
 * Forwards classroom calls to one TICManager and fills in the account and room from RoomInfo.
 * SdkAppId, UserId, UserSig and RoomId must therefore be set, normally by Argument.Load, before
 * these methods run. Each listener or callback is passed as its Invoke method group, so a null one
 * throws before the SDK is called.
 */
using ALVOTECCourseLiving.Defination;
using ALVOTECCourseLiving.Model;
using ALVOTECCourseLiving.Utils.Logger;
using TicSdk;

namespace ALVOTECCourseLiving.BLL
{
    /// <summary>
    /// The classroom SDK (IM, TRTC, whiteboard) for the account and room of RoomInfo.
    /// </summary>
    public static class SdkManager
    {
        /// <summary>
        /// Created once when the class is first used; IMWrapper sends through this same instance,
        /// which is why the field is internal.
        /// </summary>
        internal static readonly TICManager Tic = new TICManager();

        public static void InitTicSdk(TicCommonCallback listener, TicWrapperCallback callback)
        {
            Tic.Init(RoomInfo.SdkAppId, listener.Invoke, callback.Invoke);
        }

        public static void InitMessageCallback(TicIMCallback callback)
        {
            Tic.AddMessageListener(callback.Invoke);
        }

        public static void Login(TicWrapperCallback callback)
        {
            Tic.Login(RoomInfo.UserId, RoomInfo.UserSig, callback.Invoke);
        }

        /// <summary>
        /// 音量提示间隔（毫秒）
        /// </summary>
        public static void enableVoice(int interval)
        {
            Tic.EnableAudioVolumeEvaluation(interval);
        }

        public static void CreateClassroom(TicWrapperCallback callback)
        {
            Tic.CreateClassroom(RoomInfo.RoomId, callback.Invoke);
        }

        public static void JoinClassroom(bool openCamera, TicWrapperCallback callback)
        {
            LogHelper.Info($"加入教室 {RoomInfo.RoomId} 摄像头：{openCamera}");
            Tic.JoinClassroom(RoomInfo.RoomId, callback.Invoke);
        }

        public static void MuteMic()
        {
            Tic.MuteLocalAudio(true);
        }

        public static void StopLocalAudio()
        {
            Tic.StopLocalAudio();
        }

        /// <summary>
        /// GetSDKVersion, GetTRTCVersion and GetBoardVersion all return the same TICManager.Version
        /// string.
        /// </summary>
        public static string GetSDKVersion() => TICManager.Version;

        public static string GetTRTCVersion() => TICManager.Version;

        public static string GetBoardVersion() => TICManager.Version;

        /// <summary>
        /// 直播消息：发给房间内其他成员
        /// </summary>
        public static void SendCustomCmdMsg(string msg)
        {
            Tic.SendCustomCmdMsg(msg);
        }
    }
}
