/*
 * Fetches the contract's capacity figures by downloading the GetAgreementCapacity response to a
 * temporary file and then parsing it. PostRequest resets status and downloads the file, and
 * GetResponse must follow it. GetResponse reads the Version attribute, the Status element, the
 * total and used capacity, and the end date. Callers then read these through Status, Version,
 * Capacity, Used and EndDate.
 */
using System;
using System.Net;
using System.IO;
using System.Xml;
using System.Windows.Forms;

namespace ZENLANIX.Fleet.Cimphony
{
	/// <summary>
	/// 契約容量情報取得
	/// </summary>
	internal class GetAgreementCapacity : Service
	{
		/// <summary>
		/// サイト容量要素XMLタグ
		/// </summary>
		private const string TagCapacity = "AgreementCapacity";

		/// <summary>
		/// 使用済みサイト容量要素XMLタグ
		/// </summary>
		private const string TagUsed = "UsedCapacity";

		/// <summary>
		/// サービス提供終了期間要素XMLタグ
		/// </summary>
		private const string TagEndDate = "AvailableEndDate";

		/// <summary>
		/// サイト容量
		/// </summary>
		private UInt64 capacity;

		/// <summary>
		/// 使用済みサイト容量
		/// </summary>
		private UInt64 used;

		/// <summary>
		/// サービス提供終了期間
		/// </summary>
		private DateTime endDate;

		/// <summary>
		/// サービス名
		/// </summary>
		override protected string ServiceName
		{
			get
			{
				return "GetAgreementCapacity";
			}
		}

		/// <summary>
		/// サイト容量
		/// </summary>
		public UInt64 Capacity
		{
			get
			{
				return capacity;
			}
		}

		/// <summary>
		/// 使用済みサイト容量
		/// </summary>
		public UInt64 Used
		{
			get
			{
				return used;
			}
		}

		/// <summary>
		/// サービス提供終了期間
		/// </summary>
		public DateTime EndDate
		{
			get
			{
				return endDate;
			}
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public GetAgreementCapacity() : base()
		{
			capacity = 0;
			used = 0;
			// Zero ticks equals DateTime.MinValue, so EndDate keeps that value when no
			// AvailableEndDate element is read.
			endDate = new DateTime(0);
		}

		/// <summary>
		/// サービスのURLを取得する
		/// </summary>
		/// <returns>サービスのURL</returns>
		override protected string GetServiceUrl()
		{
			// Unlike CheckLogin, this call adds no revision argument, so the URL stops at the
			// accessType argument.
			return base.GetServiceUrl();
		}


		/// <summary>
		/// HTTP送信
		/// </summary>
		override public void PostRequest()
		{
			// Status stays Application until a Status element in the response reports otherwise.
			status = StatusCode.Application;
			ClearContents();
			try {
				WebClient client = new WebClient();
				client.Proxy = CreateWebProxy();
				client.DownloadFile(GetServiceUrl(), ResponseFileName);
			}
			catch(WebException ex) {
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
							if(status != StatusCode.Success) {
								// Capacity elements that come after a failing Status keep their
								// constructor values of zero.
								return;
							}
						}
						else if(reader.LocalName == TagCapacity) {
							// Elements are handled in document order, and each one overwrites its
							// field with the value returned by the inherited Read helper. Any
							// element that never appears leaves its field at its constructor
							// value.
							capacity = Read(reader, TagCapacity, capacity);
						}
						else if(reader.LocalName == TagUsed) {
							used = Read(reader, TagUsed, used);
						}
						else if(reader.LocalName == TagEndDate) {
							endDate = Read(reader, TagEndDate, endDate);
						}
						break;

					case XmlNodeType.EndElement:
						break;
					}
				}
				return;
			}
			catch(IOException ex) {
				// A missing or unreadable response file leaves status and all three values as they
				// already were.
				return;
			}
			catch(ArgumentException ex) {
				return;
			}
			catch(XmlException) {
				// Malformed XML sets the Xml status. Values parsed before the error are kept.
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
