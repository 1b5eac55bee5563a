/*
 * Lists the account's constructions by name and returns the one picked. OnLoad fetches the list
 * through GetConstructionList and fills the list box in the same order, so a list box index is
 * also an index into constructionList. OnOK runs on the OK button and on a double click, and uses
 * that index to set Construction and close with OK.
 */
using System;
using System.Net;
using System.Windows.Forms;

namespace ZENLANIX.Fleet.Cimphony
{
    /// <summary>
    /// 工事選択画面
    /// </summary>
    internal class SelectConstructionForm : Form
    {
        private ListBox listBoxConstruction = new ListBox { Name = "listBoxConstruction" };
        private ConstructionList constructionList = new ConstructionList();

        /// <summary>
        /// 選択された工事
        /// </summary>
        public Construction Construction { get; private set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SelectConstructionForm()
        {
            Text = Configuration.ServiceName + " 工事選択";
            FormLayout.AddList(this, "工事", listBoxConstruction);
            FormLayout.AddButtons(this, "OK", OnOK);
            listBoxConstruction.DoubleClick += OnOK;
        }

        /// <summary>
        /// 表示時にアカウントの工事一覧を取得する
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // A failed fetch shows its message and returns null. Falling back to an empty list
            // leaves the dialog empty instead of failing in the loop.
            constructionList = GetConstructionList(0) ?? new ConstructionList();
            foreach (Construction construction in constructionList)
            {
                listBoxConstruction.Items.Add(construction.Name);
            }
        }

        /// <summary>
        /// OK：選択した工事を返す
        /// </summary>
        private void OnOK(object sender, EventArgs e)
        {
            // With nothing selected, for example a double click on an empty area, the dialog stays
            // open.
            if (listBoxConstruction.SelectedIndex < 0)
            {
                return;
            }
            Construction = constructionList[listBoxConstruction.SelectedIndex];
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// 工事一覧取得（エラーはメッセージを表示してnullを返す）
        /// </summary>
        /// <param name="constructId">工事ID（0:すべて）</param>
        public static ConstructionList GetConstructionList(uint constructId)
        {
            // The account is reloaded from the account path before each request.
            Configuration.Account.Load(Configuration.AcountPath);
            try
            {
                using (var request = new GetConstructionList())
                {
                    request.ConstructId = constructId;
                    request.PostRequest();
                    request.GetResponse();
                    if (request.Status != StatusCode.Success)
                    {
                        // A non-success status becomes an exception, so it is reported through the
                        // same catch path as connection errors.
                        throw new StatusCodeException(request.Status);
                    }
                    return request.ConstructionList;
                }
            }
            catch (StatusCodeException ex)
            {
                ErrorMessage.StatusCodeExceptionMessage(string.Format("StatusCode = {0}\n{1}", ex.Code, ex.ErrorText));
            }
            catch (WebException ex)
            {
                ErrorMessage.WebExceptionMessage(ex.Message);
            }
            catch (NotSupportedException ex)
            {
                ErrorMessage.NotSupportedExceptionMessage(ex.Message);
            }
            // Reached only after one of the three handled errors. Other exception types pass up to
            // the caller.
            return null;
        }
    }
}
