/*
 * Holds the publication details of one CIMPHONY object and converts them to and from a
 * PublicObject XML element: two ids, the start and end dates of the publication period, and a
 * public URL. Read consumes the element's children by name through the typed XmlIO helpers and
 * stops on the closing tag. Write emits all five values in a fixed order.
 */
using System.Xml;

namespace ZENLANIX.Fleet.Cimphony
{
    /// <summary>
    /// 公開フォルダ構造クラス
    /// </summary>
    public class PublicObject : XmlIO, IElement
    {
        private const string TagPublicObject = "PublicObject"; // タグ公開フォルダ

        /// <summary>
        /// Tag names differ from property names: PublicFileId is stored as PublicObjectFileId and
        /// ObjectFileId as ObjectFileInfId.
        /// </summary>
        private const string TagPublicFileId = "PublicObjectFileId"; // タグ公開フォルダID
        private const string TagObjectFileId = "ObjectFileInfId"; // タグ公開情報ID
        private const string TagStartDate = "StartDate"; // タグ公開開始日
        private const string TagEndDate = "EndDate"; // タグ公開終了日
        private const string TagPublicUrl = "PublicUrl"; // タグ公開URL

        public uint PublicFileId { get; set; } // 公開フォルダID
        public uint ObjectFileId { get; set; } // 公開情報ID
        public System.DateTime StartDate { get; set; } // 公開開始日
        public System.DateTime EndDate { get; set; } // 公開終了日
        public string PublicUrl { get; set; } // 公開URL

        /// <summary>
        /// インスタンスの初期化処理
        /// </summary>
        public PublicObject()
        {
            // Every property starts at an explicit empty value: zero ids, DateTime.MinValue dates
            // and a null URL. These values remain when the matching element is missing.
            PublicFileId = 0; // 公開フォルダID
            ObjectFileId = 0; // 公開情報ID
            StartDate = new System.DateTime(0L); // 公開開始日
            EndDate = new System.DateTime(0L); // 公開終了日
            PublicUrl = null; // 公開URL
        }

        /// <summary>
        /// XMLデータ入力メソッド
        /// </summary>
        /// <param name="reader">読み込み対象のXMLデータ</param>
        public void Read(XmlReader reader)
        {
            // タグ公開フォルダの開始要素チェック
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == TagPublicObject)
            {
                // The loop runs only when the reader is on a PublicObject start tag; otherwise
                // nothing is consumed.
                while (reader.Read())
                {
                    //要素ノードの場合
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        // ローカル名で分岐
                        switch (reader.LocalName)
                        {
                            // Each known child replaces its property with the helper's result,
                            // given the current value; other child elements are skipped.
                            case TagPublicFileId: // 公開フォルダID
                                PublicFileId = Read(reader, TagPublicFileId, PublicFileId);
                                break;
                            case TagObjectFileId: // 公開情報ID
                                ObjectFileId = Read(reader, TagObjectFileId, ObjectFileId);
                                break;
                            case TagStartDate: // 公開開始日
                                StartDate = Read(reader, TagStartDate, StartDate);
                                break;
                            case TagEndDate: // 公開終了日
                                EndDate = Read(reader, TagEndDate, EndDate);
                                break;
                            case TagPublicUrl: // 公開URL
                                PublicUrl = Read(reader, TagPublicUrl, PublicUrl);
                                break;
                        }
                    }
                    // タグ公開フォルダの終了要素チェック
                    if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == TagPublicObject)
                    {
                        // Leaves the reader on the closing PublicObject tag, so a caller
                        // continuing from here starts after this element.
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
            // Written in the same order as the tag constants are declared; any enclosing element
            // belongs to the caller.
            writer.WriteStartElement(TagPublicObject);
            Write(writer, TagPublicFileId, PublicFileId);
            Write(writer, TagObjectFileId, ObjectFileId);
            Write(writer, TagStartDate, StartDate);
            Write(writer, TagEndDate, EndDate);
            Write(writer, TagPublicUrl, PublicUrl);
            writer.WriteEndElement();
        }
    }
}
