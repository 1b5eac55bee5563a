/*
 * Fetches the list of files for a storage box. The caller sets BoxId and IncludeThumb, PostRequest
 * downloads the reply for the resulting URL into ResponseFileName, and GetResponse parses that
 * file into ObjectFileList. The first element that is neither the root nor a status hands the
 * reader to ObjectFileList.Read, which consumes the rest of the document. A status element
 * appearing after that point is therefore never checked by this loop.
 */
using System;
using System.IO;
using System.Net;
using System.Xml;

namespace ZENLANIX.Fleet.Cimphony
{
  /// <summary>
  /// 所有者のファイル一覧情報取得処理
  /// </summary>
  class GetObjectFileList : Service
  {
    ////////////////////////////////////
    // メンバ変数
    ////////////////////////////////////
    protected uint        boxId;          // 指定保存先
    /// <summary>
    /// Sent only alongside a non-zero box id, as the bool text "True" or "False"; with box id 0
    /// this setting has no effect on the request.
    /// </summary>
    protected bool        includeThumb;   // レスポンス情報にサムネイルデータを含む
    protected ObjectFileList objectFileList;// オブジェクトファイル情報のリスト

    /// <summary>
    /// サービス名取得処理
    /// </summary>
    protected override string ServiceName {
      get {return "GetObjectFileList";}
    }
    /// <summary>
    /// 指定保存先 設定処理
    /// </summary>
    public uint BoxId {
      set {boxId = value;}
    }
    /// <summary>
    /// レスポンス情報にサムネイルデータを含む 設定処理
    /// </summary>
    public bool IncludeThumb {
      set {includeThumb = value;}
    }
    /// <summary>
    /// オブジェクトファイル情報のリスト 取得処理
    /// </summary>
    public ObjectFileList ObjectFileList {
      get {return objectFileList;}
    }
    
    /////////////////////////////////////////////////////////////////////////////
    // メソッド
    /////////////////////////////////////////////////////////////////////////////
    
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public GetObjectFileList()
    {
      boxId        = 0;
      includeThumb = false;
      objectFileList = null;
    }

    /// <summary>
    /// サービスURL取得
    /// </summary>
    /// <returns>サービスURL</returns>
    protected override string GetServiceUrl()
    {
      // 基本のURLを取得
      string url = base.GetServiceUrl();
      // 指定の参照ボックスID
      if (boxId != 0) {
        // BoxID指定「&boxId=○○&includeThumbData=○○」
        url = string.Format("{0}&boxId={1}&includeThumbData={2}",
                url, boxId, includeThumb);
      }
      // Example: boxId 12 with thumbnails gives the base URL plus
      // "&boxId=12&includeThumbData=True"; boxId 0 leaves the base URL as is.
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

      // No precondition is checked before sending; a zero box id still sends the bare base URL.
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
              // レスポンス情報
              if (reader.LocalName == TagStatus) {
                status = Read(reader, TagStatus, Status);
                if (status != StatusCode.Success)
                  break;
              }
              else {
                // 一覧情報解析用が未生成の場合
                if (objectFileList == null) {
                  objectFileList = new ObjectFileList();
                }
                else {
                  // An existing list is cleared rather than appended to, so calling GetResponse
                  // again on the same instance replaces the earlier result instead of duplicating
                  // entries.
                  objectFileList.Clear();
                }

                // ファイル情報部読込
                objectFileList.Read(reader);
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
        // Malformed XML sets status to Xml and leaves the list holding whatever entries were added
        // before the error.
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
