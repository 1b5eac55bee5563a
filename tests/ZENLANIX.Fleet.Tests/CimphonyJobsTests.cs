/*
 * Runs the upload and download jobs of CimphonyServices end to end against the local server and
 * checks the boxes, files, locks and message boxes they leave behind. A single upload of WorkData
 * into construction 1, held in a static Lazy, is shared by the tests that read it back, so only
 * the first test to touch it pays for the upload; the other tests build their own work data in
 * other constructions. Each instance signs in again, so an account changed by one test does not
 * carry into the next. Locks are set and read with raw Cimphony.Call requests, as another client
 * would make them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using ZENLANIX.Fleet.Cimphony;
using ZENLANIX.Fleet.Cimphony.Define;

namespace ZENLANIX.Fleet.Tests
{
    public class CimphonyJobsTests
    {
        /// <summary>
        /// Being static, the value lasts for the whole run, and Lazy runs the upload at most once,
        /// on the first .Value; the assertion text joins any message boxes that were shown.
        /// </summary>
        private static readonly Lazy<string> uploaded = new Lazy<string>(() =>
        {
            Cimphony.SignIn();
            string data = WorkData.Create(Temp.Folder());
            var messages = new List<string>();
            Assert.True(Ui.Run(() => CimphonyServices.UploadData(1, data), messages: messages), string.Join("\n", messages));
            return data;
        });

        public CimphonyJobsTests()
        {
            Cimphony.SignIn();
        }

        [Fact]
        public void UploadData_RegistersEachPartAndUnlocks()
        {
            string data = uploaded.Value;
            // Boxes come back in this order for each menu, and the CAD pages sort as 1, 2, 10
            // rather than by text.
            Assert.Equal(new[] { "Work1（TS出来形）", "Work1（線形）" }, Cimphony.Boxes(1, (uint)MenuId.ConstructFieldData).Select(b => b.Name));
            Assert.Equal(new[] { "Work1（図面）", "ページ1", "ページ2", "ページ10" }, Cimphony.Boxes(1, (uint)MenuId.ConstructCad).Select(b => b.Name));
            Assert.Equal(new[] { "Work1（縦断）", "Work1（横断）", "Work1（土工管理）" }, Cimphony.Boxes(1, (uint)MenuId.Civil).Select(b => b.Name));
            // The upload also adds exactly one box to the pile menu.
            Assert.Single(Cimphony.Boxes(1, (uint)MenuId.PileImplementation));
            Assert.Contains("<LockFlg>False</LockFlg>", Cimphony.Call("GetLockConstruction", "constructionId=1"));
            // The upload writes the cloud id back into the local SceneOption.xml.
            Assert.Contains("CloudID=\"1\"", File.ReadAllText(Path.Combine(data, "CadData", "SceneOption.xml")));
        }

        [Fact]
        public void DownloadData_BringsBackEveryPart()
        {
            string data = uploaded.Value;
            string target = Temp.Folder();
            Assert.True(Ui.Run(() => CimphonyServices.DownloadData(1, target)));
            var files = WorkData.Files(target);
            var source = WorkData.Files(data);
            // Each plain part must come back with the same entry that WorkData.Files gives for the
            // source.
            foreach (string file in new[] { "FieldData/Field.xml", "RouteData/Route.xml", "CadData/Coord.xml", "CadData/SceneOption.xml", "JudanData/judan.txt", "OudanData/oudan.txt", "CivilOhdanData/ohdan.csv" })
            {
                Assert.Equal(source[file], files[file]);
            }
            // Page folders come back renamed with the ページ prefix, and a page's photo from _XLF
            // lands inside its page folder.
            Assert.Equal(source["CadData/Page10/Page10.Xml"], files["CadData/ページ10/Page10.Xml"]);
            Assert.Equal(source["_XLF/Page2/Page2.jpg"], files["CadData/ページ2/Page2.jpg"]);
        }

        [Fact]
        public void DownloadDataCadRelative_BringsTheDrawingItsPhotosAndFieldData()
        {
            string data = uploaded.Value;
            // The drawing is the only top box in the CAD menu.
            uint cadBoxId = Cimphony.Boxes(1, (uint)MenuId.ConstructCad).Single(b => b.Top).BoxId;
            string target = Temp.Folder();
            Assert.True(Ui.Run(() => CimphonyServices.DownloadDataCadRelative(1, cadBoxId, target)));
            var files = WorkData.Files(target);
            var source = WorkData.Files(data);
            foreach (string page in WorkData.Pages)
            {
                Assert.Equal(source["CadData/" + page + "/" + page + ".Xml"], files["CadData/" + page + "/" + page + ".Xml"]);
                // Here the photos go to _XLF/CadData and not into the page folders, as they do in
                // the full download.
                Assert.Equal(source["_XLF/" + page + "/" + page + ".jpg"], files["_XLF/CadData/" + page + ".jpg"]);
            }
            Assert.Equal(source["FieldData/Field.xml"], files["FieldData/Field.xml"]);
            // Field data comes along with the drawing, but the route and JudanData parts do not.
            Assert.False(files.ContainsKey("RouteData/Route.xml"));
            Assert.False(files.ContainsKey("JudanData/judan.txt"));

            // a second download into the same folder overwrites the page folders
            Assert.True(Ui.Run(() => CimphonyServices.DownloadDataCadRelative(1, cadBoxId, target)));
            // Equal file maps show that the second run left the same set of files behind.
            Assert.Equal(files, WorkData.Files(target));
        }

        [Fact]
        public void DownloadDataSimpleOhdan_BringsOnlyThatBox()
        {
            // This only forces the shared upload; the value itself is not needed.
            uploaded.Value.ToString();
            uint ohdanBoxId = Cimphony.Boxes(1, (uint)MenuId.Civil).Single(b => b.Name == "Work1（土工管理）").BoxId;
            string target = Temp.Folder();
            Assert.True(Ui.Run(() => CimphonyServices.DownloadDataSimpleOhdan(1, ohdanBoxId, target)));
            // Only the ohdan csv is written.
            Assert.Equal(new[] { "CivilOhdanData/ohdan.csv" }, WorkData.Files(target).Keys);
        }

        [Fact]
        public void UploadDataAsync_CallsBackWithoutError()
        {
            string data = WorkData.Create(Temp.Folder(), "Work2");
            var done = new ManualResetEvent(false);
            bool? isError = null;
            string path = null;
            // The callback fires on another thread, so a ManualResetEvent carries completion back;
            // the data path passed in is handed back unchanged.
            CimphonyServices.UploadDataAsync(2, data, (error, cancel, dataPath) => { isError = error; path = dataPath; done.Set(); });
            Assert.True(done.WaitOne(TimeSpan.FromMinutes(1)));
            Assert.False(isError);
            Assert.Equal(data, path);
            // This upload gives construction 2 three civil boxes.
            Assert.Equal(3, Cimphony.Boxes(2, (uint)MenuId.Civil).Count);
        }

        [Fact]
        public void AsyncJobs_LockedByAnotherUser_CallBackWithErrorAndKeepTheLock()
        {
            // Another user locks construction 3 directly on the server before either job starts.
            Cimphony.Call("LockConstruction", "constructionId=3", "user2", "pass2");
            var results = new List<bool>();
            var done = new ManualResetEvent(false);
            CompletedCallback callback = (error, cancel, dataPath) => { results.Add(error); done.Set(); };
            var messages = new List<string>();
            // Both jobs run on the Ui thread so their message boxes get answered; waiting with
            // DoEvents keeps that thread's messages moving until the callback sets the event,
            // which is then reset for the second job.
            Ui.Run(() =>
            {
                CimphonyServices.UploadDataAsync(3, WorkData.Create(Temp.Folder()), callback);
                while (!done.WaitOne(50)) Application.DoEvents();
                done.Reset();
                CimphonyServices.DownloadDataAsync(3, Temp.Folder(), callback);
                while (!done.WaitOne(50)) Application.DoEvents();
            }, messages: messages);
            // Both callbacks report an error, each after one in-use message, and the lock still
            // belongs to user2.
            Assert.Equal(new[] { true, true }, results);
            Assert.Equal(2, messages.Count(m => m.Contains("他のユーザーが使用中です")));
            Assert.Contains("<LockUserName>user2</LockUserName>", Cimphony.Call("GetLockConstruction", "constructionId=3"));
        }

        [Fact]
        public void SyncJobs_FailingMidway_ShowTheErrorAndUnlock()
        {
            string data = WorkData.Create(Temp.Folder(), "NoThumb");
            // Removing one thumbnail text file makes the upload fail partway; the single message
            // names the missing file, and the lock is released.
            File.Delete(Path.Combine(data, "_THUMB", "Page2.txt"));
            var messages = new List<string>();
            Assert.False(Ui.Run(() => CimphonyServices.UploadData(6, data), messages: messages));
            Assert.Contains("Page2.txt", Assert.Single(messages));
            Assert.Contains("<LockFlg>False</LockFlg>", Cimphony.Call("GetLockConstruction", "constructionId=6"));

            uploaded.Value.ToString();
            string target = Temp.Folder();
            // A plain file named FieldData sits where the download needs a folder, so it fails,
            // yet it still shows one message and unlocks construction 1.
            File.WriteAllText(Path.Combine(target, "FieldData"), "a file where the folder goes");
            messages.Clear();
            Assert.False(Ui.Run(() => CimphonyServices.DownloadData(1, target), messages: messages));
            Assert.Single(messages);
            Assert.Contains("<LockFlg>False</LockFlg>", Cimphony.Call("GetLockConstruction", "constructionId=1"));
        }

        [Fact]
        public void Responses_TruncatedXml_EndInXmlStatus()
        {
            string file = Path.Combine(Temp.Folder(), "response.xml");
            // The response ends in the middle of an element; GetResponse returns without throwing,
            // and both request types set Status to StatusCode.Xml.
            File.WriteAllText(file, "<GetObjectFileInfo Version=\"1.0\"><Status>0</Status><ObjectFile><FileId>1</FileId><Name>Pa");
            var info = new GetObjectFileInfo { ResponseFileName = file };
            info.GetResponse();
            Assert.Equal(StatusCode.Xml, info.Status);
            var list = new GetObjectFileList { ResponseFileName = file };
            list.GetResponse();
            Assert.Equal(StatusCode.Xml, list.Status);
        }

        [Fact]
        public void UploadData_OverCapacity_RegistersNothing()
        {
            string data = WorkData.Create(Temp.Folder());
            // Six million zero bytes push the work data over capacity, and the upload stops before
            // any box is registered.
            File.WriteAllBytes(Path.Combine(data, "JudanData", "large.bin"), new byte[6000000]);
            Assert.False(Ui.Run(() => CimphonyServices.UploadData(5, data)));
            Assert.Empty(Cimphony.Boxes(5, 0));
        }

        [Fact]
        public void UploadData_LockedByAnotherUser_ShowsWhoAndStops()
        {
            Cimphony.Call("LockConstruction", "constructionId=3", "user2", "pass2");
            var messages = new List<string>();
            Assert.False(Ui.Run(() => CimphonyServices.UploadData(3, WorkData.Create(Temp.Folder())), messages: messages));
            // The in-use message also names the user holding the lock, and nothing is registered.
            Assert.Contains("他のユーザーが使用中です", Assert.Single(messages));
            Assert.Contains("user2", messages[0]);
            Assert.Empty(Cimphony.Boxes(3, 0));
        }

        [Fact]
        public void UploadData_LockOlderThanFiveMinutes_AsksToForceTheUnlock()
        {
            // Construction 4 is expected to carry a lock older than five minutes; answering No to
            // the force-unlock question ends the job with two messages and no boxes.
            string data = WorkData.Create(Temp.Folder());
            var messages = new List<string>();
            Assert.False(Ui.Run(() => CimphonyServices.UploadData(4, data), messages: messages, answer: text => DialogResult.No));
            Assert.Equal(2, messages.Count);
            Assert.Contains("5分以上工事がロックされている", messages[0]);
            Assert.Empty(Cimphony.Boxes(4, 0));

            messages.Clear();
            // Answering Yes lets the upload go through after the one question, and boxes appear.
            Assert.True(Ui.Run(() => CimphonyServices.UploadData(4, data), messages: messages, answer: text => DialogResult.Yes));
            Assert.Single(messages);
            Assert.NotEmpty(Cimphony.Boxes(4, 0));
        }

        [Fact]
        public void Jobs_WrongAccountOrNoServer_EndInTheirErrorMessage()
        {
            string data = WorkData.Create(Temp.Folder());
            var messages = new List<string>();
            // With a wrong password the server refuses the request, and its status code is
            // reported in one message.
            Cimphony.SignIn(password: "wrong");
            Assert.False(Ui.Run(() => CimphonyServices.UploadData(6, data), messages: messages));
            Assert.Contains("StatusCode = -100", Assert.Single(messages));

            messages.Clear();
            // A URL on an unused port gives the network error message instead.
            Cimphony.SignIn(url: string.Format("http://127.0.0.1:{0}/users/", Cimphony.FreePort()));
            Assert.False(Ui.Run(() => CimphonyServices.DownloadData(6, Temp.Folder()), messages: messages));
            Assert.Contains("ネットワークのエラー", Assert.Single(messages));
        }

        [Fact]
        public void NaturalSortStringComparer_ComparesDigitRunsByValueAndIgnoresCase()
        {
            // Digit runs compare by value and letters ignore case: Page2 sorts before Page10,
            // PAGE007 equals page7, and Page1a comes before Page1B because a precedes b.
            var comparer = new PackageData.NaturalSortStringComparer();
            Assert.True(comparer.Compare("Page2", "Page10") < 0);
            Assert.True(comparer.Compare("page10", "Page9") > 0);
            Assert.Equal(0, comparer.Compare("PAGE007", "page7"));
            Assert.True(comparer.Compare("Page1a", "Page1B") < 0);
        }
    }
}
