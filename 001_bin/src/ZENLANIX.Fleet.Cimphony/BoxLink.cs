/*
 * Defines BoxLink, a record of BoxLinkId, ConstructId, LinkIdPrnt and LinkIdChld, and BoxLinkList,
 * which gathers these records from XML and writes them back. BoxLink.Read consumes a single
 * BoxLink element by matching child names and stops on its closing tag. BoxLinkList.Read scans the
 * reader forward, builds a BoxLink at each BoxLink start tag, and adds it once that record's
 * closing tag has been reached. Writing reverses this: each record becomes its own element and the
 * list adds no wrapper.
 */
using System.Collections.Generic;

using System.Xml;

namespace ZENLANIX.Fleet.Cimphony
{
    /// <summary>
    /// CIMPHONY ボックスリンク構造クラス
    /// </summary>
    public class BoxLink : XmlIO, IElement
    {
        private const string TagBoxLink = "BoxLink"; // タグBoxLink
        private const string TagBoxLinkId = "BoxLinkId"; // タグBoxLinkId
        private const string TagConstructId = "ConstructionId"; // タグConstructionId
        private const string TagLinkIdPrnt = "LinkIdParent"; // タグLinkIdParent
        private const string TagLinkIdChld = "LinkIdChild"; // タグLinkIdChild

        public uint BoxLinkId { get; set; } // 工事管理ボックスリンクID
        public uint ConstructId { get; set; } // 工事ID
        public string LinkIdPrnt { get; set; } // 親リンクID
        public string LinkIdChld { get; set; } // 子リンクID

        /// <summary>
        /// インスタンスの初期化処理
        /// </summary>
        public BoxLink()
        {
            // Only the numeric ids get explicit zeros; LinkIdPrnt and LinkIdChld stay null until
            // Read sets them.
            BoxLinkId = 0; // 工事管理ボックスリンクID
            ConstructId = 0; // 工事ID
        }

        /// <summary>
        /// XMLデータ入力メソッド
        /// </summary>
        /// <param name="reader">読み込み対象のXMLデータ</param>
		public void Read(XmlReader reader)
        {
            // タグBoxLinkの開始要素チェック
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == TagBoxLink)
            {
                // 次の要素を読み込む
                while (reader.Read())
                {
                    // 要素ノードの場合
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        // ローカル名で分岐
                        switch (reader.LocalName)
                        {
                            // Unknown child elements are ignored, and missing ones keep their
                            // constructor values.
                            case TagBoxLinkId: // 工事管理ボックスリンクID
                                BoxLinkId = Read(reader, TagBoxLinkId, BoxLinkId);
                                break;
                            case TagConstructId: // 工事ID
                                ConstructId = Read(reader, TagConstructId, ConstructId);
                                break;
                            case TagLinkIdPrnt: // 親リンクID
                                LinkIdPrnt = Read(reader, TagLinkIdPrnt, LinkIdPrnt);
                                break;
                            case TagLinkIdChld: // 子リンクID
                                LinkIdChld = Read(reader, TagLinkIdChld, LinkIdChld);
                                break;
                        }
                    }
                    // タグBoxLinkの終了要素チェック
                    if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == TagBoxLink)
                    {
                        // Leaves the reader on the closing BoxLink tag, which BoxLinkList.Read
                        // checks in the same pass to decide whether to add this record.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// XMLデータ出力メソッド
        /// </summary>
        /// <param name="writer">出力先のXMLデータ</param>
		public void Write(XmlWriter writer)
        {
            writer.WriteStartElement(TagBoxLink);
            Write(writer, TagBoxLinkId, BoxLinkId);
            Write(writer, TagConstructId, ConstructId);
            Write(writer, TagLinkIdPrnt, LinkIdPrnt);
            Write(writer, TagLinkIdChld, LinkIdChld);
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// CIMPHONY ボックスリンクリスト構造クラス
    /// </summary>
    public class BoxLinkList : List<BoxLink>, IElement
    {
        private const string TagBoxLink = "BoxLink"; // タグBoxLink

        /// <summary>
        /// XMLデータ入力メソッド
        /// </summary>
        /// <param name="reader">読み込み対象のXMLデータ</param>
		public void Read(XmlReader reader)
        {
            // The do-while examines the current node before the first Read, so the caller may
            // place the reader on the first BoxLink start tag or anywhere before it. The loop runs
            // until reader.Read returns false, so it takes every BoxLink element from here to the
            // end of the document, not just those under one parent.
            do
            {
                BoxLink boxLink = null;

                // タグBoxLinkの開始要素チェック
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == TagBoxLink)
                {
                    // ボックスリンク情報リストに追加
                    boxLink = new BoxLink();
                    boxLink.Read(reader);
                }
                // タグBoxLinkの終了要素チェック
                if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == TagBoxLink)
                {
                    // boxLink is reset on each pass, so only a record read in this same pass is
                    // added, and a closing BoxLink tag met on its own adds nothing. Example: two
                    // sibling BoxLink elements give two passes that each read and add one record.
                    if (boxLink != null)
                    {
                        Add(boxLink);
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
            // Writes only the BoxLink elements; an empty list writes nothing.
            foreach (BoxLink boxLink in this)
            {
                boxLink.Write(writer);
            }
        }
    }
}
