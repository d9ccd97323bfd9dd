/*
 * Drives the client's classroom objects through the shared main window against the in-process
 * cloud server. xUnit builds a new class instance for each test, so the constructor gives every
 * test a fresh random room id. A test joins through the app's TicManager on the UI thread with
 * Join. Where a second participant is needed, Peer adds one that talks to the TIC SDK directly
 * with its own session. Results come back through Callback queues, and each assertion drains them
 * oldest first, waiting up to 15 seconds by default.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ALVOTECCourseLiving.Model;
using TicSdk;
using Xunit;
using ZxAssistantClient.NativeApi;

namespace ZxAssistantClient.Tests
{
    [Collection("client")]
    public class ClassroomTests
    {
        /// <summary>
        /// Static and shared by every test instance, so each test draws a new room id from one
        /// sequence and normally lands in a room no earlier test used.
        /// </summary>
        private static readonly Random random = new Random();
        private readonly Client client;

        public ClassroomTests(Client client)
        {
            this.client = client;
            // RoomInfo is static, so these settings reach both the app's objects and Peer; tests
            // in the collection run one at a time, so one test does not overwrite them in the
            // middle of another.
            RoomInfo.SdkAppId = 1400000001;
            RoomInfo.UserSig = "sig";
            RoomInfo.RoomId = random.Next(100000, int.MaxValue);
        }

        [Fact]
        public void JoinClassroomCreatesOrJoinsByRoomStatus()
        {
            var output = new StringWriter();
            var console = Console.Out;
            // Captures what the app writes to the console. Synchronized guards against writes from
            // other threads, and the finally block restores the old writer so later tests do not
            // write into this one.
            Console.SetOut(TextWriter.Synchronized(output));
            try
            {
                RoomInfo.UserId = "teacher" + RoomInfo.RoomId;
                var teacher = new TicManager();
                // Status 1 is tried before any status-0 join, so it is refused here, yet it is
                // accepted for the student at the end, after the teacher's join with 0.
                Assert.False(Join(teacher, -2));
                Assert.False(Join(teacher, 4));
                Assert.False(Join(teacher, 1));
                Assert.True(Join(teacher, 0));
                Assert.Contains($"{{\"roomId\":{RoomInfo.RoomId},\"status\":\"ACTIVATE\"}}", output.ToString());
                var again = new Callback();
                // Next(0) does not wait: Form.Invoke returns only after JoinClassroom has run on
                // the UI thread, so a repeated join by the already joined teacher must answer true
                // during that call.
                client.OnUi(() => teacher.JoinClassroom(0, again));
                Assert.Equal(new object[] { true }, again.Next(0));

                RoomInfo.UserId = "student" + RoomInfo.RoomId;
                Assert.True(Join(new TicManager(), 1));
            }
            finally
            {
                Console.SetOut(console);
            }
        }

        [Fact]
        public void ExchangesEachKindOfMessageWithAnotherClient()
        {
            string teacher = RoomInfo.UserId = "teacher" + RoomInfo.RoomId, student = "student" + RoomInfo.RoomId;
            // These are the very instances the page uses, so listeners added here stay on the
            // shared window for the tests that follow.
            var ticManager = client.Get<TicManager>("ticManager");
            var imManager = client.Get<ImManager>("timManager");
            Callback text = new Callback(), groupText = new Callback(), custom = new Callback(), groupCustom = new Callback();
            ticManager.addTICRecvTextMessage(text);
            ticManager.addTICRecvGroupTextMessage(groupText);
            ticManager.addTICRecvCustomMessage(custom);
            ticManager.addTICRecvGroupCustomMessage(groupCustom);
            Assert.True(Join(ticManager, 0));
            var received = new BlockingCollection<string>();
            // The student's listener queues each received message as "type from text", using the
            // enum name of the type, in the same shape as the strings Sends expects.
            var peer = Peer(student, (type, from, msg, seq, id) => received.Add($"{(TicImType)type} {from} {msg}"));

            // The board message goes first and has no listener of its own here: if it reached
            // text, groupText, custom or groupCustom, it would come out of that queue ahead of the
            // message asserted below and fail the test.
            Send(peer, TicImType.StringBoardMsg, null, "board");
            Send(peer, TicImType.StringC2CTextMsg, teacher, "hello");
            Send(peer, TicImType.StringGroupTextMsg, null, "group hello");
            Send(peer, TicImType.StringGroupCustomMsg, null, "{\"g\":1}");
            Send(peer, TicImType.StringC2CCustomMsg, teacher, "{\"c\":1}");
            Assert.Equal(new object[] { student, "hello" }, text.Next());
            var groupTextArgs = groupText.Next();
            Assert.Equal(new object[] { student, "group hello" }, groupTextArgs.Skip(1));
            // The first group-text argument is a string that must parse to a positive number; its
            // value is not fixed, so only the other arguments are compared exactly.
            Assert.True(int.Parse((string)groupTextArgs[0]) > 0);
            Assert.Equal(new object[] { student, "{\"g\":1}" }, groupCustom.Next());
            Assert.Equal(new object[] { student, "{\"c\":1}" }, custom.Next());

            var sent = new Callback();
            // Every call shares the answer queue sent and reads its oldest answer. The second
            // argument must be 0, and an answer with fewer than two arguments counts as 0 through
            // ?? 0. The peer must then receive the expected line within 15 seconds.
            void Sends(Action send, string expected)
            {
                send();
                Assert.Equal(0, sent.Next().ElementAtOrDefault(1) ?? 0);
                Assert.True(received.TryTake(out var message, 15000));
                Assert.Equal(expected, message);
            }
            // The blank text gets no check of its own. The peer's first received line must still
            // be the "hi" message and nothing may be left at the end, so the blank one must never
            // arrive.
            imManager.SendTextMessage(student, " ", sent);
            Sends(() => imManager.SendTextMessage(student, "hi", sent), $"StringC2CTextMsg {teacher} hi");
            Sends(() => imManager.SendGroupTextMessage("group hi", sent), $"StringGroupTextMsg {teacher} group hi");
            Sends(() => imManager.SendingGroupCustomMsg("{\"g\":2}", sent), $"StringGroupCustomMsg {teacher} {{\"g\":2}}");
            Sends(() => imManager.SendingC2CCustomMsg(student, "{\"c\":2}", sent), $"StringC2CCustomMsg {teacher} {{\"c\":2}}");
            Sends(() => imManager.SendingBoardMsg("board 2", sent), $"StringBoardMsg {teacher} board 2");
            // Half a second of silence shows that no message arrived twice or came late.
            Assert.False(received.TryTake(out _, 500));
        }

        [Fact]
        public void ASecondLoginSendsTheFirstOfflineThroughListenerCallBack()
        {
            RoomInfo.UserId = "teacher" + RoomInfo.RoomId;
            Assert.True(Join(new TicManager(), 0));
            // Log length before the second login, so the check at the end only reads lines written
            // after this point.
            int logged = Client.Log().Length;

            // Same user id as the joined teacher, so this login ends the teacher's session; the
            // test then expects a window besides the main form to open.
            Peer(RoomInfo.UserId, (type, from, msg, seq, id) => { });

            bool closed = false;
            // Up to 150 rounds of 100 ms, about 15 seconds. Each round looks on the UI thread for
            // any open form other than the main window and closes it, so the dialog is not left
            // over the shared window. closed is set inside Invoke, which finishes before the loop
            // condition reads it.
            for (int i = 0; i < 150 && !closed; i++)
            {
                System.Threading.Thread.Sleep(100);
                client.OnUi(() =>
                {
                    var box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != client.Form);
                    box?.Close();
                    closed = box != null;
                });
            }
            Assert.True(closed, "no message box");
            // Only the log written since the offset counts, so a line from an earlier run on the
            // same day cannot pass the test.
            Assert.Contains("教师账号被顶，离开教室", Client.Log().Substring(logged));
        }

        /// <summary>
        /// Runs the join on the UI thread and waits up to 15 seconds for its answer, whose first
        /// argument is the success flag.
        /// </summary>
        private bool Join(TicManager ticManager, int roomStatus)
        {
            var callback = new Callback();
            client.OnUi(() => ticManager.JoinClassroom(roomStatus, callback));
            return (bool)callback.Next()[0];
        }

        /// <summary>
        /// Another client of the room, straight on the SDK stand-in.
        /// </summary>
        private static TICManager Peer(string userId, Action<int, string, string, string, string> onMessage)
        {
            var peer = new TICManager();
            var done = new Callback();
            // Init must come before Login, which sends the app id Init stores. The listener is
            // added before Login starts the polling thread that feeds it. Both answers pass only
            // their code, so the two codes are read in whatever order they arrive and both must be
            // 0.
            peer.Init(RoomInfo.SdkAppId, json => { }, (module, code, desc) => done.ExecuteAsync(code));
            peer.AddMessageListener(onMessage);
            peer.Login(userId, "sig", (module, code, desc) => done.ExecuteAsync(code));
            Assert.Equal(new object[] { 0, 0 }, new[] { done.Next()[0], done.Next()[0] });
            // Joins the current test's room, read from the static RoomInfo.
            peer.JoinClassroom(RoomInfo.RoomId, (module, code, desc) => done.ExecuteAsync(code));
            Assert.Equal(0, done.Next()[0]);
            return peer;
        }

        private static void Send(TICManager peer, TicImType type, string toUserId, string msg)
        {
            // Only the code is passed on. A failed send stops the test before the next one, and
            // each send waits for the server's answer before the next starts.
            var done = new Callback();
            peer.SendMessage((int)type, toUserId, msg, (module, code, desc) => done.ExecuteAsync(code));
            Assert.Equal(0, done.Next()[0]);
        }
    }
}
