/*
 * Checks a login by downloading the CheckLogin response into a temporary file and then parsing it.
 * PostRequest must run first: it resets status, prepares the file names and fetches the file.
 * GetResponse then reads the Version attribute and the Status element from that same file.
 */
using System;
using System.Net;
using System.IO;
using System.Xml;
using System.Windows.Forms;

using ZENLANIX.Fleet.Forms;
using ZENLANIX.Library.Tools;

namespace ZENLANIX.Fleet.Cimphony
{
	/// <summary>
	/// Cimphonyログインチェック
	/// </summary>
	internal class CheckLogin : Service
	{
		/// <summary>
		/// サービス名
		/// </summary>
		override protected string ServiceName
		{
			get
			{
				return "CheckLogin";
			}
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public CheckLogin() : base()
		{
		}

		/// <summary>
		/// サービスのURLを取得する
		/// </summary>
		/// <returns>サービスのURL</returns>
		override protected string GetServiceUrl()
		{
			// Appends RevisionNo to the base query, so the URL ends in
			// "&accessType=1000&revision=0".
			return string.Format("{0}&{1}", base.GetServiceUrl(), RevisionNo);
		}

		/// <summary>
		/// HTTP送信
		/// </summary>
		override public void PostRequest()
		{
			// Starting from Application means Status reports Success only after GetResponse reads
			// a Status element that says so.
			status = StatusCode.Application;
			ClearContents();
			try {
				WebClient client = new WebClient();
				client.Proxy = CreateWebProxy();
				client.DownloadFile(GetServiceUrl(), ResponseFileName);
			}
			catch(WebException ex) {
				// WebException and NotSupportedException from the download reach the caller rather
				// than being turned into a status.
				throw ex;
			}
			catch(NotSupportedException ex) {
				throw ex;
			}
		}

		/// <summary>
		/// HTTPレスポンス受信ファイルからステータスなどを読み込む
		/// </summary>
		override public void GetResponse()
		{
			FileStream fileStream = null;
			try {
				fileStream = new FileStream(ResponseFileName, FileMode.Open);
				XmlReader reader = new XmlTextReader(fileStream) { XmlResolver = null };
				while(reader.Read()) {
					switch(reader.NodeType) {
					case XmlNodeType.Element:
						if(reader.LocalName == ServiceName) {
							GetVersion(reader);
						}
						else if(reader.LocalName == Service.TagStatus) {
							status = Read(reader, Service.TagStatus, status);
							// Any status other than Success stops the parse at once, so later
							// elements are never read.
							if(status != StatusCode.Success) {
								return;
							}
						}
						break;

					case XmlNodeType.EndElement:
						break;
					}
				}
				return;
			}
			catch(IOException ex) {
				// If the file is missing or cannot be opened, status keeps its earlier value,
				// normally Application from PostRequest.
				return;
			}
			catch(ArgumentException ex) {
				return;
			}
			catch(XmlException) {
				status = StatusCode.Xml;
				return;
			}
			finally {
				if(fileStream != null) {
					fileStream.Close();
				}
			}
		}
	}
}
