using System;
using System.IO;
using System.Xml;

namespace ZENLANIX.Fleet.Cimphony
{
  /// <summary>
  /// ファイル情報クラス
  /// </summary>
  public class ObjectFile : XmlIO, IElement
  {
    /// <summary>
    /// Backing field for Size, kept as a field so it can be passed by ref when &lt;Data&gt; is
    /// read; Write also uses it as the Data length.
    /// </summary>
    int size;
    private const string TagObjectFile = "ObjectFile";
    /// <summary>
    /// The same name is used as the query parameter in GetPublicObject.
    /// </summary>
    private const string TagFileId     = "ObjectFileInfId";

    private const string TagBoxId      = "BoxId";
    private const string TagFileTypeId = "FileTypeId";
    private const string TagName       = "Name";
    private const string TagExtension  = "Extension";
    private const string TagSize       = "Size";
    private const string TagMain       = "MainFlg";
    private const string TagFree       = "FreeFlg";
    private const string TagUpdateDate = "ObjectUpdateDate";
    private const string TagDelete     = "DeleteFlg";
    private const string TagThumb      = "ThumbData";
    private const string TagData       = "Data";

    /////////////////////////////////////////////////////////////////////////////
    // リクエスト情報送受信部
    /////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// ファイルフォーマット 図面
    /// </summary>
    public const uint FileTypePhoto        = 100;
    /// <summary>
    /// ファイルフォーマット 図面・実現図
    /// </summary>
    public const uint FileTypePhotoCad     = 101;
    /// <summary>
    /// ファイルフォーマット ドキュメント
    /// </summary>
    public const uint FileTypeDocument     = 200;
    /// <summary>
    /// ファイルフォーマット XA/XML測量原簿(ASCII)
    /// </summary>
    public const uint FileTypeXaAscii      = 300;
    /// <summary>
    /// ファイルフォーマット 復元図面
    /// </summary>
    public const uint FileTypeRaster       = 301;
    /// <summary>
    /// ファイルフォーマット 手書き投影図
    /// </summary>
    public const uint FileTypeWork         = 302;
    /// <summary>
    /// ファイルフォーマット 油入渡し縦断面図
    /// </summary>
    public const uint FileTypeDmMaster     = 303;
    /// <summary>
    /// ファイルフォーマット 打点打杭調書
    /// </summary>
    public const uint FileTypeCoord        = 304;
    /// <summary>
    /// ファイルフォーマット 点間距離観測結果
    /// </summary>
    public const uint FileTypeCross        = 305;
    /// <summary>
    /// ファイルフォーマット アウトサービスXASCII結果
    /// </summary>
    public const uint FileTypeRoute        = 306;
    /// <summary>
    /// ファイルフォーマット TS出力(自動追尾)
    /// </summary>
    public const uint FileTypeTs2          = 307;
    /// <summary>
    /// ファイルフォーマット TS出力(自動追尾3D含む)
    /// </summary>
    public const uint FileTypeTs4          = 308;
    /// <summary>
    /// ファイルフォーマット TSアシスト調書
    /// </summary>
    public const uint FileTypeTsAssist     = 309;
    /// <summary>
    /// ファイルフォーマット 成果計算表
    /// </summary>
    public const uint FileTypeSurvey       = 400;
    /// <summary>
    /// ファイルフォーマット 基準点測量外業原簿
    /// </summary>
    public const uint FileTypeCrossSurvey  = 401;
    /// <summary>
    /// ファイルフォーマット 直接水準測量外業原簿
    /// </summary>
    public const uint FileTypeVertiSurvey  = 402;
    /// <summary>
    /// ファイルフォーマット 簡易水準測量外業原簿
    /// </summary>
    public const uint FileTypeSimpleOhdan  = 403;
    /// <summary>
    /// ファイルフォーマット 構造れき青書
    /// </summary>
    public const uint FileTypeStructure    = 700;
    /// <summary>
    /// ファイルフォーマット 場所打ちぐい試験成果表（砂置換え法）
    /// </summary>
    public const uint FileTypePile         = 800;
    
    /// <summary>
    /// ファイルフォーマット 交差判定結果
    /// </summary>
    public const uint FileTypeIntersect   = 801;

    /// <summary>
    /// 対象ファイルのID 設定/取得処理
    /// </summary>
    public uint FileId { get; set; }
		/// <summary>
		/// 現在のボックスID 設定/取得処理
		/// </summary>
    public uint BoxId { get; set; }
		/// <summary>
		/// ファイルタイプ設定 設定/取得処理
		/// </summary>
    public uint FileTypeId { get; set; }
		/// <summary>
		/// ファイル名称 設定/取得処理
		/// </summary>
    public string Name { get; set; }
		/// <summary>
		/// ファイル拡張子 設定/取得処理
		/// </summary>
    public string Extension { get; set; }
		/// <summary>
		/// ファイルサイズ 設定/取得処理
		/// </summary>
    public int Size {
      get { return size; }
      set { size = value; }
    }
		/// <summary>
		/// 公開フラグ 設定/取得処理
		/// </summary>
    public bool Main { get; set; }
		/// <summary>
		/// フリースペースフラグ 設定/取得処理
		/// </summary>
    public int Free { get; set; }
		/// <summary>
		/// 最終更新日時 設定/取得処理
		/// </summary>
    public DateTime UpdateDate { get; set; }
		/// <summary>
		/// 削除フラグ 設定/取得処理
		/// </summary>
    public bool Delete { get; set; }
		/// <summary>
		/// サムネイル情報
		/// </summary>
    public string Thumb { get; set; }
		/// <summary>
		/// ファイルデータ設定 設定/取得処理
		/// </summary>
    public byte[] Data { get; set; }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public ObjectFile()
    {
      FileId      = 0;
      BoxId       = 0;
      FileTypeId  = 0;
      Size        = 0;
      Main        = false;
      Free        = 0;
      // Equals DateTime.MinValue; Name, Extension, Thumb and Data stay null until read or loaded.
      UpdateDate  = new System.DateTime(0);
      Delete      = false;
    }

    /// <summary>
    /// XML情報読込
    /// </summary>
    /// <param name="reader">XMLを読み取っているストリーム</param>
    public void Read(XmlReader reader)
    {
      // <ObjectFile>
      if (reader.NodeType == XmlNodeType.Element &&
        reader.LocalName == TagObjectFile) {
        // ファイル終端まで走査
        while(reader.Read()) {
          // 開始タグの場合
          if (reader.NodeType == XmlNodeType.Element) {
            // This acts only when the reader is already on <ObjectFile>; otherwise it returns
            // without consuming anything. Children may come in any order, unknown tags are
            // skipped, a repeated tag overwrites the earlier value, and the loop ends on
            // </ObjectFile>.
            switch (reader.LocalName) {
              case TagFileId:
                FileId = Read(reader, TagFileId, FileId);
                break;
              case TagBoxId:
                BoxId = Read(reader, TagBoxId, BoxId);
                break;
              case TagFileTypeId:
                FileTypeId = Read(reader, TagFileTypeId, FileTypeId);
                break;
              case TagName:
                Name = Read(reader, TagName, Name);
                break;
              case TagExtension:
                Extension = Read(reader, TagExtension, Extension);
                break;
              case TagSize:
                // A later <Data> element may change Size again, because size is passed by ref
                // there.
                Size = Read(reader, TagSize, Size);
                break;
              case TagMain:
                Main = Read(reader, TagMain, Main);
                break;
              case TagFree:
                Free = Read(reader, TagFree, Free);
                break;
              case TagUpdateDate:
                UpdateDate = Read(reader, TagUpdateDate, UpdateDate);
                break;
              case TagDelete:
                Delete = Read(reader, TagDelete, Delete);
                break;
              case TagThumb:
                Thumb = Read(reader, TagThumb, Thumb);
                break;
              case TagData:
                // size is passed by reference, so this read may update Size along with Data.
                Data      = Read(reader, TagData, Data, ref size);
                break;
            }
          }
          // 終了タグの場合、処理を終了
          if (reader.NodeType == XmlNodeType.EndElement &&
            reader.LocalName == TagObjectFile)
            return;
        }
      }
    }

    /// <summary>
    /// リクエスト情報生成
    /// </summary>
    /// <param name="writer">書き込むデータのXMLストリーム</param>
    public void Write(XmlWriter writer)
    {
      // <ObjectFile>
      writer.WriteStartElement(TagObjectFile);
      
      // <ObjectFileInfId>
      Write(writer, TagFileId, FileId);
      // <BoxId>
      Write(writer, TagBoxId, BoxId);
      // <FileTypeId>
      Write(writer, TagFileTypeId, FileTypeId);
      // <Name>
      Write(writer, TagName, Name);
      // <Extension>
      Write(writer, TagExtension, Extension);
      // <Size>
      Write(writer, TagSize, Size);
      // <MainFlg>
      Write(writer, TagMain, Main);
      // <FreeFlg>
      Write(writer, TagFree, Free);
      // <ObjectUpdateDate>
      Write(writer, TagUpdateDate, UpdateDate);
      // <DeleteFlg>
      Write(writer, TagDelete, Delete);
      // <ThumbData>
      Write(writer, TagThumb, Thumb);
      // <Data>
      Write(writer, TagData, Data, size);
      
      // </ObjectFile>
      writer.WriteEndElement();
    }

///////////////////////
// ローカルファイルアクセス

    /// <summary>
    /// ローカルファイルの読み込み
    /// </summary>
    /// <param name="fileName">読み込み対象ファイル名</param>
    public void LoadData(string fileName)
    {
      // 送信対象ファイルが存在しない場合は処理を抜ける
      if (!File.Exists(fileName))
        return;
      // ファイル情報部作成
      FileInfo info = new FileInfo(fileName);
      // ファイルサイズ設定
      Size       = (int)info.Length;
      // ファイルタイムスタンプ設定
      UpdateDate = info.LastWriteTime;
      // バッファ作成
      Data       = new byte [Size];
      // ファイルを開く
      FileStream fs = null;
      // Size, UpdateDate and the buffer are already replaced here, so a failed open leaves them
      // describing the new file. A missing file returns earlier and keeps the previous values.
      try {
        fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
        // データ読み込みバッファ
        fs.Read(Data, 0, Size);
      }
      // ファイル アクセス エラー
      catch (IOException) {
        // 呼び出し元へ例外を通知
        throw;
      }
      // 引数エラー
      catch (ArgumentException) {
      }
      finally {
        // ファイルを閉じる
        if (fs != null)
          fs.Close();
      }
    }
        
    /// <summary>
    /// ローカルファイルへの書き込み
    /// </summary>
    /// <param name="fileName">書き込み対象ファイル名</param>
    public void Save(string fileName)
    {
      // ファイルを開く
      FileStream fs = null;
      try {
        // Create truncates any existing file. The first Size bytes of Data are written, so Size
        // must not exceed Data.Length.
        fs = new FileStream(fileName, FileMode.Create);
        // ファイルにデータを書き込む
        fs.Write(Data, 0, Size);
      }
      // ファイル アクセス エラー
      catch (IOException) {
        // 呼び出し元へ例外を通知
        throw;
      }
      // 引数エラー
      catch (ArgumentException) {
      }
      finally {
        // ファイルを閉じる
        if (fs != null)
          fs.Close();
      }
    }
  }
}
