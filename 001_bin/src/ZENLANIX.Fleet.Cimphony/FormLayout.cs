/*
 * Helpers that turn a bare Form into a fixed-size, centered dialog. AddFields stacks labeled
 * inputs, AddList places one captioned list, and AddButtons adds OK and Cancel at the bottom
 * right. AddButtons places its buttons from the form's current ClientSize, so it has to run after
 * AddFields or AddList has sized the form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZENLANIX.Fleet.Cimphony
{
    /// <summary>
    /// ダイアログの部品配置
    /// </summary>
    internal static class FormLayout
    {
        /// <summary>
        /// ラベルと入力欄を縦に並べる
        /// </summary>
        public static void AddFields(Form form, string[] labels, Control[] fields)
        {
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.MaximizeBox = false;
            form.MinimizeBox = false;
            form.StartPosition = FormStartPosition.CenterParent;
            // The height is 24, plus 30 per row, plus 50 for the buttons. Four rows give 24 + 120
            // + 50 = 194.
            form.ClientSize = new Size(440, 24 + 30 * labels.Length + 50);
            for (int i = 0; i < labels.Length; i++)
            {
                // Each label sits 3 pixels lower than its field so the text lines up with the box.
                // Fields span x 110 to 428, which leaves a 12-pixel right margin in the 440 width.
                // fields needs at least as many items as labels.
                form.Controls.Add(new Label { Text = labels[i], Location = new Point(12, 15 + 30 * i), AutoSize = true });
                fields[i].Location = new Point(110, 12 + 30 * i);
                fields[i].Width = 318;
                form.Controls.Add(fields[i]);
            }
        }

        /// <summary>
        /// 一覧を置く
        /// </summary>
        public static void AddList(Form form, string caption, ListBox list)
        {
            form.FormBorderStyle = FormBorderStyle.FixedDialog;
            form.MaximizeBox = false;
            form.MinimizeBox = false;
            form.StartPosition = FormStartPosition.CenterParent;
            form.ClientSize = new Size(440, 330);
            form.Controls.Add(new Label { Text = caption, Location = new Point(12, 12), AutoSize = true });
            list.Location = new Point(12, 34);
            list.Size = new Size(416, 240);
            form.Controls.Add(list);
        }

        /// <summary>
        /// OK／キャンセルボタンを右下に置く
        /// </summary>
        public static void AddButtons(Form form, string okText, EventHandler onOK)
        {
            var buttonOK = new Button { Name = "buttonOK", Text = okText, Size = new Size(90, 26) };
            var buttonCancel = new Button { Name = "buttonCancel", Text = "キャンセル", Size = new Size(90, 26), DialogResult = DialogResult.Cancel };
            // In the 194-high login dialog, OK lands at (240, 156) and Cancel at (338, 156). Only
            // OK runs the handler, so that handler must set DialogResult itself. Cancel closes the
            // dialog through its own DialogResult.
            buttonOK.Location = new Point(form.ClientSize.Width - 200, form.ClientSize.Height - 38);
            buttonCancel.Location = new Point(form.ClientSize.Width - 102, form.ClientSize.Height - 38);
            buttonOK.Click += onOK;
            form.Controls.Add(buttonOK);
            form.Controls.Add(buttonCancel);
            form.AcceptButton = buttonOK;
            form.CancelButton = buttonCancel;
        }
    }
}
