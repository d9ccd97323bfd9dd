namespace ZxAssistantClient.JsInterface
{
    /// <summary>
    /// 腾讯SDK暴露给WebView的通讯接口
    /// 对app层屏蔽所有平台的细节
    /// </summary>
    public interface ImInterface
    {
        /// <summary>
        /// 发送文本消息
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="text"></param>
        void SendTextMessage(string userId, string text, CefSharp.IJavascriptCallback javascriptCallback);
        /// <summary>
        /// 发送群消息(文本消息)
        /// </summary>
        /// <param name="text"></param>
        void SendGroupTextMessage(string text, CefSharp.IJavascriptCallback javascriptCallback);
        /// <summary>
        /// 发送群自定义消息
        /// </summary>
        /// <param name="msg"></param>
        void SendingGroupCustomMsg(string msg, CefSharp.IJavascriptCallback javascriptCallback);
        /// <summary>
        /// 发送单人自定义消息
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="msg"></param>
        void SendingC2CCustomMsg(string userId, string msg, CefSharp.IJavascriptCallback javascriptCallback);
        /// <summary>
        /// 发送白板自定义消息
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="javascriptCallback"></param>
        void SendingBoardMsg(string msg, CefSharp.IJavascriptCallback javascriptCallback);

    }
}
