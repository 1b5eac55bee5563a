/*
 * Holds one construction record from CIMPHONY and converts it to and from a Construction XML
 * element. Read expects the reader on the Construction start tag and loops over the child
 * elements. For each name that matches a Tag constant, it stores the value returned by the typed
 * Read overload from XmlIO, and it stops at the closing Construction tag. Write emits the same
 * children in a fixed order through the Write overloads. Properties the input omits keep their
 * constructor values and are written out again unchanged.
 */
using System;
using System.Xml;

namespace ZENLANIX.Fleet.Cimphony
{
    /// <summary>
    /// 工事構造クラス
    /// </summary>
    public class Construction : XmlIO, IElement
    {
        /// <summary>
        /// Tag names and property names differ: Staff is stored under Tantosya and State under
        /// C_ConstructState, for example. Edit the constant, not the property, to change what
        /// appears in the XML.
        /// </summary>
        private const string TagConstruction = "Construction"; // タグ工事
        private const string TagId = "Id"; // タグID
        private const string TagName = "Name"; // タグ工事名
        private const string TagClient = "ClientName"; // タグ発注者
        private const string TagStaff = "Tantosya"; // タグ部署名
        private const string TagTag = "Tag"; // タグタグ
        private const string TagUnclassify = "UnclassifiedFlg"; // タグ未分類工事フラグ
        private const string TagDelete = "DeleteFlg"; // タグ削除フラグ
        private const string TagState = "C_ConstructState"; // タグ工事状態
        private const string TagOrderYear = "C_OrderYear"; // タグ受注年度
        private const string TagCode = "C_Code"; // タグ入力コード
        private const string TagPlace = "C_Place"; // タグ工事場所１
        private const string TagRosenName = "C_RosenName"; // タグ工事場所２
        private const string TagStartDate = "C_StartDate"; // タグ工期開始
        private const string TagEndDate = "C_EndDate"; // タグ工期終了
        /// <summary>
        /// The contract amount is handled as a string, so it passes through as text with no numeric
        /// conversion here.
        /// </summary>
        private const string TagPrice = "C_ContractPrice"; // タグ契約書金額
        private const string TagNote = "C_Note"; // タグ工事概要
        private const string TagContractor = "C_ContractorName"; // タグ受注者名
        private const string TagChief = "C_ChiefEngineer"; // タグ工事責任者
        private const string TagManager = "C_ManagingEngineer"; // タグ工事監理者名
        private const string TagSupervisor = "C_Supervisor"; // タグ現場代理人名
        private const string TagIsEdit = "IsEdit"; // タグ編集可否フラグ
        private const string TagIsRefer = "IsRefer"; // タグ参照不可フラグ
        private const string TagSystemRegistDate = "SystemRegistDate"; // タグ登録日時
        private const string TagSystemUpdateDate = "SystemUpdateDate"; // タグ更新日時

        /// <summary>
        /// Declaration order is not the XML order: the two system dates are declared before State
        /// but written last, and the output follows Write.
        /// </summary>
        public uint Id { get; set; } // ID
        public string Name { get; set; } // 工事名
        public string Client { get; set; } // 発注者
        public string Staff { get; set; } // 部署名
        public string Tag { get; set; } // タグ
        public bool Unclassify { get; set; } // 未分類工事フラグ
        public bool Delete { get; set; } // 削除フラグ
        public System.DateTime SystemRegistDate { get; set; } // 登録日時
        public System.DateTime SystemUpdateDate { get; set; } // 更新日時
        public string State { get; set; } // 工事状態
        public uint OrderYear { get; set; } // 受注年度
        public string Code { get; set; } // 入力コード
        public string Place { get; set; } // 工事場所１
        public string RosenName { get; set; } // 工事場所２
        public System.DateTime StartDate { get; set; } // 工期開始
        public System.DateTime EndDate { get; set; } // 工期終了
        public string Price { get; set; } // 契約書金額
        public string Note { get; set; } // 工事概要
        public string Contractor { get; set; } // 受注者名
        public string Chief { get; set; } // 工事責任者
        public string Manager { get; set; } // 工事監理者名
        public string Supervisor { get; set; } // 現場代理人名
        public bool IsEdit { get; set; } // 編集可否
        public bool IsRefer { get; set; } // 参照不可フラグ

        /// <summary>
        /// インスタンスの初期化処理
        /// </summary>
        public Construction()
        {
            // String properties such as Name and Price stay null, and Unclassify and Delete take
            // the bool default of false; only the id, IsEdit, IsRefer and the four dates are set
            // here.
            Id = 0; // ID
            // new DateTime(0L) is DateTime.MinValue; a date absent from the XML stays at this
            // value.
            StartDate = new System.DateTime(0L); // 工期開始
            EndDate = new System.DateTime(0L); // 工期終了
            IsEdit = false; // 編集可否
            IsRefer = false; // 参照不可フラグ
            SystemRegistDate = new System.DateTime(0L); // 登録日時
            SystemUpdateDate = new System.DateTime(0L); // 更新日時
        }

        /// <summary>
        /// XMLデータ入力メソッド
        /// </summary>
        /// <param name="reader">読み込み対象のXMLデータ</param>
        public void Read(XmlReader reader)
        {
            // タグ工事の開始要素チェック
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == TagConstruction)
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
                            // Children are matched by local name in any order. Each case passes
                            // the current property value to the helper as its third argument and
                            // stores the result, and names with no case are skipped without error.
                            case TagId: // ID
                                Id = Read(reader, TagId, Id);
                                break;
                            case TagName: // 工事名
                                Name = Read(reader, TagName, Name);
                                break;
                            case TagClient: // 発注者
                                Client = Read(reader, TagClient, Client);
                                break;
                            case TagStaff: // 部署名
                                Staff = Read(reader, TagStaff, Staff);
                                break;
                            case TagTag: // タグ
                                Tag = Read(reader, TagTag, Tag);
                                break;
                            case TagUnclassify: // 未分類工事フラグ
                                Unclassify = Read(reader, TagUnclassify, Unclassify);
                                break;
                            case TagDelete: // 削除フラグ
                                Delete = Read(reader, TagDelete, Delete);
                                break;
                            case TagState: // 工事状態
                                State = Read(reader, TagState, State);
                                break;
                            case TagOrderYear: // 受注年度
                                OrderYear = Read(reader, TagOrderYear, OrderYear);
                                break;
                            case TagCode: // 入力コード
                                Code = Read(reader, TagCode, Code);
                                break;
                            case TagPlace: // 工事場所１
                                Place = Read(reader, TagPlace, Place);
                                break;
                            case TagRosenName: // 工事場所２
                                RosenName = Read(reader, TagRosenName, RosenName);
                                break;
                            case TagStartDate: // 工期開始
                                StartDate = Read(reader, TagStartDate, StartDate);
                                break;
                            case TagEndDate: // 工期終了
                                EndDate = Read(reader, TagEndDate, EndDate);
                                break;
                            case TagPrice: // 契約金額
                                Price = Read(reader, TagPrice, Price);
                                break;
                            case TagNote: // 工事概要
                                Note = Read(reader, TagNote, Note);
                                break;
                            case TagContractor: // 受注者名
                                Contractor = Read(reader, TagContractor, Contractor);
                                break;
                            case TagChief: // 工事責任者
                                Chief = Read(reader, TagChief, Chief);
                                break;
                            case TagManager: // 工事監理者名
                                Manager = Read(reader, TagManager, Manager);
                                break;
                            case TagSupervisor: // 現場代理人名
                                Supervisor = Read(reader, TagSupervisor, Supervisor);
                                break;
                            case TagIsEdit: // 編集可否フラグ
                                IsEdit = Read(reader, TagIsEdit, IsEdit);
                                break;
                            case TagIsRefer: // 参照不可フラグ
                                IsRefer = Read(reader, TagIsRefer, IsRefer);
                                break;
                            case TagSystemRegistDate: // 登録日時
                                SystemRegistDate = Read(reader, TagSystemRegistDate, SystemRegistDate);
                                break;
                            case TagSystemUpdateDate: // 更新日時
                                SystemUpdateDate = Read(reader, TagSystemUpdateDate, SystemUpdateDate);
                                break;
                        }
                    }
                    // タグ工事の終了要素チェック
                    if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == TagConstruction)
                    {
                        // Stops on the closing Construction tag and leaves the reader there, which
                        // ConstructionList.Read needs in the same pass to add the record. If Read
                        // was called on any other node, the outer check skips the loop and the
                        // object keeps its current values.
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
            // Every call writes all twenty-four properties in this order, including any still at
            // constructor values; Read does not depend on the order because it matches by name.
            writer.WriteStartElement(TagConstruction);
            Write(writer, TagId, Id);
            Write(writer, TagName, Name);
            Write(writer, TagClient, Client);
            Write(writer, TagStaff, Staff);
            Write(writer, TagTag, Tag);
            Write(writer, TagUnclassify, Unclassify);
            Write(writer, TagDelete, Delete);
            Write(writer, TagState, State);
            Write(writer, TagOrderYear, OrderYear);
            Write(writer, TagCode, Code);
            Write(writer, TagPlace, Place);
            Write(writer, TagRosenName, RosenName);
            Write(writer, TagStartDate, StartDate);
            Write(writer, TagEndDate, EndDate);
            Write(writer, TagPrice, Price);
            Write(writer, TagNote, Note);
            Write(writer, TagContractor, Contractor);
            Write(writer, TagChief, Chief);
            Write(writer, TagManager, Manager);
            Write(writer, TagSupervisor, Supervisor);
            Write(writer,TagIsEdit,IsEdit);
            Write(writer, TagIsRefer, IsRefer);
            Write(writer, TagSystemRegistDate, SystemRegistDate);
            Write(writer, TagSystemUpdateDate, SystemUpdateDate);
            // Closes only the Construction element; any enclosing element and the document belong
            // to the caller.
            writer.WriteEndElement();
        }
    }
}
