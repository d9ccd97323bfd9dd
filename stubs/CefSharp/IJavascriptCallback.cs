// Stand-in for CefSharp (Chromium), which is not served and does not run on Linux: only the members
// that this program calls. A JS function the page passes for an IJavascriptCallback parameter.
namespace CefSharp
{
    public interface IJavascriptCallback
    {
        bool CanExecute { get; }

        void ExecuteAsync(params object[] parms);
    }
}
