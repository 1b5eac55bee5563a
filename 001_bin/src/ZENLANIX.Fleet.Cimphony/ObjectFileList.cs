/*
 * A list of ObjectFile entries that reads from and writes to XML. Read starts at the reader's
 * current node and walks to the end of the document, not just the enclosing element. Write emits
 * each entry in list order.
 */
using System.Collections.Generic;
using System.Xml;

namespace ZENLANIX.Fleet.Cimphony
{
  /// <summary>
  /// ファイル情報のリストクラス
  /// </summary>
  public class ObjectFileList : List<ObjectFile>, IElement
  {
    private const string TagObjectFile = "ObjectFile";
    
    /// <summary>
    /// XML情報読込
    /// </summary>
    /// <param name="reader">XMLを読み取っているストリーム</param>
    public void Read(XmlReader reader)
    {
      do {
        // Scoped to one pass, so an entry is added only when ObjectFile.Read stopped on its own
        // closing tag in the same pass.
        ObjectFile objectFile = null;
        // 開始タグの場合
        if (reader.NodeType == XmlNodeType.Element) {
          if (reader.LocalName == TagObjectFile) {
            objectFile = new ObjectFile();
            objectFile.Read(reader);
          }
        }
        // 終了タグの場合
        if (reader.NodeType == XmlNodeType.EndElement) {
          if (reader.LocalName == TagObjectFile && objectFile != null) {
            Add(objectFile);
          }
        }
      } while (reader.Read());
    }
    
    /// <summary>
    /// リクエスト情報生成
    /// </summary>
    /// <param name="writer">書き込むデータのXMLストリーム</param>
    public void Write(XmlWriter writer)
    {
      foreach (ObjectFile objectFile in this) {
        objectFile.Write(writer);
      }
    }
  }
}
