// Stand-in for Tencent's TIC SDK (IM, TRTC, whiteboard), which cannot be had here: an in-process
// client of the cloud stand-in in the platform stand-in server, reached over loopback at
// TicCloudUrl of the program's settings. Each call answers through its callback with
// (module, code, message); callbacks, events and messages come back on the thread that called
// Init where it has a SynchronizationContext. Audio devices are not touched.
using System;
using System.Configuration;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace TicSdk
{
    public class TICManager
    {
        public const string Version = "stand-in 1.0";
        public const int ModuleIm = 1;

        public static string CloudUrl = ConfigurationManager.AppSettings["TicCloudUrl"];

        private SynchronizationContext context;
        private Action<string> onEvent;
        private Action<int, string, string, string, string> onMessage;
        private int sdkAppId;
        private string session;

        public void Init(int sdkAppId, Action<string> eventListener, Action<int, int, string> callback)
        {
            this.sdkAppId = sdkAppId;
            context = SynchronizationContext.Current;
            onEvent = eventListener;
            Post(() => callback(ModuleIm, 0, string.Empty));
        }

        /// <summary>
        /// The listener gets (type, from user, text, sequence number, unique id).
        /// </summary>
        public void AddMessageListener(Action<int, string, string, string, string> listener)
        {
            onMessage = listener;
        }

        /// <summary>
        /// A second login of the same user ends the earlier session with OnTICForceOffline.
        /// </summary>
        public void Login(string userId, string userSig, Action<int, int, string> callback)
        {
            Call("login", new JObject { ["app"] = sdkAppId, ["user"] = userId, ["sig"] = userSig }, callback, ret =>
            {
                session = (string)ret["session"];
                string polled = session;
                // A poll holds a connection while it waits: the other calls need theirs.
                ServicePointManager.FindServicePoint(new Uri(CloudUrl)).ConnectionLimit = 64;
                new Thread(() => Poll(polled)) { IsBackground = true }.Start();
            });
        }

        public void CreateClassroom(int roomId, Action<int, int, string> callback)
        {
            Call("create", new JObject { ["room"] = roomId }, callback);
        }

        public void JoinClassroom(int roomId, Action<int, int, string> callback)
        {
            Call("join", new JObject { ["room"] = roomId }, callback);
        }

        /// <summary>
        /// To that user when toUserId is given, else to the other members of the room.
        /// </summary>
        public void SendMessage(int type, string toUserId, string text, Action<int, int, string> callback)
        {
            Call("send", new JObject { ["type"] = type, ["to"] = toUserId, ["text"] = text }, callback);
        }

        /// <summary>
        /// The room's other members get it as the event OnRecvCustomCmdMsg.
        /// </summary>
        public void SendCustomCmdMsg(string msg)
        {
            Call("send", new JObject { ["cmd"] = true, ["text"] = msg }, (module, code, desc) => { });
        }

        public void MuteLocalAudio(bool mute)
        {
        }

        public void StopLocalAudio()
        {
        }

        public void EnableAudioVolumeEvaluation(int interval)
        {
        }

        private void Call(string op, JObject body, Action<int, int, string> callback, Action<JObject> onSuccess = null)
        {
            body["session"] = session;
            Task.Run(() =>
            {
                int code;
                string desc;
                try
                {
                    var ret = Request(op, body);
                    code = (int)ret["code"];
                    desc = (string)ret["msg"];
                    if (code == 0)
                        onSuccess?.Invoke(ret);
                }
                catch (Exception ex)
                {
                    code = -1;
                    desc = ex.Message;
                }
                Post(() => callback(ModuleIm, code, desc));
            });
        }

        /// <summary>
        /// Long-polls the session's events and messages until the cloud ends the session.
        /// </summary>
        private void Poll(string polled)
        {
            while (true)
            {
                JToken items;
                try
                {
                    items = Request("poll", new JObject { ["session"] = polled })["items"];
                }
                catch (WebException)
                {
                    return;
                }
                foreach (var item in items)
                {
                    if (item["event"] != null)
                        Post(() => onEvent?.Invoke((string)item["event"]));
                    else
                        Post(() => onMessage?.Invoke((int)item["type"], (string)item["from"], (string)item["text"], (string)item["seq"], (string)item["id"]));
                }
            }
        }

        private static JObject Request(string op, JObject body)
        {
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
                return JObject.Parse(client.UploadString($"{CloudUrl}/tic/{op}", body.ToString()));
        }

        private void Post(Action action)
        {
            if (context != null)
                context.Post(_ => action(), null);
            else
                action();
        }
    }
}
