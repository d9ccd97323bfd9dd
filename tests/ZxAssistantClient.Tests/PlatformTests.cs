/*
 * Calls the nativeMethods object the page uses, directly from the test thread, and checks token
 * refresh and courseware PDF export against the in-process server.
 */
using System;
using System.IO;
using System.Linq;
using ALVOTECCourseLiving.Model;
using Newtonsoft.Json.Linq;
using PdfSharp.Pdf.IO;
using Syroot.Windows.IO;
using Xunit;
using ZxAssistantClient.NativeApi;

namespace ZxAssistantClient.Tests
{
    [Collection("client")]
    public class PlatformTests
    {
        private readonly NativeMethods nativeMethods;

        public PlatformTests(Client client)
        {
            nativeMethods = client.Get<NativeMethods>("nativeMethods");
        }

        [Fact]
        public void GetTokenAnswersAFreshTokenAndKeepsItWhenRefused()
        {
            // With a refresh value set, each call answers a new token; with the value empty the
            // refresh is refused and the last token comes back unchanged.
            RoomInfo.Rt = "rt1";
            string first = nativeMethods.GetToken();
            string second = nativeMethods.GetToken();
            Assert.False(string.IsNullOrEmpty(first));
            Assert.NotEqual(first, second);

            RoomInfo.Rt = "";
            Assert.Equal(second, nativeMethods.GetToken());
        }

        [Fact]
        public void DownloadCoursewarePdfWritesOnePagePerSnapshotInOrder()
        {
            // A unique name keeps the PDF from clashing with a file already in the Downloads
            // folder.
            string name = "Lesson " + Guid.NewGuid().ToString("N");
            var callback = new Callback();

            nativeMethods.DownloadCoursewarePdf($"[{{\"id\":\"A\",\"name\":\"{name}\"}},{{\"id\":\"B\",\"name\":\"Lesson B\"}}]", callback);

            // A is listed as succeeded and nothing as failed, yet isSucc is false, because B ends
            // up in neither list.
            var result = JObject.Parse((string)callback.Next()[0]);
            Assert.False((bool)result["isSucc"]);
            Assert.Equal(new[] { "A" }, result["succ"].Values<string>());
            Assert.Empty(result["fail"]);
            string pdf = Path.Combine(new KnownFolder(KnownFolderType.Downloads).Path, name + ".pdf");
            // Page widths must be 40, 60 and 80 points in that order; Import mode is enough to
            // read the pages.
            using (var document = PdfReader.Open(pdf, PdfDocumentOpenMode.Import))
                Assert.Equal(new[] { 40.0, 60.0, 80.0 }, document.Pages.Cast<PdfSharp.Pdf.PdfPage>().Select(p => p.Width.Point));
            File.Delete(pdf);
        }

        [Fact]
        public void DownloadCoursewarePdfFailsANameThatLeavesTheDownloadsFolder()
        {
            string outside = Path.Combine(Path.GetDirectoryName(new KnownFolder(KnownFolderType.Downloads).Path), "outside.pdf");
            var callback = new Callback();

            // The name ../outside would put the file beside the Downloads folder; the item must be
            // counted as failed, with no file written there.
            nativeMethods.DownloadCoursewarePdf("[{\"id\":\"A\",\"name\":\"../outside\"}]", callback);

            var result = JObject.Parse((string)callback.Next()[0]);
            Assert.Equal(new[] { "A" }, result["fail"].Values<string>());
            Assert.Empty(result["succ"]);
            Assert.False(File.Exists(outside));
        }
    }
}
