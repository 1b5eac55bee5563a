/*
 * Shared settings for the site: fixed URL constants, a site URL stored per user in the registry
 * under a key that depends on the version, one shared Account instance, and the account file path
 * under the roaming application data folder. SiteUrl opens the registry key on every get and set,
 * so the value is never cached, and a change made through the setter is seen on the next read.
 */
using System;
using System.Xml.Serialization;
using System.Windows.Forms;
using ZENLANIX.Fleet.Cimphony.Define;

namespace ZENLANIX.Fleet.Cimphony
{
    /// <summary>
    /// 共通設定
    /// </summary>
    internal class Configuration
    {
        /// <summary>
        /// 施工クラウドサイトURL(製品)
        /// </summary>
        public const string UrlProduct = "https://www.cimphony.jp/users/";
        /// <summary>
        /// 施工クラウドサイトURL(ローカル)
        /// </summary>
        public const string UrlLocal = "http://dev-server.example/bs/";
        /// <summary>
        /// 施工クラウドサイトURL(公開)
        /// </summary>
        public const string UrlPublic = "http://staging-server.example/bs/";
        /// <summary>
        /// 施工クラウドサイトURL(公開・デバッグ)
        /// </summary>
        public const string UrlPublicD = "https://staging-server.example/bsdebug/";
        /// <summary>
        /// 施工クラウドサイトURLのデフォルト値
        /// </summary>
        public const string UrlDefault = "https://www.cimphony.jp/users/";

        /// <summary>
        /// サーバのUrlレジストリ名
        /// </summary>
        private const string SiteUrlRegName = "SiteUrl";

        /// <summary>
        /// サーバのUrlレジストリキー名
        /// </summary>
        private static string RegKeyNameSiteUrl
        {
            get
            {
                // Joins three parts with backslashes. The middle part comes from
                // VersionInfo.Registry, so each version reads and writes its own URL value.
                return string.Format(
                    @"{0}\{1}\{2}",
                   
                    @"Software\Brivano Computer\EX-TREND 武蔵 Fleet",
                    ZENLANIX.Library.Resources.Defines.VersionInfo.Registry,  
                    @"Common\General\CIMPHONY");
            }
        }

        /// <summary>
        /// サーバのUrl
        /// </summary>
        public static string SiteUrl
        {
            get
            {
                // CreateSubKey opens the key or creates it, so even a read can create the key.
                var regKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(RegKeyNameSiteUrl);
                // UrlDefault is returned when no value named SiteUrl exists under the key.
                string url = (string)regKey.GetValue(SiteUrlRegName, Configuration.UrlDefault);
                regKey.Close();
                return url;
            }
            set
            {
                var regKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(RegKeyNameSiteUrl);
                // Stored as a string value under the same name that the getter reads.
                regKey.SetValue(SiteUrlRegName, value);
                regKey.Close();
            }
        }

        /// <summary>
        /// アカウント情報
        /// </summary>
        public static ZENLANIX.Fleet.Cimphony.Account account = new Account();

        /// <summary>
        /// アカウント情報
        /// </summary>
        public static ZENLANIX.Fleet.Cimphony.Account Account
        {
            // The property and the public field share one instance, so replacing it through either
            // one affects every caller, including ViewSite's Load.
            get { return Configuration.account; }
            set { Configuration.account = value; }
        }

        /// <summary>
        /// Located under the current user's roaming application data folder; ViewSite loads the
        /// account from this path before building its URL.
        /// </summary>
        public static string AcountPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "rennevex\\EX-TREND武蔵\\CimphonyAccount.config");

        /// <summary>
        /// サービス名
        /// </summary>
        public static string ServiceName = "CIMPHONY";
    }
}
