/*
 * Lists the boxes of one construction for a data type and returns the box picked. The caller sets
 * ConstructId and DataType and calls IsOK before showing the dialog, because IsOK is what fetches
 * the boxes and fills the list box. The CAD type asks for boxes under the construction CAD menu.
 * Every other type asks under the civil menu, filtered by one file type. The list box is filled in
 * box order, so OnOK uses the selected index directly into boxList.
 */
using System;
using System.Net;
using System.Windows.Forms;
using ZENLANIX.Fleet.Cimphony.Define;

namespace ZENLANIX.Fleet.Cimphony
{
    /// <summary>
    /// 工事内データ選択画面
    /// </summary>
    internal class SelectDataInConstructForm : Form
    {
        private ListBox listBoxData = new ListBox { Name = "listBoxData" };
        private BoxList boxList = new BoxList();

        /// <summary>
        /// 工事ID
        /// </summary>
        public uint ConstructId { get; set; }

        /// <summary>
        /// データ種別
        /// </summary>
        public EnumDataType DataType { get; set; }

        /// <summary>
        /// 選択されたボックス
        /// </summary>
        public Box Box { get; private set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SelectDataInConstructForm()
        {
            Text = Configuration.ServiceName + " データ選択";
            FormLayout.AddList(this, "データ", listBoxData);
            FormLayout.AddButtons(this, "OK", OnOK);
            listBoxData.DoubleClick += OnOK;
        }

        /// <summary>
        /// データ種別のボックス一覧を取得する
        /// </summary>
        /// <returns>一覧を取得できたか</returns>
        public bool IsOK()
        {
            Configuration.Account.Load(Configuration.AcountPath);
            // Clearing first stops repeated calls from stacking duplicate names.
            listBoxData.Items.Clear();
            try
            {
                if (DataType == EnumDataType.Cad)
                {
                    using (var request = new GetBoxListAtMenuOfTop())
                    {
                        // The construction request must succeed before GetList is called on the
                        // same request object.
                        Request(request);
                        request.GetList((uint)MenuId.ConstructCad);
                        boxList = request.Boxlist;
                    }
                }
                else
                {
                    using (var request = new GetBoxListAtMenuOfFiletypeID())
                    {
                        Request(request);
                        request.GetList((uint)MenuId.Civil, ObjectFile.FileTypeSimpleOhdan);
                        boxList = request.Boxlist;
                    }
                }
            }
            catch (StatusCodeException ex)
            {
                ErrorMessage.StatusCodeExceptionMessage(string.Format("StatusCode = {0}\n{1}", ex.Code, ex.ErrorText));
                // On any handled error the list box stays empty and boxList keeps whatever it held
                // before.
                return false;
            }
            catch (WebException ex)
            {
                ErrorMessage.WebExceptionMessage(ex.Message);
                return false;
            }
            catch (NotSupportedException ex)
            {
                ErrorMessage.NotSupportedExceptionMessage(ex.Message);
                return false;
            }
            foreach (Box box in boxList)
            {
                listBoxData.Items.Add(box.Name);
            }
            // This is also false when the fetch worked but found no boxes. The caller can tell
            // that apart from an error only by whether an error message was shown.
            return boxList.Count > 0;
        }

        /// <summary>
        /// 工事を指定して一覧取得サービスを呼ぶ
        /// </summary>
        private void Request(GetConstructionList request)
        {
            request.ConstructId = ConstructId;
            request.PostRequest();
            request.GetResponse();
            if (request.Status != StatusCode.Success)
            {
                throw new StatusCodeException(request.Status);
            }
        }

        /// <summary>
        /// OK：選択したボックスを返す
        /// </summary>
        private void OnOK(object sender, EventArgs e)
        {
            if (listBoxData.SelectedIndex < 0)
            {
                return;
            }
            Box = boxList[listBoxData.SelectedIndex];
            DialogResult = DialogResult.OK;
        }
    }
}
