using CefSharp;
using System;

namespace ZxAssistantClient.JsInterface
{
    /// <summary>
    /// Classroom lifecycle for the page; JoinClassroom always answers through the callback with
    /// true or false.
    /// </summary>
    public interface TicInterface
    {
        /// <summary>
        /// 加入教室
        /// </summary>
        /// <param name="roomStatus"></param>
        /// <param name="javascriptCallback"></param>
        void JoinClassroom(int roomStatus, IJavascriptCallback javascriptCallback);
        /// <summary>
        /// 退出教室
        /// </summary>
        /// <param name="javascriptCallback"></param>
        void QuitClassroom(IJavascriptCallback javascriptCallback);
        /// <summary>
        /// 消息监听
        /// </summary>
        /// <param name="onMessage"></param>
        void AddMessageListener(Action<int, string, string> onMessage);
    }
}
