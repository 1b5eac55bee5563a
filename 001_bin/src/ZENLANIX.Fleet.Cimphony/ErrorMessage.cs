/*
 * Shows error messages to the user as modal message boxes with an OK button and the information
 * (Asterisk) icon, titled with Configuration.ServiceName. Each public method builds its text,
 * putting a fixed heading before any detail text, and passes it to ShowMessageBox.
 */
using System.Windows.Forms;

namespace ZENLANIX.Fleet.Cimphony
{
    /// <summary>
    /// With no access modifier the class is internal, so only code in the same assembly can call
    /// these methods.
    /// </summary>
    class ErrorMessage
    {

        public static void CommonMessage(string message)
        {
            ShowMessageBox(message);
        }

        public static void StatusCodeExceptionMessage(string detailText)
        {

           ShowMessageBox("CIMPHONYからエラーが通知されました。" + "\n\n［詳細なエラー内容］\n" + detailText);
        }

        public static void WebExceptionMessage(string detailText)
        {
           ShowMessageBox("ネットワークのエラーにより処理が中断しました。" + "\n" + "ネットワークの状態を確認してください。" + "\n\n［詳細なエラー内容］\n" + detailText);
        }

        public static void NotSupportedExceptionMessage(string detailText)
        {
           ShowMessageBox("エラーが発生しました。" + "\n\n［詳細なエラー内容］\n" + detailText);
        }

        public static void NoConnectUrlMessage ()
        {
            ShowMessageBox("CIMPHONYへログインできません。" + "\n" + "原因として以下が考えられます。" + "\n"
                           + "　・ネットワークに正常に接続されていない。" + "\n" + "　・CIMPHONYサイトのURLに誤りがある。" + "\n" + "　・CIMPHONYサイトがメンテナンス中。" + "\n"
                            + "　[ファイル]-[CIMPHONY連携]-[ブラウザ確認]で確認してください。");
        }

        public static void EmptyAcountMessage()
        {
            ShowMessageBox("アクセス先、契約ID、ログインID、パスワードのどれかが空です。");
        }

        private static void ShowMessageBox(string message)
        {
            // MessageBox.Show blocks the calling code until the user clicks OK.
            MessageBox.Show(
                message, Configuration.ServiceName,
                MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }
    }
}
