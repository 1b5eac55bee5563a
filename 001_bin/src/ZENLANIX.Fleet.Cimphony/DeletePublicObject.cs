/*
 * Asks the service to remove a public object. The caller assigns PublicObject and calls
 * PostRequest, which downloads the reply for a URL carrying that object's PublicFileId into
 * ResponseFileName. The caller then calls GetResponse, which parses that same file. No request
 * body is sent; the id travels only in the query string. The inherited status field is set to
 * Application before sending. It is replaced only by a status element in the reply or by an XML
 * parse failure.
 */
using System;
using System.IO;
using System.Net;
using System.Xml;

namespace ZENLANIX.Fleet.Cimphony
{
  /// <summary>
  /// 公開オブジェクト登録解除
  /// </summary>
  class DeletePublicObject : Service
  {
    protected const string      TagFileId     = "Id";

    ////////////////////////////////////
    // メンバ変数
    ////////////////////////////////////
    protected PublicObject publicObject;  // 公開情報オブジェクト

    /// <summary>
    /// サービス名取得処理
    /// </summary>
    protected override string ServiceName {
      get {return "DeletePublicObject";}
    }
    /// <summary>
    /// 公開登録解除処理 設定/取得処理
    /// </summary>
    public PublicObject PublicObject {
      get { return publicObject; }
      set { publicObject = value; }
    }
    
    /////////////////////////////////////////////////////////////////////////////
    // メソッド
    /////////////////////////////////////////////////////////////////////////////
    
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public DeletePublicObject()
    {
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
      // 公開情報が設定されている場合
      if (publicObject != null) {
        // 公開情報を作成した場合に返却されるIDを指定
        url = string.Format("{0}&PublicObjectId={1}",
                url, publicObject.PublicFileId);
      }
      // Example: with PublicFileId 5 the result is the base URL followed by "&PublicObjectId=5".
      // With no public object the base URL is returned unchanged.
      return url;
    }
    /// <summary>
    /// リクエスト送信
    /// </summary>
    public override void PostRequest()
    {
      // Set first so that the early return below, taken when no public object is assigned, leaves
      // a non-success status and sends nothing.
      status = StatusCode.Application;
      // レスポンス情報をクリア
      ClearContents(true);

      // 公開情報が未設定の場合は処理を抜ける
      if (publicObject == null) return;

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
      // IOException (for example a missing response file after an early return in PostRequest) and
      // ArgumentException are swallowed and leave status untouched; only XmlException changes it.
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
                // A non-success status stops the scan; any other element in this reply is ignored.
                status = Read(reader, TagStatus, Status);
                // エラー発見時の処置
                if (status != StatusCode.Success)
                  break;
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
