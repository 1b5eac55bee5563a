/*
 * Mirrors a local data folder to a remote store of boxes and files, and brings it back. Upload
 * walks fixed subfolders of DataPath and registers one box per folder or drawing page. It posts
 * each folder's top-level files into that box, collects the boxes in boxParamList and finally
 * posts parent-child link records between them. Download picks one of three modes from CadBoxId
 * and SimpleOhdanBoxId, lists boxes by menu or by link, and saves each file under a folder chosen
 * by its file type. Each direction runs synchronously without a callback, otherwise on a
 * BackgroundWorker, with the construction locked around the main work.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using ZENLANIX.Fleet.Cimphony.Define;

namespace ZENLANIX.Fleet.Cimphony
{
    /// <summary>
    /// One instance carries the state of a run. ConstructId and DataPath are set by the public
    /// entry points, and the download mode lives in CadBoxId and SimpleOhdanBoxId. isLocked is
    /// shared between a worker's DoWork and completion handlers. boxParamList is appended to during
    /// upload and read once at its end to post link records. Nothing in this class removes entries
    /// from boxParamList, so boxes gathered by an earlier upload on the same instance are still
    /// present in a later one.
    /// </summary>
    class PackageData
    {
        // フォルダ
        private const string DirCadData = "CadData";
        /// <summary>
        /// Subfolder names under DataPath. Upload looks for each one as a folder to send, and
        /// GetFileTypeId tests whether a file path contains one to pick a file type.
        /// GetDirectoryType returns them as download destinations, so renaming one changes the
        /// upload source, the type detection and the download target together.
        /// </summary>
        private const string DirJudanData = "JudanData";
        private const string DirOudanData = "OudanData";
        private const string DirRouteData = "RouteData";
        private const string DirFieldData = "FieldData";
        private const string DirCivilOhData = "CivilOhdanData";

        // ボックス
        private const string BoxPhotoName = "（写真）";
        /// <summary>
        /// Suffixes appended to the data folder name to form top-level box names; folder Site1
        /// gives the CAD box Site1 followed by BoxCadName. GetMenuId(string) is called with the
        /// bare suffix, not the full name. Several suffixes share one menu, which is how the Judan,
        /// Oudan and civil boxes all appear in the single Civil list on download.
        /// </summary>
        private const string BoxDocName = "（書類）";
        private const string BoxCadName = "（図面）";
        private const string BoxJudanName = "（縦断）";
        private const string BoxOudanName = "（横断）";
        private const string BoxCivilName = "（土工管理）";
        private const string BoxRouteName = "（線形）";
        private const string BoxFieldName = "（TS出来形）";
        private const string BoxPileName = "（杭打ち）";

        // リンクフォルダ
        private const string LinkFolderName = "\\_XLF";

        // シーンオプションXML
        private const string SceneOpXmlName = "SceneOption.xml";

        /// <summary>
        /// ボックスパラメータ
        /// </summary>
        public class BoxParam
        {
            /// <summary>
            /// ボックス名称（ユーザー記入部分）
            /// </summary>
            public string BoxName { get; set; }
            /// <summary>
            /// メニュー
            /// </summary>
            public uint MenuId { get; set; }
            /// <summary>
            /// トップレベル
            /// </summary>
            public bool IsTop { get; set; }
            /// <summary>
            /// ボックスID
            /// </summary>
            public uint BoxId { get; set; }
            /// <summary>
            /// 親のリンク性ID
            /// </summary>
            public string LinkIdPrnt { get; set; }
            /// <summary>
            /// ボックスのリンク性ID
            /// </summary>
            public string BoxLinkId { get; set; }
            /// <summary>
            /// フリー属性
            /// </summary>
            public int Free { get; set; }
            /// <summary>
            /// 更新日時
            /// </summary>
            public DateTime UpdateTime { get; set; }

            /// <summary>
            /// ボックスパラメータ
            /// </summary>
            /// <param name="boxName"></param>
            /// <param name="menuId"></param>
            /// <param name="isTop"></param>
            /// <param name="linkIdPrnt"></param>
            public BoxParam(string boxName, uint menuId, bool isTop, string linkIdPrnt = null)
            {
                // Everything not passed in starts at its unregistered value; UploadBox fills
                // BoxId, BoxLinkId and UpdateTime from the server once registration succeeds.
                this.BoxName = boxName;
                this.MenuId = menuId;
                this.IsTop = isTop;
                // Zero marks a box that is not registered. UploadBox returns early only when this
                // is non-zero. UploadNode, UploadFiles_Link and the Coord.xml step send files only
                // once it is non-zero.
                this.BoxId = 0;
                this.LinkIdPrnt = linkIdPrnt;
                // Null lets the server choose the link id. Callers that need a fixed id set it
                // before UploadBox: CAD pages take it from their XML and link-file boxes from
                // idMap. UploadBox replaces it with the id read back from the server after a
                // successful registration.
                this.BoxLinkId = null;
                // Stays 0 for ordinary boxes. CAD page boxes get -1 for Page0 and their page
                // number otherwise, and DownloadCad treats only a non-zero Free as a page.
                this.Free = 0;
                // Remains DateTime.MinValue when registration fails, and UploadNode writes
                // whatever value is here into WorkDataInfo.xml.
                this.UpdateTime = DateTime.MinValue;
            }
        }

        /// <summary>
        /// ボックスパラメーターリスト
        /// </summary>
        private List<BoxParam> boxParamList;

        /// <summary>
        /// 工事ID
        /// </summary>
        public uint ConstructId { get; set; }
        /// <summary>
        /// 図面指定 ダウンロード対象ボックスID
        /// </summary>
        public uint CadBoxId { get; set; }
        /// <summary>
        /// 出来高数量 簡易出来高管理所対象ボックスID
        /// </summary>
        public uint SimpleOhdanBoxId { get; set; }
        /// <summary>
        /// フォルダパス
        /// </summary>
        public string DataPath { get; set; }

        /// <summary>
        /// BackgroundWorker
        /// </summary>
        private BackgroundWorker bgWorker;
        /// <summary>
        /// BackgroundWorker
        /// </summary>
        public BackgroundWorker BgWorker { set { this.bgWorker = value; } }

        /// <summary>
        /// アップロード終了時のコールバック
        /// </summary>
        private CompletedCallback uploadCallback;
        /// <summary>
        /// ダウンロード終了時のコールバック
        /// </summary>
        private CompletedCallback downloadCallback;
        /// <summary>
        /// バックグラウンド処理で工事をロックしたか
        /// </summary>
        private bool isLocked;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PackageData()
        {
            // Account settings are loaded once per instance, before any request object is created
            // by the upload or download paths.
            Configuration.Account.Load(Configuration.AcountPath);
            this.boxParamList = new List<BoxParam>();
            this.bgWorker = null;
            this.CadBoxId = 0;
            this.SimpleOhdanBoxId = 0;
        }

        /// <summary>
        /// アップロード開始
        /// </summary>
        /// <param name="constructId"></param>
        /// <param name="dataPath"></param>
        /// <param name="callback"></param>
        /// <returns></returns>
        public bool Upload(uint constructId, string dataPath, CompletedCallback callback)
        {
            // CadBoxId and SimpleOhdanBoxId only steer DownloadMain; clearing them here means a
            // later direct call to DownloadMain on this instance takes the full-download branch.
            this.ConstructId = constructId;
            this.CadBoxId = 0;
            this.SimpleOhdanBoxId = 0;
            this.DataPath = dataPath;
            this.uploadCallback = callback;
            // A null callback selects the blocking path and returns its true/false result. With a
            // callback, the method returns true as soon as the worker has started, and the outcome
            // arrives through Upload_Complete.
            if(callback==null)
            {
                return UploadSync();
            }
            // A worker supplied through the BgWorker setter is used if present; otherwise a new
            // one is created.
            if (this.bgWorker == null)
            {
                this.bgWorker = new BackgroundWorker();
            }
            this.bgWorker.DoWork += new DoWorkEventHandler(Upload_DoWork);
            this.bgWorker.ProgressChanged += new ProgressChangedEventHandler(Upload_ProgressChanged);
            this.bgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(Upload_Complete);
            this.bgWorker.WorkerSupportsCancellation = true;
            this.bgWorker.RunWorkerAsync();
            // The field is cleared right after starting, so the next Upload or Download call
            // attaches its handlers to a new worker unless BgWorker is set again in between.
            this.bgWorker.Dispose();
            this.bgWorker = null;
            return true;
        }

        /// <summary>
        /// アップロード
        /// </summary>
        private bool UploadSync()
        {
            // Steps run in a fixed order: free-space check, refusal if the construction is already
            // locked, lock, upload, unlock. A failed check returns false without an exception. The
            // lock is taken only after both checks pass, so an early return never leaves it held.
            try
            {
                //空き容量チェック
                if (!InternalServices.IsRemainCapacity(this.DataPath))
                {
                    return false;
                }
                //施工写真情報の存在チェック
                if (InternalServices.IsLockConstruction(this.ConstructId))
                {
                    return false;
                }
                //施工写真ロック
                if (!InternalServices.LockConstruction(this.ConstructId))
                {
                    return false;
                }
                //アップロード（処理本体）
                try
                {
                    // If the upload throws, the lock is released before the exception is rethrown
                    // to the outer handlers. Those handlers turn the four listed exception types
                    // into a message and false; any other exception type leaves this method.
                    this.UploadMain();
                }
                catch
                {
                    //施工写真ロック解除
                    InternalServices.UnLockConstruction(this.ConstructId);
                    throw;
                }
                //施工写真ロック解除
                if (!InternalServices.UnLockConstruction(this.ConstructId))
                {
                    // A failed unlock reports false even though every upload step has already
                    // completed.
                    return false;
                }
                return true;
            }
            catch (StatusCodeException ex)
            {
                ErrorMessage.StatusCodeExceptionMessage(ex.ErrorMessage);
                return false;
            }
            catch (WebException ex)
            {
                ErrorMessage.WebExceptionMessage(ex.Message);
                return false;
            }
            catch (NotSupportedException ex)
            {
                ErrorMessage.NotSupportedExceptionMessage(ex.Message);
                return false;
            }
            catch (IOException ex)
            {
                // Also receives file-system errors raised inside UploadMain; a missing thumbnail
                // text file, for instance, surfaces here as FileNotFoundException, which derives
                // from IOException.
                ErrorMessage.CommonMessage(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// バックグラウンド処理：開始
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Upload_DoWork(object sender, DoWorkEventArgs e)
        {
            // isLocked is reset first so Upload_Complete unlocks only what this run locked. The
            // early returns raise no error, so completion sees e.Error null and isLocked false.
            // res then stays false and the callback gets true as its first argument; a full disk
            // ends with callback(true, false, DataPath).
            this.isLocked = false;
            //空き容量チェック
            if (!InternalServices.IsRemainCapacity(this.DataPath))
            {
                return;
            }
            //施工写真情報の存在チェック
            if (InternalServices.IsLockConstruction(this.ConstructId))
            {
                return;
            }
            //施工写真ロック
            if (!InternalServices.LockConstruction(this.ConstructId))
            {
                return;
            }
            // Set only after the lock succeeds. An exception from UploadMain after this point is
            // captured by the worker in e.Error, and Upload_Complete still releases the lock
            // because isLocked is true.
            this.isLocked = true;
            //アップロード（処理本体）
            this.UploadMain(e);
        }

        /// <summary>
        /// バックグラウンド処理：中間進捗
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Upload_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }

        /// <summary>
        /// バックグラウンド処理：終了
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Upload_Complete(object sender, RunWorkerCompletedEventArgs e)
        {
            // Messages are shown for three exception types only. Any other error, such as an
            // IOException, gets no message here but still makes the callback report failure.
            if (e.Error != null)
            {
                if (e.Error is StatusCodeException)
                {
                    ErrorMessage.StatusCodeExceptionMessage(((StatusCodeException)e.Error).ErrorMessage);
                }
                else if (e.Error is WebException)
                {
                    ErrorMessage.WebExceptionMessage(e.Error.Message);
                }
                else if (e.Error is NotSupportedException)
                {
                    ErrorMessage.NotSupportedExceptionMessage(e.Error.Message);
                }
            }
            else if (e.Cancelled)
            {
                ErrorMessage.CommonMessage("アップロードがキャンセルされました。");
            }
            // res ends true only when this run held the lock and the unlock request succeeded; the
            // && short-circuit skips the unlock request entirely when DoWork never locked.
            Boolean res = false;
            try
            {
                //施工写真ロック解除（ロックしていなければ失敗）
                res = this.isLocked && InternalServices.UnLockConstruction(this.ConstructId);
            }
            catch (StatusCodeException ex)
            {
                ErrorMessage.StatusCodeExceptionMessage(ex.ErrorMessage);
            }
            catch (WebException ex)
            {
                ErrorMessage.WebExceptionMessage(ex.Message);
            }
            catch (NotSupportedException ex)
            {
                ErrorMessage.NotSupportedExceptionMessage(ex.Message);
            }

            if (this.uploadCallback != null)
            {
                // The first argument is a failure flag, true when the worker threw, returned
                // before locking, or could not unlock. The second passes the worker's cancelled
                // state, and the third the folder that was processed.
                this.uploadCallback(e.Error != null || !res, e.Cancelled, this.DataPath);
            }
        }

        /// <summary>
        /// アップロード（処理本体）
        /// </summary>
        public void UploadMain(DoWorkEventArgs e = null)
        {
            //工事情報取得
            Construction construction = null;
            // The construction record is fetched and then posted back through UpdateConstruction
            // before any box is registered. A non-success fetch stops the whole upload with a
            // StatusCodeException; on success element 0 of ConstructionList is used.
            using (GetConstructionList getConstructionList = new GetConstructionList())
            {
                getConstructionList.ConstructId = this.ConstructId;
                getConstructionList.PostRequest();
                getConstructionList.GetResponse();
                if(getConstructionList.Status == StatusCode.Success)
                {
                    construction = getConstructionList.ConstructionList[0];
                }
                else
                {
                    throw new StatusCodeException(getConstructionList.Status);
                }
            }
            //工事情報更新
            using (UpdateConstruction updateConstruction = new UpdateConstruction())
            {
                updateConstruction.Construction = construction;
                updateConstruction.ConstructId = this.ConstructId;
                updateConstruction.PostRequest();
                updateConstruction.GetResponse();
                // The update status is read, but every value falls to the default branch, so its
                // result does not affect the rest of the upload; the same pattern recurs after
                // each register request below.
                switch (updateConstruction.Status)
                {
                    default:
                        break;
                }
            }

            // The last segment of DataPath, without extension, prefixes each top-level box name.
            // D:\Work\Site1 gives Site1, while a folder named Site.v2 gives Site because the text
            // after the last dot is dropped.
            string dataName = Path.GetFileNameWithoutExtension(DataPath);

            // トンネル出来形管理
            string boxLinkIdFiledPrnt = null;
            {
                string pathFiled = Path.Combine(DataPath, DirFieldData);
                if (Directory.Exists(pathFiled))
                {
                    uint menuId = GetMenuId(BoxFieldName);
                    BoxParam boxParamFiled = new BoxParam(dataName + BoxFieldName, menuId, true);
                    // UploadNode registers the box, adds it to boxParamList and uploads the
                    // folder's top-level files; BoxLinkId is read afterwards and is null if
                    // registration failed.
                    UploadNode(this.ConstructId, pathFiled, ref boxParamFiled);
                    // This variable threads a parent link id through the sections. It holds the
                    // FieldData box's link id, or the RouteData box's when there is no FieldData
                    // box, and is later replaced by the CAD box's. With FieldData and CadData both
                    // present, the CAD box becomes a child of the field box and the Judan box a
                    // child of the CAD box. Without CadData, the Judan box hangs from the field or
                    // route box.
                    boxLinkIdFiledPrnt = boxParamFiled.BoxLinkId;
                }
            }
            // 線形出来形管理
            {
                string pathRoute = Path.Combine(DataPath, DirRouteData);
                if (Directory.Exists(pathRoute))
                {
                    uint menuId = GetMenuId(BoxRouteName);
                    BoxParam boxParamRoute = new BoxParam(dataName + BoxRouteName, menuId, true);
                    UploadNode(this.ConstructId, pathRoute, ref boxParamRoute);
                    if(boxLinkIdFiledPrnt == null)
                    {
                        boxLinkIdFiledPrnt = boxParamRoute.BoxLinkId;
                    }
                }
            }

            //CAD連携
            string boxLinkIdCadPrnt = null;
            {
                string pathCad = Path.Combine(DataPath, DirCadData);
                if (Directory.Exists(pathCad))
                {
                    //SceneOption.xmlにCLOUD変換えID　GUIDを入れる。
                    WriteSceneOptionXml(pathCad);

                    // SceneOption.xml has just been rewritten, before UploadNode lists the CadData
                    // files. The new file is therefore among those uploaded, typed FileTypeWork by
                    // GetFileTypeId.
                    uint menuId = GetMenuId(BoxCadName);
                    BoxParam boxParamCad = new BoxParam(dataName + BoxCadName, menuId, true, boxLinkIdFiledPrnt);
                    boxParamCad.Free = 0;
                    UploadNode(this.ConstructId, pathCad, ref boxParamCad);
                    // From here the variable holds the CAD box's link id, which the Judan section
                    // below uses as its parent.
                    boxLinkIdFiledPrnt = boxParamCad.BoxLinkId;
                    //以下は個々のページ
                    boxLinkIdCadPrnt = boxLinkIdFiledPrnt;
                    string pathCadPage = Path.Combine(DataPath, DirCadData);
                    // Each direct subfolder of CadData is one drawing page. The natural comparer
                    // orders Page2 before Page10, so pages are registered in numeric order rather
                    // than Page1, Page10, Page2.
                    string[] nameCadPageArray = Directory.GetDirectories(pathCadPage, "*", SearchOption.TopDirectoryOnly);
                    Array.Sort<string>(nameCadPageArray, new NaturalSortStringComparer());
                    // Link files for each page are read from DataPath\_XLF\<page folder name>, a
                    // folder inside DataPath beside CadData.
                    string pathLink = DataPath + LinkFolderName;
                    for (int i = 0; i < nameCadPageArray.Length; i++)
                    {
                        string nameCadPage = Path.GetFileNameWithoutExtension(nameCadPageArray[i]);
                        string nameBox;
                        // Page0, compared ignoring case, becomes the box name 元ページ with Free -1.
                        // Any other folder has Page replaced by ページ and gets the number after its
                        // first four characters as Free, so Page12 becomes ページ12 with Free 12.
                        // Folder names are expected to be Page followed by an integer; anything
                        // else makes the Substring or int.Parse call throw.
                        if (String.Compare(nameCadPage, "Page0", true) == 0)
                        {
                            nameBox = "元ページ";
                        }
                        else
                        {
                            nameBox = nameCadPage.Replace("Page", "ページ");
                        }
                        BoxParam boxParamCadPage = new BoxParam(nameBox, menuId, false, boxLinkIdCadPrnt);
                        if (String.Compare(nameCadPage, "Page0", true) == 0)
                        {
                            // -1 rather than 0 because DownloadCad skips linked boxes whose Free
                            // is 0. That is how it tells pages apart from the Judan and civil
                            // boxes that also hang under the CAD box.
                            boxParamCadPage.Free = -1;
                        }
                        else
                        {
                            boxParamCadPage.Free = int.Parse(nameCadPage.Substring("Page".Length));
                        }
                        string pathCadPageV = Path.Combine(pathCadPage, nameCadPage);
                        Dictionary<String, Guid> idMap = new Dictionary<String, Guid>();
                        Guid boxIdPageGuid = new Guid();
                        // The page's own XML, <page>\<page>.Xml, supplies the file-name-to-GUID
                        // map for its link files. When present, it also supplies the GUID to
                        // register the page box under.
                        this.Read_AsciiXml(Path.Combine(pathCadPageV, nameCadPage + ".Xml"), idMap, ref boxIdPageGuid);
                        // Without that GUID, BoxLinkId stays null and the server assigns the page
                        // box's link id.
                        if (boxIdPageGuid != Guid.Empty)
                        {
                            boxParamCadPage.BoxLinkId = boxIdPageGuid.ToString();
                        }
                        UploadNode(this.ConstructId, pathCadPageV, ref boxParamCadPage);
                        // Link files are sent after the page box so each can point to it;
                        // UploadFiles_Link does nothing when the page box was not registered.
                        UploadFiles_Link(this.ConstructId, boxParamCadPage, Path.Combine(pathLink, nameCadPage), idMap);
                    }
                }
            }

            // 杭打ち管理（Coord.xml）
            if (File.Exists(Path.Combine(DataPath, DirCadData, "Coord.xml")))
            {
                // Coord.xml gets its own top-level box in the pile menu, holding just that file.
                // It goes through UploadBox rather than UploadNode, so there is no
                // WorkDataInfo.xml update and no folder scan. The same file is also among the
                // CadData top-level files sent to the CAD box. The box is added to boxParamList by
                // hand, but with no parent link id it produces no link record.
                uint menuId = GetMenuId(BoxPileName);
                BoxParam boxParamCoord = new BoxParam(dataName + BoxPileName, menuId, true);
                UploadBox(this.ConstructId, ref boxParamCoord);
                boxParamList.Add(boxParamCoord);
                if (boxParamCoord.BoxId != 0)
                {
                    UploadFile(this.ConstructId, boxParamCoord, Path.Combine(DataPath, DirCadData, "Coord.xml"));
                }
            }

            //--土工管理系-ここから--

            // 縦断図
            {
                string pathJudan = Path.Combine(DataPath, DirJudanData);
                if (Directory.Exists(pathJudan))
                {
                    uint menuId = GetMenuId(BoxJudanName);
                    // The Judan box takes its parent from boxLinkIdFiledPrnt: the CAD box, else
                    // the field or route box, else none. The Oudan box below has no parent, and
                    // the civil box uses only the CAD box.
                    BoxParam boxParamJudan = new BoxParam(dataName + BoxJudanName, menuId, true, boxLinkIdFiledPrnt);
                    UploadNode(this.ConstructId, pathJudan, ref boxParamJudan);
                }
            }

            // 横断図
            {
                string pathOudan = Path.Combine(DataPath, DirOudanData);
                if (Directory.Exists(pathOudan))
                {
                    uint menuId = GetMenuId(BoxOudanName);
                    BoxParam boxParamOudan = new BoxParam(dataName + BoxOudanName, menuId, true);
                    UploadNode(this.ConstructId, pathOudan, ref boxParamOudan);
                }
            }

            // 土工管理
            {
                string pathCivil = Path.Combine(DataPath, DirCivilOhData);
                if (Directory.Exists(pathCivil))
                {
                    uint menuId = GetMenuId(BoxCivilName);
                    BoxParam boxParamCivil = new BoxParam(dataName + BoxCivilName, menuId, true, boxLinkIdCadPrnt);
                    UploadNode(this.ConstructId, pathCivil, ref boxParamCivil);
                }

                // Link records are posted only after every box exists, since a child's parent id
                // is known only once the parent has registered. The loop covers all collected
                // boxes, including the link-file boxes added by UploadFile_Link, and runs whether
                // or not CivilOhdanData exists. Boxes without a parent id are skipped. The child
                // id sent is whatever was read back from the server, null if registration failed.
                for (int i = 0; i < boxParamList.Count; i++)
                {
                    BoxLink boxLink = new BoxLink();
                    boxLink.LinkIdPrnt = boxParamList[i].LinkIdPrnt;
                    boxLink.LinkIdChld = boxParamList[i].BoxLinkId;        // 常にCIMPHONY ServerのIDと見做す
                    if (boxLink.LinkIdPrnt != null)
                    {
                        UploadBoxLink(ConstructId, boxLink);
                    }
                }
            }

            //--土工管理系-ここまで--
        }

        /// <summary>
        /// 写真フォルダ対応、とりあえずできたことはできた
        /// </summary>
        /// <param name="constructId"></param>
        /// <param name="basePath"></param>
        private void UploadNode(uint constructId, string basePath, ref BoxParam boxParam)
        {
            // The box is added to boxParamList even when registration failed, so it still reaches
            // the link loop in UploadMain.
            UploadBox(constructId, ref boxParam);

            // 施工RIM-PICの日付反映
            boxParamList.Add(boxParam);
            String workDataInfoPath = Path.Combine(basePath, "WorkDataInfo.xml");
            if (File.Exists(workDataInfoPath))
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.Load(workDataInfoPath);
                // When the folder has WorkDataInfo.xml with a SynchroSceneInfo/Book/ConnectUpTime
                // node, that node is set to the box's server update time. It is saved before
                // UploadFiles runs, so the uploaded copy already carries the new time.
                XmlNode connectUpTimeNode = xmlDoc.SelectSingleNode("SynchroSceneInfo/Book/ConnectUpTime");
                if (connectUpTimeNode != null)
                {
                    // In a custom format string, '/' and ':' are replaced by the current culture's
                    // date and time separators, so the stored text depends on the machine's
                    // culture settings.
                    connectUpTimeNode.InnerText = boxParam.UpdateTime.ToString("MM/dd/yyyy HH:mm:ss");
                    xmlDoc.Save(workDataInfoPath);
                }
            }

            // Files are sent only for a registered box; a failed registration leaves the folder's
            // files unsent without raising an error.
            if (boxParam.BoxId != 0)
            {
                UploadFiles(constructId, boxParam, basePath);
            }
        }

        /// <summary>
        /// ボックス登録
        /// </summary>
        /// <param name="constructId"></param>
        /// <param name="boxParam"></param>
        private void UploadBox(uint constructId, ref BoxParam boxParam)
        {
            // Registering the same BoxParam a second time does nothing, because BoxId becomes
            // non-zero only after a successful registration.
            if (boxParam.BoxId != 0)
            {
                return;
            }
            try
            {
                boxParam.BoxId = 0;

                using (RegisterBox registerBox = new RegisterBox())
                {
                    registerBox.ConstructId = constructId;
                    registerBox.MenuId = boxParam.MenuId;

                    Box box = new Box();
                    box.Name = boxParam.BoxName;
                    box.Top = boxParam.IsTop;
                    box.Free = boxParam.Free;
                    // A preset link id is sent so the box keeps an id already written in local
                    // XML; otherwise the field is left unset for the server to fill.
                    if (boxParam.BoxLinkId != null)
                    {
                        box.LinkId = boxParam.BoxLinkId;
                    }
                    // Both dates come from the local clock.
                    box.SystemRegistDate = DateTime.Now;
                    box.SystemUpdateDate = DateTime.Now;
                    registerBox.Box = box;

                    registerBox.PostRequest();
                    registerBox.GetResponse();
                    // On success, BoxId and UpdateTime come from the register response, while the
                    // link id needs a second request through GetBoxLinkId. On any other status no
                    // exception is raised and the BoxParam stays unregistered.
                    if (registerBox.Status == StatusCode.Success)
                    {
                        boxParam.BoxId = registerBox.BoxId;
                        boxParam.BoxLinkId = GetBoxLinkId(constructId, boxParam.MenuId, registerBox.BoxId);
                        boxParam.UpdateTime = registerBox.UpdateTime;
                    }
                }
            }
            catch (WebException ex)
            {
                throw ex;
            }
            catch (NotSupportedException ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// ファイル一括アップロード
        /// </summary>
        /// <param name="constructId"></param>
        /// <param name="boxId"></param>
        /// <param name="basePath"></param>
        private void UploadFiles(uint constructId, BoxParam boxParam, string basePath)
        {
            // Only top-level files are sent; page subfolders are handled by the caller. A missing
            // or unreadable folder, or an invalid path, ends quietly with nothing sent.
            string[] fileList = null;
            try
            {
                fileList = System.IO.Directory.GetFiles(basePath, "*", SearchOption.TopDirectoryOnly);
            }
            catch (DirectoryNotFoundException) { }
            catch (IOException) { }
            catch (ArgumentException) { }
            if (fileList == null)
            {
                return;
            }

            for (int i = 0; i < fileList.Length; i++)
            {
                UploadFile(constructId, boxParam, fileList[i]);
            }
        }

        /// <summary>
        /// ファイルアップロード
        /// </summary>
        /// <param name="constructId"></param>
        /// <param name="boxId"></param>
        /// <param name="filePath"></param>
        private void UploadFile(uint constructId, BoxParam boxParam, string filePath)
        {
            try
            {
                string file = filePath;

                // The type comes from the file's name and path via GetFileTypeId; DownloadFiles
                // later uses the same type to choose the destination folder.
                uint fileTypeId = GetFileTypeId(file);
                uint boxId = boxParam.BoxId;
                ObjectFile objectFile = new ObjectFile();
                objectFile.BoxId = boxId;
                objectFile.FileTypeId = fileTypeId;
                objectFile.Name = Path.GetFileNameWithoutExtension(file);
                // GetExtension includes the leading dot, which Substring(1) removes, so Page1.Xml
                // gives Xml. A file with no extension gives an empty extension and Substring(1)
                // throws, so every uploaded file needs one.
                objectFile.Extension = Path.GetExtension(file).Substring(1);
                objectFile.LoadData(file);

                if (fileTypeId == ObjectFile.FileTypeXaAscii)
                {
                    // An ASCII drawing XML carries a thumbnail, read as Shift_JIS text from
                    // _THUMB\<name>.txt three directory levels above the file.
                    // D:\Work\Site1\CadData\Page1\Page1.Xml reads D:\Work\Site1\_THUMB\Page1.txt.
                    // A missing thumbnail raises FileNotFoundException, which ends the upload.
                    StreamReader reader = new StreamReader(Path.Combine(Path.Combine(Path.GetDirectoryName(Path.GetDirectoryName(Path.GetDirectoryName(filePath))) , "_THUMB"), Path.GetFileNameWithoutExtension(filePath) + ".txt"), Encoding.GetEncoding("shift_jis"));
                    objectFile.Thumb = reader.ReadToEnd();
                    reader.Close();
                }

                using (RegisterObjectFile registerObjectFile = new RegisterObjectFile())
                {
                    registerObjectFile.BoxId = objectFile.BoxId;
                    registerObjectFile.ObjectFile = objectFile;
                    registerObjectFile.PostRequest();
                    registerObjectFile.GetResponse();
                    switch (registerObjectFile.Status)
                    {
                        default:
                            break;
                    }
                }
            }
            catch (WebException ex)
            {
                throw ex;
            }
            catch (NotSupportedException ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// ボックスリンク性情報
        /// </summary>
        /// <param name="constructId"></param>
        /// <param name="boxLink"></param>
        private void UploadBoxLink(uint constructId, BoxLink boxLink)
        {
            try
            {
                // Each call posts a one-element link list. The parent id is set both on the
                // request and inside the link, and the response status is not acted on.
                BoxLinkList boxLinkList = new BoxLinkList();
                boxLinkList.Add(boxLink);
                using (RegisterBoxLinkList registerBoxLinkList = new RegisterBoxLinkList())
                {
                    registerBoxLinkList.ConstructId = constructId;
                    registerBoxLinkList.LinkIdPrnt = boxLink.LinkIdPrnt;
                    registerBoxLinkList.BoxLinkList = boxLinkList;
                    registerBoxLinkList.PostRequest();
                    registerBoxLinkList.GetResponse();
                    switch (registerBoxLinkList.Status)
                    {
                        default:
                            break;
                    }
                }
            }
            catch (WebException ex)
            {
                throw ex;
            }
            catch (NotSupportedException ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// ファイル一括アップロード
        /// </summary>
        /// <param name="constructId"></param>
        /// <param name="boxId"></param>
        /// <param name="basePath"></param>
        private void UploadFiles_Link(uint constructId, BoxParam boxParam, string basePath, Dictionary<String, Guid> idMap)
        {
            // Link files need a registered page box to hang from; without one, or without the _XLF
            // page folder, nothing is sent.
            if (boxParam.BoxId == 0)
            {
                return;
            }
            if (!System.IO.Directory.Exists(basePath))
            {
                return;
            }
            string[] fileList = null;
            try
            {
                fileList = System.IO.Directory.GetFiles(basePath, "*", SearchOption.TopDirectoryOnly);
            }
            catch (DirectoryNotFoundException) { }
            catch (IOException) { }
            catch (ArgumentException) { }
            if (fileList == null)
            {
                return;
            }

            for (int i = 0; i < fileList.Length; i++)
            {
                UploadFile_Link(constructId, boxParam, fileList[i], idMap);
            }
        }

        /// <summary>
        /// ファイルアップロード
        /// </summary>
        /// <param name="constructId"></param>
        /// <param name="boxId"></param>
        /// <param name="filePath"></param>
        private void UploadFile_Link(uint constructId, BoxParam boxParam, string filePath, Dictionary<String, Guid> idMap)
        {
            try
            {
                uint boxId = boxParam.BoxId;

                string file = filePath;
                
                // Link files are typed by extension alone: one of the extensions accepted by
                // IsPictureExt makes a photo, anything else a document.
                uint fileTypeId = ObjectFile.FileTypeDocument;
                string ext = Path.GetExtension(file);
                if(IsPictureExt(ext))
                {
                    fileTypeId = ObjectFile.FileTypePhoto;
                }

                // Photo and document types map to a menu in GetMenuId(uint). When the result is
                // non-zero, the file gets its own child box, named after the file including its
                // extension. The file is then posted into that box rather than into the page box.
                uint menuId = GetMenuId(fileTypeId);
                if(menuId != 0)
                {
                    //例えば写真の場合、写真ボックスの子としてボックス作成
                    string name = Path.GetFileName(file);
                    Guid fileGuidId;
                    // The key is the file name with extension, matched by the dictionary's default
                    // case-sensitive comparer against the FILENAME attributes from the page XML.
                    // An absent name leaves fileGuidId at its default value, which is still sent
                    // as the box's link id.
                    idMap.TryGetValue(name, out fileGuidId);
                    BoxParam boxParamLink = new BoxParam(name, menuId, false);
                    boxParamLink.BoxLinkId = fileGuidId.ToString();
                    UploadBox(constructId, ref boxParamLink);
                    // The parent is set after registration because it is not part of the register
                    // request; UploadMain's final loop posts the link from the page box to this
                    // box.
                    boxParamLink.LinkIdPrnt = boxParam.BoxLinkId;
                    boxParamList.Add(boxParamLink);
                    // The file goes into the child box; this is 0 if that box's registration
                    // failed.
                    boxId = boxParamLink.BoxId;
                }

                ObjectFile objectFile = new ObjectFile();
                objectFile.BoxId = boxId;
                objectFile.FileTypeId = fileTypeId;
                objectFile.Name = Path.GetFileNameWithoutExtension(file);
                objectFile.Extension = Path.GetExtension(file).Substring(1);
                objectFile.LoadData(file);

                using (RegisterObjectFile registerObjectFile = new RegisterObjectFile())
                {
                    registerObjectFile.BoxId = objectFile.BoxId;
                    registerObjectFile.ObjectFile = objectFile;
                    registerObjectFile.PostRequest();
                    registerObjectFile.GetResponse();
                    switch (registerObjectFile.Status)
                    {
                        default:
                            break;
                    }
                }
            }
            catch (WebException ex)
            {
                throw ex;
            }
            catch (NotSupportedException ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// adcファイルから紐付け情報を取得
        /// </summary>
        /// <param name="path"></param>
        /// <param name="idMap"></param>
        private void Read_AsciiXml(string path, Dictionary<String, Guid> idMap, ref Guid boxLinkId)
        {
            // A missing file leaves idMap and boxLinkId untouched, so callers see an empty map and
            // the Guid they passed in.
            if (!File.Exists(path))
            {
                return;
            }
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.Load(path);
            XmlNodeList xmlNodeList = xmlDocument.SelectNodes("asciidrawdata/LINKINFO/DATA");
            // Each LINKINFO/DATA node must carry a FILENAME attribute and a parseable GUID
            // attribute. A missing attribute, a malformed GUID or a repeated FILENAME, which
            // Dictionary.Add rejects, throws.
            foreach (XmlNode node in xmlNodeList)
            {
                String name = node.Attributes["FILENAME"].Value;
                Guid id = Guid.Parse(node.Attributes["GUID"].Value);
                idMap.Add(name, id);
            }

            // When this GENERAL child node exists, its CONNECTID attribute must parse as a GUID;
            // on upload it becomes the page box's link id.
            XmlNode node2 = xmlDocument.SelectSingleNode("asciidrawdata/GENERAL/CIMPHONY");
            if (node2 != null)
            {
                boxLinkId = Guid.Parse(node2.Attributes["CONNECTID"].Value);
            }

        } 

        /// <summary>
        /// ダウンロード開始
        /// </summary>
        /// <param name="constructId"></param>
        /// <param name="dataPath"></param>
        /// <param name="callback"></param>
        /// <returns></returns>
        public bool Download(uint constructId, string dataPath, CompletedCallback callback)
        {
            // Same start-up pattern as Upload. The three download entry points differ only in
            // which of CadBoxId and SimpleOhdanBoxId they set, and DownloadMain chooses its mode
            // from those two fields.
            this.ConstructId = constructId;
            this.CadBoxId = 0;
            this.SimpleOhdanBoxId = 0;
            this.DataPath = dataPath;
            this.downloadCallback = callback;
            if (callback == null)
            {
                return DownloadSync();
            }
            if (this.bgWorker == null)
            {
                this.bgWorker = new BackgroundWorker();
            }
            this.bgWorker.DoWork += new DoWorkEventHandler(Download_DoWork);
            this.bgWorker.ProgressChanged += new ProgressChangedEventHandler(Download_ProgressChanged);
            this.bgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(Download_Completed);
            this.bgWorker.WorkerSupportsCancellation = true;
            this.bgWorker.RunWorkerAsync();
            this.bgWorker.Dispose();
            this.bgWorker = null;
            return true;
        }
        
        /// <summary>
        /// ダウンロード開始
        /// </summary>
        /// <param name="constructId"></param>
        /// <param name="dataPath"></param>
        /// <param name="callback"></param>
        /// <returns></returns>
        public bool DownloadCadRelative(uint constructId, uint cadBoxId, string dataPath, CompletedCallback callback)
        {
            this.ConstructId = constructId;
            // A non-zero CadBoxId selects the drawing download in DownloadMain.
            this.CadBoxId = cadBoxId;
            this.SimpleOhdanBoxId = 0;
            this.DataPath = dataPath;
            this.downloadCallback = callback;
            if (callback == null)
            {
                return DownloadSync();
            }
            if (this.bgWorker == null)
            {
                this.bgWorker = new BackgroundWorker();
            }
            this.bgWorker.DoWork += new DoWorkEventHandler(Download_DoWork);
            this.bgWorker.ProgressChanged += new ProgressChangedEventHandler(Download_ProgressChanged);
            this.bgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(Download_Completed);
            this.bgWorker.WorkerSupportsCancellation = true;
            this.bgWorker.RunWorkerAsync();
            this.bgWorker.Dispose();
            this.bgWorker = null;
            return true;
        }

        /// <summary>
        /// ダウンロード開始
        /// </summary>
        /// <param name="constructId"></param>
        /// <param name="dataPath"></param>
        /// <param name="callback"></param>
        /// <returns></returns>
        public bool DownloadSimpleOhdan(uint constructId, uint simpleOhdanBoxId, string dataPath, CompletedCallback callback)
        {
            this.ConstructId = constructId;
            this.CadBoxId = 0;
            // With CadBoxId cleared, a non-zero SimpleOhdanBoxId selects the single civil box
            // download.
            this.SimpleOhdanBoxId = simpleOhdanBoxId;
            this.DataPath = dataPath;
            this.downloadCallback = callback;
            if (callback == null)
            {
                return DownloadSync();
            }
            if (this.bgWorker == null)
            {
                this.bgWorker = new BackgroundWorker();
            }
            this.bgWorker.DoWork += new DoWorkEventHandler(Download_DoWork);
            this.bgWorker.ProgressChanged += new ProgressChangedEventHandler(Download_ProgressChanged);
            this.bgWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(Download_Completed);
            this.bgWorker.WorkerSupportsCancellation = true;
            this.bgWorker.RunWorkerAsync();
            this.bgWorker.Dispose();
            this.bgWorker = null;
            return true;
        }

        /// <summary>
        /// ダウンロード
        /// </summary>
        private bool DownloadSync()
        {
            //施工写真ロック
            try
            {
                // Unlike UploadSync there is no free-space check; the lock handling and the
                // mapping of exceptions to messages and false are otherwise the same.
                if (InternalServices.IsLockConstruction(this.ConstructId))
                {
                    return false;
                }
                if (!InternalServices.LockConstruction(this.ConstructId))
                {
                    return false;
                }
                //ダウンロード（処理本体）
                try
                {
                    this.DownloadMain();
                }
                catch
                {
                    //施工写真ロック解除
                    InternalServices.UnLockConstruction(this.ConstructId);
                    throw;
                }
                //施工写真ロック解除
                if (!InternalServices.UnLockConstruction(this.ConstructId))
                {
                    return false;
                }
                return true;
            }
            catch (StatusCodeException ex)
            {
                ErrorMessage.StatusCodeExceptionMessage(ex.ErrorMessage);
                return false;
            }
            catch (WebException ex)
            {
                ErrorMessage.WebExceptionMessage(ex.Message);
                return false;
            }
            catch (NotSupportedException ex)
            {
                ErrorMessage.NotSupportedExceptionMessage(ex.Message);
                return false;
            }
            catch (IOException ex)
            {
                ErrorMessage.CommonMessage(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// バックグラウンド処理：開始
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Download_DoWork(object sender, DoWorkEventArgs e)
        {
            // Mirrors Upload_DoWork. An already-locked construction or a failed lock returns
            // without error and leaves isLocked false, so Download_Completed reports failure
            // without unlocking.
            this.isLocked = false;
            //施工写真情報の存在チェック
            if (InternalServices.IsLockConstruction(this.ConstructId))
            {
                return;
            }
            //施工写真ロック
            if (!InternalServices.LockConstruction(this.ConstructId))
            {
                return;
            }
            this.isLocked = true;
            //ダウンロード（処理本体）
            this.DownloadMain(e);
        }

        /// <summary>
        /// バックグラウンド処理：中間進捗
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Download_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }

        /// <summary>
        /// バックグラウンド処理：終了
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Download_Completed(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                if (e.Error is StatusCodeException)
                {
                    ErrorMessage.StatusCodeExceptionMessage(((StatusCodeException)e.Error).ErrorMessage);
                }
                else if (e.Error is WebException)
                {
                    ErrorMessage.WebExceptionMessage(e.Error.Message);
                }
                else if (e.Error is NotSupportedException)
                {
                    ErrorMessage.NotSupportedExceptionMessage(e.Error.Message);
                }
            }
            else if (e.Cancelled)
            {
                ErrorMessage.CommonMessage("ダウンロードがキャンセルされました。");
            }
            Boolean res = false;
            try
            {
                //施工写真ロック解除（ロックしていなければ失敗）
                res = this.isLocked && InternalServices.UnLockConstruction(this.ConstructId);
            }
            catch (StatusCodeException ex)
            {
                ErrorMessage.StatusCodeExceptionMessage(ex.ErrorMessage);
            }
            catch (WebException ex)
            {
                ErrorMessage.WebExceptionMessage(ex.Message);
            }
            catch (NotSupportedException ex)
            {
                ErrorMessage.NotSupportedExceptionMessage(ex.Message);
            }

            if (this.downloadCallback != null)
            {
                this.downloadCallback(e.Error != null || !res, e.Cancelled, this.DataPath);
            }
        }

        /// <summary>
        /// ダウンロード（処理本体）
        /// </summary>
        public void DownloadMain(DoWorkEventArgs e = null)
        {
            // CadBoxId is checked first, so if both ids were set the drawing mode would win; both
            // zero means a full download.
            if (this.CadBoxId != 0)
            {
                this.DownloadCad(e);
            }
            else if (this.SimpleOhdanBoxId != 0)
            {
                this.DownloadOhdan(e);
            }
            else
            {
                this.DownloadAll(e);
            }
        }

        /// <summary>
        /// ダウンロード（全項目）
        /// </summary>
        public void DownloadAll(DoWorkEventArgs e = null)
        {
            // Each list is fetched by menu, and files land under the folder GetDirectoryType picks
            // for their type. A box in the field-data menu, which holds both field and route
            // boxes, may therefore fill FieldData or RouteData.
            BoxList boxList;

            // 出来形情報フォルダ
            boxList = this.GetBoxList(this.ConstructId, ((uint)(MenuId.ConstructFieldData)));
            if (boxList != null)
            {
                for (int i = 0; i < boxList.Count; i++)
                {
                    this.DownloadFiles(this.DataPath, boxList[i].BoxId);
                }
            }

            // 図面
            boxList = this.GetBoxList(this.ConstructId, ((uint)(MenuId.ConstructCad)));
            if (boxList != null)
            {
                for (int i = 0; i < boxList.Count; i++)
                {
                    Box box = boxList[i];
                    // Top CAD boxes save straight into the type folder. Page boxes (Top false) and
                    // the boxes linked under each page save into a subfolder named after the page
                    // box, such as CadData\ページ3. This mode keeps the box name as the folder name;
                    // only DownloadCad renames page folders back to PageN.
                    this.DownloadFiles(this.DataPath, box.BoxId, box.Top ? null : box.Name);

                    if (!box.Top)
                    {
                        BoxList boxListChild = this.GetLinkedBoxList(this.ConstructId, box.LinkId);
                        if (boxListChild != null)
                        {
                            for (int j = 0; j < boxListChild.Count; j++)
                            {
                                this.DownloadFiles(this.DataPath, boxListChild[j].BoxId, box.Name);
                            }
                        }
                    }
                }
            }

            // 土工管理系ファイル
            boxList = this.GetBoxList(this.ConstructId, ((uint)(MenuId.Civil)));
            // The Civil menu holds the Judan, Oudan and civil boxes, so one list covers all three;
            // their files split by type into JudanData, OudanData and CivilOhdanData.
            if (boxList != null)
            {
                for (int i = 0; i < boxList.Count; i++)
                {
                    this.DownloadFiles(this.DataPath, boxList[i].BoxId);
                }
            }
        }

        /// <summary>
        /// ダウンロード（図面）
        /// </summary>
        public void DownloadCad(DoWorkEventArgs e = null)
        {
            // 図面-図面ボックスのダウンロード
            BoxList boxList = this.GetBoxList(this.ConstructId, ((uint)(MenuId.ConstructCad)));
            if (boxList != null)
            {
                for (int i = 0; i < boxList.Count; i++)
                {
                    Box box = boxList[i];
                    // Only a top-level CAD box with the requested id is taken, and the break at
                    // the end of this block stops after the first match.
                    if (box.Top && (box.BoxId == this.CadBoxId))
                    {
                        this.DownloadFiles(this.DataPath, box.BoxId, box.Top ? null : box.Name);

                        //図面
                        BoxList boxListCad = this.GetLinkedBoxList(ConstructId, box.LinkId);
                        // The boxes linked under the CAD box are its pages plus any other boxes
                        // uploaded with it as parent, such as the Judan and civil boxes. When
                        // there are none, the loop ends and only the field data section below
                        // still runs.
                        if (boxListCad == null)
                        {
                            break;
                        }

                        for (int j = 0; j < boxListCad.Count; j++)
                        {
                            //図面のページ名にする
                            string dataName = boxListCad[j].Name;
                            //以下にページDL
                            if (boxListCad[j].Free != 0)
                            {
                                // Free 0 marks a linked box that is not a page, so only page boxes
                                // get here. Their files go to CadData\<box name> for now.
                                this.DownloadFiles(this.DataPath, boxListCad[j].BoxId, dataName);

                                //リンクファイルダウンロード
                                BoxList boxLinkList = this.GetLinkedBoxList(ConstructId, boxListCad[j].LinkId);
                                if (boxLinkList != null)
                                {
                                    for (int k = 0; k < boxLinkList.Count; k++)
                                    {
                                        // Boxes linked under a page are its link-file boxes. Only
                                        // files typed FileTypeRaster are saved from them, into the
                                        // same page subfolder.
                                        this.DownloadFiles(this.DataPath, boxLinkList[k].BoxId, dataName, ObjectFile.FileTypeRaster);
                                    }
                                }

                                string pageFolderName;
                                // Free is turned back into the page folder name used on upload, so
                                // -1 gives Page0 and 7 gives Page7.
                                if (boxListCad[j].Free == -1)
                                {
                                    pageFolderName = "Page0";
                                }
                                else
                                {
                                    pageFolderName = String.Format("Page{0}", boxListCad[j].Free);
                                }
                                //ページのXMLからリンクファイルGUID取得
                                Dictionary<String, Guid> idMap = new Dictionary<String, Guid>();
                                // The page XML is read from the folder still named after the box,
                                // for example CadData\ページ7\Page7.Xml, because the rename happens
                                // further down.
                                String idDataFile = String.Format(@"{0}\{1}\{2}", Path.Combine(DataPath, DirCadData), dataName, pageFolderName + ".Xml");
                                Guid cameraBoxId = new Guid();
                                this.Read_AsciiXml(idDataFile, idMap, ref cameraBoxId);

                                //カメラ画像は_XLFフォルダにダウンロード
                                string linkFolderName = DataPath + LinkFolderName;
                                // Each linked file GUID is looked up as a box link id. The photo
                                // and document files of the matching boxes are saved under
                                // DataPath\_XLF, in the CadData subfolder that GetDirectoryType
                                // gives both types.
                                foreach (KeyValuePair<string, Guid> fileIdElem in idMap)
                                {
                                    Guid fileId;
                                    idMap.TryGetValue(fileIdElem.Key, out fileId);
                                    BoxList fileBoxList = GetBoxList(ConstructId, fileId.ToString());
                                    if (fileBoxList != null)
                                    {
                                        for (int B = 0; B < fileBoxList.Count; B++)
                                        {
                                            //カメラ画像
                                            this.DownloadFiles(linkFolderName, fileBoxList[B].BoxId, null, ObjectFile.FileTypePhoto);
                                            //カメラ画像アノテ
                                            this.DownloadFiles(linkFolderName, fileBoxList[B].BoxId, null, ObjectFile.FileTypeDocument);
                                        }
                                    }

                                }//end foreach

                                //CadDataフォルダ直下にダウンロードした場合はフォルダ名変更
                                string pageFolder = String.Format(@"{0}\{1}", Path.Combine(DataPath, DirCadData), dataName);
                                string pageNewFolder = String.Format(@"{0}\{1}", Path.Combine(DataPath, DirCadData), pageFolderName);
                                // The page folder is renamed to PageN only when the names differ,
                                // ignoring case, and the folder lies strictly inside CadData.
                                // IsInsideFolder rejects a box name that resolves elsewhere, or to
                                // CadData itself.
                                if (String.Compare(pageFolder, pageNewFolder, true) != 0 && IsInsideFolder(Path.Combine(DataPath, DirCadData), pageFolder))
                                {
                                    // If PageN already exists, each top-level file is moved over
                                    // it and the emptied folder is removed; File.Delete on a
                                    // missing target does nothing. Directory.Delete here is not
                                    // recursive, so it throws if subfolders remain. Otherwise the
                                    // whole folder is moved. A page whose files were never saved
                                    // has no folder, and both branches then throw.
                                    if (Directory.Exists(pageNewFolder))
                                    {
                                        //既にあるページフォルダへはファイルを上書き
                                        foreach (string file in Directory.GetFiles(pageFolder))
                                        {
                                            string newFile = Path.Combine(pageNewFolder, Path.GetFileName(file));
                                            File.Delete(newFile);
                                            File.Move(file, newFile);
                                        }
                                        Directory.Delete(pageFolder);
                                    }
                                    else
                                    {
                                        Directory.Move(pageFolder, pageNewFolder);
                                    }
                                }

                            }//end if 0
                        }//end 図面

                        break;
                    }
                }
            }

            //図面に紐付く出来形データ
            {
                // Field and route boxes whose linked children include the chosen CAD box are
                // downloaded too. Upload made the CAD box a child of the field or route box, so
                // this finds the data tied to that drawing.
                BoxList boxList2 = GetBoxList(this.ConstructId, ((uint)(MenuId.ConstructFieldData)));
                if (boxList2 != null)
                {
                    for (int i = 0; i < boxList2.Count; i++)
                    {
                        BoxList boxList3 = GetLinkedBoxList(this.ConstructId, boxList2[i].LinkId);
                        if (boxList3 != null)
                        {
                            Boolean found = false;
                            for (int j = 0; j < boxList3.Count; j++)
                            {
                                if (boxList3[j].BoxId == CadBoxId)
                                {
                                    found = true;
                                    break;
                                }
                            }
                            // 出来形ボックスのダウンロード
                            if (found)
                            {
                                DownloadFiles(this.DataPath, boxList2[i].BoxId);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// ダウンロード（簡易出来高管理表）
        /// </summary>
        public void DownloadOhdan(DoWorkEventArgs e = null)
        {
            BoxList boxList;

            boxList = this.GetBoxList(this.ConstructId, ((uint)(MenuId.Civil)));
            if (boxList != null)
            {
                for (int i = 0; i < boxList.Count; i++)
                {
                    // Only the civil-menu box with the requested id is downloaded, with file type
                    // 0 so every type is saved.
                    if (boxList[i].BoxId == this.SimpleOhdanBoxId)
                    {
                        this.DownloadFiles(this.DataPath, boxList[i].BoxId, null, 0);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// ファイル一括ダウンロード
        /// </summary>
        /// <param name="boxId"></param>
        /// <param name="boxId"></param>

        private void DownloadFiles(string dstPath, uint boxId, string subDir = null, uint fileType = 0) //（オプション引数）（デフォルト引数）=0
        {
            // A failed file list ends quietly. Each entry is then replaced by its full record from
            // GetObjectFileInfo, and entries whose lookup fails become null and are skipped.
            ObjectFileList objectFileList = GetObjectFileList(boxId);
            if (objectFileList == null)
            {
                return;
            }

            for (int i = 0; i < objectFileList.Count; i++)
            {
                ObjectFile objectFile = objectFileList[i];
                this.GetObjectFileInfo(ref objectFile);
                if (objectFile != null)
                {
                    //指定ファイルorすべてのファイルが対象
                    if ((fileType == 0) || (objectFile.FileTypeId == fileType))
                    {
                        // fileType 0 accepts every type; otherwise only the matching type passes.
                        // Types with no folder in GetDirectoryType are not saved, including 0 and
                        // the structure, pile and intersect types.
                        string dirType = GetDirectoryType(objectFile.FileTypeId);
                        if (dirType != null)
                        {
                            string path = Path.Combine(dstPath, dirType);
                            if (!System.IO.Directory.Exists(path))
                            {
                                System.IO.Directory.CreateDirectory(path);
                            }

                            if (subDir != null)
                            {
                                string subPath = Path.Combine(path, subDir);
                                // subDir comes from a box name stored on the server, so it is used
                                // only if it resolves inside the type folder; a name such as ..\x
                                // skips the file.
                                if (!IsInsideFolder(path, subPath))
                                {
                                    continue;
                                }
                                path = subPath;
                                if (!System.IO.Directory.Exists(path))
                                {
                                    System.IO.Directory.CreateDirectory(path);
                                }
                            }

                            string filename = String.Format("{0}.{1}", objectFile.Name, objectFile.Extension);
                            string filePath = Path.Combine(path, filename);
                            // The same containment check applies to the file name built from the
                            // server's name and extension, so a name leading out of the folder is
                            // skipped.
                            if (!IsInsideFolder(path, filePath))
                            {
                                continue;
                            }
                            objectFile.Save(filePath);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// パスが指定フォルダの配下にあるか判定
        /// </summary>
        /// <param name="basePath"></param>
        /// <param name="path"></param>
        /// <returns></returns>
        private static bool IsInsideFolder(string basePath, string path)
        {
            // Both paths are made absolute, and the base gets exactly one trailing separator
            // before the case-insensitive prefix test. Base C:\D\CadData becomes C:\D\CadData\, so
            // C:\D\CadData2\f fails and C:\D\CadData\Page1 passes. The base itself fails because
            // it lacks the trailing separator. An empty or null base stands for the current
            // directory.
            string baseFull = Path.GetFullPath(string.IsNullOrEmpty(basePath) ? "." : basePath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(path);
            return full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// ボックス一覧取得
        /// </summary>
        /// <param name="constructId"></param>
        /// <param name="menuId"></param>
        /// <returns></returns>
        private BoxList GetBoxList(uint constructId, uint menuId)
        {
            // Returns null for any non-success status instead of throwing; callers treat null as
            // no boxes.
            try
            {
                using (GetBoxList getBoxList = new GetBoxList())
                {
                    getBoxList.ConstructId = constructId;
                    getBoxList.MenuId = menuId;

                    getBoxList.PostRequest();
                    getBoxList.GetResponse();
                    if (getBoxList.Status == StatusCode.Success)
                    {
                        return getBoxList.BoxList;
                    }
                }
                return null;
            }
            catch (WebException ex)
            {
                throw ex;
            }
            catch (NotSupportedException ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// ボックス一覧取得（linkidを指定した取得）
        /// </summary>
        /// <param name="constructId"></param>
        /// <param name="menuId"></param>
        /// <returns></returns>
        private BoxList GetBoxList(uint constructId, string linkId)
        {
            // Same as the menu overload, but selects boxes by link id; this is how a link record's
            // child id is turned back into boxes.
            try
            {
                using (GetBoxListByLinkId getBoxList = new GetBoxListByLinkId())
                {
                    getBoxList.ConstructId = constructId;
                    getBoxList.LinkId = linkId;

                    getBoxList.PostRequest();
                    getBoxList.GetResponse();
                    if (getBoxList.Status == StatusCode.Success)
                    {
                        return getBoxList.BoxList;
                    }
                }
                return null;
            }
            catch (WebException ex)
            {
                throw ex;
            }
            catch (NotSupportedException ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// リンク先のボックス一覧を取得
        /// </summary>
        /// <param name="constructId"></param>
        /// <param name="linkId"></param>
        /// <returns></returns>
        private BoxList GetLinkedBoxList(uint constructId, string linkId)
        {
            // Resolves a parent link id to boxes in two steps. It fetches the link records under
            // the parent, then fetches the boxes for each record's child id, one request per
            // record, and concatenates them. It returns null when the link request fails or when
            // no child id yields a box list.
            try
            {
                using (GetBoxLinkList getBoxLinkList = new GetBoxLinkList())
                {
                    getBoxLinkList.ConstructId = constructId;
                    getBoxLinkList.LinkIdPrnt = linkId;
                    getBoxLinkList.PostRequest();
                    getBoxLinkList.GetResponse();
                    if (getBoxLinkList.Status == StatusCode.Success)
                    {
                        BoxList list = null;
                        for (int i = 0; i < getBoxLinkList.BoxLinkList.Count; i++)
                        {
                            BoxLink boxLink = getBoxLinkList.BoxLinkList[i];
                            BoxList tmp_boxList = GetBoxList(constructId, boxLink.LinkIdChld);
                            if (tmp_boxList != null)
                            {
                                if (list == null)
                                {
                                    list = new BoxList();
                                }
                                list.AddRange(tmp_boxList);
                            }
                        }
                        return list;
                    }
                }
                return null;
            }
            catch (WebException ex)
            {
                throw ex;
            }
            catch (NotSupportedException ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// ファイル一覧取得
        /// </summary>
        /// <param name="boxId"></param>
        /// <returns></returns>
        private ObjectFileList GetObjectFileList(uint boxId)
        {
            // Null on a non-success status, which DownloadFiles treats as a box with no files.
            try
            {
                using (GetObjectFileList getObjectFileList = new GetObjectFileList())
                {
                    getObjectFileList.BoxId = boxId;

                    getObjectFileList.PostRequest();
                    getObjectFileList.GetResponse();
                    if (getObjectFileList.Status == StatusCode.Success)
                    {
                        return getObjectFileList.ObjectFileList;
                    }
                }
                return null;
            }
            catch (WebException ex)
            {
                throw ex;
            }
            catch (NotSupportedException ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// ファイルデータ取得
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private void GetObjectFileInfo(ref ObjectFile objectFile)
        {
            // The caller's reference is replaced by the server's record for that file id, which
            // DownloadFiles then saves, or set to null on a non-success status.
            try
            {
                using (GetObjectFileInfo getObjectFileInfo = new GetObjectFileInfo())
                {
                    getObjectFileInfo.FileId = objectFile.FileId;
                    getObjectFileInfo.PostRequest();
                    getObjectFileInfo.GetResponse();
                    if (getObjectFileInfo.Status == StatusCode.Success)
                    {
                        objectFile = getObjectFileInfo.ObjectFile;
                    }
                    else
                    {
                        objectFile = null;
                    }
                }
            }
            catch (WebException ex)
            {
                throw ex;
            }
            catch (NotSupportedException ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// ボックス名称から、メニューIDを取得
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private uint GetMenuId(string name)
        {
            // Called with the bare suffix constants, not with full box names; any other string
            // returns 0.
            uint val = 0u;

            switch (name)
            {
                case BoxPhotoName:
                    val = ((uint)MenuId.ConstructPhoto);
                    break;
                case BoxDocName:
                    val = ((uint)MenuId.ConstructDocument);
                    break;
                case BoxCadName:
                    val = ((uint)MenuId.ConstructCad);
                    break;
                case BoxJudanName:
                    val = ((uint)MenuId.Civil);
                    break;
                case BoxOudanName:
                    val = ((uint)MenuId.Civil);
                    break;
                case BoxCivilName:
                    val = ((uint)MenuId.Civil);
                    break;
                case BoxFieldName:
                    val = ((uint)MenuId.ConstructFieldData);
                    break;
                case BoxRouteName:
                    val = ((uint)MenuId.ConstructFieldData);
                    break;
                case BoxPileName:
                    val = ((uint)MenuId.PileImplementation);
                    break;
            }
            return val;
        }

        /// <summary>
        /// Used for link files: documents go to the document menu, photos and rasters to the photo
        /// menu, and every other type to 0.
        /// </summary>
        private uint GetMenuId(uint fileTypeId)
        {
            uint val = 0u;

            switch (fileTypeId)
            {
                case ObjectFile.FileTypeDocument:
                    val = ((uint)MenuId.ConstructDocument);
                    break;
                case ObjectFile.FileTypePhoto:
                case ObjectFile.FileTypeRaster:
                    val = ((uint)MenuId.ConstructPhoto);
                    break;
            }
            return val;
        }

        /// <summary>
        /// ファイルパスから、ファイル区分のIDを取得
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        private uint GetFileTypeId(string file)
        {
            // The order of the tests decides the type. Exact base names are tested first, ignoring
            // case and extension, then folder names as substrings of the whole path, in the order
            // CadData, JudanData, OudanData, CivilOhdanData. CadData\Field.xml is Ts2, and
            // CadData\Page1\Page1.Xml is XaAscii. Unmatched files in FieldData or RouteData get 0,
            // which GetDirectoryType maps to no folder.
            uint fileType = 0u;

            string filename = Path.GetFileNameWithoutExtension(file);
            string extension = Path.GetExtension(file);
            if (String.Compare(filename, "Field", true) == 0)
            {
                fileType = ObjectFile.FileTypeTs2;
            }
            else if (String.Compare(filename, "FieldV4", true) == 0)
            {
                fileType = ObjectFile.FileTypeTs4;
            }
            else if (String.Compare(filename, "FieldOpt", true) == 0)
            {
                fileType = ObjectFile.FileTypeTsAssist;
            }
            else if (String.Compare(filename, "Route", true) == 0)
            {
                fileType = ObjectFile.FileTypeRoute;
            }
            else if (String.Compare(filename, "DmMaster", true) == 0)
            {
                fileType = ObjectFile.FileTypeDmMaster;
            }
            else if (String.Compare(filename, "Coord", true) == 0)
            {
                fileType = ObjectFile.FileTypeCoord;
            }
            else if (String.Compare(filename, "WorkDataInfo", true) == 0)
            {
                fileType = ObjectFile.FileTypeWork;
            }
            else if (String.Compare(filename, "SceneOption", true) == 0)
            {
                fileType = ObjectFile.FileTypeWork;
            }
            else if (file.Contains(DirCadData))
            {
                // Contains is an ordinal, case-sensitive test over the full path, so a folder name
                // appearing anywhere in DataPath itself also matches.
                if (String.Compare(extension, ".xml", true) == 0)
                {
                    fileType = ObjectFile.FileTypeXaAscii;
                }
                else if (IsPictureExt(extension))
                {
                    fileType = ObjectFile.FileTypeRaster;
                }
                else
                {
                    fileType = ObjectFile.FileTypeDocument;
                }
            }
            else if (file.Contains(DirJudanData))
            {
                fileType = ObjectFile.FileTypeVertiSurvey;
            }
            else if (file.Contains(DirOudanData))
            {
                fileType = ObjectFile.FileTypeCrossSurvey;
            }
            else if (file.Contains(DirCivilOhData))
            {
                fileType = ObjectFile.FileTypeSimpleOhdan;
            }
            return fileType;
        }

        /// <summary>
        /// ファイル区分から、フォルダ名を取得
        /// </summary>
        /// <param name="fileTypeId"></param>
        /// <returns></returns>
        private string GetDirectoryType(uint fileTypeId)
        {
            // Maps a file type back to a download folder. All drawing-related types go to CadData,
            // including photos, rasters, work files, DmMaster and Coord. Types mapped to null, and
            // any value not listed, are skipped by DownloadFiles.
            switch (fileTypeId)
            {
                case ObjectFile.FileTypeTs2:
                case ObjectFile.FileTypeTs4:
                case ObjectFile.FileTypeTsAssist:
                    return DirFieldData;
                case ObjectFile.FileTypeRoute:
                    return DirRouteData;
                case ObjectFile.FileTypePhoto:
                case ObjectFile.FileTypePhotoCad:
                case ObjectFile.FileTypeDocument:
                case ObjectFile.FileTypeXaAscii:
                case ObjectFile.FileTypeRaster:
                case ObjectFile.FileTypeWork:
                case ObjectFile.FileTypeDmMaster:
                case ObjectFile.FileTypeCoord:
                    return DirCadData;
                case ObjectFile.FileTypeSurvey:
                case ObjectFile.FileTypeVertiSurvey:
                    return DirJudanData;
                case ObjectFile.FileTypeCross:
                case ObjectFile.FileTypeCrossSurvey:
                    return DirOudanData;
                case ObjectFile.FileTypeSimpleOhdan:
                    return DirCivilOhData;
                case ObjectFile.FileTypeStructure:
                case ObjectFile.FileTypePile:
                case ObjectFile.FileTypeIntersect:
                    return null;
            }
            return null;
        }

        /// <summary>
        /// 対応の画像形式の拡張子
        /// </summary>
        /// <param name="ext"></param>
        /// <returns></returns>
        private bool IsPictureExt(string ext)
        {
            // The argument includes the leading dot. Ten extensions are accepted, compared
            // ignoring case.
            if (String.Compare(ext, ".jpg", true) == 0 || String.Compare(ext, ".jpeg", true) == 0 || String.Compare(ext, ".jpe", true) == 0 || String.Compare(ext, ".jfif", true) == 0 || String.Compare(ext, ".dib", true) == 0 || String.Compare(ext, ".bmp", true) == 0 || String.Compare(ext, ".gif", true) == 0 || String.Compare(ext, ".tif", true) == 0 || String.Compare(ext, ".tiff", true) == 0 || String.Compare(ext, ".png", true) == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// ボックスのリンクID取得
        /// </summary>
        /// <param name="constructId"></param>
        /// <param name="boxId"></param>
        /// <returns></returns>
        private string GetBoxLinkId(uint constructId, uint menuId, uint boxId)
        {
            // The register response gives no link id, so it is found by listing every box in the
            // menu and matching BoxId. Returns null when the list request fails or the box is
            // absent.
            try
            {
                using (GetBoxList getBoxList = new GetBoxList())
                {
                    getBoxList.ConstructId = constructId;
                    getBoxList.MenuId = menuId;

                    getBoxList.PostRequest();
                    getBoxList.GetResponse();
                    if (getBoxList.Status == StatusCode.Success)
                    {
                        for (int i = 0; i < getBoxList.BoxList.Count; i++)
                        {
                            if (getBoxList.BoxList[i].BoxId == boxId)
                            {
                                return getBoxList.BoxList[i].LinkId;
                            }
                        }
                    }
                }
                return null;
            }
            catch (WebException ex)
            {
                throw ex;
            }
            catch (NotSupportedException ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// サーバーアプリからの指示でシーンオプションパスを作ることした
        /// </summary>
        /// <param name="pathCadData"></param>
        private void WriteSceneOptionXml(String pathCadData)
        {
            // Builds CompatibleSceneOption/SceneOption with a CloudID attribute holding
            // ConstructId and an empty GUID element, overwriting any existing SceneOption.xml in
            // CadData.
            string path = Path.Combine(pathCadData, SceneOpXmlName);
            XmlDocument xmlDocument = new XmlDocument();

            //CompatibleSceneOption
            //    SceneOption
            //        GUID

            XmlDeclaration xmlDeclaration = xmlDocument.CreateXmlDeclaration("1.0", "UTF-8", null);
            xmlDocument.AppendChild(xmlDeclaration);

            XmlElement tagCompatibleSceneOption = xmlDocument.CreateElement("CompatibleSceneOption");
            XmlNode csoNode = xmlDocument.AppendChild(tagCompatibleSceneOption);

            XmlElement tagSceneOption = xmlDocument.CreateElement("SceneOption");
            XmlNode soNode = csoNode.AppendChild(tagSceneOption);
            XmlAttribute tagCloudId = xmlDocument.CreateAttribute("CloudID");
            tagCloudId.Value = ConstructId.ToString();
            soNode.Attributes.Append(tagCloudId);

            XmlElement tagGuid = xmlDocument.CreateElement("GUID");
            soNode.AppendChild(tagGuid);

            try
            {
                // Only XmlException is absorbed; I/O errors from Save leave the method and end the
                // upload.
                xmlDocument.Save(path);
            }
            catch (XmlException) { }
        }

        /// <summary>
        /// ファイル名比較用クラス
        /// </summary>
        public class NaturalSortStringComparer : IComparer, IComparer<string>
        {
            /// <summary>
            /// Delegates to the Windows shell string comparison, which treats runs of digits as
            /// numbers, so the comparer works only where shlwapi.dll is present. Page2 sorts before
            /// Page10.
            /// </summary>
            [DllImport("shlwapi.dll", CharSet = CharSet.Unicode, ExactSpelling = true)]
            static extern int StrCmpLogicalW(string x, string y);

            /// <summary>
            /// 数字を含む文字列を比較
            /// </summary>
            /// <param name="x"></param>
            /// <param name="y"></param>
            /// <returns></returns>
            // x < y : x | 数字 - 数値 - 数字 | y 
            // x = y : x | 数字 - 数値 - 数字 | y 
            // x > y : x | 数字 - 数値 - 数字 | y 
            public int Compare(string x, string y)
            {
                return StrCmpLogicalW(x, y);
            }

            /// <summary>
            /// 数字を含む文字列を比較
            /// </summary>
            /// <param name="x"></param>
            /// <param name="y"></param>
            /// <returns></returns>
            public int Compare(object x, object y)
            {
                // The object overload compares ToString results, so a null argument throws
                // NullReferenceException.
                return this.Compare(x.ToString(), y.ToString());
            }
        }
    }
}
