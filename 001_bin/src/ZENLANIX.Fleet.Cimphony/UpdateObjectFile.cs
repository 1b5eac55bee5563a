/*
 * Updates a stored file by reusing RegisterObjectFile's request, with two differences: the
 * uploaded document is rooted at "UpdateObjectFile", and the URL also names the target file.
 * PostRequest refuses to send without a file id. The reply is parsed differently: instead of
 * refilling the ObjectFile, only an "Id" element is read, into fileId.
 */
using System;
using System.IO;
using System.Xml;

namespace ZENLANIX.Fleet.Cimphony
{
  /// <summary>
  /// ファイル情報更新
  /// </summary>
  class UpdateObjectFile : RegisterObjectFile
  {
    protected const string      TagFileId      = "Id";

    ////////////////////////////////////
    // メンバ変数
    ////////////////////////////////////
    protected uint              fileId;          // 更新対象ファイルID

    /// <summary>
    /// サービス名取得処理
    /// </summary>
    protected override string ServiceName {
      get { return "UpdateObjectFile"; }
    }
    /// <summary>
    /// 更新対象のファイルID 設定/取得処理
    /// </summary>
    public uint FileId {
      get { return fileId; }
      set { fileId = value; }
    }
    
    /////////////////////////////////////////////////////////////////////////////
    // メソッド
    /////////////////////////////////////////////////////////////////////////////
    
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public UpdateObjectFile()
    {
      fileId = 0;
    }

    /// <summary>
    /// サービスURL取得
    /// </summary>
    /// <returns>サービスURL</returns>
    protected override string GetServiceUrl()
    {
      string url = base.GetServiceUrl();
      if (fileId != 0) {
        // Appended after the base URL, which already holds any box id. Example: boxId 3 and fileId
        // 42 give "...&boxId=3&objectFileId=42".
        url = string.Format("{0}&objectFileId={1}", url, fileId);
      }
      return url;
    }

    /// <summary>
    /// リクエスト送信
    /// </summary>
    public override void PostRequest()
    {
      status = StatusCode.Application;
      // レスポンス情報をクリア
      ClearContents(true);

      // With file id 0 nothing is sent and status stays Application. Otherwise the base method
      // repeats the status reset and clear before writing.
      if (fileId == 0)  return;

      base.PostRequest();
    }
    
    /// <summary>
    /// レスポンス受信
    /// </summary>
    public override void GetResponse()
    {
      FileStream fs = null;
      try {
        // ファイルを開く
        fs = new FileStream(ResponseFileName, FileMode.Open);
        // XML読み込みIO取得
        XmlReader reader = new XmlTextReader(fs) { XmlResolver = null };
        // ファイル終端まで走査
        while (reader.Read()) {
          // 開始タグの場合
          if (reader.NodeType == XmlNodeType.Element) {
            if (reader.LocalName == ServiceName) {
              GetVersion(reader);
            }
            else {
              // レスポンス情報読込
              if (reader.LocalName == TagStatus) {
                // A non-success status stops the scan before any later Id is read.
                status = Read(reader, TagStatus, Status);
                // エラー発見時の処置
                if (status != StatusCode.Success)
                  break;
              }
              else if (reader.LocalName == TagFileId) {
                // The returned id replaces fileId, so a later PostRequest on this instance targets
                // it; an empty Id element keeps the current value.
                fileId = Read(reader, TagFileId, fileId);
              }
            }
          }
        }
      }
      // ファイル アクセス エラー
      catch (IOException) {
      }
      // XML 書式エラー
      catch (ArgumentException) {
      }
      catch (XmlException) {
        status = StatusCode.Xml;
      }
      finally {
        // ファイルを閉じる
        if (fs != null)
          fs.Close();
      }
    }
  }
}
