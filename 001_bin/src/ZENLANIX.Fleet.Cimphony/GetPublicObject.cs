/*
 * Retrieves the public-object record tied to a stored file. The caller sets FileId, PostRequest
 * downloads the reply for a URL carrying it into ResponseFileName, and GetResponse parses that
 * file. The root element supplies version data and a non-success status element ends the scan.
 * Every other start element is handed to PublicObject.Read on a single instance created on first
 * need.
 */
using System;
using System.IO;
using System.Net;
using System.Xml;

namespace ZENLANIX.Fleet.Cimphony
{
  /// <summary>
  /// 公開オブジェクト取得
  /// </summary>
  class GetPublicObject : Service
  {
    ////////////////////////////////////
    // メンバ変数
    ////////////////////////////////////
    protected uint              fileId;        // リクエスト パラメータのファイルID
    protected PublicObject      publicObject;  // 公開情報オブジェクト

    /// <summary>
    /// サービス名取得処理
    /// </summary>
    protected override string ServiceName {
      get {return "GetPublicObject";}
    }
    /// <summary>
    /// リクエスト パラメータのファイルID 設定/取得処理
    /// </summary>
    public uint FileId {
      get { return fileId; }
      // Zero means the parameter is omitted from the URL; the request is still sent.
      set { fileId = value; }
    }
    /// <summary>
    /// 公開オブジェクト 取得処理
    /// </summary>
    public PublicObject PublicObject {
      // Read-only to callers. It is null until GetResponse sees an element other than the root and
      // status, and is reused, not replaced, on later calls.
      get { return publicObject; }
    }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public GetPublicObject()
    {
      fileId = 0;
      publicObject = null;
    }

    /// <summary>
    /// サービスURL取得
    /// </summary>
    /// <returns>サービスURL</returns>
    protected override string GetServiceUrl()
    {
      // 基本のURLを取得
      string url = base.GetServiceUrl();
      // 基準になるファイルのID
      if (fileId != 0) {
        // fileID指定「&ObjectFileInfId=$$$$」
        url = string.Format("{0}&ObjectFileInfId={1}", url, fileId);
      }
      // Example: FileId 7 yields the base URL plus "&ObjectFileInfId=7".
      return url;
    }
    /// <summary>
    /// リクエスト送信
    /// </summary>
    public override void PostRequest()
    {
      // Left as Application if the download throws, so a caller that catches the rethrown
      // exception still sees a non-success status.
      status = StatusCode.Application;
      // レスポンス情報をクリア
      ClearContents(true);

      try {
        // 送受信用IO 取得
        WebClient client = new WebClient();
        // ネットワークプロキシ設定
        client.Proxy = CreateWebProxy();
        // 送受信実行
        client.DownloadFile(GetServiceUrl(), ResponseFileName);
      }
      // ネットワーク エラー
      catch (WebException ex) {
        // 再送せず例外を通知
        throw ex;
      }
      // 指定URIは対象外
      catch (NotSupportedException ex) {
        // 再送せず例外を通知
        throw ex;
      }
    }

    /// <summary>
    /// レスポンス受信
    /// </summary>
    public override void GetResponse()
    {
      FileStream fs = null;
      // IOException (for instance when no response file exists) and ArgumentException are
      // swallowed and keep the current status; only XmlException sets it to Xml.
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
                status = Read(reader, TagStatus, Status);
                // エラー発見時の処置
                if (status != StatusCode.Success)
                  break;
              }
              else {
                // 公開オブジェクト未取得の場合
                if (publicObject == null) {
                  // 公開オブジェクト作成
                  publicObject = new PublicObject();
                }
                // ファイル情報部読込
                publicObject.Read(reader);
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
        if (fs != null) {
          fs.Close();
        }
      }
    }
  }
}
