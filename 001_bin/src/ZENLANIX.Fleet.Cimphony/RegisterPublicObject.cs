/*
 * Registers publication of a stored file. PostRequest writes RequestFileName as XML rooted at the
 * service name, containing version data from SetVersion and the assigned PublicObject. It uploads
 * that file to a URL that carries FileId as ObjectFileInfId and passes the reply bytes to
 * SaveResponse. GetResponse parses ResponseFileName back into that same PublicObject, so values
 * the server returns overwrite the caller's instance.
 */
using System;
using System.IO;
using System.Net;
using System.Xml;
using System.Text;

namespace ZENLANIX.Fleet.Cimphony
{
  /// <summary>
  /// 公開オブジェクト登録
  /// </summary>
  class RegisterPublicObject : Service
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
      get {return "RegisterPublicObject";}
    }
    /// <summary>
    /// リクエスト パラメータのファイルID 設定/取得処理
    /// </summary>
    public uint FileId {
      get { return fileId; }
      // Zero omits the parameter from the URL but does not stop the upload; only a null
      // PublicObject does.
      set { fileId = value; }
    }
    /// <summary>
    /// 公開登録処理 設定/取得処理
    /// </summary>
    public PublicObject PublicObject {
      get { return publicObject; }
      // The instance given here is serialized by PostRequest and then filled again by GetResponse;
      // a new instance is created there only when none was set.
      set { publicObject = value; }
    }

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public RegisterPublicObject()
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
      // fileID　基準になるファイルのID
      if (fileId != 0) {
        // &ObjectFileInfId=○○
        url = string.Format("{0}&ObjectFileInfId={1}", url, fileId);
      }
      // Example: FileId 9 yields the base URL plus "&ObjectFileInfId=9".
      return url;
    }

    /// <summary>
    /// リクエスト送信
    /// </summary>
    public override void PostRequest()
    {
      // Set ahead of the null check, so returning early without a PublicObject leaves a
      // non-success status.
      status = StatusCode.Application;
      // レスポンス情報をクリア
      ClearContents(true);

      // 送信パケット用のデータ生成
      if (publicObject == null) return;
      // ファイルを開く
      FileStream fs = null;
      try {
        // Create truncates any previous request file. The document is flushed and closed before
        // the existence check below looks at the path.
        fs = new FileStream(RequestFileName, FileMode.Create);
        // 送信パケット用のXMLライター 取得
        XmlWriter writer = new XmlTextWriter(fs, Encoding.UTF8);
        // <xxxxx>
        writer.WriteStartElement(ServiceName);
        // <version>
        SetVersion(writer);

        ///////////////////////////////////////////////
        // データ生成
        ///////////////////////////////////////////////
        publicObject.Write(writer);

        // </xxxxx>
        writer.WriteEndElement();
        // バッファ出力
        writer.Flush();
        // ファイルを閉じる
        fs.Close();
      }
      // ファイル アクセス エラー
      catch (IOException) {
        // Failing to write the request ends the call without uploading; status remains
        // Application.
        return;
      }
      // XML 書式エラー
      catch (ArgumentException) {
        return;
      }
      finally {
        // ファイルを閉じる
        if (fs != null)
          fs.Close();
      }
      // リクエストファイルの生成が失敗したら処理を抜ける
      if (!File.Exists(RequestFileName)) return;

      ////////////////////
      // サービスに転送
      ////////////////////
      try {
        // 送受信用IO 取得
        WebClient client   = new WebClient();
        // ネットワークプロキシ設定
        client.Proxy       = CreateWebProxy();
        // 送受信実行
        byte[] response    = client.UploadFile(GetServiceUrl(),
                RequestFileName);
        // UploadFile posts the request file and returns the response body, which SaveResponse
        // receives.
        SaveResponse(response);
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
      // IOException and ArgumentException while reading the reply are swallowed; only XmlException
      // changes status, to Xml.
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
                // A non-success status ends the scan, so later elements are not read into the
                // PublicObject.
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
        if (fs != null)
          fs.Close();
      }
    }
  }
}
