/*
 * Tests SnapChamberService against a real WebDAV server process started once per test class on a
 * temporary root folder, and checks the results directly in that folder on disk. Each test signs
 * in again with a fresh account file, so a test that changes the password or URL does not affect
 * the next one. The server paths the service uses map to folders under the user's account folder,
 * which Account builds.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using ZENLANIX.Fleet.SnapChamber;

namespace ZENLANIX.Fleet.Tests
{
    /// <summary>
    /// A real WebDAV server (rclone) on a temporary folder that holds the user's tenant/account folders
    /// </summary>
    public sealed class WebDav : IDisposable
    {
        /// <summary>
        /// The user name carries the tenant after @, and the constructor makes the matching
        /// tenant1/taro folder under Root.
        /// </summary>
        public const string User = "taro@tenant1";
        public const string Password = "secret";
        /// <summary>
        /// Each fixture gets a new temporary folder, served as the WebDAV root.
        /// </summary>
        public readonly string Root = Temp.Folder();
        public readonly string Url;
        private readonly Process rclone;

        public WebDav()
        {
            Directory.CreateDirectory(Path.Combine(Root, "tenant1", "taro"));
            int port = Cimphony.FreePort();
            Url = string.Format("http://127.0.0.1:{0}/", port);
            // --dir-cache-time 0s lets the server see at once the files that tests write straight
            // into Root.
            rclone = Process.Start(new ProcessStartInfo("rclone", string.Format("serve webdav {0} --addr 127.0.0.1:{1} --user {2} --pass {3} --dir-cache-time 0s", Root, port, User, Password)) { UseShellExecute = false });
            // Waits up to 100 tries of 100 ms for the port to accept a connection and returns on
            // the first success.
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    new TcpClient("127.0.0.1", port).Close();
                    return;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
        }

        /// <summary>
        /// Joins the given parts under the account folder, so Account("image", "a.jpg") gives
        /// Root/tenant1/taro/image/a.jpg.
        /// </summary>
        public string Account(params string[] path)
        {
            return Path.Combine(Root, "tenant1", "taro", Path.Combine(path));
        }

        public void Dispose()
        {
            // Stops the server when xUnit disposes the fixture after the class's tests.
            rclone.Kill();
        }
    }

    public class SnapChamberTests : IClassFixture<WebDav>
    {
        private readonly WebDav dav;

        /// <summary>
        /// xUnit passes the same fixture to every test of the class.
        /// </summary>
        public SnapChamberTests(WebDav dav)
        {
            this.dav = dav;
            SignIn(WebDav.Password);
        }

        /// <summary>
        /// Writes a new account file in a new folder, so a wrong password in one test never reaches
        /// another.
        /// </summary>
        private void SignIn(string password)
        {
            Configuration.SiteUrl = dav.Url;
            Configuration.AcountPath = Path.Combine(Temp.Folder(), "SnapChamberAccount.config");
            new Account { UserName = WebDav.User, Password = password }.Save(Configuration.AcountPath);
        }

        /// <summary>
        /// Each file holds "data of " plus its own name, so its content tells which upload wrote
        /// it.
        /// </summary>
        private static string Folder(params string[] files)
        {
            string folder = Temp.Folder();
            foreach (string file in files)
            {
                File.WriteAllText(Path.Combine(folder, file), "data of " + file);
            }
            return folder;
        }

        [Fact]
        public void IsValidServerInfo_NeedsASavedAccount()
        {
            Assert.True(SnapChamberService.IsValidServerInfo());
            // An account path with no file and an empty Account count as no saved server info, and
            // every job then returns false.
            Configuration.AcountPath = Path.Combine(Temp.Folder(), "none.config");
            Configuration.Account = new Account();
            Assert.False(SnapChamberService.IsValidServerInfo());
            Assert.False(SnapChamberService.IsAvailable());
            Assert.False(SnapChamberService.CreateUploadFolder(1));
        }

        [Fact]
        public void SetServer_SavesOnOkOnly()
        {
            // Passing true centers the dialog on its parent and false centers it on the screen;
            // Cancel leaves the saved URL as it was.
            Ui.Run(() => SnapChamberService.SetServer(true), form =>
            {
                Assert.Equal(FormStartPosition.CenterParent, form.StartPosition);
                Ui.Fill(form, "textBoxUrl", "http://127.0.0.1:1/");
                Ui.Click(form, "buttonCancel");
            });
            Assert.Equal(dav.Url, Configuration.SiteUrl);

            // The account path lies in a folder that does not exist yet, and OK still saves the
            // account so that it loads back.
            Configuration.AcountPath = Path.Combine(Temp.Folder(), "Sample Vendor", "SnapChamberAccount.config");
            Ui.Run(() => SnapChamberService.SetServer(false), form =>
            {
                Assert.Equal(FormStartPosition.CenterScreen, form.StartPosition);
                Ui.Fill(form, "textBoxUserName", "hanako@tenant2");
                Ui.Fill(form, "textBoxPassword", "pw2");
                Ui.Click(form, "buttonOK");
            });
            var saved = new Account();
            saved.Load(Configuration.AcountPath);
            Assert.Equal(new[] { "hanako@tenant2", "pw2" }, new[] { saved.UserName, saved.Password });
        }

        [Fact]
        public void IsAvailable_ChecksTheAccountOnTheServer()
        {
            Assert.True(SnapChamberService.IsAvailable());
            // A wrong password makes the server refuse; IsExistFiles with index -1 also returns
            // false.
            SignIn("wrong");
            Assert.False(SnapChamberService.IsAvailable());
            Assert.False(SnapChamberService.IsExistFiles(-1, "", "x.txt"));
        }

        [Fact]
        public void CreateUploadFolder_MakesEachLevel()
        {
            // Index 3 maps to Plus/deki/input, and every level is created; a second run over the
            // existing folders still returns true.
            Assert.True(SnapChamberService.CreateUploadFolder(3));
            Assert.True(Directory.Exists(dav.Account("Plus", "deki", "input")));
            Assert.True(SnapChamberService.CreateUploadFolder(3));
        }

        [Fact]
        public void Jobs_RefusedOrNoServer_ReturnFalse()
        {
            // Refused credentials and a closed port both give false rather than an exception.
            SignIn("wrong");
            Assert.False(SnapChamberService.CreateUploadFolder(1));
            Configuration.SiteUrl = string.Format("http://127.0.0.1:{0}/", Cimphony.FreePort());
            Assert.False(SnapChamberService.CreateUploadFolder(1));
            Assert.False(SnapChamberService.UploadFolder(1, "", Folder("photo.jpg")));
        }

        [Fact]
        public void UploadFolder_RenamesAnImageThatExists()
        {
            // Index 1 uploads into the account's image folder; a second photo.jpg keeps the first
            // file and is stored as photo－1.jpg, with a full-width dash.
            Assert.True(SnapChamberService.CreateUploadFolder(1));
            Assert.True(SnapChamberService.UploadFolder(1, "", Folder("photo.jpg", "memo.txt")));
            Assert.True(SnapChamberService.UploadFolder(1, "", Folder("photo.jpg")));
            Assert.Equal("data of photo.jpg", File.ReadAllText(dav.Account("image", "photo.jpg")));
            Assert.True(File.Exists(dav.Account("image", "photo－1.jpg")));
            // IsExistFiles matches names without regard to case.
            Assert.True(SnapChamberService.IsExistFiles(1, "", "PHOTO.JPG"));
            Assert.False(SnapChamberService.IsExistFiles(1, "", "other.jpg"));
        }

        [Fact]
        public void GetFilesAndFolders_ListTheServerFolder()
        {
            Directory.CreateDirectory(dav.Account("list", "B"));
            Directory.CreateDirectory(dav.Account("list", "a"));
            File.WriteAllText(dav.Account("list", "z.csv"), "z");
            File.WriteAllText(dav.Account("list", "Y.csv"), "y");
            string[] names = null;
            int num = 0;
            // Index 0 lists the list folder; names come back sorted without regard to case, Y.csv
            // before z.csv and a before B, and num is set to their count.
            Assert.True(SnapChamberService.GetFiles(0, ref names, ref num));
            Assert.Equal(new[] { "Y.csv", "z.csv" }, names);
            Assert.Equal(2, num);
            Assert.True(SnapChamberService.GetFolders(0, ref names, ref num));
            Assert.Equal(new[] { "a", "B" }, names);
            var files = new List<string>();
            // The overload that takes a server path fills a list instead.
            Assert.True(SnapChamberService.GetFiles("list", ref files));
            Assert.Equal(new[] { "Y.csv", "z.csv" }, files);
        }

        [Fact]
        public void DownloadFiles_CopyFromTheServer()
        {
            Directory.CreateDirectory(dav.Account("Plus", "input"));
            File.WriteAllText(dav.Account("Plus", "input", "a.xml"), "<a/>");
            File.WriteAllText(dav.Account("Plus", "input", "b.xml"), "<b/>");
            string target = Temp.Folder();
            // DownloadFile returns 1 on success and -1 for a missing file.
            Assert.Equal(1, SnapChamberService.DownloadFile("Plus/input", "a.xml", target));
            Assert.Equal("<a/>", File.ReadAllText(Path.Combine(target, "a.xml")));
            Assert.Equal(-1, SnapChamberService.DownloadFile("Plus/input", "missing.xml", target));
            // DownloadFiles returns 0 when a file is missing and 1 when all of them arrive; a
            // target ending in a backslash still puts b.xml directly in target.
            Assert.Equal(0, SnapChamberService.DownloadFiles("Plus/input", new List<string> { "missing.xml" }, target));
            Assert.Equal(1, SnapChamberService.DownloadFiles("Plus/input", new List<string> { "a.xml", "b.xml" }, target + "\\"));
            Assert.Equal("<b/>", File.ReadAllText(Path.Combine(target, "b.xml")));
        }
    }
}
