/*
 * Downloads each image URL in list order and adds one page per image, sized to the image's point
 * width and height, with the image drawn at the origin at that same size so there is no margin or
 * scaling. The PDF is saved to fileName only after the loop, so a failed download or unreadable
 * image throws out of GeneratePdf before anything is written.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace ALVOTECCourseLiving.BLL.DocumentManager
{
    public static class PdfManager
    {
        /// <summary>
        /// Writes one page per image, in the given order, each page the size of its image.
        /// </summary>
        public static void GeneratePdf(List<string> imageUrls, string fileName)
        {
            using (var document = new PdfDocument())
            using (var client = new WebClient())
            {
                foreach (var url in imageUrls)
                {
                    var image = XImage.FromStream(new MemoryStream(client.DownloadData(url)));
                    var page = document.AddPage();
                    page.Width = XUnit.FromPoint(image.PointWidth);
                    page.Height = XUnit.FromPoint(image.PointHeight);
                    using (var graphics = XGraphics.FromPdfPage(page))
                        graphics.DrawImage(image, 0, 0, image.PointWidth, image.PointHeight);
                }
                document.Save(fileName);
            }
        }
    }
}
