/*
 * Keeps the remote storage account's user name and password and stores them in an XML file with
 * XmlSerializer. Only the DPAPI-protected form of the password is written. The EncryptedPassowrd
 * getter produces that form during Save, and its setter turns it back into Password during Load.
 * The caller supplies the file path, and the service runs IsValid after each Load to decide
 * whether to go on.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;

namespace ZENLANIX.Fleet.SnapChamber
{
    public class Account
    {
        /// <summary>
        /// Passed to every Protect and Unprotect call as extra entropy. Data protected with one
        /// value only unprotects with the same value, so changing it makes existing account files
        /// unreadable.
        /// </summary>
        private static string KeywordEntropy = "ENTROPY_PLACEHOLDER";
        private static byte[] OptionalEntropy = Encoding.UTF8.GetBytes(KeywordEntropy);

        public string UserName { get; set; }
        /// <summary>
        /// Excluded from the XML so the plain text never reaches disk; it is saved and restored
        /// only through EncryptedPassowrd.
        /// </summary>
        [XmlIgnore]
        public string Password { get; set; }

        /// <summary>
        /// Uses CurrentUser scope, so a saved file decrypts only for the same Windows user. Each
        /// get builds a new protected array from the current Password.
        /// </summary>
        public byte[] EncryptedPassowrd
        {
            get
            {
                return ProtectedData.Protect(Encoding.UTF8.GetBytes(Password), OptionalEntropy, DataProtectionScope.CurrentUser);
            }
            set
            {
                byte[] bytes = ProtectedData.Unprotect(value, OptionalEntropy, DataProtectionScope.CurrentUser);
                string str = Encoding.UTF8.GetString(bytes);
                this.Password = str;
            }
        }

        /// <summary>
        /// Both fields must be non-empty; callers take false to mean "not configured" and skip all
        /// network work.
        /// </summary>
        public bool IsValid()
        {
            if (string.IsNullOrEmpty(this.UserName) == true)
            {
                return false;
            }

            if (string.IsNullOrEmpty(this.Password) == true)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A missing file leaves the current values as they are. XmlSerializer reports read errors,
        /// including those thrown inside the EncryptedPassowrd setter, as
        /// InvalidOperationException. The catch then clears both fields, so IsValid returns false.
        /// </summary>
        public void Load(string path)
        {
            if (File.Exists(path) == false)
            {
                return;
            }
            FileStream sr = null;
            try
            {
                XmlSerializer deserializer = new XmlSerializer(typeof(Account));
                sr = new FileStream(path, FileMode.Open);
                Account account = (Account)deserializer.Deserialize(sr);
                this.UserName = account.UserName;
                this.Password = account.Password;
            }
            catch (InvalidOperationException)
            {
                this.UserName = string.Empty;
                this.Password = string.Empty;
            }
            finally
            {
                if (sr != null)
                {
                    sr.Close();
                }
            }
        }
        /// <summary>
        /// Creates the parent folder if needed and overwrites any existing file. Any exception
        /// becomes a false result instead of propagating.
        /// </summary>
        public bool Save(string path)
        {
            bool isOk = true;
            FileStream fs = null;

            try
            {
                string dirName = Path.GetDirectoryName(path);
                if (Directory.Exists(dirName) == false)
                {
                    Directory.CreateDirectory(dirName);
                }

                XmlSerializer serializer = new XmlSerializer(typeof(Account));
                fs = new FileStream(path, FileMode.Create);

                serializer.Serialize(fs, this);
            }
            catch (Exception)
            {
                isOk = false;
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }
            }
            return isOk;
        }
    }
}
