/*
 * Answers each local audio or video start and stop request from script by invoking its callback
 * with no arguments. No media call is made, and a null callback is ignored.
 */
using ZxAssistantClient.JsInterface;

namespace ZxAssistantClient.NativeApi
{
    public class TrtcManager : TrtcInterface, IRegisterable
    {
        public string GetJsObjName() => "trtcManager";


        public void StartLocalAudio(CefSharp.IJavascriptCallback javascriptCallback)
        {
            // Completion is reported at once; this method does nothing else.
            javascriptCallback?.ExecuteAsync();
        }

        public void StartLocalVideo(CefSharp.IJavascriptCallback javascriptCallback)
        {
            javascriptCallback?.ExecuteAsync();
        }

        public void StopLocalAudio(CefSharp.IJavascriptCallback javascriptCallback)
        {
            javascriptCallback?.ExecuteAsync();
        }

        public void StopLocalVideo(CefSharp.IJavascriptCallback javascriptCallback)
        {
            javascriptCallback?.ExecuteAsync();
        }
    }
}
