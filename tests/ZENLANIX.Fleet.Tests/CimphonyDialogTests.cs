/*
 * Drives the sign-in and selection dialogs of CimphonyServices through Ui.Run, which fills and
 * clicks named controls on each form as it opens, and checks what they return or save against the
 * local CimphonyServer that the Cimphony helper starts. Each test instance calls Cimphony.SignIn
 * first, so every test begins with a fresh account file holding the demo contract, user1 and
 * pass1, and with Configuration.SiteUrl on that server. Upload and lookup results are read back
 * from the server with Cimphony.Boxes and Cimphony.Call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using ZENLANIX.Fleet.Cimphony;
using ZENLANIX.Fleet.Cimphony.Define;

namespace ZENLANIX.Fleet.Tests
{
    public class CimphonyDialogTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so this resets the account and URL before
        /// each one.
        /// </summary>
        public CimphonyDialogTests()
        {
            Cimphony.SignIn();
        }

        [Fact]
        public void CheckLogin_SavesTheUrlAndAccount()
        {
            Configuration.SiteUrl = Configuration.UrlDefault;
            // The account path points into a subfolder that does not exist yet, and the accepted
            // login is still expected to be written there.
            Configuration.AcountPath = Path.Combine(Temp.Folder(), "rennevex", "CimphonyAccount.config");
            var messages = new List<string>();
            Ui.Run(CimphonyServices.CheckLogin, form =>
            {
                Ui.Fill(form, "textBoxUrl", Cimphony.SiteUrl);
                Ui.Fill(form, "textBoxContract", "demo");
                Ui.Fill(form, "textBoxUserName", "user3");
                // A password with &, + and % shows that the saved value comes back unchanged.
                Ui.Fill(form, "textBoxPassword", "p&ss+3%=");
                Ui.Click(form, "buttonOK");
            }, messages);
            // A good login must open no message box.
            Assert.Empty(messages);
            Assert.Equal(Cimphony.SiteUrl, Configuration.SiteUrl);
            var saved = new Account();
            saved.Load(Configuration.AcountPath);
            Assert.Equal(new[] { "demo", "user3", "p&ss+3%=" }, new[] { saved.Contract, saved.UserName, saved.Password });
        }

        [Theory]
        [InlineData("demo", "", "のどれかが空です")]
        [InlineData("demo", "wrong", "ログインに失敗しました")]
        [InlineData("unreachable", "pass1", "CIMPHONYへログインできません")]
        public void CheckLogin_Refused_SavesNothing(string contract, string password, string message)
        {
            // The contract argument only picks the URL: an unused local port gives a refused
            // connection for the "unreachable" case, while the contract box is always filled with
            // demo.
            string url = contract == "unreachable" ? string.Format("http://127.0.0.1:{0}/users/", Cimphony.FreePort()) : Cimphony.SiteUrl;
            var messages = new List<string>();
            Ui.Run(CimphonyServices.CheckLogin, form =>
            {
                Ui.Fill(form, "textBoxUrl", url);
                Ui.Fill(form, "textBoxContract", "demo");
                // An empty password gives the empty-field message, while "wrong" reaches the
                // server and is refused.
                Ui.Fill(form, "textBoxPassword", password);
                Ui.Click(form, "buttonOK");
            }, messages);
            // Exactly one message box is expected, and it holds the text given for the case.
            Assert.Contains(message, Assert.Single(messages));
            Assert.Equal(Cimphony.SiteUrl, Configuration.SiteUrl);
            // Reloading the account file written by SignIn shows that pass1 is still there, so a
            // refused login saved nothing.
            Configuration.Account.Load(Configuration.AcountPath);
            Assert.Equal("pass1", Configuration.Account.Password);
        }

        [Fact]
        public void SelectConstruction_ReturnsTheChosenConstruction()
        {
            bool isEdit = true, isRefer = true;
            uint id = Ui.Run(() => CimphonyServices.SelectConstruction(ref isEdit, ref isRefer), form =>
            {
                // The list is expected to hold six constructions; picking index 2 yields id 3 with
                // isEdit false and isRefer true.
                Assert.Equal(6, form.Controls.Find("listBoxConstruction", true).Cast<System.Windows.Forms.ListBox>().Single().Items.Count);
                Ui.Select(form, "listBoxConstruction", 2);
                Ui.Click(form, "buttonOK");
            });
            Assert.Equal(new object[] { 3u, false, true }, new object[] { id, isEdit, isRefer });
        }

        [Theory]
        [InlineData(EnumDataType.Cad, "（図面）")]
        [InlineData(EnumDataType.SimpleOhdan, "（土工管理）")]
        public void SelectDataInConstruction_ListsTheBoxesOfTheType(EnumDataType type, string name)
        {
            // Uploading into construction 6 first makes a box of each data type exist; each box
            // name is the work name plus the type suffix.
            string data = WorkData.Create(Temp.Folder(), "Select" + type);
            Assert.True(Ui.Run(() => CimphonyServices.UploadData(6, data)));
            // Menu id 0 reads the boxes of every menu, and the uploaded box is found there by its
            // name.
            uint expected = Cimphony.Boxes(6, 0).Single(b => b.Name == "Select" + type + name).BoxId;
            uint dataId = 0;
            uint id = Ui.Run(() => CimphonyServices.SelectDataInConstruction(6, ref dataId, type), form =>
            {
                var list = form.Controls.Find("listBoxData", true).Cast<System.Windows.Forms.ListBox>().Single();
                Ui.Select(form, "listBoxData", list.Items.IndexOf("Select" + type + name));
                Ui.Click(form, "buttonOK");
            });
            Assert.Equal(expected, id);
            // The chosen box id comes back both as the return value and through dataId.
            Assert.Equal(expected, dataId);
        }

        [Fact]
        public void SelectDataInConstruction_NoBoxOfTheType_ReturnsZero()
        {
            uint dataId = 9;
            // The form on its own shows that construction 5 offers no CAD box; the service call
            // then only clicks OK, with nothing listed to choose.
            var form = new SelectDataInConstructForm { ConstructId = 5, DataType = EnumDataType.Cad };
            Assert.False(form.IsOK());
            Assert.Equal(0u, Ui.Run(() => CimphonyServices.SelectDataInConstruction(5, ref dataId, EnumDataType.SimpleOhdan), f => Ui.Click(f, "buttonOK")));
            // dataId is overwritten from 9 to 0 when nothing is chosen.
            Assert.Equal(0u, dataId);
        }

        [Fact]
        public void UploadToInfoShareSysForm_NEC_RegistersTheFolderAsADocumentBox()
        {
            string folder = Path.Combine(Temp.Folder(), "ENOU2026");
            Directory.CreateDirectory(Path.Combine(folder, "DRAWING"));
            File.WriteAllText(Path.Combine(folder, "INDEX_C.XML"), "<INDEX/>");
            File.WriteAllText(Path.Combine(folder, "DRAWING", "D0001.P21"), "ISO-10303-21;");
            // The dialog must show the folder it was given; index 1 of the construction list is
            // expected to target construction 2.
            bool ok = Ui.Run(() => CimphonyServices.UploadToInfoShareSysForm_NEC(folder), form =>
            {
                Assert.Equal(folder, form.Controls.Find("textBoxFolder", true).Single().Text);
                Ui.Select(form, "listBoxConstruction", 1);
                Ui.Click(form, "buttonOK");
            });
            Assert.True(ok);
            Box box = Cimphony.Boxes(2, (uint)MenuId.ConstructDocument).Single(b => b.Name == "ENOU2026");
            // The folder becomes a top box in the document menu, named after the folder, and each
            // file is registered under its name without the extension.
            Assert.True(box.Top);
            string files = Cimphony.Call("GetObjectFileList", "boxId=" + box.BoxId);
            Assert.Contains("<Name>INDEX_C</Name>", files);
            Assert.Contains("<Name>D0001</Name>", files);
            Assert.Contains("<FileTypeId>200</FileTypeId>", files);
            // The construction lock is released once the upload ends.
            Assert.Contains("<LockFlg>False</LockFlg>", Cimphony.Call("GetLockConstruction", "constructionId=2"));
        }

        // Mono 6.8 (Debian's) never hands a URL to xdg-open: its shell execute finds the handler, then returns
        // the failure of its first try (Win32Exception "Cannot find the specified file"). ViewSite stays as written.
        [Fact(Skip = "Mono 6.8's Process.Start(url) does not run xdg-open")]
        public void ViewSite_OpensTheConstructionSearchPage()
        {
            string bin = Temp.Folder();
            string record = Path.Combine(bin, "url.txt");
            // A script named xdg-open placed first on PATH writes the URL it receives into
            // url.txt, so the test can see what ViewSite opened.
            File.WriteAllText(Path.Combine(bin, "xdg-open"), "#!/bin/sh\necho \"$1\" > " + record + "\n");
            Environment.SetEnvironmentVariable("PATH", bin + ":" + Environment.GetEnvironmentVariable("PATH"));
            System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(bin, "xdg-open")).WaitForExit();
            Assert.True(CimphonyServices.ViewSite());
            // Polls up to 100 times at 100 ms, about ten seconds, for the script to run.
            for (int i = 0; i < 100 && !File.Exists(record); i++)
            {
                System.Threading.Thread.Sleep(100);
            }
            // The expected URL carries the demo contract and the user1/pass1 account from SignIn,
            // plus a return path to the construction search page.
            Assert.Equal(Cimphony.SiteUrl + "?customerId=demo&loginId=user1&loginPassword=pass1&ReturnUrl=/users/Construction/Search", File.ReadAllText(record).Trim());
        }
    }
}
