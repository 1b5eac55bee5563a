/*
 * Shows a dialog for choosing a local folder and one CIMPHONY construction, then uploads that
 * folder's files to the construction's document menu. OnLoad fills constructionList and the list
 * box in the same order, so SelectedIndex in OnOK indexes constructionList directly. OnOK checks
 * capacity and locks the construction, then runs Upload between the lock and an unlock in a
 * finally block.
 */
using System;
using System.IO;
using System.Net;
using System.Windows.Forms;
using ZENLANIX.Fleet.Cimphony;
using ZENLANIX.Fleet.Cimphony.Define;

namespace ZENLANIX.Fleet.Forms
{
    /// <summary>
    /// 情報共有システム（CIMPHONY）への電子納品データのアップロード画面
    /// </summary>
    internal class UploadToInfoShareSysForm : Form
    {
        private TextBox textBoxFolder = new TextBox { Name = "textBoxFolder" };
        private ListBox listBoxConstruction = new ListBox { Name = "listBoxConstruction" };
        private ConstructionList constructionList = new ConstructionList();

        /// <summary>
        /// 電子納品フォルダの初期値
        /// </summary>
        public string InitEnouFolderPath { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public UploadToInfoShareSysForm()
        {
            Text = Configuration.ServiceName + " 電子納品アップロード";
            FormLayout.AddList(this, "アップロード先の工事", listBoxConstruction);
            // Moves the first control in the collection down to 46 and the list to 68, leaving the
            // top free for the folder label at y 15 and the text box at y 12.
            Controls[0].Top = 46;
            listBoxConstruction.Top = 68;
            listBoxConstruction.Height = 206;
            Controls.Add(new Label { Text = "電子納品フォルダ", Location = new System.Drawing.Point(12, 15), AutoSize = true });
            textBoxFolder.Location = new System.Drawing.Point(110, 12);
            textBoxFolder.Width = 318;
            Controls.Add(textBoxFolder);
            FormLayout.AddButtons(this, "アップロード", OnOK);
        }

        /// <summary>
        /// 表示時に工事一覧を取得する
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            textBoxFolder.Text = InitEnouFolderPath;
            // A null list becomes an empty one, so the loop adds nothing and OnOK returns at once
            // because SelectedIndex stays -1.
            constructionList = SelectConstructionForm.GetConstructionList(0) ?? new ConstructionList();
            foreach (Construction construction in constructionList)
            {
                listBoxConstruction.Items.Add(construction.Name);
            }
        }

        /// <summary>
        /// OK：フォルダ内のファイルを選択した工事の書類ボックスへアップロードする
        /// </summary>
        private void OnOK(object sender, EventArgs e)
        {
            // Trailing separators are trimmed because Path.GetFileName in Upload gives an empty
            // name for a path ending in one: C:\work\ENOU\ becomes C:\work\ENOU, whose box name is
            // ENOU.
            string folder = textBoxFolder.Text.TrimEnd('\\', '/');
            // Returns with no message and leaves the dialog open when nothing is selected or the
            // folder does not exist.
            if (listBoxConstruction.SelectedIndex < 0 || !Directory.Exists(folder))
            {
                return;
            }
            uint constructId = constructionList[listBoxConstruction.SelectedIndex].Id;
            try
            {
                //空き容量チェック、ロック確認、ロック
                if (!InternalServices.IsRemainCapacity(folder))
                {
                    ErrorMessage.CommonMessage(StatusCode.GetErrorText(StatusCode.Capacity));
                    return;
                }
                // LockConstruction runs only when IsLockConstruction reports false; when either
                // stops the upload, the method returns without a message and without calling
                // UnLockConstruction.
                if (InternalServices.IsLockConstruction(constructId) || !InternalServices.LockConstruction(constructId))
                {
                    return;
                }
                try
                {
                    Upload(constructId, folder);
                }
                finally
                {
                    // Runs even when Upload throws, so the lock is released before the exception
                    // reaches the catch blocks below.
                    InternalServices.UnLockConstruction(constructId);
                }
                // Reached only when Upload finished without throwing; setting DialogResult on a
                // modal form closes it.
                DialogResult = DialogResult.OK;
            }
            catch (StatusCodeException ex)
            {
                // Falls back to the code and its text when the exception carries no message of its
                // own.
                ErrorMessage.StatusCodeExceptionMessage(ex.ErrorMessage ?? string.Format("StatusCode = {0}\n{1}", ex.Code, ex.ErrorText));
            }
            catch (WebException ex)
            {
                ErrorMessage.WebExceptionMessage(ex.Message);
            }
            catch (NotSupportedException ex)
            {
                ErrorMessage.NotSupportedExceptionMessage(ex.Message);
            }
            catch (IOException ex)
            {
                ErrorMessage.CommonMessage(ex.Message);
            }
        }

        /// <summary>
        /// フォルダ名のボックスを書類メニューに登録し、フォルダ内のすべてのファイルを登録する
        /// </summary>
        private static void Upload(uint constructId, string folder)
        {
            uint boxId;
            // The box is registered first because every file registration below needs the BoxId
            // the server returns; a non-success status throws, and OnOK shows it after unlocking.
            using (var registerBox = new RegisterBox())
            {
                registerBox.ConstructId = constructId;
                registerBox.MenuId = (uint)MenuId.ConstructDocument;
                registerBox.Box = new Box { Name = Path.GetFileName(folder), Top = true, SystemRegistDate = DateTime.Now, SystemUpdateDate = DateTime.Now };
                registerBox.PostRequest();
                registerBox.GetResponse();
                if (registerBox.Status != StatusCode.Success)
                {
                    throw new StatusCodeException(registerBox.Status);
                }
                boxId = registerBox.BoxId;
            }
            // AllDirectories also takes files in subfolders, but each is registered flat in the
            // one box under its bare file name; the loop stops at the first failing file, and
            // nothing here removes the box or the files already registered.
            foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
            {
                // For report.pdf this gives Name report and Extension pdf; a file with no
                // extension gets an empty Extension.
                var objectFile = new ObjectFile { BoxId = boxId, FileTypeId = ObjectFile.FileTypeDocument, Name = Path.GetFileNameWithoutExtension(file), Extension = Path.GetExtension(file).TrimStart('.') };
                objectFile.LoadData(file);
                using (var registerObjectFile = new RegisterObjectFile())
                {
                    registerObjectFile.BoxId = boxId;
                    registerObjectFile.ObjectFile = objectFile;
                    registerObjectFile.PostRequest();
                    registerObjectFile.GetResponse();
                    if (registerObjectFile.Status != StatusCode.Success)
                    {
                        throw new StatusCodeException(registerObjectFile.Status);
                    }
                }
            }
        }
    }
}
