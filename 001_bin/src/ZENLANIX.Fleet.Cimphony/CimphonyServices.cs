/*
 * Static entry points that show modal dialogs for login, construction selection and
 * in-construction data selection, open the site's construction search page, and hand each upload
 * or download to a new PackageData instance. Each synchronous variant passes a null callback and
 * returns PackageData's result, while the matching Async variant passes the caller's callback and
 * discards that result. The site URL and the account come from Configuration, which reads the URL
 * from the registry on every access. ViewSite loads the account file before building its URL, and
 * every dialog is disposed once ShowDialog returns.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using ZENLANIX.Fleet.Cimphony.Define;

namespace ZENLANIX.Fleet.Cimphony
{
    /// <summary>
    /// クラウド施工管理クラス
    /// </summary>
    public class CimphonyServices
    {
        /// <summary>
        /// 工事画面を開く
        /// </summary>
        /// <returns> 処理結果</returns>
        public static bool ViewSite()
        {
            // Fallback path, used when the part after the host contains no slash.
            var returnUrl = "/bs/";
            var url = Configuration.SiteUrl.Substring("https://".Length);
            var pidx = url.IndexOf("/");
            // When a slash is found, everything from it onward becomes the return path. For the
            // default URL, pidx is 15 and returnUrl is "/users/".
            if (pidx >= 0 && pidx < url.Length)
            {
                returnUrl = url.Substring(pidx);
            }

            // アカウントの取得
            Configuration.Account.Load(Configuration.AcountPath);
            Process.Start(string.Format("{0}?{1}&ReturnUrl={2}Construction/Search", Configuration.SiteUrl, Configuration.Account.UrlArgument, returnUrl));

            // Returns true whenever no exception was thrown, because nothing checks whether the
            // browser actually opened.
            return true;
        }

        /// <summary>
        /// ログイン処理
        /// </summary>
        public static void CheckLogin()
        {
            var login = new CheckLoginForm();
            // Blocks until the dialog closes; no result is read from the form here.
            login.ShowDialog();
            // Dispose is called explicitly, since a form shown with ShowDialog is not disposed
            // when it closes.
            login.Dispose();
        }

        /// <summary>
        /// 工事選択
        /// </summary>
        /// <param name="isEdit">編集可能フラグ</param>
        /// <param name="isRefer">参照可能フラグ</param>
        /// <returns> 工事ID</returns>
        public static uint SelectConstruction(ref bool isEdit, ref bool isRefer)
        {
            var selectForm = new SelectConstructionForm();
            uint constructId = 0;
            // isEdit and isRefer change only on OK. On cancel they keep the caller's values and 0
            // is returned.
            if (selectForm.ShowDialog() == DialogResult.OK)
            {
                constructId = selectForm.Construction.Id;
                isEdit = selectForm.Construction.IsEdit;
                isRefer = selectForm.Construction.IsRefer;
            }
            selectForm.Dispose();

            return constructId;
        }

        /// <summary>
        /// 工事内データ選択
        /// </summary>
        /// <param name="constructId">工事ID</param>
        /// <param name="dataId">データID</param>
        /// <param name="type">データ種別</param>
        /// <returns> 工事内データID</returns>
        public static uint SelectDataInConstruction(uint constructId, ref uint dataId, EnumDataType type)
        {
            var selectForm = new SelectDataInConstructForm();
            selectForm.ConstructId = constructId;
            selectForm.DataType = type;
            // Reset before the dialog so that a cancelled selection leaves 0 in both the ref
            // parameter and the return value.
            dataId = 0;
            // Called after ConstructId and DataType are assigned and before the dialog is shown;
            // its return value is not used.
            selectForm.IsOK();
            if (selectForm.ShowDialog() == DialogResult.OK)
            {
                // The same box ID is both stored in the ref parameter and returned.
                dataId = selectForm.Box.BoxId;
            }
            selectForm.Dispose();

            return dataId;
        }

        /// <summary>
        /// データのアップロード
        /// </summary>
        /// <param name="constructId">施工ID</param>
        /// <param name="path">ディレクトリのパス</param>
        /// <returns> 処理結果</returns>
        public static bool UploadData(uint constructId, string path)
        {
            var pack = new PackageData();
            // A null callback selects the synchronous path, whose result is returned to the
            // caller.
            return pack.Upload(constructId, path, null);
        }

        /// <summary>
        /// 非同期処理のデータアップロード
        /// </summary>
        /// <param name="constructId">施工ID</param>
        /// <param name="path">ディレクトリのパス</param>
        /// <param name="callback">コールバック用メソッド</param>
        public static void UploadDataAsync(uint constructId, string path, ZENLANIX.Fleet.Cimphony.CompletedCallback callback)
        {
            var pack = new PackageData();
            // The return value of Upload is discarded; the caller learns of completion only
            // through the callback.
            pack.Upload(constructId, path, callback);
        }

        /// <summary>
        /// データのダウンロード
        /// </summary>
        /// <param name="constructId">施工ID</param>
        /// <param name="path">ディレクトリのパス</param>
        /// <returns> 処理結果</returns>
        public static bool DownloadData(uint constructId, string path)
        {
            var pack = new PackageData();
            return pack.Download(constructId, path, null);
        }

        /// <summary>
        /// 非同期処理のデータダウンロード
        /// </summary>
        /// <param name="constructId">施工ID</param>
        /// <param name="path">ディレクトリのパス</param>
        /// <param name="callback">コールバック用メソッド</param>
        public static void DownloadDataAsync(uint constructId, string path, ZENLANIX.Fleet.Cimphony.CompletedCallback callback)
        {
            var pack = new PackageData();
            pack.Download(constructId, path, callback);
        }

        /// <summary>
        /// 標準図面の関連データのダウンロード
        /// </summary>
        /// <param name="constructId">施工ID</param>
        /// <param name="cadBoxId">標準図面ID</param>
        /// <param name="path">ディレクトリのパス</param>
        /// <returns> 処理結果</returns>
        public static bool DownloadDataCadRelative(uint constructId, uint cadBoxId, string path)
        {
            var pack = new PackageData();
            // Same pattern as DownloadData, with the CAD box ID passed through unchanged.
            return pack.DownloadCadRelative(constructId, cadBoxId, path, null);
        }

        /// <summary>
        /// 非同期処理の標準図面の関連データのダウンロード
        /// </summary>
        /// <param name="constructId">施工ID</param>
        /// <param name="cadBoxId">標準図面ID</param>
        /// <param name="path">ディレクトリのパス</param>
        /// <param name="callback">コールバック用メソッド</param>
        public static void DownloadDataCadRelativeAsync(uint constructId, uint cadBoxId, string path, ZENLANIX.Fleet.Cimphony.CompletedCallback callback)
        {
            var pack = new PackageData();
            pack.DownloadCadRelative(constructId, cadBoxId, path, callback);
        }

        /// <summary>
        /// 簡略おおだん図の関連データのダウンロード
        /// </summary>
        /// <param name="constructId">施工ID</param>
        /// <param name="simpleOhdanBoxId">簡略おおだん図ID</param>
        /// <param name="path">ディレクトリのパス</param>
        /// <returns> 処理結果</returns>
        public static bool DownloadDataSimpleOhdan(uint constructId, uint simpleOhdanBoxId, string path)
        {
            var pack = new PackageData();
            // Same pattern, with the box ID of the simplified drawing passed through.
            return pack.DownloadSimpleOhdan(constructId, simpleOhdanBoxId, path, null);
        }

        /// <summary>
        /// 非同期処理の簡略おおだん図の関連データのダウンロード
        /// </summary>
        /// <param name="constructId">施工ID</param>
        /// <param name="simpleOhdanBoxId">簡略おおだん図ID</param>
        /// <param name="path">ディレクトリのパス</param>
        /// <param name="callback">コールバック用メソッド</param>
        public static void DownloadDataSimpleOhdanAsync(uint constructId, uint simpleOhdanBoxId, string path, ZENLANIX.Fleet.Cimphony.CompletedCallback callback)
        {
            var pack = new PackageData();
            pack.DownloadSimpleOhdan(constructId, simpleOhdanBoxId, path, callback);
        }

        /// <summary>
        /// InfoShareシステムアップロード　納品品用
        /// </summary>
        /// <param name="outpath">出力先フォルダパス</param>
        /// <returns>処理結果</returns>
        public static bool UploadToInfoShareSysForm_NEC(string outpath)
        {
            // The output folder is set through the object initializer, so it is in place before
            // the dialog is shown.
            var dlg = new ZENLANIX.Fleet.Forms.UploadToInfoShareSysForm { InitEnouFolderPath = outpath }; 
            // Only DialogResult.OK yields true; Cancel or any other close yields false.
            return dlg.ShowDialog() == DialogResult.OK ? true : false;
        }
    }
}
