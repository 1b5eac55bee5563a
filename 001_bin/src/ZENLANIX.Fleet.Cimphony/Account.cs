/*
 * Holds one set of CIMPHONY login details and stores them in an XML file through XmlSerializer.
 * The plain Password is excluded from the XML. The serializer writes and reads EncryptedPassowrd
 * instead: its getter protects the password with Windows DPAPI for the current user, and its
 * setter unprotects it back into Password. Load deserializes into a temporary Account and copies
 * its values into this instance. UrlArgument turns the same values into a URL-encoded query
 * string.
 */
using System.IO;
using System.Net;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Text;

namespace ZENLANIX.Fleet.Cimphony
{
    /// <summary>
    /// CIMPHONY アカウント情報クラス
    /// </summary>
    public class Account
    {
        public string Contract { get; set; } // 契約ID
        public string UserName { get; set; } // ログインID

        [XmlIgnore]
        public string Password { get; set; } // パスワード
        public bool IsEdit { get; set; } // 編集の可否

        /// <summary>
        /// Protect and Unprotect both use this entropy, and bytes protected with one value cannot
        /// be unprotected with another, so changing the string makes passwords in existing files
        /// unreadable.
        /// </summary>
        private static string KeywordEntropy = "EX-TREND武蔵";
        private static byte[] OptionalEntropy = System.Text.Encoding.UTF8.GetBytes(KeywordEntropy);

        /// <summary>
        /// XmlSerializer uses the property name as the element name, so renaming this property
        /// would stop Load from finding the password in files already saved.
        /// </summary>
        public byte[] EncryptedPassowrd
        {
            get
            {
                // Password must be set before Save, because Encoding.UTF8.GetBytes throws on a
                // null string.
                return ProtectedData.Protect(Encoding.UTF8.GetBytes(Password), OptionalEntropy, DataProtectionScope.CurrentUser);
            }
            set
            {
                // With CurrentUser scope only the Windows user who saved the file can decrypt it;
                // for anyone else Unprotect throws a CryptographicException and Load fails.
                byte[] buf = ProtectedData.Unprotect(value, OptionalEntropy, DataProtectionScope.CurrentUser);
                string pswd = Encoding.UTF8.GetString(buf);
                Password = pswd;
            }
        }

        public string UrlArgument
        {
            get
            {
                //　URL引数の生成（値はURLエンコード）
                return string.Format("customerId={0}&loginId={1}&loginPassword={2}", WebUtility.UrlEncode(Contract), WebUtility.UrlEncode(UserName), WebUtility.UrlEncode(Password));
            }
        }

        #region ファイル入出力

        /// <summary>
        /// CIMPHONY アカウント情報ファイルの読み込み
        /// </summary>
        /// <param name="path">アカウント情報ファイルのフルパス</param>
        public void Load(string path)
        {
            // A missing file is not an error; the current values stay as they are.
            if (File.Exists(path) == false)
            {
                return;
            }
            FileStream fs = null;
            try
            {
                XmlSerializer sz = new XmlSerializer(typeof(Account));
                fs = new FileStream(path, FileMode.Open);
                Account acnt = (Account)sz.Deserialize(fs);
                Contract = acnt.Contract;
                UserName = acnt.UserName;
                Password = acnt.Password;
                IsEdit = acnt.IsEdit;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }
        }

        /// <summary>
        /// CIMPHONY アカウント情報ファイルの書き出し
        /// </summary>
        /// <param name="path">アカウント情報ファイルのフルパス</param>
        public void Save(string path)
        {
            FileStream fs = null;
            try
            {
                XmlSerializer sz = new XmlSerializer(typeof(Account));
                // FileMode.Create replaces any file already at this path.
                fs = new FileStream(path, FileMode.Create);
                sz.Serialize(fs, this);
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }
        }
        #endregion
    }
}
