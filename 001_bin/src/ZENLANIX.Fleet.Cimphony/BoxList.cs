/*
 * Gathers Box records from an XML reader and writes them back as one Box element per item, with no
 * wrapper element. Read scans from the current node to the end of the document. It reads each Box
 * element through Box.Read and adds the box only when that call has left the reader on the
 * matching closing tag.
 */
using System.Collections.Generic;

using System.Xml;

namespace ZENLANIX.Fleet.Cimphony
{
    /// <summary>
    /// CIMPHONY ボックスリスト構造クラス
    /// </summary>
    public class BoxList : List<Box>, IElement
    {
        private const string TagBox = "Box"; // タグBox

        /// <summary>
        /// XMLデータ入力メソッド
        /// </summary>
        /// <param name="reader">読み込み対象のXMLデータ</param>
		public void Read(XmlReader reader)
        {
            do
            {
                Box box = null;

                // タグBoxの開始要素チェック
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == TagBox)
                {
                    // ボックス情報リストに追加
                    box = new Box();
                    box.Read(reader);
                }
                // タグBoxの終了要素チェック
                if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == TagBox)
                {
                    // A closing Box tag not reached through Box.Read in this pass finds box null
                    // and is skipped.
                    if (box != null)
                    {
                        Add(box);
                    }
                }
            }
            while (reader.Read());
        }

        /// <summary>
        /// XMLデータ出力メソッド
        /// </summary>
        /// <param name="writer">出力先のXMLデータ</param>
		public void Write(XmlWriter writer)
        {
            foreach (Box box in this)
            {
                box.Write(writer);
            }
        }
    }
}
