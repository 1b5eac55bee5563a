/*
 * Represents one CIMPHONY box as typed properties and maps them to and from a Box XML element
 * whose children are named by the Tag constants. Read walks the child elements in any order, hands
 * each known one to the typed Read overload inherited from XmlIO, and stops on the closing Box
 * tag. Write emits every property in a fixed order through the Write overloads. The constructor
 * sets the values that remain when an element is absent from the input.
 */
using System;
using System.Xml;

namespace ZENLANIX.Fleet.Cimphony
{
    /// <summary>
    /// CIMPHONY ボックス構造クラス
    /// </summary>
    public class Box : XmlIO, IElement
    {
        /// <summary>
        /// Read and Write both use each Tag constant, so changing one renames the element in output
        /// and stops files with the old name from being read.
        /// </summary>
        private const string TagBox = "Box"; // タグBox
        private const string TagBoxId = "BoxId"; // タグBoxId
        private const string TagConstructId = "ConstructionId"; // タグConstructionId
        private const string TagMenuId = "MenuId"; // タグMenuId
        private const string TagBoxTypeId = "BoxTypeId"; // タグBoxTypeId
        private const string TagLinkId = "LinkId"; // タグLinkId
        private const string TagName = "Name"; // タグName
        private const string TagFree = "FreeFlg"; // タグFreeFlg
        private const string TagTop = "TopFlg"; // タグTopFlg
        private const string TagDelete = "DeleteFlg"; // タグDeleteFlg
        private const string TagFileNum = "FileNum"; // タグFileNum
        private const string TagSystemRegistDate = "SystemRegistDate"; // タグSystemRegistDate
        private const string TagSystemUpdateDate = "SystemUpdateDate"; // タグSystemUpdateDate

        private const uint BoxTypeMusashi = 400; // ボックスタイプID（Musashi ）

        public uint BoxId { get; set; } // ボックスID
        public uint ConstructId { get; set; } // 工事ID
        public uint MenuId { get; set; } // メニューID
        public uint BoxTypeId { get; set; } // ボックスタイプID
        public string LinkId { get; set; } // リンクID
        public string Name { get; set; } // 名称
        public int Free { get; set; } // フリー入力領域
        public bool Top { get; set; } // トップ
        public bool Delete { get; set; } // 削除ボックス
        public System.DateTime SystemRegistDate { get; set; } // 登録日時
        public System.DateTime SystemUpdateDate { get; set; } // 更新日時
        public uint FileNum { get; set; }  // ファイル数

        /// <summary>
        /// インスタンスの初期化処理
        /// </summary>
        public Box()
        {
            BoxId = 0; // ボックスID
            ConstructId = 0; // 工事ID
            MenuId = 0; // メニューID
            // A new box takes the BoxTypeMusashi id unless Read finds a BoxTypeId element.
            BoxTypeId = BoxTypeMusashi; // ボックスタイプID（Musashi）
            // Each new instance gets a fresh GUID string, so two boxes built without reading XML
            // never share a LinkId; Read replaces it when the input has a LinkId element.
            LinkId = Guid.NewGuid().ToString(); // リンクID
            Free = 0; // フリー入力領域
            Top = false; // トップ
            Delete = false; // 削除ボックス
            FileNum = 0; // ファイル数
            // Zero ticks is DateTime.MinValue, the value kept when the XML has no date for this
            // field; Name is left null.
            SystemRegistDate = new System.DateTime(0L); // 登録日時
            SystemUpdateDate = new System.DateTime(0L); // 更新日時
        }

        /// <summary>
        /// XMLデータ入力メソッド
        /// </summary>
        /// <param name="reader">読み込み対象のXMLデータ</param>
        public void Read(XmlReader reader)
        {
            // タグBoxの開始要素チェック
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == TagBox)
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
                            // Each case passes the current property value as the third argument to
                            // the inherited helper and stores what it returns; children with any
                            // other name fall through the switch and are skipped.
                            case TagBoxId: // ボックスID
                                BoxId = Read(reader, TagBoxId, BoxId);
                                break;
                            case TagConstructId: // 工事ID
                                ConstructId = Read(reader, TagConstructId, ConstructId);
                                break;
                            case TagMenuId: // メニューID
                                MenuId = Read(reader, TagMenuId, MenuId);
                                break;
                            case TagBoxTypeId: // ボックスタイプID
                                BoxTypeId = Read(reader, TagBoxTypeId, BoxTypeId);
                                break;
                            case TagLinkId: // リンクID
                                LinkId = Read(reader, TagLinkId, LinkId);
                                break;
                            case TagName: // 名称
                                Name = Read(reader, TagName, Name);
                                break;
                            case TagFree: // フリー入力領域
                                Free = Read(reader, TagFree, Free);
                                break;
                            case TagTop: // トップ
                                Top = Read(reader, TagTop, Top);
                                break;
                            case TagDelete: // 削除ボックス
                                Delete = Read(reader, TagDelete, Delete);
                                break;
                            case TagFileNum: //ファイル数
                                FileNum = Read(reader, TagFileNum, FileNum);
                                break;
                            case TagSystemRegistDate: // 登録日時
                                SystemRegistDate = Read(reader, TagSystemRegistDate, SystemRegistDate);
                                break;
                            case TagSystemUpdateDate: // 更新日時
                                SystemUpdateDate = Read(reader, TagSystemUpdateDate, SystemUpdateDate);
                                break;
                        }
                    }
                    // タグBoxの終了要素チェック
                    if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == TagBox)
                    {
                        // The end check runs after the switch in the same pass, so the loop stops
                        // on the closing Box tag and leaves the reader there, and BoxList relies
                        // on that position to add the box. If the reader was not on a Box start
                        // tag, nothing is read and the reader does not move.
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
            // Read matches children by name, so reading this output back does not depend on the
            // order written here.
            writer.WriteStartElement(TagBox);
            Write(writer, TagBoxId, BoxId);
            Write(writer, TagConstructId, ConstructId);
            Write(writer, TagMenuId, MenuId);
            Write(writer, TagBoxTypeId, BoxTypeId);
            Write(writer, TagLinkId, LinkId);
            Write(writer, TagName, Name);
            Write(writer, TagFree, Free);
            Write(writer, TagTop, Top);
            Write(writer, TagDelete, Delete);
            Write(writer, TagFileNum, FileNum);
            Write(writer, TagSystemRegistDate, SystemRegistDate);
            Write(writer, TagSystemUpdateDate, SystemUpdateDate);
            // Closes only the Box element; any enclosing element and the document belong to the
            // caller.
            writer.WriteEndElement();
        }
    }
}
