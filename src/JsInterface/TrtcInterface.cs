/*
 * Declares starting and stopping of local video and audio, each reporting back through a
 * JavaScript callback.
 */
using CefSharp;

namespace ZxAssistantClient.JsInterface
{
    public interface TrtcInterface
    {
        void StartLocalVideo(IJavascriptCallback javascriptCallback);

        void StopLocalVideo(IJavascriptCallback javascriptCallback);
        void StartLocalAudio(IJavascriptCallback javascriptCallback);
        void StopLocalAudio(IJavascriptCallback javascriptCallback);
    }
}
