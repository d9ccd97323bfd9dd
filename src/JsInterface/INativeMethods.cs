/*
 * Declares native calls for page script: token and room info lookups, courseware PDF download with
 * a callback, three log levels and folder opening.
 */
namespace ZxAssistantClient.JsInterface
{
    public interface INativeMethods
    {
        string GetToken();
        string GetRoomInfo();
        void DownloadCoursewarePdf(string ids, CefSharp.IJavascriptCallback jsCallback);
        void LogError(string msg);
        void LogWarn(string msg);
        void LogInfo(string msg);

        void OpenDownloadFolder();

        void OpenFolder(string path);
    }
}
