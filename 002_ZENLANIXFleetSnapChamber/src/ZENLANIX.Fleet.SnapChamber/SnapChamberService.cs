/*
 * Talks to a WebDAV server over HTTP with the stored account, to list, create, upload and download
 * items under a per-user folder. Each public entry point reloads the shared Configuration.Account
 * from disk and fails when IsValid fails. It then builds a URI with SiteUserRoot and passes it to
 * a private helper for PROPFIND, HEAD, MKCOL, PUT or GET. Every helper sets TLS 1.2 and the
 * default proxy before sending. The int type picks a subfolder through SiteUserDir, and any value
 * outside 0–3 means the user root itself.
 */
using System;
using System.Linq;
using System.IO;
using System.Collections.Generic;
using System.Net;
using System.Xml;
using System.Text;
using System.Windows.Forms;

namespace ZENLANIX.Fleet.SnapChamber
{
    public class SnapChamberService
    {
        /// <summary>
        /// 外部からSnapChamberの有効化を確認する
        /// </summary>
        public static bool IsValidServerInfo()
        {
            // Reloads first so that a save made since the last call is picked up.
            Configuration.Account.Load(Configuration.AcountPath);
            return Configuration.Account.IsValid();
        }

        /// <summary>
        /// Shows the settings dialog modally. When isCenterParent is false it is centred on the
        /// screen; otherwise the form's own StartPosition applies.
        /// </summary>
        public static void SetServer(bool isCenterParent)
        {
            var setting = new SnapChamberSettingForm();
            if (isCenterParent == false)
            {
                setting.StartPosition = FormStartPosition.CenterScreen;
            }
            setting.ShowDialog();
            setting.Dispose();
        }

        /// <summary>
        /// Lists the target folder. While srcFileName matches an entry (ignoring case), it is
        /// renamed to the base name, a full-width dash, a counter and the extension. Example: with
        /// a.jpg and a－1.jpg present, a.jpg becomes a－1.jpg, the rescan hits that name, and it
        /// becomes a－2.jpg. Returns false only when the account or the listing fails, and then
        /// srcFileName is unchanged.
        /// </summary>
        private static bool ChangeFile(int type, string dstSubFolder, ref string srcFileName)
        {
            Configuration.Account.Load(Configuration.AcountPath);
            if (Configuration.Account.IsValid() == false)
            {
                return false;
            }

            string rootUri = SiteUserRoot(type);
            if (string.IsNullOrEmpty(dstSubFolder) == false)
            {
                rootUri = rootUri + "/" + dstSubFolder;
            }
            List<string> folders = new List<string>();
            if (GetFoldersAndFiles(
                rootUri,
                Configuration.Account.UserName,
                Configuration.Account.Password,
                folders,
                false) == false)
            {
                return false;
            }

            int index = 1;
            string srcBaseName = Path.GetFileNameWithoutExtension(srcFileName);
            string srcExtensionName = Path.GetExtension(srcFileName);
            for (int i = 0; i < folders.Count; ++i)
            {
                if (string.Compare(folders[i], srcFileName, ignoreCase: true) == 0)
                {
                    //ファイル名指定。
                    //※ コマンドの仕様で「ファイル名称＋連番数値 」を指定する。
                    srcFileName = string.Format("{0}－{1}{2}", srcBaseName, index++, srcExtensionName);
                    // Setting i to -1 restarts the scan after ++i, so each new name is checked
                    // against every entry again, not just the ones after the match.
                    i = -1;
                    continue;
                }
            }
            return true;
        }

        /// <summary>
        /// True only when the listing succeeds and contains srcFileName (ignoring case). A failed
        /// listing also gives false, so callers cannot tell a missing file from an error.
        /// </summary>
        public static bool IsExistFiles(int type, string dstSubFolder, string srcFileName)
        {
            Configuration.Account.Load(Configuration.AcountPath);
            if (Configuration.Account.IsValid() == false)
            {
                return false;
            }

            string rootUri = SiteUserRoot(type);
            if (string.IsNullOrEmpty(dstSubFolder) == false)
            {
                rootUri = rootUri + "/" + dstSubFolder;
            }
            List<string> folders = new List<string>();
            if (GetFoldersAndFiles(
                rootUri,
                Configuration.Account.UserName,
                Configuration.Account.Password,
                folders,
                false) == false)
            {
                return false;
            }

            for (int i = 0; i < folders.Count; ++i)
            {
                if (string.Compare(folders[i], srcFileName, ignoreCase: true) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// フォルダの存在チェック
        /// </summary>
        /// <param name="uri">URI</param>
        /// <param name="username">ユーザ名</param>
        /// <param name="password">パスワード</param>
        /// <returns>true:有り　false:無し</returns>
        private static bool IsExistFolder(string uri, string username, string password)
        {
            // This sets the protocol for the whole process, not just this request.
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(uri);
            req.Credentials = new NetworkCredential(username, password);           // ユーザ認証情報を設定する
            req.Proxy = CreateWebProxy();
            req.Method = "HEAD";
            try
            {
                using (HttpWebResponse res = (HttpWebResponse)req.GetResponse())
                {
                    HttpStatusCode statusCode = res.StatusCode;
                    if (statusCode == HttpStatusCode.OK)
                    {
                        return true;
                    }
                    return false;
                }
            }
            catch (WebException e)
            {
                // GetResponse throws on error statuses, so they are sorted here. 403 counts as
                // existing, which stops CreateUploadFolder from trying to create that folder. 404,
                // other codes and failures with no response count as absent.
                switch ((e.Response as HttpWebResponse)?.StatusCode)
                {
                    case HttpStatusCode.Forbidden:
                        return true;
                    case HttpStatusCode.NotFound:
                        return false;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// フォルダ作成
        /// </summary>
        /// <param name="uri">URI</param>
        /// <param name="username">ユーザ名</param>
        /// <param name="password">パスワード</param>
        /// <returns>true:成功　false:失敗</returns>
        private static bool CreateFolder(string uri, string username, string password)
        {
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(uri);
            req.Credentials = new NetworkCredential(username, password);           // ユーザ認証情報を設定する
            req.Proxy = CreateWebProxy();
            // One MKCOL makes one collection, so CreateUploadFolder sends one per path segment.
            req.Method = "MKCOL";
            // mkcolコマンドの実行
            try
            {
                using (HttpWebResponse res = (HttpWebResponse)req.GetResponse())
                {
                    // Any other status, or a WebException, falls through to false.
                    if (res.StatusCode == HttpStatusCode.Created || res.StatusCode == HttpStatusCode.OK)
                    {
                        // 作成成功
                        return true;
                    }
                }
            }
            catch (WebException)
            {
            }
            return false;
        }
        /// <summary>
        /// Walks the type's subfolder path one segment at a time. Example: type 2 ("Plus/input")
        /// checks root+"Plus/", then root+"Plus/input/", and creates each one that is absent.
        /// Returns false at the first failed creation; folders made before that stay.
        /// </summary>
        public static bool CreateUploadFolder(int type)
        {
            Configuration.Account.Load(Configuration.AcountPath);
            if (Configuration.Account.IsValid() == false)
            {
                return false;
            }

            //フォルダ作成
            string baseUri = SiteUserRoot(-1);
            string dir = SiteUserDir(type);
            string strSrcURI = baseUri;
            string[] folders = dir.Split('/');
            for (int i = 0; i < folders.Count(); i++)
            {
                strSrcURI += folders[i];
                // 出力先フォルダ名まで含めてURIを生成する
                strSrcURI += @"/";          // フォルダ指定する場合はスラッシュで終わらせる必要あり
                // フォルダが無ければ作成する。
                if (IsExistFolder(strSrcURI, Configuration.Account.UserName, Configuration.Account.Password) == false)
                {
                    if (CreateFolder(strSrcURI, Configuration.Account.UserName, Configuration.Account.Password) == false)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Uploads each file directly inside srcFolder (not its subfolders) to the type's folder,
        /// optionally under dstSubFolder. Returns false at the first failed upload, and files
        /// already sent stay on the server.
        /// </summary>
        public static bool UploadFolder(int type, string dstSubFolder, string srcFolder)
        {
            Configuration.Account.Load(Configuration.AcountPath);
            if (Configuration.Account.IsValid() == false)
            {
                return false;
            }

            // アップロードフォルダに移動
            DirectoryInfo dir = new DirectoryInfo(srcFolder);
            // アップロード
            foreach (FileInfo file in dir.GetFiles())
            {
                // ロード
                string strDstURI = SiteUserRoot(type);
                if (string.IsNullOrEmpty(dstSubFolder) == false)
                {
                    strDstURI = strDstURI + dstSubFolder + "/";
                }
                string srcName = file.Name;
                // Only for type 1 is a name that already exists replaced by a numbered one through
                // ChangeFile; other types PUT under the same name.
                if ((type == 1) && IsExistFiles(type, dstSubFolder, srcName))
                {
                    ChangeFile(type, dstSubFolder, ref srcName);
                }
                strDstURI = strDstURI + "/" + srcName;

                if (Upload(strDstURI, Configuration.Account.UserName, Configuration.Account.Password, file.FullName) == false)
                {
                    return false;
                }

                // Sends the same local file a second time, always under its original name and
                // without dstSubFolder. A failure here also ends the loop with false.
                if (type == 0)
                {
                    // サムネイル
                    string thumbURI = SiteUserRoot(type);
                    string fileName = file.Name;
                    if (Upload(thumbURI + "/" + fileName,
                            Configuration.Account.UserName,
                            Configuration.Account.Password, file.FullName) == false)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Fills files with the entries GetFoldersAndFiles collects for forFolder false, sorted
        /// ignoring case, and sets num to their count. Both ref values are replaced only on
        /// success.
        /// </summary>
        public static bool GetFiles(int type, ref string[] files, ref int num)
        {
            Configuration.Account.Load(Configuration.AcountPath);
            if (Configuration.Account.IsValid() == false)
            {
                return false;
            }

            List<string> infos = new List<string>();
            if (GetFoldersAndFiles(
                SiteUserRoot(type),
                Configuration.Account.UserName,
                Configuration.Account.Password,
                infos,
                false) == false)
            {
                return false;
            }
            files = new string[infos.Count];

            for (int i = 0; i < infos.Count; ++i)
            {
                files[i] = infos[i];
            }
            num = infos.Count;
            return true;

        }

        /// <summary>
        /// Appends entries from the user root, or from srcSubFolder under it, to the caller's list
        /// without clearing it first. The sort inside GetFoldersAndFiles then reorders the whole
        /// list.
        /// </summary>
        public static bool GetFiles(string srcSubFolder, ref List<string> files)
        {
            Configuration.Account.Load(Configuration.AcountPath);
            if (Configuration.Account.IsValid() == false)
            {
                return false;
            }

            string rootUri = SiteUserRoot(-1);
            if (string.IsNullOrEmpty(srcSubFolder) == false)
            {
                rootUri = rootUri + srcSubFolder + "/";
            }
            if (GetFoldersAndFiles(
                rootUri,
                Configuration.Account.UserName,
                Configuration.Account.Password,
                files,
                false) == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Like the int-based GetFiles, but with forFolder true, so it keeps the entries that have
        /// no getcontenttype property.
        /// </summary>
        public static bool GetFolders(int type, ref string[] folders, ref int num)
        {
            Configuration.Account.Load(Configuration.AcountPath);
            if (Configuration.Account.IsValid() == false)
            {
                return false;
            }

            List<string> infos = new List<string>();
            if (GetFoldersAndFiles(
                SiteUserRoot(type),
                Configuration.Account.UserName,
                Configuration.Account.Password,
                infos,
                true) == false)
            {
                return false;
            }
            folders = new string[infos.Count];

            for (int i = 0; i < infos.Count; ++i)
            {
                folders[i] = infos[i];
            }
            num = infos.Count;
            return true;
        }

        /// <summary>
        /// SnapChamberで使うための設定が出来ているかを外から確認する。
        /// 可能だったらtrue
        /// 不可能だったらfalse
        /// </summary>
        public static bool IsAvailable()
        {
            Configuration.Account.Load(Configuration.AcountPath);
            if (Configuration.Account.IsValid() == false)
            {
                return false;
            }

            List<string> infos = new List<string>();
            if (GetFoldersAndFiles(
                SiteUserRoot(-1),
                Configuration.Account.UserName,
                Configuration.Account.Password,
                infos,
                false) == false)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Returns -1 when the file is not listed, which also covers an invalid account because
        /// IsExistFiles checks that first. Returns -2 when the account is invalid at the second
        /// load, 0 when the download fails, and 1 on success. The local file keeps the remote name.
        /// </summary>
        public static int DownloadFile(string srcSubFolder, string srcFileName, string dstDir)
        {
            //存在しなかったらダウンロードしない。
            if (IsExistFiles(-1, srcSubFolder, srcFileName) == false)
            {
                return -1;
            }

            Configuration.Account.Load(Configuration.AcountPath);
            if (Configuration.Account.IsValid() == false)
            {
                return -2;
            }

            string strSrcURI = SiteUserRoot(-1);
            if (string.IsNullOrEmpty(srcSubFolder) == false)
            {
                strSrcURI = strSrcURI + srcSubFolder + "/";
            }
            strSrcURI = strSrcURI + srcFileName;

            // Trims and re-adds exactly one trailing backslash, so both C:\out and C:\out\\ become
            // C:\out\ before the name is appended.
            string strDstFile = dstDir.TrimEnd('\\');
            strDstFile = strDstFile + "\\";
            strDstFile = strDstFile + srcFileName;

            if (Download(strSrcURI,
                    Configuration.Account.UserName, Configuration.Account.Password, strDstFile) == false)
            {
                return 0;
            }
            return 1;
        }

        /// <summary>
        /// Downloads each name from one remote folder into dstDir without checking that it exists.
        /// Returns -2 for an invalid account and 0 at the first failure, leaving earlier files
        /// written. Returns 1 when all succeed, including for an empty list.
        /// </summary>
        public static int DownloadFiles(string srcSubFolder, List<string> srcFileNames, string dstDir)
        {
            Configuration.Account.Load(Configuration.AcountPath);
            if (Configuration.Account.IsValid() == false)
            {
                return -2;
            }

            string strSrcURI = SiteUserRoot(-1);
            if (string.IsNullOrEmpty(srcSubFolder) == false)
            {
                strSrcURI = strSrcURI + srcSubFolder + "/";
            }

            string strDstFile = dstDir.TrimEnd('\\');
            strDstFile = strDstFile + "\\";

            foreach (var eachFile in srcFileNames)
            {
                string srcUri = strSrcURI + eachFile;
                string dstfile = strDstFile + eachFile;

                if (Download(srcUri,
                        Configuration.Account.UserName, Configuration.Account.Password, dstfile) == false)
                {
                    return 0;
                }
            }
            return 1;
        }

        /// <summary>
        /// フォルダ・ファイルの一覧取得
        /// </summary>
        /// <param name="strSrcURI">URI</param>
        /// <param name="username">ユーザ名</param>
        /// <param name="password">パスワード</param>
        /// <param name="infos">ファイル・フォルダの一覧取得場所</param>
        /// <param name="forFolder">true: フォルダのみ取得、false: ファイルのみ取得</param>
        /// <returns>true:成功　false:失敗</returns>
        private static bool GetFoldersAndFiles(string strSrcURI, string username, string password, List<string> infos, bool forFolder)
        {
            // Sends a Depth 1 PROPFIND for all properties, so the reply holds the collection
            // itself plus its direct children. Every exception is caught and printed to the
            // console, which leaves the result false.
            bool result = false;
            try
            {
                // HTTPリクエスト作成
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
                HttpWebRequest req;
                WebResponse response = null;
                byte[] bytes = null;
                Stream stream = null;
                XmlDocument doc = null;
                XmlNodeList xmlNodeList = null;
                string strReqXml = "<?xml version=\"1.0\" encoding=\"utf-8\"?><D:propfind xmlns:D='DAV:'><D:prop><D:displayname/></D:prop></D:propfind>";
                strReqXml = "<?xml version=\"1.0\" encoding=\"utf-8\"?><D:propfind xmlns:D='DAV:'><D:allprop/></D:propfind>";

                req = (HttpWebRequest)WebRequest.Create(strSrcURI);

                req.Method = "PROPFIND";                                // メソッド指定
                req.Headers.Add("Depth", "1");                          // 指定階層（自分含めて）指定
                req.Credentials = new NetworkCredential(username, password);           // ユーザ認証情報を設定する
                req.ContentType = "text/xml";
                req.UserAgent = "ZENLANIX ET-Musashi";
                req.Proxy = CreateWebProxy();

                bytes = System.Text.Encoding.UTF8.GetBytes(strReqXml);

                req.ContentLength = bytes.Length;
                //内容をSC要求メッセージ(XML形式)で送る
                using (Stream reqStream = req.GetRequestStream())
                {
                    reqStream.Write(bytes, 0, bytes.Length);
                }

                try
                {
                    // HTTPリクエストレスポンス取得
                    response = req.GetResponse();
                    stream = response.GetResponseStream();
                    doc = new XmlDocument();
                    doc.Load(stream);
                }
                catch (System.NotSupportedException)
                {
                    throw;
                }
                catch (System.Net.WebException)
                {
                    throw;
                }

                // Matches the qualified name including the D: prefix, so a reply that uses another
                // prefix for the DAV: namespace yields no entries.
                xmlNodeList = doc.GetElementsByTagName("D:displayname");
                for (int i = 1; i < xmlNodeList.Count; i++)         // 1からスタートするのは最初の自分のフォルダを飛ばすため
                {
                    bool isFolder = false;
                    // Entries whose prop has a getcontenttype child set isFolder. Those are
                    // collected when forFolder is false, and the rest when it is true.
                    foreach (XmlElement innerEle in xmlNodeList[i].ParentNode.ChildNodes)
                    {
                        if (innerEle.Name.IndexOf("getcontenttype") >= 0)
                        {
                            isFolder = true;
                            break;
                        }
                    }

                    if ((isFolder == false && forFolder == true) || (isFolder == true && forFolder == false))
                    {
                        infos.Add(xmlNodeList[i].InnerText);
                    }
                }

                // True whenever any displayname came back, even only the collection's own, so true
                // does not mean anything was added.
                result = (xmlNodeList.Count == 0) ? false : true;

                StringComparer comparer = StringComparer.OrdinalIgnoreCase;
                // Sorts the caller's whole list ordinally, ignoring case, including entries that
                // were already in it.
                infos.Sort(comparer);

                stream.Close();

                // レスポンスクローズ
                if (response != null)
                {
                    response.Close();
                }
            }
            catch (WebException wex)
            {
                // Protocol errors print the response URI and status; nothing is rethrown.
                if (wex.Status == WebExceptionStatus.ProtocolError)
                {
                    HttpWebResponse wotWebResponse = (HttpWebResponse)wex.Response;
                    System.Console.WriteLine(wotWebResponse.ResponseUri);
                    System.Console.WriteLine("{0}:{1}", wotWebResponse.StatusCode, wotWebResponse.StatusDescription);
                }
                else
                {
                    System.Console.WriteLine(wex.Message);
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
            return result;
        }

        #region フォルダ名保存先定義

        /// <summary>
        /// Maps type to a path relative to the user root. Types 2 and 3 are nested paths, which
        /// CreateUploadFolder builds segment by segment. Any other value gives an empty string.
        /// </summary>
        private static string SiteUserDir(int type)
        {
            if (type == 0)
            {
                return "list";
            }
            else if (type == 1)
            {
                return "image";
            }
            else if (type == 2)
            {
                return "Plus/input";
            }
            else if (type == 3)
            {
                return "Plus/deki/input";
            }
            else
            {
                return "";
            }
        }

        #endregion
        /// <summary>
        /// Splits the account name at '@' and builds SiteUrl + the part after '@' + "/" + the part
        /// before it + "/". For types 0–3 it then adds the type's folder and "/". Example:
        /// user@team with type 1 gives SiteUrl + "team/user/image/". Returns an empty string when
        /// the account is invalid.
        /// </summary>
        private static string SiteUserRoot(int type)
        {
            Configuration.Account.Load(Configuration.AcountPath);
            if (Configuration.Account.IsValid() == false)
            {
                return string.Empty;
            }

            string accountId = Configuration.Account.UserName;
            int pos = accountId.IndexOf('@');
            string userNameSub = accountId.Substring(pos + 1);
            accountId = accountId.Remove(pos);

            if (type >= 0 && type <= 3)
            {
                return Configuration.SiteUrl + userNameSub + "/" + accountId + "/" + SiteUserDir(type) + "/";
            }
            else
            {
                return Configuration.SiteUrl + userNameSub + "/" + accountId + "/";
            }

        }

        /// <summary>
        /// Sends the file as a PUT body in 1 KB chunks, with ContentLength set to the file size
        /// first. Success means 201 Created or 204 No Content. A WebException while writing closes
        /// the file and returns false; errors on the response are swallowed and also give false.
        /// </summary>
        private static bool Upload(string strDstURI, string username, string password, string srcfile)
        {
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(strDstURI);
            req.Credentials = new NetworkCredential(username, password);
            req.Proxy = CreateWebProxy();
            req.Method = "PUT";
            FileStream fs = new FileStream(srcfile, FileMode.Open, FileAccess.Read);
            // 書き込みデータのサイズを設定する
            req.ContentLength = fs.Length;
            // データ書き込み
            try
            {
                using (Stream reqStream = req.GetRequestStream())
                {
                    int bufferSize = 1024;
                    byte[] buffer = new byte[bufferSize];
                    int readSize = 0;
                    while ((readSize = fs.Read(buffer, 0, bufferSize)) > 0)
                    {
                        reqStream.Write(buffer, 0, readSize);
                    }
                    fs.Close();
                    reqStream.Flush();
                    reqStream.Close();
                }
            }
            catch (System.Net.WebException)
            {
                fs.Close();
                return false;
            }

            // サーバからの応答を受け取る。__エラーで落ちる可能性大__
            bool isSuccessUpload = false;

            try
            {
                HttpWebResponse res = (HttpWebResponse)req.GetResponse();
                if (res.StatusCode == HttpStatusCode.Created || res.StatusCode == HttpStatusCode.NoContent)
                {
                    isSuccessUpload = true;
                }

                res.Close();
            }
            catch (System.NotSupportedException)
            {
            }
            catch (System.Net.WebException)
            {
            }

            return isSuccessUpload;
        }

        /// <summary>
        /// Issues a GET. If the request throws, it prints the message and returns false without
        /// creating dstfile. Otherwise the body is streamed into dstfile (created or truncated) in
        /// 1 KB chunks before the status is checked, and the result is true only for 200 OK.
        /// </summary>
        private static bool Download(string strSrcURI, string username, string password, string dstfile)
        {
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(strSrcURI);
            req.Credentials = new NetworkCredential(username, password);
            req.Proxy = CreateWebProxy();
            // サーバからの応答を受け取る。
            HttpWebResponse res;
            try
            {
                res = (HttpWebResponse)req.GetResponse();
            }
            catch (System.Net.WebException e)
            {
                Console.WriteLine(e.Message);
                return false;
            }

            // 書き込み用のファイルを開く
            using (FileStream fs = new FileStream(dstfile,
                FileMode.Create,
                FileAccess.Write))
            // ファイルにデータを書き込む
            using (Stream resStream = res.GetResponseStream())
            {
                int bufferSize = 1024;
                byte[] buffer = new byte[bufferSize];
                int readSize = 0;
                while ((readSize = resStream.Read(buffer, 0, bufferSize)) > 0)
                {
                    fs.Write(buffer, 0, readSize);
                }
                resStream.Close();
                fs.Flush();
                fs.Close();
            }

            bool isSuccessDownload = false;
            try
            {
                Console.WriteLine("SCレスポンスコード：" + res.StatusCode);
                if (res.StatusCode == HttpStatusCode.OK)
                {
                    isSuccessDownload = true;
                }

                res.Close();
            }
            catch (System.NotSupportedException e)
            {
                Console.WriteLine(e.Message);
            }
            catch (System.Net.WebException e2)
            {
                Console.WriteLine(e2.Message);
            }

            return isSuccessDownload;
        }
        /// <summary>
        /// Reads the system default proxy, makes it use the current user's default credentials, and
        /// installs it as WebRequest.DefaultWebProxy for the whole process. Each request therefore
        /// resets that global setting before getting the proxy back.
        /// </summary>
        private static IWebProxy CreateWebProxy()
        {
            // デフォルトプロキシサーバー設定を取得する
            WebProxy proxySettingsDft = WebProxy.GetDefaultProxy();

            // 認証情報設定（デフォルト認証情報）
            proxySettingsDft.UseDefaultCredentials = true;
            //■デフォルトプロキシサーバー設定をデフォルトに設定する
            WebRequest.DefaultWebProxy = proxySettingsDft;

            return WebRequest.DefaultWebProxy;
        }
    }
}
