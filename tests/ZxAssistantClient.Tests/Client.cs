/*
 * Starts one in-process platform server and one main window for the whole test collection. Tests
 * reach the app through three helpers: Get returns the objects the page calls, OnUi runs code on
 * the window's thread, and Log returns the day's log file. Callback records every answer the app's
 * objects send back, so a test can wait for each answer in turn.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using ALVOTECCourseLiving.BLL;
using CefSharp;
using TicSdk;
using Xunit;

namespace ZxAssistantClient.Tests
{
    /// <summary>
    /// The main window on its own UI thread, with the stand-in server on a free loopback port.
    /// </summary>
    public class Client : IDisposable
    {
        public Client()
        {
            // Port 0 lets the system pick a free loopback port; the listener is stopped at once so
            // the server can bind that port itself.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            string home = AppDomain.CurrentDomain.BaseDirectory;
            PlatformServer.Server.Start(port, Path.Combine(home, "page"), Path.Combine(home, "data"));
            // The app's HTTP calls and the SDK's cloud calls both go to this one server.
            HttpRequest.ApiUrl = TICManager.CloudUrl = $"http://127.0.0.1:{port}";

            var shown = new ManualResetEventSlim();
            var ui = new Thread(() =>
            {
                Form = new MainForm();
                Form.Shown += (s, e) => shown.Set();
                Application.Run(Form);
            });
            // Windows Forms and the clipboard need an STA thread; a background thread does not
            // keep the test process alive.
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            // Waiting for Shown means Form is set and the window is up before any test uses it.
            shown.Wait();
        }

        public MainForm Form { get; private set; }

        public T Get<T>(string name) => (T)Form.Browser.JavascriptObjectRepository.Objects[name];

        /// <summary>
        /// Invoke blocks until the action has run on the UI thread, and an exception thrown there
        /// reaches the caller.
        /// </summary>
        public void OnUi(Action action) => Form.Invoke(action);

        /// <summary>
        /// What the log file of the day holds.
        /// </summary>
        public static string Log() => File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs", $"{DateTime.Now:yyyy-MM-dd}.log"));

        /// <summary>
        /// Closing the form ends Application.Run, and with it the UI thread.
        /// </summary>
        public void Dispose() => OnUi(Form.Close);
    }

    /// <summary>
    /// Every class marked with the client collection shares this one Client, and xUnit runs those
    /// classes one after another.
    /// </summary>
    [CollectionDefinition("client")]
    public class ClientCollection : ICollectionFixture<Client>
    {
    }

    /// <summary>
    /// A page callback that records each call.
    /// </summary>
    public class Callback : IJavascriptCallback
    {
        private readonly BlockingCollection<object[]> calls = new BlockingCollection<object[]>();

        public bool CanExecute => true;

        public void ExecuteAsync(params object[] parms) => calls.Add(parms);

        /// <summary>
        /// Takes answers oldest first, waiting up to timeout milliseconds; with a timeout of 0 it
        /// only takes an answer that is already there.
        /// </summary>
        public object[] Next(int timeout = 15000)
        {
            Assert.True(calls.TryTake(out var parms, timeout), "the callback was not called");
            return parms;
        }
    }
}
