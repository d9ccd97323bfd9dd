// Stand-in for CefSharp's WinForms browser (Chromium is not served and does not run on Linux): it
// loads its address (http:// or file://), runs the page's inline <script>s with Jint on the UI
// thread, exposes each registered object under its name with camelCase method names, and prints
// console.log lines to standard output. No rendering.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Jint;
using Jint.Native.Function;
using Jint.Runtime.Interop;

namespace CefSharp.WinForms
{
    public class ChromiumWebBrowser : Control
    {
        private Engine engine;

        public ChromiumWebBrowser(string address)
        {
            Address = address;
        }

        public string Address { get; }

        public JavascriptObjectRepository JavascriptObjectRepository { get; } = new JavascriptObjectRepository();

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            BeginInvoke(new Action(LoadPage));
        }

        private void LoadPage()
        {
            try
            {
                string html;
                using (var client = new WebClient { Encoding = Encoding.UTF8 })
                    html = client.DownloadString(Address);
                engine = new Engine(options => options
                    .SetTypeConverter(e => new CallbackConverter(e, this))
                    .SetTypeResolver(new TypeResolver { MemberNameComparer = StringComparer.OrdinalIgnoreCase }));
                engine.SetValue("__log", new Action<string>(Console.WriteLine));
                engine.Execute("var console = { log: function () { __log(Array.prototype.join.call(arguments, ' ')); } };");
                foreach (var bound in JavascriptObjectRepository.Objects)
                    engine.SetValue(bound.Key, bound.Value);
                foreach (Match script in Regex.Matches(html, @"<script[^>]*>([\s\S]*?)</script>"))
                    engine.Execute(script.Groups[1].Value);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine($"{Address}: {ex.Message}");
            }
        }

        /// <summary>
        /// Runs a JS function with the given arguments on the UI thread.
        /// </summary>
        private class JavascriptCallback : IJavascriptCallback
        {
            private readonly ChromiumWebBrowser browser;
            private readonly Function function;

            public JavascriptCallback(ChromiumWebBrowser browser, Function function)
            {
                this.browser = browser;
                this.function = function;
            }

            public bool CanExecute => !browser.IsDisposed;

            public void ExecuteAsync(params object[] parms)
            {
                browser.BeginInvoke(new Action(() =>
                {
                    try
                    {
                        browser.engine.Invoke(function, parms);
                    }
                    catch (Exception ex)
                    {
                        Console.Error.WriteLine(ex.Message);
                    }
                }));
            }
        }

        /// <summary>
        /// Jint hands a JS function over as a delegate whose target is the function.
        /// </summary>
        private class CallbackConverter : DefaultTypeConverter
        {
            private readonly ChromiumWebBrowser browser;

            public CallbackConverter(Engine engine, ChromiumWebBrowser browser) : base(engine)
            {
                this.browser = browser;
            }

            public override bool TryConvert(object value, Type type, IFormatProvider formatProvider, out object converted)
            {
                if (type == typeof(IJavascriptCallback) && value is Delegate callback && callback.Target is Function function)
                {
                    converted = new JavascriptCallback(browser, function);
                    return true;
                }
                return base.TryConvert(value, type, formatProvider, out converted);
            }
        }
    }

    public class JavascriptObjectRepository
    {
        /// <summary>
        /// The registered objects by name, exposed to each page that loads.
        /// </summary>
        public Dictionary<string, object> Objects { get; } = new Dictionary<string, object>();

        public void Register(string name, object objectToBind, bool isAsync = false, BindingOptions options = null)
        {
            Objects.Add(name, objectToBind);
        }
    }

    public class BindingOptions
    {
        public static BindingOptions DefaultBinder { get; } = new BindingOptions();
    }
}
