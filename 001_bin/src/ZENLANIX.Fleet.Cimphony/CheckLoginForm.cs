/*
 * Shows a dialog prefilled from the stored account and site URL, and on the login button checks
 * the entered values against the service with a CheckLogin request. The entered URL and account
 * are put into the shared Configuration before the request and put back if the check fails, so
 * only a successful login changes the shared settings. After a successful check it saves the
 * account to the account path and closes with OK.
 */
using System;
using System.IO;
using System.Net;
using System.Windows.Forms;

namespace ZENLANIX.Fleet.Cimphony
{
    /// <summary>
    /// CIMPHONYログイン画面
    /// </summary>
    internal class CheckLoginForm : Form
    {
        private TextBox textBoxUrl = new TextBox { Name = "textBoxUrl" };
        private TextBox textBoxContract = new TextBox { Name = "textBoxContract" };
        private TextBox textBoxUserName = new TextBox { Name = "textBoxUserName" };
        private TextBox textBoxPassword = new TextBox { Name = "textBoxPassword", UseSystemPasswordChar = true };

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CheckLoginForm()
        {
            Text = Configuration.ServiceName + " ログイン";
            FormLayout.AddFields(this, new[] { "アクセス先", "契約ID", "ログインID", "パスワード" },
                new Control[] { textBoxUrl, textBoxContract, textBoxUserName, textBoxPassword });
            FormLayout.AddButtons(this, "ログイン", OnOK);

            // アカウントの取得
            Configuration.Account.Load(Configuration.AcountPath);
            textBoxUrl.Text = Configuration.SiteUrl;
            textBoxContract.Text = Configuration.Account.Contract;
            textBoxUserName.Text = Configuration.Account.UserName;
            textBoxPassword.Text = Configuration.Account.Password;
        }

        /// <summary>
        /// OK：入力されたアカウントでログインを確認し、成功したら保存する
        /// </summary>
        private void OnOK(object sender, EventArgs e)
        {
            // Any empty field stops here before Configuration is touched, so the earlier settings
            // stay as they were.
            if (textBoxUrl.Text.Length == 0 || textBoxContract.Text.Length == 0 || textBoxUserName.Text.Length == 0 || textBoxPassword.Text.Length == 0)
            {
                ErrorMessage.EmptyAcountMessage();
                return;
            }

            var oldUrl = Configuration.SiteUrl;
            var oldAccount = Configuration.Account;
            Configuration.SiteUrl = textBoxUrl.Text;
            // IsEdit is carried over from the previous account because the form has no field for
            // it.
            Configuration.Account = new Account { Contract = textBoxContract.Text, UserName = textBoxUserName.Text, Password = textBoxPassword.Text, IsEdit = oldAccount.IsEdit };
            int status;
            try
            {
                using (var request = new CheckLogin())
                {
                    request.PostRequest();
                    request.GetResponse();
                    status = request.Status;
                }
            }
            catch (Exception ex) when (ex is WebException || ex is NotSupportedException)
            {
                // A connection failure is marked with StatusCode.Application. The check below uses
                // this to skip the generic status message, since a connection message has already
                // been shown.
                status = StatusCode.Application;
                ErrorMessage.NoConnectUrlMessage();
            }
            if (status != StatusCode.Success)
            {
                if (status != StatusCode.Application)
                {
                    ErrorMessage.CommonMessage(StatusCode.GetErrorText(status));
                }
                // Restoring both values keeps the previous URL and account in effect after a
                // failed attempt.
                Configuration.SiteUrl = oldUrl;
                Configuration.Account = oldAccount;
                return;
            }

            // The folder of the account path is created first so Save has a place to write.
            // CreateDirectory does nothing when the folder already exists.
            Directory.CreateDirectory(Path.GetDirectoryName(Configuration.AcountPath));
            Configuration.Account.Save(Configuration.AcountPath);
            DialogResult = DialogResult.OK;
        }
    }
}
