/*
 * Holds process-wide settings: one shared Account object and the path of its file under the
 * roaming application data folder. It also holds the server base URL, which is kept in the current
 * user's registry rather than in that file.
 */
using ZENLANIX.Library.Resources.Defines;
using Microsoft.Win32;
using System.IO;

namespace ZENLANIX.Fleet.SnapChamber
{
    class Configuration
    {
        /// <summary>
        /// Shared by every SnapChamberService call. Each call reloads it from AcountPath, so values
        /// assigned here without Save are replaced.
        /// </summary>
        public static Account account = new Account();
        public static string AcountPath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), Path.Combine("Sample Vendor", "EX-TREND武蔵", "SnapChamberAccount.config"));
        public static string ServiceName = "SnapChamber";

        public static Account Account
        {
            get
            {
                return account;
            }

            set
            {
                account = value;
            }
        }

        #region Configのうちレジストリに保存するもの
        private const string SiteUrlRegName = "SiteUrl"; 
        public const string UrlProduct = "https://apps.rd.rinfra.ricoh.com/";
        public const string UrlDefault = "https://apps.rd.rinfra.ricoh.com/";

        private static string RegKeyNameSiteUrl
        {
            get
            {
                // The middle segment comes from VersionInfo.Registry, so each value of it reads
                // and writes its own key.
                return string.Format("{0}\\{1}\\{2}", @"Software\Sample Vendor\EX-TREND 武蔵 Fleet", VersionInfo.Registry, @"Common\General\SnapChambers");
            }
        }
        /// <summary>
        /// CreateSubKey opens the key or creates it, so reading never fails on a missing key; a
        /// missing value yields UrlProduct. SiteUserRoot appends segments straight after this
        /// value, so the stored URL needs its trailing slash.
        /// </summary>
        public static string SiteUrl
        {
            get
            {
                var key = Registry.CurrentUser.CreateSubKey(RegKeyNameSiteUrl);
                string url = (string)key.GetValue(Configuration.SiteUrlRegName, UrlProduct);
                key.Close();
                return url;
            }
            set
            {
                var key = Registry.CurrentUser.CreateSubKey(RegKeyNameSiteUrl);
                key.SetValue(Configuration.SiteUrlRegName, value);
                key.Close();
            }
        }
        #endregion
    }
}
