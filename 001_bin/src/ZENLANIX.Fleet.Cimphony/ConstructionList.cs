/*
 * Gathers Construction records from an XML reader into a list and writes them back as consecutive
 * Construction elements with no wrapper. Read starts at the current node and keeps reading until
 * the reader ends. Every Construction element up to the end of the document is therefore
 * collected, whatever its parent.
 */
using System.Collections.Generic;
using System.Xml;

namespace ZENLANIX.Fleet.Cimphony
{
    /// <summary>
    /// CIMPHONY 工事リスト構造クラス
    /// </summary>
    public class ConstructionList : List<Construction>, IElement
    {
        private const string TagConstruction = "Construction"; // タグConstruction

        /// <summary>
        /// XMLデータ入力メソッド
        /// </summary>
        /// <param name="reader">読み込み対象のXMLデータ</param>
		public void Read(XmlReader reader)
        {
            // The do-while means a reader already on a Construction start tag has that element
            // read on the first pass.
            do
            {
                Construction construction = null;

                // タグConstructionの開始要素チェック
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == TagConstruction)
                {
                    // 工事情報リストに追加
                    construction = new Construction();
                    construction.Read(reader);
                }
                // タグConstructionの終了要素チェック
                if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == TagConstruction)
                {
                    // construction is null unless this same pass started the record, so a record
                    // is added only after Construction.Read has left the reader on its closing
                    // tag.
                    if (construction != null)
                    {
                        Add(construction);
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
            foreach (Construction construction in this)
            {
                construction.Write(writer);
            }
        }
    }

}
