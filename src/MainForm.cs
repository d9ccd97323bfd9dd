/*
 * Builds a 1280×760 window filled by a ChromiumWebBrowser that loads the PageUrl setting. It
 * registers five native objects with the page under the names their GetJsObjName returns.
 * WindowApi is given this form through BindWindow before it is registered, and all registration
 * happens in the constructor, before the form is shown.
 */
using System.Configuration;
using System.Windows.Forms;
using CefSharp.WinForms;
using ZxAssistantClient.JsInterface;
using ZxAssistantClient.NativeApi;

namespace ZxAssistantClient
{
    /// <summary>
    /// 主窗口：承载网页（PageUrl），并向网页注册各原生对象
    /// </summary>
    public class MainForm : Form
    {
        public readonly ChromiumWebBrowser Browser = new ChromiumWebBrowser(ConfigurationManager.AppSettings["PageUrl"]) { Dock = DockStyle.Fill };

        public MainForm()
        {
            Text = "ZxAssistantClient";
            Width = 1280;
            Height = 760;
            Controls.Add(Browser);
            var windowApi = new WindowApi();
            windowApi.BindWindow(this);
            foreach (IRegisterable jsObject in new IRegisterable[] { windowApi, new ImManager(), new TicManager(), new TrtcManager(), new NativeMethods() })
                Browser.JavascriptObjectRepository.Register(jsObject.GetJsObjName(), jsObject, false, BindingOptions.DefaultBinder);
        }
    }
}
