/*
 * Lets the browser page send instant messages as the JS object "timManager". Each public method
 * builds a TicWrapperCallback lambda and passes it to an IMWrapper send. The lambda forwards the
 * SDK's module, error code and message to the page's JavaScript callback.
 * SdkDelegateExtend.KeepAlive holds the lambda before the send, and the lambda calls Free on
 * itself once it has run. An exception while setting up or starting a send is logged and not
 * rethrown, so the page gets no callback in that case.
 */
#region

using System;
using CefSharp;
using ALVOTECCourseLiving.BLL;
using ALVOTECCourseLiving.Defination;
using ALVOTECCourseLiving.Model;
using ALVOTECCourseLiving.Utils.Logger;
using ZxAssistantClient.JsInterface;

#endregion

namespace ZxAssistantClient.NativeApi
{
    /// <summary>
    /// Implements IRegisterable, which reports through GetJsObjName the name the page uses to reach
    /// these methods.
    /// </summary>
    public class ImManager : ImInterface, IRegisterable
    {
        #region EventHandler

        public string GetJsObjName()
        {
            return "timManager";
        }

        #endregion

        #region public

        /// <summary>
        /// 发送群文本消息
        /// </summary>
        /// <param name="text"></param>
        /// <param name="javascriptCallback"></param>
        public void SendGroupTextMessage(string text, IJavascriptCallback javascriptCallback)
        {
            // Null, empty or whitespace-only text such as "   " returns at once without sending,
            // and the JavaScript callback is never invoked.
            if (string.IsNullOrEmpty(text) || text.Trim() == string.Empty) return;
            try
            {
                // The delegate is declared as null first and assigned on the next statement so
                // that the lambda can pass its own variable to Free.
                TicWrapperCallback SendGroupTextMsgCallback = null;
                SendGroupTextMsgCallback = (int ticModule, int errCode, string errMsg) =>
                {
                    // CanExecute is checked so the result is forwarded only while the JavaScript
                    // callback can still run; Free below runs either way.
                    if (javascriptCallback != null && javascriptCallback.CanExecute)
                        javascriptCallback.ExecuteAsync(ticModule, errCode, errMsg);
                    SdkDelegateExtend.Free(SendGroupTextMsgCallback);
                };
                // KeepAlive runs before the send because the SDK may invoke the callback after
                // this method has returned, and Free inside the lambda releases that hold.
                SdkDelegateExtend.KeepAlive(SendGroupTextMsgCallback);
                // The trailing 0 and 1 mark the log lines written before and after the SDK call,
                // so a 0 with no matching 1 shows that the call threw.
                LogHelper.Info($"SDK工具类：SendGroupTextMsg {text} 0");
                IMWrapper.SendGroupTextMessage(text, SendGroupTextMsgCallback);
                LogHelper.Info($"SDK工具类：SendGroupTextMsg {text} 1");
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed here, so the caller's JavaScript callback is not
                // invoked from this path.
                LogHelper.Error("SDK SendGroupTextMsg " + ex.ToString());
            }
        }


        /// <summary>
        /// 发送板书消息
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="javascriptCallback"></param>
        public void SendingBoardMsg(string msg, IJavascriptCallback javascriptCallback)
        {
            try
            {
                TicWrapperCallback SendingBoardMsgCallback = null;
                SendingBoardMsgCallback = (int ticModule, int errCode, string errMsg) =>
                {
                    if (javascriptCallback != null)
                        javascriptCallback.ExecuteAsync(ticModule, errCode, errMsg);
                    SdkDelegateExtend.Free(SendingBoardMsgCallback);
                };
                SdkDelegateExtend.KeepAlive(SendingBoardMsgCallback);
                // The message string is passed to the SDK as given, with no check for null or
                // blank content.
                IMWrapper.SendBoardMessage(msg, SendingBoardMsgCallback);
            }
            catch (Exception ex)
            {
                LogHelper.Error("SDK SendingBoardMsg " + ex.ToString());
            }
        }


        /// <summary>
        /// 发送C2C消息
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="msg"></param>
        /// <param name="javascriptCallback"></param>
        public void SendingC2CCustomMsg(string userId, string msg, IJavascriptCallback javascriptCallback)
        {
            try
            {
                TicWrapperCallback SendingC2CCustomMsgCallback = null;
                SendingC2CCustomMsgCallback = (int ticModule, int errCode, string errMsg) =>
                {
                    // The result is logged before forwarding, so it is recorded even when the
                    // page's callback can no longer execute.
                    LogHelper.Info($"IM消息：发送c2c消息 code:{errCode.ToString()} desc:{errMsg}");
                    if (javascriptCallback != null && javascriptCallback.CanExecute)
                        javascriptCallback.ExecuteAsync(ticModule, errCode, errMsg);
                    SdkDelegateExtend.Free(SendingC2CCustomMsgCallback);
                };
                SdkDelegateExtend.KeepAlive(SendingC2CCustomMsgCallback);
                LogHelper.Info($"SDK工具类：SendingC2CCustomMsg {userId} {msg} 0");
                IMWrapper.SendCustomMessage(userId, msg, SendingC2CCustomMsgCallback);
                LogHelper.Info($"SDK工具类：SendingC2CCustomMsg {msg} 1");
            }
            catch (Exception ex)
            {
                LogHelper.Error("SDK SendingC2CCustomMsg " + ex.ToString());
            }
        }


        /// <summary>
        /// 发送群组自定义消息
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="javascriptCallback"></param>
        public void SendingGroupCustomMsg(string msg, IJavascriptCallback javascriptCallback)
        {
            try
            {
                TicWrapperCallback SendingGroupCustomMsgCallback = null;
                SendingGroupCustomMsgCallback = (int ticModule, int errCode, string errMsg) =>
                {
                    if (javascriptCallback != null && javascriptCallback.CanExecute)
                        javascriptCallback.ExecuteAsync(ticModule, errCode, errMsg);
                    LogHelper.Info($"IM消息：发送群组自定义消息 code:{errCode.ToString()} desc:{errMsg}");
                    SdkDelegateExtend.Free(SendingGroupCustomMsgCallback);
                };
                SdkDelegateExtend.KeepAlive(SendingGroupCustomMsgCallback);
                LogHelper.Info($"SDK工具类：SendingGroupCustomMsg {msg} 0");
                // Only this group send reports back through the callback; the result of the
                // SdkManager call below is not passed to the page.
                IMWrapper.SendGroupCustomMessage(msg, SendingGroupCustomMsgCallback); // 群组消息
                // The same message also goes out through SdkManager, and this line is skipped if
                // the group send above throws.
                SdkManager.SendCustomCmdMsg(msg); // 直播消息
                LogHelper.Info($"SDK工具类：SendingGroupCustomMsg {msg} 1");
            }
            catch (Exception ex)
            {
                LogHelper.Error("SDK SendingGroupCustomMsg " + ex.ToString());
            }
        }


        /// <summary>
        /// 直播专属：给老师发送消息
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="text"></param>
        /// <param name="javascriptCallback"></param>
        public void SendTextMessage(string userId, string text, IJavascriptCallback javascriptCallback)
        {
            // The same blank-text guard as the group text send applies, so nothing is sent for
            // whitespace-only text.
            if (string.IsNullOrEmpty(text) || text.Trim() == string.Empty) return;
            try
            {
                TicWrapperCallback SendTextMessageCallback = null;
                SendTextMessageCallback = (int ticModule, int errCode, string errMsg) =>
                {
                    if (javascriptCallback != null && javascriptCallback.CanExecute)
                        javascriptCallback.ExecuteAsync(ticModule, errCode, errMsg);
                    SdkDelegateExtend.Free(SendTextMessageCallback);
                };
                SdkDelegateExtend.KeepAlive(SendTextMessageCallback);
                LogHelper.Info($"SDK工具类：SendTextMessage {text} 0");
                // Sends plain text to the single user named by userId rather than to the group.
                IMWrapper.SendTextMessage(userId, text, SendTextMessageCallback);
                LogHelper.Info($"SDK工具类：SendTextMessage {text} 1");
            }
            catch (Exception ex)
            {
                LogHelper.Error("SDK SendTextMessage " + ex.ToString());
            }
        }

        #endregion
    }
}
