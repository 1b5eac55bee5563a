/*
 * Edits the server URL, user name and password, prefilled from the stored account. On OK it saves
 * the account to the account path and then updates the shared SiteUrl. It does not check the
 * values against any server.
 */
using System;
using System.Windows.Forms;
using ZENLANIX.Fleet.Cimphony;

namespace ZENLANIX.Fleet.SnapChamber
{
    /// <summary>
    /// SnapChamberサーバ設定画面
    /// </summary>
    public class SnapChamberSettingForm : Form
    {
        private TextBox textBoxUrl = new TextBox { Name = "textBoxUrl" };
        private TextBox textBoxUserName = new TextBox { Name = "textBoxUserName" };
        private TextBox textBoxPassword = new TextBox { Name = "textBoxPassword", UseSystemPasswordChar = true };

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SnapChamberSettingForm()
        {
            Text = Configuration.ServiceName + " 設定";
            FormLayout.AddFields(this, new[] { "サーバURL", "ユーザー名", "パスワード" },
                new Control[] { textBoxUrl, textBoxUserName, textBoxPassword });
            FormLayout.AddButtons(this, "OK", OnOK);

            Configuration.Account.Load(Configuration.AcountPath);
            textBoxUrl.Text = Configuration.SiteUrl;
            textBoxUserName.Text = Configuration.Account.UserName;
            textBoxPassword.Text = Configuration.Account.Password;
        }

        /// <summary>
        /// OK：アカウントとURLを保存する
        /// </summary>
        private void OnOK(object sender, EventArgs e)
        {
            // The new account replaces the shared one before Save, so it stays in Configuration
            // even when saving fails.
            Configuration.Account = new Account { UserName = textBoxUserName.Text, Password = textBoxPassword.Text };
            if (Configuration.Account.Save(Configuration.AcountPath) == false)
            {
                // When Save reports failure, the URL is left unchanged and the dialog stays open.
                return;
            }
            Configuration.SiteUrl = textBoxUrl.Text;
            DialogResult = DialogResult.OK;
        }
    }
}
