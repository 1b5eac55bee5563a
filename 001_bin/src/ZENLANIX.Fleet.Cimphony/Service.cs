/*
 * Provides the common base for the service calls. It builds each call's URL from the site address,
 * the service name, the account arguments and a fixed access type. It also manages a pair of
 * temporary request and response files, and it reads or writes the Version attribute. It keeps a
 * numeric status that subclasses set while parsing. StatusCode turns that status into a display
 * message. IElement declares a read and write pair for XML elements.
 */
using System;
using System.Net;
using System.IO;
using System.Text;
using System.Xml;
using System.Windows.Forms;
using System.Windows.Forms.Design;

using ZENLANIX.Library.Tools;

using ZENLANIX.Fleet.Forms;

namespace ZENLANIX.Fleet.Cimphony
{
	/// <summary>
	/// Cimphonyサービス共通クラス
	/// </summary>
	internal abstract class Service : XmlIO, IDisposable
	{
		/// <summary>
		/// ステータス要素XMLタグ
		/// </summary>
		protected const string TagStatus = "Status";

		/// <summary>
		/// バージョン属性XMLタグ
		/// </summary>
		protected const string AttrVersion = "Version";

		/// <summary>
		/// バージョン値
		/// </summary>
		protected const string Version1 = "1.0";

		/// <summary>
		/// acceseTypeパラメータ(Musashi)
		/// </summary>
		protected const string AccessMusashi = "accessType=1000";

		/// <summary>
		/// メニューID
		/// </summary>
		public const uint MenuPhoto = 1;
		public const uint MenuDocument = 2;
		public const uint MenuDrawing = 3;
		public const uint MenuSurvey = 4;
		public const uint MenuPhotoManag = 5;
		public const uint MenuAlignment = 6;
		public const uint MenuStructure = 7;
		public const uint MenuPile = 8;

		/// <summary>
		/// サービス起動用文字列
		/// </summary>
		protected static string ServiceScene = "ServiceScene";

		/// <summary>
		/// バージョン
		/// </summary>
		protected string version;

		/// <summary>
		/// ステータス
		/// </summary>
		protected int status;

		/// <summary>
		/// サービス名
		/// </summary>
		abstract protected string ServiceName
		{
			get;
		}

		/// <summary>
		/// バージョン
		/// </summary>
		public string Version
		{
			get
			{
				return version;
			}
		}

		/// <summary>
		/// リビジョン情報
		/// </summary>
		protected const string RevisionNo = "revision=0";

		/// <summary>
		/// Deletes any existing temporary files but does not create names, so if no file name was
		/// ever assigned, nothing is done.
		/// </summary>
		void IDisposable.Dispose()
		{
			ClearContents(false);
		}

		/// <summary>
		/// XMLからバージョンを取得する関数
		/// </summary>
		/// <param name="reader">XmlReaderオブジェクト</param>
		protected void GetVersion(XmlReader reader)
		{
			// Acts only when the reader is positioned on the root element named after this
			// service. Otherwise version keeps its current value, which is "1.0" from the
			// constructor.
			if(reader.NodeType == XmlNodeType.Element && reader.LocalName == ServiceName) {
				// 属性を列挙する
				for(int i = 0; i < reader.AttributeCount; i++) {
					// Moving to each attribute leaves the reader on the last attribute. The
					// caller's next Read call then moves on to the following node.
					reader.MoveToAttribute(i);
					if(reader.Name == AttrVersion) {
						version = reader.Value;
					}
				}
			}
		}

		/// <summary>
		/// XMLへバージョンをセットする関数
		/// </summary>
		/// <param name="writer">XmlReaderオブジェクト</param>
		protected void SetVersion(XmlWriter writer)
		{
			// Writes the current version, which is "1.0" unless GetVersion has replaced it with a
			// value from a response.
			writer.WriteAttributeString(AttrVersion, version);
		}

		/// <summary>
		/// ステータス
		/// </summary>
		public int Status
		{
			get
			{
				return status;
			}
		}

		/// <summary>
		/// HTTP送信用ファイル名
		/// </summary>
		public string RequestFileName
		{
			get;
			set;
		}
		
		/// <summary>
		/// HTTPレスポンス受信ファイル名
		/// </summary>
		public string ResponseFileName
		{
			get;
			set;
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		protected Service()
		{
			version = Version1;
			// Status begins as Application, so an instance that has never parsed a response never
			// reports Success.
			status = StatusCode.Application;
			RequestFileName = null;
			ResponseFileName = null;
		}

		/// <summary>
		/// サービスのURLを取得する
		/// </summary>
		/// <returns>サービスのURL</returns>
		virtual protected string GetServiceUrl()
		{
			// For CheckLogin the path becomes SiteUrl/ServiceScene/CheckLogin/?, followed by the
			// account's URL arguments and then "&accessType=1000".
			return string.Format(
				"{0}/{1}/{2}/?{3}&{4}", 
				Configuration.SiteUrl, 
				ServiceScene, 
				ServiceName,
				Configuration.Account.UrlArgument,
				AccessMusashi
			);
		}

		/// <summary>
		/// HTTP送信するテキストファイルとHTTPレスポンス受信ファイルの作成/削除
		/// </summary>
		/// <param name="bMake">true=作成/false=削除</param>
		protected void ClearContents(bool bMake=true)
		{
			// With bMake true, any missing file name is filled with a new temporary path before
			// the delete step. With bMake false, a null name is simply skipped. IOException and
			// ArgumentException are caught, so a file that cannot be deleted stays in place
			// without any error reaching the caller.
			try {
				if(bMake) {
					if(RequestFileName == null) {
						RequestFileName = PathEx.GetTempFileName();
					}
					if(ResponseFileName == null) {
						ResponseFileName = PathEx.GetTempFileName();
					}
				}
				// Deleting both files means a later GetResponse cannot read data left over from an
				// earlier call.
				if(RequestFileName != null && File.Exists(RequestFileName)) {
					File.Delete(RequestFileName);
				}
				if(ResponseFileName != null && File.Exists(ResponseFileName)) {
					File.Delete(ResponseFileName);
				}
			}
			catch(IOException ex) {
			}
			catch(ArgumentException ex) {
			}
		}

		/// <summary>
		/// HTTP送信
		/// </summary>
		virtual public void PostRequest()
		{
		}

		/// <summary>
		/// HTTPレスポンス受信ファイルを作成
		/// </summary>
		/// <param name="responseData">レスポンス結果</param>
		virtual public void SaveResponse(byte[] responseData)
		{
			FileStream fileStream = null;
			try {
				// FileMode.Create overwrites an existing response file. ResponseFileName must
				// already be set, for example by ClearContents.
				fileStream =  new FileStream(ResponseFileName, FileMode.Create);
				StreamWriter writer = new StreamWriter(fileStream);
				// The bytes are decoded as UTF-8 and then re-encoded by the StreamWriter. If
				// writing fails, the exception is caught and the method returns with no error.
				writer.Write(UTF8Encoding.UTF8.GetString(responseData));
				writer.Flush();
				return;
			}
			catch(IOException ex) {
				return;
			}
			catch(ArgumentException ex) {
				return;
			}
			finally {
				if(fileStream != null) {
					fileStream.Close();
				}
			}
		}

		/// <summary>
		/// HTTPレスポンス受信ファイルからステータスなどを読み込む
		/// </summary>
		virtual public void GetResponse()
		{
		}
		
		/// <summary>
		/// プロクシオブジェクトを作成
		/// </summary>
		public IWebProxy CreateWebProxy()
		{
			// システム標準のプロキシを取得する
			WebProxy proxy = WebProxy.GetDefaultProxy();
			// Sends the current Windows user's credentials to the system proxy.
			proxy.UseDefaultCredentials = true;
			// This sets the default proxy for every WebRequest in the process, not only for this
			// service.
			WebRequest.DefaultWebProxy = proxy;
			return WebRequest.DefaultWebProxy;
		}		
	}
	
	/// <summary>
	/// ステータスコード
	/// </summary>
	internal class StatusCode
	{
		/// <summary>
		/// Zero means success. Negative codes are general failures, and the 100, 200 and 300 ranges
		/// are server-side errors.
		/// </summary>
		public const int Success			= 0;	// ０	正常終了
		public const int Application		=-1;	// －１	アプリケーションエラー
		public const int Login				=-100;	// －１００	ログインエラー
		public const int Parameter			=-101;	// －１０１	引数エラー
		public const int Xml				=-102;	// －１０２	XMLエラー
		public const int Entry				=-103;	// －１０３	登録情報無しエラー
		public const int Assign				=-104;	// －１０４	指定情報無しエラー
		public const int PostFile			=-105;	// －１０５	POSTファイル無しエラー
		public const int Authority			=-106;	// －１０６	権限エラー
		public const int Capacity			=-107;	// －１０７	契約容量オーバー
		public const int Regist				=100;	// １００	登録エラー
		public const int Update				=101;	// １０１	更新エラー
		public const int Delete				=102;	// １０２	削除エラー
		public const int NotFound			=103;	// １０３	NotFound
		public const int Essential			=200;	// ２００	必須項目設定エラー
		public const int Unclassify			=201;	// ２０１	未分類エラー
		public const int Contract			=301;
		public const int LoginName			=302;
		public const int Password			=303;
		public const int UserInfo			=304;
		public const int Organize			=305;
		public const int Foreigner			=306;
		public const int Exclude			=307;
		public const int ManyFail			=308;
		public const int Forbidden			=309;
		public const int Invalid			=310;
		public const int Expire				=311;
		public const int Revision			=312;

		/// <summary>
		/// ステータスコードからエラー文字列を取得
		/// </summary>
		/// <param name="statusCode">ステータスコード</param>
		/// <returns>エラー文字列</returns>
		public static string GetErrorText(int statusCode)
		{
			// Any code without a matching case, including Success, returns this default text.
			string errorText = "正常終了";
			switch(statusCode) {
			case Login:
				errorText = "CIMPHONYへのログインに失敗しました。\r\nアカウント情報を確認してください。";
				break;
			case Application:
				errorText = "アプリケーションエラー";
				break;
			case Parameter:
				errorText = "引数エラー";
				break;
			case Xml:
				errorText = "XMLエラー";
				break;
			case Entry:
				errorText = "登録情報無しエラー";
				break;
			case Assign:
				errorText = "指定情報無しエラー";
				break;
			case PostFile:
				errorText = "POSTファイル無しエラー";
				break;
			case Authority:
				errorText = "権限エラー";
				break;
			case Capacity:
				errorText = "契約容量オーバー";
				break;
			case Regist:
				errorText = "登録エラー";
				break;
			case Update:
				errorText = "更新エラー";
				break;
			case Delete:
				errorText = "削除エラー";
				break;
			case NotFound:
				errorText = "NotFound";
				break;
			case Essential:
				errorText = "必須項目設定エラー";
				break;
			case Unclassify:
				errorText = "未分類エラー";
				break;
			// All of the codes from 301 to 312 share the login-failure message used for Login.
			case Contract:
			case LoginName:
			case Password:
			case UserInfo:
			case Organize:
			case Foreigner:
			case Exclude:
			case ManyFail:
			case Forbidden:
			case Invalid:
			case Expire:
			case Revision:
				errorText = "CIMPHONYへのログインに失敗しました。\r\nアカウント情報を確認してください。";
				break;
			}
			return errorText;
		}
	}

	/// <summary>
	/// XMLエレメントインターフェイス
	/// </summary>
	public interface IElement
	{
		/// <summary>
		/// XMLから読み込む
		/// </summary>
		/// <param name="reader">XmlReaderオブジェクト</param>
		void Read(XmlReader reader);

		/// <summary>
		/// XMLへ書き込む
		/// </summary>
		/// <param name="writer">XmlWriterオブジェクト</param>
		void Write(XmlWriter writer);


	}


}
