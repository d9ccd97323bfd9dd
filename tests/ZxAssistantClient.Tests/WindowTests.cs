/*
 * Checks the window-side objects the page calls. First, all five must be registered under their
 * own names. Other tests cover maximising and resizing, copying an image to the clipboard, room
 * info built from launch arguments, and logging. Calls are made on the test thread, while reads of
 * the form and the clipboard go through OnUi.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ALVOTECCourseLiving.Model;
using Newtonsoft.Json.Linq;
using Xunit;
using ZxAssistantClient.NativeApi;

namespace ZxAssistantClient.Tests
{
    [Collection("client")]
    public class WindowTests
    {
        private readonly Client client;

        public WindowTests(Client client)
        {
            this.client = client;
        }

        [Fact]
        public void RegistersTheFiveObjectsUnderTheirNames()
        {
            var objects = client.Form.Browser.JavascriptObjectRepository.Objects;
            // An ordinal sort fixes the order no matter how the repository keeps its keys; each
            // object's own GetJsObjName must match its key.
            Assert.Equal(new[] { "nativeMethods", "ticManager", "timManager", "trtcManager", "windowsApi" }, objects.Keys.OrderBy(k => k, StringComparer.Ordinal));
            Assert.All(objects, pair => Assert.Equal(pair.Key, ((JsInterface.IRegisterable)pair.Value).GetJsObjName()));
        }

        [Fact]
        public void MaximisesAndResizesTheWindow()
        {
            var windowApi = client.Get<WindowApi>("windowsApi");
            var area = SystemInformation.WorkingArea;
            System.Drawing.Size maximumSize = default;

            // Without a window manager under Xvfb no state change shows: MaxWindow's own cap does.
            windowApi.MaxWindow();
            // The form's properties are read on the UI thread that owns the form.
            client.OnUi(() => maximumSize = client.Form.MaximumSize);
            Assert.Equal(Screen.PrimaryScreen.WorkingArea.Size, maximumSize);

            windowApi.NormalWindow();
            var size = Size(windowApi);
            // The normal size must be 80% of the working area, cut to whole pixels: 1920 by 1040
            // gives 1536 by 832.
            Assert.Equal(((int)(area.Width * 0.8), (int)(area.Height * 0.8)), (size.w, size.h));

            windowApi.ResizeWindow(false, 0, 0);
            size = Size(windowApi);
            // Zero width and height fall back to 60%: 1920 by 1040 gives 1152 by 624.
            Assert.Equal(((int)(area.Width * 0.6), (int)(area.Height * 0.6)), (size.w, size.h));

            windowApi.ResizeWindow(false, 500, 400);
            size = Size(windowApi);
            // Given sizes are scaled by the zoom z that GetWindowSize reports: at z 1.25, 500 by
            // 400 becomes 625 by 500.
            Assert.Equal(((int)(500 * size.z), (int)(400 * size.z)), (size.w, size.h));
        }

        [Fact]
        public void CopiesAnImageToTheClipboardAndClearsTheImages()
        {
            var windowApi = client.Get<WindowApi>("windowsApi");
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "ALVOTECAssistant", "ClipBoardImg");
            string image = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "A", "1.png");
            var callback = new Callback();

            // A URI to a file that does not exist must answer false before the real copy is tried.
            windowApi.CopyImageToClipBoard(new Uri(image + ".missing").AbsoluteUri, callback);
            Assert.Equal(new object[] { false }, callback.Next());
            windowApi.CopyImageToClipBoard(new Uri(image).AbsoluteUri, callback);

            Assert.Equal(new object[] { true }, callback.Next());
            string copied = null;
            // The clipboard is read on the UI thread, which is STA; it must hold exactly one file
            // with the image's bytes.
            client.OnUi(() => copied = Clipboard.GetFileDropList().Cast<string>().Single());
            Assert.Equal(File.ReadAllBytes(image), File.ReadAllBytes(copied));
            windowApi.ClearClipBoardImg();
            // Clearing must remove the whole folder, not just its files.
            Assert.False(Directory.Exists(folder));
        }

        [Fact]
        public void RoomInfoKeepsTheLaunchArgumentsAndAddsTheRoom()
        {
            // The bare noValue has no '=' and must not appear in the room info; the other
            // arguments come back as strings.
            Argument.Load(new[] { "sdkAppId=1400000001", "lesson=7", "noValue" });
            RoomInfo.RoomType = "2";

            var info = JObject.Parse(client.Get<NativeMethods>("nativeMethods").GetRoomInfo());

            Assert.Equal("1400000001", (string)info["sdkAppId"]);
            Assert.Equal("7", (string)info["lesson"]);
            Assert.Equal("2", (string)info["roomType"]);
            // SdkAppId is also parsed into RoomInfo as a number.
            Assert.Equal(1400000001, RoomInfo.SdkAppId);
            Assert.False(info.ContainsKey("noValue"));
        }

        [Fact]
        public void LogsInfoWarningsAndErrorsToTheFileOfTheDay()
        {
            var nativeMethods = client.Get<NativeMethods>("nativeMethods");
            // A fresh mark tells this run's lines apart from others already in the same day's
            // file.
            string mark = Guid.NewGuid().ToString("N");

            nativeMethods.LogInfo("info " + mark);
            nativeMethods.LogWarn("warn " + mark);
            nativeMethods.LogError("error " + mark);

            string log = Client.Log();
            Assert.Contains($"[INFO] info {mark}", log);
            Assert.Contains($"[WARN] warn {mark}", log);
            Assert.Contains($"[ERROR] error {mark}", log);
        }

        /// <summary>
        /// The size GetWindowSize answers.
        /// </summary>
        private static (int w, int h, double z) Size(WindowApi windowApi)
        {
            // Waits for GetWindowSize's answer, a JSON string that holds w, h and z.
            var callback = new Callback();
            windowApi.GetWindowSize(callback);
            var size = JObject.Parse((string)callback.Next()[0]);
            return ((int)size["w"], (int)size["h"], (double)size["z"]);
        }
    }
}
