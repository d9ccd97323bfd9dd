/*
 * Drives classroom entry for the page. JoinClassroom initializes the SDK and then, depending on
 * room status, logs in, may create the classroom, and joins; at the end of that chain it answers
 * the script callback with true or false. It also routes each incoming IM message to one .NET
 * listener and to one of four script callbacks, which the page binds through the add methods. SDK
 * event strings go to ListenerCallBack, which picks a handler by reflection from the Action field.
 * Once a join succeeds, the private IsJoinClassroom flag makes every later JoinClassroom call
 * answer true at once.
 */
using ALVOTECCourseLiving.BLL;
using ALVOTECCourseLiving.Model;
using ALVOTECCourseLiving.Utils;
using ALVOTECCourseLiving.Utils.Logger;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using ZxAssistantClient.JsInterface;

namespace ZxAssistantClient.NativeApi
{
    public class TicManager : TicInterface, IRegisterable
    {
        /// <summary>
        /// 有新消息从 TRTC 回调传出
        /// </summary>
        private Action<int, string, string> onMessage;

        /// <summary>
        /// 收到单条文本回调
        /// </summary>
        private CefSharp.IJavascriptCallback recvTextMessageCallback;

        /// <summary>
        /// 收到群文本回调
        /// </summary>
        private CefSharp.IJavascriptCallback recvGroupTextMessageCallback;


        /// <summary>
        /// 收到单条自定义消息
        /// </summary>
        private CefSharp.IJavascriptCallback recvCustomMessageCallback;

        /// <summary>
        /// 收到群自定义消息
        /// </summary>
        private CefSharp.IJavascriptCallback recvGroupCustomMessageCallback;

        /// <summary>
        /// Only the success path of JoinClassRoom sets this, and nothing in this class clears it.
        /// After one successful join, every JoinClassroom call returns true without touching the
        /// SDK.
        /// </summary>
        private bool IsJoinClassroom { get; set; }

        /// <summary>
        /// Keeps only the latest listener. It gets every incoming IM message, of any type, before
        /// the type-specific script callbacks run.
        /// </summary>
        public void AddMessageListener(Action<int, string, string> onMessage)
        {
            this.onMessage = onMessage;
        }




        /// <summary>
        /// 绑定收到单条文本回调
        /// </summary>
        /// <param name="jsCallback"></param>
        public void addTICRecvTextMessage(CefSharp.IJavascriptCallback jsCallback)
        {
            // Each binder keeps a single callback, so a later call replaces the earlier one. Until
            // a binder has been called, messages of that type reach only the .NET listener.
            this.recvTextMessageCallback = jsCallback;
        }

        /// <summary>
        /// 绑定收到群文本回调
        /// </summary>
        /// <param name="jsCallback"></param>
        public void addTICRecvGroupTextMessage(CefSharp.IJavascriptCallback jsCallback)
        {
            this.recvGroupTextMessageCallback = jsCallback;
        }

        /// <summary>
        /// 绑定收到单条自定义消息
        /// </summary>
        /// <param name="jsCallback"></param>
        public void addTICRecvCustomMessage(CefSharp.IJavascriptCallback jsCallback)
        {
            this.recvCustomMessageCallback = jsCallback;
        }

        /// <summary>
        /// 绑定收到群自定义消息
        /// </summary>
        /// <param name="jsCallback"></param>
        public void addTICRecvGroupCustomMessage(CefSharp.IJavascriptCallback jsCallback)
        {
            this.recvGroupCustomMessageCallback = jsCallback;
        }


        /// <summary>
        /// SDK登录
        /// </summary>
        /// <param name="loginSuccess"></param>
        /// <param name="loginFail"></param>
        private void SDKLogin(Action loginSuccess, Action<string> loginFail, string teacherId="")
        {
            // The result arrives through the callback, and errCode 0 means success. On success
            // enableVoice(300) runs before loginSuccess; any other code is logged with its
            // message, and only errMsg is passed to loginFail.
            SdkManager.Login((int ticModule, int errCode, string errMsg) =>
            {
                if (errCode == 0)
                {
                    Logger.LogHelper.Info("登录流程：SDK登录成功");
                    SdkManager.enableVoice(300);
                    loginSuccess();
                }
                else
                {
                    Logger.LogHelper.Info($"登录流程：SDK登录失败：{errCode}-{errMsg}");
                    loginFail(errMsg);
                }
            });
        }

        /// <summary>
        /// 创建教室
        /// </summary>
        /// <param name="createSuccess"></param>
        /// <param name="createFail"></param>
        private void CreateClassroom(Action createSuccess, Action<string> createFail)
        {
            Logger.LogHelper.Info($"登录流程：开始创建教室");
            SdkManager.CreateClassroom((int ticModule, int errCode, string errMsg) =>
            { 
                var msg = string.Empty;
                // Only code 0 also posts the ACTIVATE class status. Codes 10021 and 10025 still
                // count as success, so joining goes on. Example: errCode 10025 logs errMsg, skips
                // the status post and calls createSuccess.
                switch (errCode)
                {
                    case 0: //即success
                        Logger.LogHelper.Info("登录流程：创建教室成功!");
                        HttpRequest.SendClassStatus("ACTIVATE", null, null);
                        createSuccess();
                        break;
                    case 10021://房间已经存在
                    case 10025:
                        msg = errMsg;
                        Logger.LogHelper.Info(msg);
                        createSuccess();
                        break;
                    // Any other code builds a message with both code and text and hands it to
                    // createFail without logging it here.
                    default://失败默认处理
                        msg = $"登录流程：教室创建失败：{errCode}-{errMsg}";
                        createFail(msg);
                        break;
                }
            });
        }

        /// <summary>
        /// 加入教室
        /// </summary>
        /// <param name="joinSuccess"></param>
        /// <param name="joinFail"></param>
        private void JoinClassRoom(Action joinSuccess, Action<string> joinFail)
        {
            Logger.LogHelper.Info($"登录流程：开始加入教室中");
            // Logs the app and SDK component versions before each join attempt.
            Logger.LogHelper.Info($"WindowsPC Version:{Const.AppVersion} IMSDK Version:{SdkManager.GetSDKVersion()}  TRTC Version:{SdkManager.GetTRTCVersion()}  Board Version:{SdkManager.GetBoardVersion()}");          
            SdkManager.JoinClassroom(false, (int ticModule, int errCode, string errMsg) => 
            {

                // On success the flag is set first, then the microphone is muted and local audio
                // is stopped, so the user enters the room silent. On failure the code is logged as
                // an error and only errMsg goes to joinFail.
                if (errCode == 0)
                {
                    this.IsJoinClassroom = true;
                    SdkManager.MuteMic();
                    SdkManager.StopLocalAudio();
                    joinSuccess();
                }
                else
                {
                    Logger.LogHelper.Error($"登录流程：加入教室失败:{errCode}-{errMsg}");
                    joinFail(errMsg);
                }
            });          
        }

        /// <summary>
        /// 加入教室
        /// </summary>
        /// <param name="roomStatus"></param>
        /// <param name="javascriptCallback"></param>
        public void JoinClassroom(int roomStatus, CefSharp.IJavascriptCallback javascriptCallback)
        {   
            // If already joined, success is reported without initializing the SDK or registering
            // message handling again.
            if (IsJoinClassroom)
            {
                javascriptCallback.ExecuteAsync(true);
                return;
            }
            // The status is stored in RoomInfo before init, and the init callback reads it back
            // from there, not from the parameter. A change to RoomInfo.RoomStatus before that
            // callback fires changes the branch taken.
            RoomInfo.RoomStatus = roomStatus;

            // The second delegate receives the init result. The first wraps ListenerCallBack so
            // that SDK event strings are handled there.
            SdkManager.InitTicSdk(new TicCommonCallback((ret) => { ListenerCallBack(ret); }),(int ticModule, int errCode, string errMsg) =>
            {
                if (errCode == 0)
                {
                    // Status 0 or 3 creates the classroom before joining, and 1 or 2 joins
                    // directly. Every other status answers false, including -2 and 4. Example:
                    // roomStatus 2 with a successful login and join calls the callback once, with
                    // true.
                    switch (RoomInfo.RoomStatus)
                    {
                        case 0:
                        case 3:
                            // Each step runs only from the previous step's success callback. Any
                            // failure answers false, stops the chain and drops the error text.
                            SDKLogin(() => {
                                CreateClassroom(() => {

                                    JoinClassRoom(() => {

                                        javascriptCallback.ExecuteAsync(true);
                                    }, (string err) => {
                                        javascriptCallback.ExecuteAsync(false);
                                    });
                                }, (string m) => {

                                    javascriptCallback.ExecuteAsync(false);
                                });
                            }, (string err) => {

                                javascriptCallback.ExecuteAsync(false);
                            }, "");
                            break;
                        case 1:
                        case 2:
                            SDKLogin(() => {

                                JoinClassRoom(() => {

                                    javascriptCallback.ExecuteAsync(true);
                                }, (string err) => {
                                    javascriptCallback.ExecuteAsync(false);
                                });
                            }, (string err) => {

                                javascriptCallback.ExecuteAsync(false);
                            }, "");
                            break;
                        case -2:
                            //未开始未创建教室不进入
                            javascriptCallback.ExecuteAsync(false);
                            break;
                        case 4:
                            //已下课也不允许进入
                            javascriptCallback.ExecuteAsync(false);
                            break;
                        default:
                            javascriptCallback.ExecuteAsync(false);
                            break;
                    }
                }
                else {
                    // If init fails, no login or join is attempted for this call.
                    javascriptCallback?.ExecuteAsync(false);
                }
                
            });

            //初始化IM消息监听
            SdkManager.InitMessageCallback(new TicIMCallback((int imType, string fromUserId, string msg,string msgSeq,string msgUniqueId) => {
                // This registration runs on every call that is not already joined, whether init
                // succeeds or not. Each message goes to the .NET listener first and then to at
                // most one script callback, chosen by type; msgUniqueId is never forwarded.
                this.onMessage?.Invoke(imType, fromUserId, msg);

                // Types other than these four reach only the listener. CanExecute is checked so
                // that a callback whose script context is gone is skipped instead of run.
                switch ((TicImType)imType)
                {
                    case TicImType.StringC2CCustomMsg:
                        if (this.recvCustomMessageCallback != null && this.recvCustomMessageCallback.CanExecute)
                        {
                            this.recvCustomMessageCallback.ExecuteAsync(fromUserId, msg);
                        }
                        break;
                    case TicImType.StringGroupCustomMsg:
                        if (this.recvGroupCustomMessageCallback != null && this.recvGroupCustomMessageCallback.CanExecute)
                        {
                            this.recvGroupCustomMessageCallback.ExecuteAsync(fromUserId, msg);
                        }
                        break;
                    case TicImType.StringGroupTextMsg:
                        if (this.recvGroupTextMessageCallback != null && this.recvGroupTextMessageCallback.CanExecute)
                        {
                            // Group text is the only case that also passes msgSeq, as the first
                            // argument.
                            this.recvGroupTextMessageCallback.ExecuteAsync(msgSeq,fromUserId,msg);
                        }
                        break;
                    case TicImType.StringC2CTextMsg:
                        if (this.recvTextMessageCallback != null && this.recvTextMessageCallback.CanExecute)
                        {
                            this.recvTextMessageCallback.ExecuteAsync(fromUserId, msg);
                        }
                        break;
                }
            }));
        }

        /// <summary>
        /// 监听回调
        /// </summary>
        /// <param name="retStr"></param>
        public void ListenerCallBack(string retStr)
        {
            try
            {
                // Expects a flat JSON object of string values. A null result is logged at info
                // level and ignored.
                var retData = JsonConverter.Deserialize<Dictionary<string, string>>(retStr);
                if (retData == null)
                {
                    Logger.LogHelper.Info($"监听回调 信息：{retStr}");
                    return;
                }
                var retList = retData.ToKeyValueList();
                if (retList == null)
                {
                    return;
                }
                // The Action field names the handler method. A missing or empty value is logged as
                // an error.
                var action = retList.FindValue("Action");
                if (string.IsNullOrEmpty(action))
                {
                    Logger.LogHelper.Error($"异常回调 调用信息不完整 信息：{retStr}");
                    return;
                }
                // Type.GetMethod with a type array searches public methods only. A handler must
                // therefore be public and take exactly one List<KeyValue>, or the lookup yields
                // null.
                var method = typeof(TicManager).GetMethod(action, new Type[] { typeof(List<KeyValue>) });
                var parameters = new object[] { retList };

                try
                {
                    // Only OnTICForceOffline is dispatched; other actions are looked up but never
                    // invoked. Exceptions from the handler are logged as warnings.
                    if (action == "OnTICForceOffline")
                    {
                        method.Invoke(this, parameters);
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogHelper.Warn($"未处理的回调 信息：{retStr} \n\r 异常信息：{ex.ToString()}");
                }
            }
            catch (Exception ex)
            {
                Logger.LogHelper.Error($"监听执行异常:{ex.ToString()}\n\r异常信息:{retStr}");
            }
        }

        public void OnTICForceOffline(List<KeyValue> retList)
        {
            // MessageBox.Show blocks this thread until the user closes it, so the process kill
            // runs only afterwards.
            Logger.LogHelper.Info("教师账号被顶，离开教室");
            MessageBox.Show("账号被顶确认离开");
            ProcessManager.KillProcess("ZxAssistantClient");
        }

        /// <summary>
        /// 退出教室
        /// </summary>
        /// <param name="javascriptCallback"></param>
        public void QuitClassroom(CefSharp.IJavascriptCallback javascriptCallback)
        {
            // Only invokes the callback with no arguments. No SDK call is made, and
            // IsJoinClassroom stays set.
            javascriptCallback?.ExecuteAsync();
        }

        /// <summary>
        /// 只读属性：上层调用webView.registerApi(object) 需要jsObject的名字
        /// </summary>
        /// <returns></returns>
        public string GetJsObjName()
        {
            return "ticManager";
        }
    }
}
