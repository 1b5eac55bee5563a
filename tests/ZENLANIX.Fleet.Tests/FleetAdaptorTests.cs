/*
 * Calls the exported FleetAdaptorFunctions the way the native host does, passing paths as
 * unmanaged ANSI strings and reading names back from buffers the caller owns. WithAnsi keeps each
 * string alive for one call only, and Svg nests two of them for the source and output paths. The
 * class fixture supplies the WebDAV server whose folders the SnapChamber entry points list.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Xunit;

namespace ZENLANIX.Fleet.Tests
{
    /// <summary>
    /// The entry points as the CAD host calls them: ANSI strings in, name lists out into its buffers
    /// </summary>
    public unsafe class FleetAdaptorTests : IClassFixture<WebDav>
    {
        private readonly WebDav dav;

        public FleetAdaptorTests(WebDav dav)
        {
            this.dav = dav;
        }

        /// <summary>
        /// The string is copied to unmanaged memory, passed as a pointer and freed in finally even
        /// when the call throws, so the pointer must not be kept after the call returns.
        /// </summary>
        private static T WithAnsi<T>(Func<IntPtr, T> call, string text)
        {
            IntPtr ansi = Marshal.StringToHGlobalAnsi(text);
            try
            {
                return call(ansi);
            }
            finally
            {
                Marshal.FreeHGlobal(ansi);
            }
        }

        /// <summary>
        /// The SVG path is converted first and the output path inside it; the result is the entry
        /// point's int, which the tests expect to be 1.
        /// </summary>
        private static int Svg(string svg, Func<IntPtr, IntPtr, int> call, string output)
        {
            return WithAnsi(s => WithAnsi(d => call(s, d), output), svg);
        }

        /// <summary>
        /// A 100 by 50 drawing whose left half is a red square and whose right half is left
        /// unpainted.
        /// </summary>
        private static string WriteSvg()
        {
            string svg = Path.Combine(Temp.Folder(), "plan.svg");
            File.WriteAllText(svg, "<?xml version=\"1.0\"?>\n<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"100\" height=\"50\"><rect x=\"0\" y=\"0\" width=\"50\" height=\"50\" fill=\"#ff0000\"/></svg>");
            return svg;
        }

        [Fact]
        public void CimphonyUploadThenDownload_TakeTheHostsPath()
        {
            Cimphony.SignIn();
            string data = WorkData.Create(Temp.Folder(), "Host");
            // The host's char* is passed as sbyte*; uploading to construction 6 and downloading
            // back must round-trip the field data.
            Assert.True(Ui.Run(() => WithAnsi(p => FleetAdaptorFunctions.CimphonyUpload(6, (sbyte*)p), data)));
            string target = Temp.Folder();
            Assert.True(Ui.Run(() => WithAnsi(p => FleetAdaptorFunctions.CimphonyDownload(6, (sbyte*)p), target)));
            Assert.Equal(File.ReadAllText(Path.Combine(data, "FieldData", "Field.xml")), File.ReadAllText(Path.Combine(target, "FieldData", "Field.xml")));
        }

        [Fact]
        public void SnapChamber_GetFoldersAndFiles_FillTheHostsBuffers()
        {
            ZENLANIX.Fleet.SnapChamber.Configuration.SiteUrl = dav.Url;
            ZENLANIX.Fleet.SnapChamber.Configuration.AcountPath = Path.Combine(Temp.Folder(), "SnapChamberAccount.config");
            new ZENLANIX.Fleet.SnapChamber.Account { UserName = WebDav.User, Password = WebDav.Password }.Save(ZENLANIX.Fleet.SnapChamber.Configuration.AcountPath);
            Directory.CreateDirectory(dav.Account("image", "現場A"));
            File.WriteAllText(dav.Account("image", "写真1.jpg"), "jpeg");

            // Eight 256-byte unmanaged buffers play the part of the host's name array; fixed pins
            // the IntPtr array so its address can be passed as sbyte**.
            var buffers = Enumerable.Range(0, 8).Select(i => Marshal.AllocHGlobal(256)).ToArray();
            fixed (IntPtr* pAry = buffers)
            {
                int num = 0;
                // First argument 1 lists the account's image folder, as the files placed there
                // show; num receives the count of names written.
                Assert.True(FleetAdaptorFunctions.SnapChamber_GetFolders(1, (sbyte**)pAry, &num));
                Assert.Equal(1, num);
                Assert.Equal("現場A", new string((sbyte*)buffers[0]));
                // The same buffers are reused, so the file name overwrites the folder name in the
                // first one.
                Assert.True(FleetAdaptorFunctions.SnapChamber_GetFiles(1, (sbyte**)pAry, &num));
                Assert.Equal(1, num);
                Assert.Equal("写真1.jpg", new string((sbyte*)buffers[0]));
            }
        }

        [Fact]
        public void CreateJepgFromSVG_Size_RendersAJpegOfTheAskedSize()
        {
            string jpeg = Path.Combine(Temp.Folder(), "plan.jpg");
            // Arguments 30 and 60 give an image 60 wide and 30 high, so height comes first; scaled
            // down, the red square covers x below 30, which makes pixel (10,15) red and (50,15)
            // light.
            Assert.Equal(1, Svg(WriteSvg(), (s, d) => FleetAdaptorFunctions.CreateJepgFromSVG_Size((sbyte*)s, (sbyte*)d, 30, 60), jpeg));
            using (var image = new Bitmap(jpeg))
            {
                Assert.Equal(ImageFormat.Jpeg.Guid, image.RawFormat.Guid);
                Assert.Equal(new Size(60, 30), image.Size);
                Color left = image.GetPixel(10, 15), right = image.GetPixel(50, 15);
                Assert.True(left.R > 200 && left.G < 60, left.ToString());
                Assert.True(right.R > 200 && right.G > 200 && right.B > 200, right.ToString());
            }
        }

        [Fact]
        public void SVGtoHTML_WritesAPageThatShowsTheSvg()
        {
            string html = Path.Combine(Temp.Folder(), "plan.html");
            // The page starts with an HTML5 doctype and embeds the SVG markup right after body,
            // without its XML declaration.
            Assert.Equal(1, Svg(WriteSvg(), (s, d) => FleetAdaptorFunctions.SVGtoHTML((sbyte*)s, (sbyte*)d), html));
            string page = File.ReadAllText(html);
            Assert.StartsWith("<!DOCTYPE html>", page);
            Assert.Contains("<body>\n<svg xmlns=\"http://www.w3.org/2000/svg\" width=\"100\"", page);
            Assert.DoesNotContain("<?xml", page);
        }
    }
}
