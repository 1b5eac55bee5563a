/*
 * Reads the details of one file. URL building and sending are taken unchanged from
 * DeleteObjectFile, and only the service name and reply parsing are replaced. GetResponse scans
 * ResponseFileName and reads version data from the root element named after the service. It stops
 * on a non-success status and hands every other element to ObjectFile.Read, which fills fields
 * only when positioned on an <ObjectFile> element.
 */
using System;
using System.IO;
using System.Xml;

namespace ZENLANIX.Fleet.Cimphony
{
  /// <summary>
  /// ファイル個別情報取得処理
  /// </summary>
  class GetObjectFileInfo : DeleteObjectFile
  {
    ////////////////////////////////////
    // メンバ変数
    ////////////////////////////////////
    protected ObjectFile       objectFile;// ファイル情報

    /// <summary>
    /// サービス名取得処理
    /// </summary>
    protected override string ServiceName {
      get {return "GetObjectFileInfo";}
    }
    /// <summary>
    /// ファイル情報 取得処理
    /// </summary>
    public ObjectFile ObjectFile {
      // Null until GetResponse meets an element other than the root and status; from then on it
      // holds the parsed file, and later calls read into the same instance.
      get {return objectFile;}
    }
    
    /////////////////////////////////////////////////////////////////////////////
    // メソッド
    /////////////////////////////////////////////////////////////////////////////
    
    /// <summary>
    /// コンストラクタ
    /// </summary>
    public GetObjectFileInfo()
    {
      objectFile        = null;
    }

    /// <summary>
    /// サービスURL取得
    /// </summary>
    /// <returns>サービスURL</returns>
    protected override string GetServiceUrl()
    {
      return base.GetServiceUrl();
    }

    /// <summary>
    /// リクエスト送信
    /// </summary>
    public override void PostRequest()
    {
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
            // Any other start element, even one that is not <ObjectFile>, creates the ObjectFile,
            // so the property can be non-null yet still hold constructor defaults.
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
                // 開始タグを発見したら、ファイル情報受取用に作成
                if (objectFile == null)
                  objectFile = new ObjectFile();
                // ファイル情報部読込
                objectFile.Read(reader);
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
