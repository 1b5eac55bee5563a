/*
 * Wraps a set of XML web service calls that delete, list, register, update and lock boxes, box
 * links, constructions and object files. Each class derives from Service and works in two steps.
 * First the caller sets ID or data properties and calls PostRequest, which checks the required
 * inputs and builds a query URL from the base URL plus parameters. It then either downloads the
 * reply, or writes an XML request file and uploads it. Then GetResponse parses the reply file back
 * into the same object's fields and status. Subclasses reuse a parent's URL building, checks and
 * parsing, and two helper classes chain several calls to filter box lists.
 */
using System;
using System.Text;
using System.IO;
using System.Net;
using System.Xml;

namespace ZENLANIX.Fleet.Cimphony
{
    #region リンク（編集）削除
    #region 子リンク削除API[親に紐づく子要素をまとめて削除する]
    /// <summary>
    /// 子リンク削除API[親に紐づく子要素をまとめて削除する]
    /// リンク削除（子要素も含めて削除）
    /// </summary>
    internal class DeleteBoxLink : Service
    {
        /// <summary>タグ名 リンクID</summary>
        protected const string TagLinkId = "Id";

        /// <summary>構築情報ID</summary>
        protected uint   constructId;

        /// <summary>親ボックスID</summary>
        protected string linkIdPrnt;

        /// <summary>
        /// サービス名を返す。
        /// </summary>
        protected override string ServiceName { get { return "DeleteBoxLink"; } }

        /// <summary>構築情報ID</summary>
        public uint   ConstructId {set {constructId = value;} }

        /// <summary>親ボックスID</summary>
        public string LinkIdPrnt  {get {return linkIdPrnt;} set {linkIdPrnt = value;}}

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DeleteBoxLink()
        {
            // Zero and null mean unset. GetServiceUrl leaves the matching parameter out, and
            // PostRequest sends nothing until both values are given.
            constructId  = 0;
            linkIdPrnt    = null;
        }

        /// <summary>
        /// サービスへのリクエスト文字列を作成する。
        /// </summary>
        /// <returns>サービスに渡すリクエスト文字列</returns>
        protected override string GetServiceUrl()
        {
            // Each parameter is appended only when it is set, always in the same order. With
            // constructId 5 and linkIdPrnt "A", the result is the base URL followed by
            // "&constructionId=5&linkIdParent=A".
            string url = base.GetServiceUrl();

            if (constructId != 0)
                url = string.Format("{0}&constructionId={1}", url, constructId);

            if (linkIdPrnt != null)
                url = string.Format("{0}&linkIdParent={1}", url, linkIdPrnt);

            return url;
        }

        /// <summary>
        /// サービスにリクエストを送信する。
        /// </summary>
        public override void PostRequest()
        {
            //--- 初期設定
            status = StatusCode.Application;
            // Status is reset before the checks, so an early return leaves StatusCode.Application
            // rather than a status left over from an earlier call. ClearContents(true) runs before
            // anything is sent.
            ClearContents(true);

            //--- チェック
            if (constructId == 0)
                return;

            // Both IDs are required, and subclasses that call this method inherit the same
            // requirement.
            if (linkIdPrnt == null)
                return;

            //--- サービスにリクエスト送信
            try
            {
                // DownloadFile issues a GET to the composed URL and writes the body to
                // ResponseFileName, which GetResponse reads later. GetServiceUrl is virtual, so a
                // subclass override supplies the URL that is actually used.
                WebClient web = new WebClient();
                web.Proxy = CreateWebProxy();
                web.DownloadFile(GetServiceUrl(), ResponseFileName);
            }
            catch (WebException we)
            {
                // Only WebException and NotSupportedException are caught here, and both are thrown
                // on to the caller, so network failures surface as exceptions rather than as a
                // status code.
                throw we;
            }
            catch (NotSupportedException ne)
            {
                throw ne;
            }
        }

        /// <summary>
        /// 受信したレスポンス情報を内部メンバに読み込む。
        /// 同時にステータスのチェック等も行う。
        /// </summary>
        public override void GetResponse()
        {
            // Reads the file written by PostRequest with a forward-only XmlTextReader and looks at
            // start elements by local name. The root named after the service gives the version,
            // the status element sets status, and an Id element replaces linkIdPrnt.
            FileStream fr = null;

            try
            {
                //--- レスポンス情報をファイルから読み込み
                fr = new FileStream(ResponseFileName, FileMode.Open);
                XmlReader reader = new XmlTextReader(fr);

                while (reader.Read())
                {
                    //--- 情報取得
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.LocalName == ServiceName)
                            GetVersion(reader);
                        else if (reader.LocalName == TagStatus)
                        {
                            status = Read(reader, TagStatus, Status);
                            // Reading stops at the first non-Success status. Elements after it are
                            // ignored, but an Id that appeared earlier in the document has already
                            // been stored.
                            if (status != StatusCode.Success)
                                break;
                        }
                        else if (reader.LocalName == TagLinkId) linkIdPrnt = Read(reader, TagLinkId, linkIdPrnt);
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (ArgumentException)
            {
            }
            catch (XmlException)
            {
                // Malformed XML is the only failure that changes status here. An IOException or
                // ArgumentException from opening or reading the file is swallowed and leaves
                // status as PostRequest set it.
                status = StatusCode.Xml;
            }
            finally
            {
                // The stream is closed on every path, including a break out of the loop and a
                // swallowed exception.
                if (fr != null)
                    fr.Close();
            }
        }
    }
    #endregion
    #region 子単体リンク削除API[親に紐づく一つ目の子要素だけを削除する]
    /// <summary>
    /// 子単体リンク削除API[親に紐づく一つ目の子要素だけを削除する]
    /// リンク削除（子要素単体で削除）
    /// </summary>
    internal class DeleteBoxLinkSingle : DeleteBoxLink
    {
        /// <summary>サービス名</summary>
        protected override string ServiceName { get { return "DeleteBoxLinkSingle"; } }

        /// <summary>子リンクID</summary>
        protected string linkIdChld;

        /// <summary>子リンクID</summary>
        public string LinkIdChld { get { return linkIdChld; } set { linkIdChld = value; } }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DeleteBoxLinkSingle()
            : base()
        {
            // Null means no child was given. PostRequest then sends nothing.
            linkIdChld = null;
        }

        /// <summary>
        /// サービスへのリクエスト文字列を作成する。
        /// </summary>
        /// <returns>サービスに渡すリクエスト文字列</returns>
        protected override string GetServiceUrl()
        {
            // Builds on the parent URL, which already carries the construction and parent IDs.
            // With constructId 5, parent "A" and child "B", the URL ends
            // "&constructionId=5&linkIdParent=A&linkIdChild=B".
            string parentUrl = base.GetServiceUrl();

            if (linkIdChld != null)
                parentUrl = string.Format("{0}&linkIdChild={1}", parentUrl, linkIdChld);

            return parentUrl;
        }

        /// <summary>
        /// リンク削除サービスに、削除リクエストを送信する。
        /// </summary>
        public override void PostRequest()
        {
            //--- 初期設定
            status = StatusCode.Application;
            // Only the child ID is checked here. The base call then repeats the reset and clearing
            // and also requires constructId and linkIdPrnt, so all three values must be set before
            // a request goes out.
            ClearContents(true);

            //--- チェック
            if (linkIdChld == null)
                return;

            // The base method calls GetServiceUrl virtually, so this class's override adds
            // linkIdChild to the downloaded URL.
            base.PostRequest();
        }

        /// <summary>
        /// リンク削除サービスで送信したレスポンス情報の受信
        /// </summary>
        public override void GetResponse()
        {
            // Parsing is the parent's: status, version, and an Id element that overwrites
            // linkIdPrnt, not linkIdChld.
            base.GetResponse();
        }
    }
    #endregion

    #region ボックス削除API
    /// <summary>
    /// ボックス削除API
    /// ボックス情報の削除。（リンクも削除される。）
    /// </summary>
    internal class DeleteBox : Service
    {
        /// <summary>タグ名 ボックスID</summary>
        protected const string TagBoxId = "Id";

        /// <summary>ボックスID</summary>
        protected uint   boxId;

        /// <summary>
        /// サービス名を返す。
        /// </summary>
        protected override string ServiceName { get { return "DeleteBox"; } }

        /// <summary>ボックスID</summary>
        public uint   BoxId      {get {return boxId;} set {boxId = value;} }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DeleteBox()
        {
            // Zero means no box. The boxId parameter is then omitted and PostRequest sends
            // nothing.
            boxId      = 0;
        }

        /// <summary>
        /// サービスへのリクエスト文字列を作成する。
        /// </summary>
        /// <returns>サービスに渡すリクエスト文字列</returns>
        protected override string GetServiceUrl()
        {
            // With boxId 12, the URL is the base URL plus "&boxId=12". A zero boxId adds nothing,
            // though PostRequest never gets that far with zero.
            string url = base.GetServiceUrl();

            if (boxId != 0)
                url = string.Format("{0}&boxId={1}", url, boxId);

            return url;
        }

        /// <summary>
        /// サービスにリクエストを送信する。
        /// </summary>
        public override void PostRequest()
        {
            //--- 初期設定
            status = StatusCode.Application;
            // Resetting first means a zero boxId leaves status at StatusCode.Application with
            // nothing downloaded.
            ClearContents(true);

            //--- チェック
            if (boxId == 0)
                return;

            //--- サービスにリクエスト送信
            try
            {
                // A GET download. The reply body lands in ResponseFileName for GetResponse.
                WebClient web = new WebClient();
                web.Proxy = CreateWebProxy();
                web.DownloadFile(GetServiceUrl(), ResponseFileName);
            }
            catch (WebException we)
            {
                // Network and unsupported-URI failures propagate to the caller unchanged in type.
                throw we;
            }
            catch (NotSupportedException ne)
            {
                throw ne;
            }
        }

        /// <summary>
        /// 受信したレスポンス情報を内部メンバに読み込む。
        /// 同時にステータスのチェック等も行う。
        /// </summary>
        public override void GetResponse()
        {
            // Same parse shape as the link deletion: version from the root, then status, then an
            // Id element. Here the Id overwrites boxId with the value the service returns.
            FileStream fr = null;

            try
            {
                //--- レスポンス情報をファイルから読み込み
                fr = new FileStream(ResponseFileName, FileMode.Open);
                XmlReader reader = new XmlTextReader(fr);

                while (reader.Read())
                {
                    //--- 情報取得
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.LocalName == ServiceName)
                            GetVersion(reader);
                        else if (reader.LocalName == TagStatus)
                        {
                            status = Read(reader, TagStatus, Status);
                            // Stops at the first non-Success status. An Id seen earlier in the
                            // document is kept.
                            if (status != StatusCode.Success)
                                break;
                        }
                        else if (reader.LocalName == TagBoxId)     boxId       = Read(reader, TagBoxId,      boxId);
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (ArgumentException)
            {
            }
            catch (XmlException)
            {
                // Only malformed XML sets StatusCode.Xml. File errors keep whatever status
                // PostRequest left.
                status = StatusCode.Xml;
            }
            finally
            {
                // Closed whether parsing finished, broke out early or failed.
                if (fr != null)
                    fr.Close();
            }
        }
    }
    #endregion

    #region リンク削除API
    /// <summary>
    /// リンク削除API
    /// リンク情報の削除。（リンクに紐づけられたボックスは削除されない。）
    /// </summary>
    internal class DeleteBoxByLinkId : Service
    {
        /// <summary>タグ名 リンク削除結果</summary>
        protected const string TagLinkId = "Id";

        /// <summary>構築情報ID</summary>
        protected uint   constructId;

        /// <summary>リンクID</summary>
        protected string linkId;

        /// <summary>
        /// サービス名を返す。
        /// </summary>
        protected override string ServiceName { get { return "DeleteBoxByLinkId"; } }

        /// <summary>構築情報ID</summary>
        public uint   ConstructId {set {constructId = value;} }

        /// <summary>リンクID</summary>
        public string LinkId      {get {return linkId;} set {linkId = value;}}

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DeleteBoxByLinkId()
        {
            // Zero and null mean unset, so the request is blocked until both are given.
            constructId = 0;
            linkId    = null;
        }

        /// <summary>
        /// サービスへのリクエスト文字列を作成する。
        /// </summary>
        /// <returns>サービスに渡すリクエスト文字列</returns>
        protected override string GetServiceUrl()
        {
            // With constructId 7 and linkId "L9", the URL ends "&constructionId=7&linkId=L9".
            // Unset values are skipped instead of being sent empty.
            string url = base.GetServiceUrl();

            if (constructId != 0)
                url = string.Format("{0}&constructionId={1}", url, constructId);

            if (linkId != null)
                url = string.Format("{0}&linkId={1}", url, linkId);

            return url;
        }

        /// <summary>
        /// サービスにリクエストを送信する。
        /// </summary>
        public override void PostRequest()
        {
            //--- 初期設定
            status = StatusCode.Application;
            // Reset first, so a missing ID leaves status at StatusCode.Application.
            ClearContents(true);

            //--- チェック
            if (constructId == 0)
                return;

            // Both the construction ID and the link ID are required.
            if (linkId == null)
                return;

            //--- サービスにリクエスト送信
            try
            {
                // Sent as a GET download into ResponseFileName.
                WebClient web = new WebClient();
                web.Proxy = CreateWebProxy();
                web.DownloadFile(GetServiceUrl(), ResponseFileName);
            }
            catch (WebException we)
            {
                // Rethrown to the caller, like the other services in this file.
                throw we;
            }
            catch (NotSupportedException ne)
            {
                throw ne;
            }
        }

        /// <summary>
        /// 受信したレスポンス情報を内部メンバに読み込む。
        /// 同時にステータスのチェック等も行う。
        /// </summary>
        public override void GetResponse()
        {
            // Parses version, status and Id. The Id overwrites linkId with the value from the
            // reply.
            FileStream fr = null;

            try
            {
                //--- レスポンス情報をファイルから読み込み
                fr = new FileStream(ResponseFileName, FileMode.Open);
                XmlReader reader = new XmlTextReader(fr);

                while (reader.Read())
                {
                    //--- 情報取得
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.LocalName == ServiceName)
                            GetVersion(reader);
                        else if (reader.LocalName == TagStatus)
                        {
                            status = Read(reader, TagStatus, Status);
                            // Fields read before a non-Success status keep their parsed values.
                            // Later elements are skipped.
                            if (status != StatusCode.Success)
                                break;
                        }
                        else if (reader.LocalName == TagLinkId) linkId = Read(reader, TagLinkId, linkId);
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (ArgumentException)
            {
            }
            catch (XmlException)
            {
                // Malformed XML is reported through status instead of an exception.
                status = StatusCode.Xml;
            }
            finally
            {
                // Closes the reply file on every exit path.
                if (fr!= null)
                    fr.Close();
            }
        }
    }
    #endregion
    #endregion

    #region リンク一覧取得
    /// <summary>
    /// リンク一覧取得API
    /// リンク情報の取得を行う。
    /// </summary>
    internal class GetBoxLinkList : DeleteBoxLink
    {
        /// <summary>
        /// サービス名を返す。
        /// </summary>
        protected override string       ServiceName   { get { return "GetBoxLinkList"; } }

        /// <summary>リンク一覧</summary>
        protected BoxLinkList boxLinkList;

        /// <summary>リンク一覧</summary>
        public BoxLinkList BoxLinkList { get { return boxLinkList; } }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public GetBoxLinkList()
        {
            // Stays null until GetResponse meets a list element. Callers reading BoxLinkList
            // before that, or after a skipped or failed request, get null.
            boxLinkList    = null;
        }

        /// <summary>
        /// サービスへのリクエスト文字列を作成する。
        /// </summary>
        /// <returns>サービスに渡すリクエスト文字列</returns>
        protected override string GetServiceUrl()
        {
            // Uses the inherited URL, so the listing is scoped by constructionId and linkIdParent,
            // and only the service name differs.
            return base.GetServiceUrl();
        }

        /// <summary>
        /// サービスにリクエストを送信する。
        /// </summary>
        public override void PostRequest()
        {
            // The parent's checks apply: constructId and linkIdPrnt must both be set, or nothing
            // is requested.
            base.PostRequest();
        }

        /// <summary>
        /// 受信したレスポンス情報を内部メンバに読み込む。
        /// 同時にステータスのチェック等も行う。
        /// </summary>
        public override void GetResponse()
        {
            // Unlike the parent, every start element other than the service root and the status is
            // treated as the start of a link list and handed to BoxLinkList.Read.
            FileStream fr = null;

            try
            {
                fr = new FileStream(ResponseFileName, FileMode.Open);
                XmlReader reader = new XmlTextReader(fr);

                while (reader.Read())
                {
                    //--- 情報取得
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.LocalName == ServiceName)
                            GetVersion(reader);
                        else
                        {
                            if ((reader.LocalName == TagStatus))
                            {
                                status = Read(reader, TagStatus, Status);
                                if (status != StatusCode.Success)
                                    break;
                                // The continue keeps the status element itself from being passed
                                // to the list reader.
                                continue;
                            }
                            // The list is created on first use and cleared on each later hit. If
                            // several such elements are met, only what the last Read call loaded
                            // remains.
                            if (boxLinkList == null)
                                boxLinkList = new BoxLinkList();
                            else
                                boxLinkList.Clear();

                            // BoxLinkList.Read receives the shared reader, and the loop goes on
                            // from wherever that call leaves it.
                            boxLinkList.Read(reader);
                        }
                   }
                }
            }
            catch (IOException)
            {
            }
            catch (ArgumentException)
            {
            }
            catch (XmlException)
            {
                // Malformed XML sets StatusCode.Xml. boxLinkList may then hold a partly read list.
                status = StatusCode.Xml;
            }
            finally
            {
                // Closes the reply file on every exit path.
                if (fr != null)
                    fr.Close();
            }
        }
    }
    #endregion

    #region ボックス一覧取得API
    /// <summary>
    /// ボックス一覧取得API
    /// ボックス情報の取得を行う。
    /// </summary>
    internal class GetBoxList : Service
    {
        /// <summary>構築情報ID</summary>
        protected uint constructId;

        /// <summary>親メニューID</summary>
        protected uint menuId;

        /// <summary>ボックス一覧</summary>
        protected BoxList boxList;

        /// <summary>
        /// サービス名を返す。
        /// </summary>
        protected override string       ServiceName   { get { return "GetBoxList"; } }

        /// <summary>構築情報ID</summary>
        public uint ConstructId { set { constructId = value; } }

        /// <summary>親メニューID</summary>
        public uint MenuId      { set { menuId = value; } }

        /// <summary>ボックス一覧</summary>
        public BoxList BoxList  { get { return boxList; } }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public GetBoxList()
        {
            // Zero IDs are not rejected in this class. They are only left out of the URL when the
            // request is sent.
            constructId = 0;
            menuId      = 0;

            // Null until a response containing a list element has been parsed.
            boxList     = null;
        }

        /// <summary>
        /// サービスへのリクエスト文字列を作成する。
        /// </summary>
        /// <returns>サービスに渡すリクエスト文字列</returns>
        protected override string GetServiceUrl()
        {
            // With constructId 3 and menuId 8, the URL ends "&constructionId=3&menuId=8". With
            // menuId 0, only "&constructionId=3" is added.
            string url = base.GetServiceUrl();

            if (constructId != 0)
                url = string.Format("{0}&constructionId={1}", url, constructId);

            if (menuId != 0)
                url = string.Format("{0}&menuId={1}", url, menuId);

            return url;
        }

        /// <summary>
        /// サービスにリクエストを送信する。
        /// </summary>
        public override void PostRequest()
        {
            //--- 初期設定
            status = StatusCode.Application;
            // No input check follows, so once status is reset a request is always attempted.
            ClearContents(true);

            //--- サービスにリクエスト送信
            try
            {
                // A GET download whose body GetResponse parses into boxList.
                WebClient web = new WebClient();
                web.Proxy = CreateWebProxy();
                web.DownloadFile(GetServiceUrl(), ResponseFileName);
            }
            catch (WebException we)
            {
                // Network and unsupported-URI errors go to the caller.
                // GetBoxListAtMenuOfFiletypeID and GetBoxListAtMenuOfTop rethrow them again.
                throw we;
            }
            catch (NotSupportedException ne)
            {
                throw ne;
            }
        }

        /// <summary>
        /// 受信したレスポンス情報を内部メンバに読み込む。
        /// 同時にステータスのチェック等も行う。
        /// </summary>
        public override void GetResponse()
        {
            // Same scheme as GetBoxLinkList: every element other than the root and the status is
            // read as a box list through BoxList.Read.
            FileStream fr = null;

            try
            {
                fr = new FileStream(ResponseFileName, FileMode.Open);
                XmlReader reader = new XmlTextReader(fr);

                while (reader.Read())
                {
                    //--- 情報取得
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.LocalName == ServiceName)
                            GetVersion(reader);
                        else
                        {
                            if ((reader.LocalName == TagStatus))
                            {
                                status = Read(reader, TagStatus, Status);
                                if (status != StatusCode.Success)
                                       break;
                                // Skips the list handling so the status element is not fed to
                                // BoxList.Read.
                                continue;
                            }
                            // Created on first use and cleared on later hits, so only the last
                            // list element read is kept.
                            if (boxList == null)
                                boxList = new BoxList();
                            else
                                boxList.Clear();

                            // The shared reader is passed on, so BoxList.Read decides how far it
                            // advances.
                            boxList.Read(reader);
                        }
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (ArgumentException)
            {
            }
            catch (XmlException)
            {
                // Marks malformed XML. A partly read boxList may remain.
                status = StatusCode.Xml;
            }
            finally
            {
                // Closes the reply file on every exit path.
                if (fr != null)
                    fr.Close();
            }
        }
    }

    /// <summary>
    /// Same request and parsing as GetBoxList under another service name, plus an optional linkId
    /// added after the parent's parameters. Nothing extra is checked, so a null linkId just drops
    /// the parameter.
    /// </summary>
    internal class GetBoxListByLinkId : GetBoxList
    {
        /// <summary>
        /// サービス名を返す。
        /// </summary>
        protected override string ServiceName { get { return "GetBoxListByLinkId"; } }

        /// <summary>リンクID</summary>
        protected string linkId;

        /// <summary>リンクID</summary>
        public string LinkId { set { linkId = value; } }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public GetBoxListByLinkId() : base()
        {
            // Null leaves the linkId parameter out of the URL.
            linkId = null;
        }

        /// <summary>
        /// サービスへのリクエスト文字列を作成する。
        /// </summary>
        /// <returns>サービスに渡すリクエスト文字列</returns>
        protected override string GetServiceUrl()
        {
            // With constructId 3, menuId 0 and linkId "L", the URL ends
            // "&constructionId=3&linkId=L". menuId is skipped because it is zero.
            string url = base.GetServiceUrl();

            if (linkId != null)
                url = string.Format("{0}&linkId={1}", url, linkId);

            return url;
        }
    }
    #endregion

    #region 構築情報一覧取得API
    /// <summary>
    /// 構築情報一覧取得API
    /// 構築情報の一覧を取得する。
    /// </summary>
    internal class GetConstructionList : Service
    {
        /// <summary>構築情報ID</summary>
        protected uint constructId;

        /// <summary>メニュー情報一覧</summary>
        protected ConstructionList constructionList;

        /// <summary>
        /// サービス名を返す。
        /// </summary>
        protected override string ServiceName   { get { return "GetConstructionList"; } }

        /// <summary>構築情報ID</summary>
        public uint ConstructId { set { constructId = value; } }

        /// <summary>メニュー情報一覧</summary>
        public ConstructionList ConstructionList { get { return constructionList; } }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public GetConstructionList()
        {
            // Zero leaves constructionId out of the URL. No check blocks the request, so it is
            // sent without that parameter.
            constructId = 0;

            // Null until a response with a list element has been parsed. The two helper classes
            // below read it through ConstructionList.
            constructionList = null;
        }

        /// <summary>
        /// サービスへのリクエスト文字列を作成する。
        /// </summary>
        /// <returns>サービスに渡すリクエスト文字列</returns>
        protected override string GetServiceUrl()
        {
            // With constructId 4, the URL is the base URL plus "&constructionId=4".
            string url = base.GetServiceUrl();

            if (constructId != 0)
                url = string.Format("{0}&constructionId={1}", url, constructId);

            return url;
        }

        /// <summary>
        /// サービスにリクエストを送信する。
        /// </summary>
        public override void PostRequest()
        {
            //--- 初期設定
            status = StatusCode.Application;
            // No input check, so a request is always sent after the reset.
            ClearContents(true);

            //--- サービスにリクエスト送信
            try
            {
                // GET download into ResponseFileName.
                WebClient web = new WebClient();
                web.Proxy = CreateWebProxy();
                web.DownloadFile(GetServiceUrl(), ResponseFileName);
            }
            catch (WebException we)
            {
                // Failures reach the caller as the original exception types.
                throw we;
            }
            catch (NotSupportedException ne)
            {
                throw ne;
            }
        }

        /// <summary>
        /// 受信したレスポンス情報を内部メンバに読み込む。
        /// 同時にステータスのチェック等も行う。
        /// </summary>
        public override void GetResponse()
        {
            // Every element other than the root and the status starts a construction list read by
            // ConstructionList.Read.
            FileStream fr = null;

            try
            {
                fr = new FileStream(ResponseFileName, FileMode.Open);
                XmlReader reader = new XmlTextReader(fr);

                while (reader.Read())
                {
                    //--- 情報取得
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.LocalName == ServiceName)
                            GetVersion(reader);
                        else
                        {
                            if ((reader.LocalName == TagStatus))
                            {
                                status = Read(reader, TagStatus, Status);
                                if (status != StatusCode.Success)
                                    break;
                                // Keeps the status element away from the list reader.
                                continue;
                            }
                            // Recreated or cleared on each list element, so only the last one read
                            // survives.
                            if (constructionList == null)
                                constructionList = new ConstructionList();
                            else
                                constructionList.Clear();

                            // Reads from the shared reader. The outer loop resumes at the position
                            // this call leaves.
                            constructionList.Read(reader);
                        }
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (ArgumentException)
            {
            }
            catch (XmlException)
            {
                // Malformed XML is reported through status.
                status = StatusCode.Xml;
            }
            finally
            {
                // Closes the reply file on every exit path.
                if (fr != null)
                    fr.Close();
            }
        }
    }

    /// <summary>
    /// 指定ファイルタイプのオブジェクトファイルを持つボックスの一覧取得
    /// </summary>
    internal class GetBoxListAtMenuOfFiletypeID : GetConstructionList
    {
        /// <summary>
        /// Results build up across GetList calls. Nothing clears this list, so a second call
        /// appends to the boxes found by the first.
        /// </summary>
        private BoxList boxlist = new BoxList();
        /// <summary>
        /// Exposes the same list instance that GetList fills.
        /// </summary>
        public BoxList Boxlist
        {
            get { return boxlist; }
        }

        /// <summary>
        /// オブジェクトファイル一覧取得
        /// </summary>
        /// <param name="boxId">ボックスID</param>
        private ObjectFileList GetObjectFileList(uint boxId)
        {
            //--- サービスにリクエスト送信
            try
            {
                // One separate GetObjectFileList service object per box. It posts, parses and
                // checks its status in that order, and the using block disposes it after its list
                // has been taken.
                using (GetObjectFileList gofl = new GetObjectFileList())
                {
                    gofl.BoxId = boxId;
                    gofl.PostRequest();
                    gofl.GetResponse();
                    // Any status other than Success yields null, which GetList treats as a box
                    // with no matching files.
                    if (gofl.Status == StatusCode.Success)
                        return gofl.ObjectFileList;
                }
                return null;
            }
            catch (WebException we)
            {
                // Network errors from the per-box request reach GetList, which rethrows them in
                // turn.
                throw we;
            }
            catch (NotSupportedException ne)
            {
                throw ne;
            }
        }

        /// <summary>
        /// ボックス一覧取得API
        /// </summary>
        /// <param name="menuId">親メニューID</param>
        /// <param name="fileTypeId">ファイルタイプID</param>
        public void GetList(uint menuId ,uint fileTypeId)
        {
            // This object's own construction list request must already have been posted and
            // parsed. With an empty list, nothing is requested and boxlist is unchanged.
            if (this.ConstructionList.Count <= 0)
                return ;

            //--- サービスにリクエスト送信
            try
            {
                // Lists the boxes under menuId in the first construction returned, the one at
                // index 0.
                using (GetBoxList gbl = new GetBoxList())
                {
                    gbl.ConstructId = this.ConstructionList[0].Id;
                    gbl.MenuId = menuId;
                    gbl.PostRequest();
                    gbl.GetResponse();
                    // If the box listing does not succeed, GetList returns without adding
                    // anything.
                    if (gbl.Status == StatusCode.Success)
                    {
                        // ボックスリストから項目数分処理
                        for (int i = 0; i < gbl.BoxList.Count; i++)
                        {
                            // オブジェクトファイル一覧取得
                            ObjectFileList ofl = GetObjectFileList(gbl.BoxList[i].BoxId);
                            // Each box costs one extra service call. A menu with 4 boxes means 1
                            // box-list request plus 4 object-file requests.
                            if (ofl != null)
                            {
                                for (int k = 0;k < ofl.Count;k++)
                                {
                                    // A box is added when its first object file of the wanted type
                                    // is found. The break stops the scan, so a box with two
                                    // matching files is added only once.
                                    if (ofl[k].FileTypeId == fileTypeId)
                                    {
                                        // 一致した場合は、リストに保存する
                                        boxlist.Add(gbl.BoxList[i]);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (WebException we)
            {
                // Exceptions from either the box listing or the per-box requests reach the caller.
                // Boxes added before the failure stay in boxlist.
                throw we;
            }
            catch (NotSupportedException ne)
            {
                throw ne;
            }
        }
    }

    /// <summary>
    /// TOPに指定されたボックスの一覧取得
    /// </summary>
    internal class GetBoxListAtMenuOfTop : GetConstructionList
    {
        /// <summary>
        /// Accumulates across GetList calls, because nothing clears it.
        /// </summary>
        private BoxList boxlist = new BoxList();
        public BoxList Boxlist
        {
            get { return boxlist; }
        }

        /// <summary>
        /// ボックス一覧取得API
        /// </summary>
        /// <param name="menuId">親メニューID</param>
        public void GetList(uint menuId)
        {
            // Needs a parsed, non-empty ConstructionList from this object's own request. Otherwise
            // it returns at once.
            if (this.ConstructionList.Count <= 0)
                return;

            //--- サービスにリクエスト送信
            try
            {
                // Uses a separate GetBoxList call object for the first construction and the given
                // menu, disposed after the loop.
                using (GetBoxList gbl = new GetBoxList())
                {
                    gbl.ConstructId = this.ConstructionList[0].Id;
                    gbl.MenuId = menuId;
                    gbl.PostRequest();
                    gbl.GetResponse();
                    if (gbl.Status == StatusCode.Success)
                    {
                        // ボックスリストから項目数分処理
                        for (int i = 0; i < gbl.BoxList.Count; i++)
                        {
                            // Keeps only boxes whose Top flag is true, in the order the service
                            // listed them. No per-box requests are made.
                            if (gbl.BoxList[i].Top == true)
                            {
                                // TOPの場合はリストに保存する
                                boxlist.Add(gbl.BoxList[i]);
                            }
                        }
                    }
                }
            }
            catch (WebException we)
            {
                // Rethrows network errors. Boxes added so far stay in boxlist.
                throw we;
            }
            catch (NotSupportedException ne)
            {
                throw ne;
            }
        }
    }
    #endregion

    #region 構築状態取得API
    /// <summary>
    /// 構築状態取得API
    /// 構築情報のロック状態の情報を取得する。
    /// </summary>
    internal class GetLockConstruction : Service
    {
        /// <summary>タグ名 ロック状態</summary>
        protected const string TagIsLock    = "LockFlg";

        /// <summary>タグ名 ロックユーザ名</summary>
        protected const string TagLockUser  = "LockUserName";

        /// <summary>タグ名 ロック日時</summary>
        protected const string TagLockDate  = "LockDate";

        /// <summary>構築情報ID</summary>
        protected uint     constructId;

        /// <summary>ロック状態</summary>
        protected bool     isLock;

        /// <summary>ロックユーザ名</summary>
        protected string   lockUser;

        /// <summary>ロック日時</summary>
        protected DateTime lockDate;

        /// <summary>
        /// サービス名を返す。
        /// </summary>
        protected override string     ServiceName { get { return "GetLockConstruction"; } }

        /// <summary>構築情報ID</summary>
        public uint     ConstructId { set { constructId = value; } }

        /// <summary>ロック状態</summary>
        public bool     IsLock      { get { return isLock; } }

        /// <summary>ロックユーザ名</summary>
        public string   LockUser    { get { return lockUser; } }

        /// <summary>ロック日時</summary>
        public DateTime LockDate    { get { return lockDate; } }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public GetLockConstruction()
        {
            // A zero construction ID blocks the request in PostRequest. The lock and unlock
            // subclasses share this rule.
            constructId = 0;

            isLock      = false;
            lockUser    = null;
            // lockDate stays at zero ticks (DateTime.MinValue) unless a LockDate element is
            // parsed.
            lockDate    = new DateTime(0);
        }

        /// <summary>
        /// サービスへのリクエスト文字列を作成する。
        /// </summary>
        /// <returns>サービスに渡すリクエスト文字列</returns>
        protected override string GetServiceUrl()
        {
            // With constructId 6, the URL ends "&constructionId=6". LockConstruction and
            // UnLockConstruction build the same URL under their own service names.
            string url = base.GetServiceUrl();

            if (constructId != 0)
                url = string.Format("{0}&constructionId={1}", url, constructId);

            return url;
        }

        /// <summary>
        /// サービスにリクエストを送信する。
        /// </summary>
        public override void PostRequest()
        {
            //--- 初期設定
            status = StatusCode.Application;
            // Reset first, so a zero constructId leaves status at StatusCode.Application.
            ClearContents(true);

            //--- チェック
            if (constructId == 0)
                return;

            //--- サービスにリクエスト送信
            try
            {
                // A GET download, used for querying, locking and unlocking alike, since the
                // subclasses change only the service name.
                WebClient web = new WebClient();
                web.Proxy = CreateWebProxy();
                web.DownloadFile(GetServiceUrl(), ResponseFileName);
            }
            catch (WebException we)
            {
                // Failures reach the caller as exceptions, not as a status value.
                throw we;
            }
            catch (NotSupportedException ne)
            {
                throw ne;
            }
        }

        /// <summary>
        /// 受信したレスポンス情報を内部メンバに読み込む。
        /// 同時にステータスのチェック等も行う。
        /// </summary>
        public override void GetResponse()
        {
            // Reads status plus the three lock fields: LockFlg, LockUserName and LockDate.
            FileStream fr = null;

            try
            {
                fr = new FileStream(ResponseFileName, FileMode.Open);
                XmlReader reader = new XmlTextReader(fr);

                while (reader.Read())
                {
                    //--- 情報取得
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.LocalName == ServiceName)
                            GetVersion(reader);
                        else if (reader.LocalName == TagStatus)
                        {
                            status = Read(reader, TagStatus, Status);
                            // Stops at a non-Success status. Lock fields read before it keep their
                            // parsed values, and the rest keep the values they held before.
                            if (status != StatusCode.Success)
                                break;
                        }
                        else if (reader.LocalName == TagIsLock)   isLock    = Read(reader, TagIsLock,   isLock);
                        else if (reader.LocalName == TagLockUser) lockUser  = Read(reader, TagLockUser, lockUser);
                        else if (reader.LocalName == TagLockDate) lockDate  = Read(reader, TagLockDate, lockDate);
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (ArgumentException)
            {
            }
            catch (XmlException)
            {
                // Malformed XML sets StatusCode.Xml, and lock fields may be partly updated.
                status = StatusCode.Xml;
            }
            finally
            {
                // Closes the reply file on every exit path.
                if (fr != null)
                    fr.Close();
            }
        }
    }
    #endregion

    #region 構築情報ロックAPI
    /// <summary>
    /// 構築情報ロックAPI
    /// 構築情報へのロックをかける。更新を行う場合は必ずコールすること。
    /// </summary>
    internal class LockConstruction : GetLockConstruction
    {
        /// <summary>
        /// サービス名を返す。
        /// </summary>
        protected override string ServiceName   { get { return "LockConstruction"; } }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public LockConstruction()
            : base()
        {
        }
    }
    #endregion

    #region ボックス登録API
    /// <summary>
    /// ボックス登録API
    /// ボックス情報の登録。
    /// </summary>
    internal class RegisterBox : Service
    {
        /// <summary>タグ名 ボックスID</summary>
        protected const string TagBoxId = "Id";

        /// <summary>タグ名 システム更新日</summary>
        protected const string TagSystemUpdateDate = "SystemUpdateDate";

        /// <summary>構築情報ID</summary>
        protected uint  constructId;

        /// <summary>親メニューID</summary>
        protected uint  menuId;

        /// <summary>ボックスID</summary>
        protected uint  boxId;

        /// <summary>更新日付</summary>
        private DateTime updateTime = DateTime.Now;


        /// <summary>ボックス情報</summary>
        protected Box   box;

        /// <summary>
        /// サービス名を返す。
        /// </summary>
        protected override string ServiceName { get { return "RegisterBox"; } }

        /// <summary>構築情報ID</summary>
        public uint  ConstructId {set {constructId = value;} }

        /// <summary>親メニューID</summary>
        public uint  MenuId      {set {menuId = value;} }

        /// <summary>ボックスID</summary>
        public uint  BoxId       {get {return boxId;} set {boxId = value;}}

        /// <summary>更新時間</summary>
        public DateTime UpdateTime {get {return updateTime;}}

        /// <summary>ボックス情報</summary>
        public Box   Box         {set {box = value;} }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RegisterBox()
        {
            // Zero IDs are left out of the URL. Only box is checked before sending. updateTime
            // starts as the creation time of this object and changes only when the reply carries
            // SystemUpdateDate.
            constructId = 0;
            menuId = 0;
            // RegisterBox's URL does not carry boxId. The value is filled from the response Id,
            // while UpdateBox adds it to the URL.
            boxId       = 0;

            // A null box blocks the request.
            box = null;
        }

        /// <summary>
        /// サービスへのリクエスト文字列を作成する。
        /// </summary>
        /// <returns>サービスに渡すリクエスト文字列</returns>
        protected override string GetServiceUrl()
        {
            // With constructId 3 and menuId 8, the URL ends "&constructionId=3&menuId=8". The box
            // data itself travels in the uploaded file.
            string url = base.GetServiceUrl();

            if (constructId != 0)
                url = string.Format("{0}&constructionId={1}", url, constructId);

            if (menuId != 0)
                url = string.Format("{0}&menuId={1}", url, menuId);

            return url;
        }

        /// <summary>
        /// サービスにリクエストを送信する。
        /// </summary>
        public override void PostRequest()
        {
            //--- 初期設定
            status = StatusCode.Application;
            // Reset first, so a missing box, a write failure or a missing request file all leave
            // StatusCode.Application.
            ClearContents(true);

            //--- チェック
            if (box == null)
                return;

            // XML要求ファイルの作成
            FileStream fw = null;
            // The request body is a UTF-8 XML file holding a root element named after the service,
            // the version written by SetVersion, and then the box's own serialization.
            try
            {
                // FileMode.Create replaces any request file left from an earlier call.
                fw = new FileStream(RequestFileName, FileMode.Create);
                XmlWriter writer = new XmlTextWriter(fw, Encoding.UTF8);

                writer.WriteStartElement(ServiceName);
                SetVersion(writer);
                box.Write(writer);
                writer.WriteEndElement();
                writer.Flush();
                // Closed explicitly so the file is complete before the upload reads it. The second
                // Close in finally is allowed on a FileStream.
                fw.Close();
            }
            catch (IOException)
            {
                // A write failure returns without sending anything.
                return;
            }
            catch (ArgumentException)
            {
                return;
            }
            finally
            {
                // Ensures the stream is released if the write threw.
                if (fw != null)
                    fw.Close();
            }

            //--- ファイルの存在確認
            if (!File.Exists(RequestFileName))
                return;

            
            //--- サービスにリクエスト送信
            try
            {
                // UploadFile POSTs the request file to the URL and returns the reply bytes.
                // SaveResponse stores them so GetResponse can read them the same way as a
                // downloaded reply.
                WebClient web = new WebClient();
                web.Proxy = CreateWebProxy();
                byte[] response = web.UploadFile(GetServiceUrl(), RequestFileName);
                SaveResponse(response);
            }
            catch (WebException we)
            {
                // Upload errors reach the caller as the original exception types.
                throw we;
            }
            catch (NotSupportedException ne)
            {
                throw ne;
            }
        }

        /// <summary>
        /// 受信したレスポンス情報を内部メンバに読み込む。
        /// 同時にステータスのチェック等も行う。
        /// </summary>
        public override void GetResponse()
        {
            // Reads status, the assigned box Id into boxId, and SystemUpdateDate into updateTime.
            // UpdateBox reuses this parse unchanged.
            FileStream fr = null;

            try
            {
                //--- レスポンス情報をファイルから読み込み
                fr = new FileStream(ResponseFileName, FileMode.Open);
                XmlReader reader = new XmlTextReader(fr);

                while (reader.Read())
                {
                    //--- 情報取得
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.LocalName == ServiceName)
                            GetVersion(reader);
                        else if (reader.LocalName == TagStatus)
                        {
                            status = Read(reader, TagStatus, Status);
                            // Fields before a non-Success status are kept, and later ones are
                            // ignored.
                            if (status != StatusCode.Success)
                                break;
                        }
                        else if (reader.LocalName == TagBoxId)     boxId = Read(reader, TagBoxId, boxId);
                        else if (reader.LocalName == TagSystemUpdateDate) updateTime = Read(reader, TagSystemUpdateDate, updateTime);
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (ArgumentException)
            {
            }
            catch (XmlException)
            {
                // Malformed XML sets StatusCode.Xml.
                status = StatusCode.Xml;
            }
            finally
            {
                // Closes the reply file on every exit path.
                if (fr != null)
                    fr.Close();
            }
        }
    }
    #endregion

    #region リンク登録API
    /// <summary>
    /// リンク登録API
    /// リンク情報の登録。
    /// </summary>
    internal class RegisterBoxLinkList : DeleteBoxLink
    {
        /// <summary>
        /// サービス名を返す。
        /// </summary>
        protected override string ServiceName { get { return "RegisterBoxLinkList"; } }


        /// <summary>リンク一覧</summary>
        protected BoxLinkList boxLinkList;

        /// <summary>リンク一覧</summary>
        public BoxLinkList BoxLinkList { set { boxLinkList = value; } }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RegisterBoxLinkList()
        {
            // Null blocks the request. The list must be set along with the inherited construction
            // and parent link IDs.
            boxLinkList = null;
        }

        /// <summary>
        /// サービスへのリクエスト文字列を作成する。
        /// </summary>
        /// <returns>サービスに渡すリクエスト文字列</returns>
        protected override string GetServiceUrl()
        {
            // The inherited URL carries constructionId and linkIdParent. The link list itself is
            // in the uploaded file.
            return base.GetServiceUrl();
        }

        /// <summary>
        /// サービスにリクエストを送信する。
        /// </summary>
        public override void PostRequest()
        {
            //--- 初期設定
            status = StatusCode.Application;
            // Reset first, so any missing input leaves status at StatusCode.Application.
            ClearContents(true);

            //--- チェック
            if (constructId == 0)
                return;

            // All three inputs are required: construction ID, parent link ID and the list.
            if (linkIdPrnt == null)
                return;

            if (boxLinkList == null)
                return;

            // XML要求ファイルの作成
            FileStream fw = null;
            // Writes a UTF-8 request file holding a service-named root, the version and the
            // serialized link list.
            try
            {
                // Overwrites any earlier request file.
                fw = new FileStream(RequestFileName, FileMode.Create);
                XmlWriter writer = new XmlTextWriter(fw, Encoding.UTF8);

                writer.WriteStartElement(ServiceName);
                SetVersion(writer);
                boxLinkList.Write(writer);
                writer.WriteEndElement();
                writer.Flush();
                // Closed before upload so the file is complete. The later Close in finally is
                // allowed.
                fw.Close();
            }
            catch (IOException)
            {
                // A write failure returns without sending.
                return;
            }
            catch (ArgumentException)
            {
                return;
            }
            finally
            {
                // Releases the stream if writing threw.
                if (fw != null)
                    fw.Close();
            }

            //--- ファイルの存在確認
            if (!File.Exists(RequestFileName))
                return;

            //--- サービスにリクエスト送信
            try
            {
                // POSTs the file. SaveResponse keeps the reply for GetResponse.
                WebClient web = new WebClient();
                web.Proxy = CreateWebProxy();
                byte[] response = web.UploadFile(GetServiceUrl(), RequestFileName);
                SaveResponse(response);
            }
            catch (WebException we)
            {
                // Network errors go to the caller.
                throw we;
            }
            catch (NotSupportedException ne)
            {
                throw ne;
            }
        }

        /// <summary>
        /// 受信したレスポンス情報を内部メンバに読み込む。
        /// 同時にステータスのチェック等も行う。
        /// </summary>
        public override void GetResponse()
        {
            // Parsed by DeleteBoxLink: status, version, and an Id element that overwrites
            // linkIdPrnt.
            base.GetResponse();
        }
    }
    #endregion

    #region 構築情報登録API
    /// <summary>
    /// 構築情報登録API
    /// 構築情報の登録。
    /// </summary>
    internal class RegisterConstruction : Service
    {
        /// <summary>タグ名 構築情報ID</summary>
        protected const string TagConstructId     = "Id";

        /// <summary>構築情報ID</summary>
        protected uint        constructId;

        /// <summary>構築情報</summary>
        protected Construction construction;

        /// <summary>
        /// サービス名を返す。
        /// </summary>
        protected override string ServiceName   { get { return "RegisterConstruction"; } }

        /// <summary>構築情報ID</summary>
        public uint ConstructId { get { return constructId; } set { constructId = value; } }

        /// <summary>構築情報</summary>
        public Construction Construction { set { construction = value; } }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RegisterConstruction()
        {
            // RegisterConstruction does not send constructId. The value is filled from the Id
            // element of the response, while UpdateConstruction adds it to the URL.
            constructId = 0;

            // A null construction blocks the request.
            construction = null;
        }

        /// <summary>
        /// サービスへのリクエスト文字列を作成する。
        /// </summary>
        /// <returns>サービスに渡すリクエスト文字列</returns>
        protected override string GetServiceUrl()
        {
            // No parameters of its own. The construction data goes in the uploaded XML file.
            return base.GetServiceUrl();
        }

        /// <summary>
        /// サービスにリクエストを送信する。
        /// </summary>
        public override void PostRequest()
        {
            //--- 初期設定
            status = StatusCode.Application;
            // Reset first, so a missing construction or a write failure leaves
            // StatusCode.Application.
            ClearContents(true);

            //--- チェック
            if (construction == null)
                return;


            // XML要求ファイルの作成
            FileStream fw = null;
            // Request file: a service-named root, the version, then the construction's
            // serialization, in UTF-8.
            try
            {
                // Overwrites any earlier request file.
                fw = new FileStream(RequestFileName, FileMode.Create);
                XmlWriter writer = new XmlTextWriter(fw, Encoding.UTF8);

                writer.WriteStartElement(ServiceName);
                SetVersion(writer);
                construction.Write(writer);
                writer.WriteEndElement();
                writer.Flush();
                // Closed before upload so the file is complete.
                fw.Close();
            }
            catch (IOException)
            {
                // A write failure returns without sending.
                return;
            }
            catch (ArgumentException)
            {
                return;
            }
            finally
            {
                // Releases the stream if writing threw.
                if (fw != null)
                    fw.Close();
            }

            //--- ファイルの存在確認
            if (!File.Exists(RequestFileName))
                return;

            //--- サービスにリクエスト送信
            try
            {
                // POSTs the request file, and SaveResponse keeps the reply for GetResponse.
                WebClient web = new WebClient();
                web.Proxy = CreateWebProxy();
                byte[] response = web.UploadFile(GetServiceUrl(), RequestFileName);
                SaveResponse(response);
            }
            catch (WebException we)
            {
                // Network errors go to the caller.
                throw we;
            }
            catch (NotSupportedException ne)
            {
                throw ne;
            }
        }

        /// <summary>
        /// 受信したレスポンス情報を内部メンバに読み込む。
        /// 同時にステータスのチェック等も行う。
        /// </summary>
        public override void GetResponse()
        {
            // Reads status and the assigned construction Id into constructId.
            FileStream fr = null;

            try
            {
                //--- レスポンス情報をファイルから読み込み
                fr = new FileStream(ResponseFileName, FileMode.Open);
                XmlReader reader = new XmlTextReader(fr);

                while (reader.Read())
                {
                    //--- 情報取得
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.LocalName == ServiceName)
                            GetVersion(reader);
                        else if (reader.LocalName == TagStatus)
                        {
                            status = Read(reader, TagStatus, Status);
                            // Stops at a non-Success status, keeping any Id read before it.
                            if (status != StatusCode.Success)
                                break;
                        }
                        else if (reader.LocalName == TagConstructId) constructId = Read(reader, TagConstructId, constructId);
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (ArgumentException)
            {
            }
            catch (XmlException)
            {
                // Malformed XML sets StatusCode.Xml.
                status = StatusCode.Xml;
            }
            finally
            {
                // Closes the reply file on every exit path.
                if (fr != null)
                    fr.Close();
            }
        }
    }
    #endregion

    #region 構築情報ロック解除API
    /// <summary>
    /// 構築情報ロック解除API
    /// 構築情報へのロックを解除する。
    /// </summary>
    internal class UnLockConstruction : GetLockConstruction
    {
        /// <summary>
        /// サービス名を返す。
        /// </summary>
        protected override string ServiceName { get { return "UnLockConstruction"; } }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public UnLockConstruction()
            : base()
        {
        }
    }
    #endregion

    #region ボックス更新API
    /// <summary>
    /// ボックス更新API
    /// ボックス情報の登録と更新
    /// </summary>
    internal class UpdateBox : RegisterBox
    {
        /// <summary>
        /// サービス名を返す。
        /// </summary>
        protected override string ServiceName { get { return "UpdateBox"; } }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public UpdateBox()
            : base()
        {
        }

        /// <summary>
        /// サービスへのリクエスト文字列を作成する。
        /// </summary>
        /// <returns>サービスに渡すリクエスト文字列</returns>
        protected override string GetServiceUrl()
        {
            //--- 親のServiceUrlの呼び出し
            string url = base.GetServiceUrl();

            // Adds boxId after the parent's constructionId and menuId. With 3, 8 and 12, the URL
            // ends "&constructionId=3&menuId=8&boxId=12".
            if (boxId != 0)
                url = string.Format("{0}&boxId={1}", url, boxId);

            return url;
        }

        /// <summary>
        /// サービスにリクエストを送信する。
        /// </summary>
        public override void PostRequest()
        {
            //--- 初期設定
            status = StatusCode.Application;
            // boxId must be non-zero here, and the base call also requires a box, so an update
            // needs both.
            ClearContents(true);

            //--- チェック
            if (boxId == 0)
                return;

            //--- 親の呼び出し
            base.PostRequest();
        }

        /// <summary>
        /// 受信したレスポンス情報を内部メンバに読み込む。
        /// 同時にステータスのチェック等も行う。
        /// </summary>
        public override void GetResponse()
        {
            //--- 親の呼び出し
            base.GetResponse();
        }
    }
    #endregion

    #region 構築情報更新API
    /// <summary>
    /// 構築情報更新API
    /// 構築情報の登録と更新
    /// </summary>
    internal class UpdateConstruction : RegisterConstruction
    {
        /// <summary>タグ名 システム更新日</summary>
        protected const string TagSystemUpdateDate = "SystemUpdateDate";

        /// <summary>更新日付</summary>
        private DateTime updateTime = DateTime.Now;

        /// <summary>
        /// サービス名を返す。
        /// </summary>
        protected override string       ServiceName   { get { return "UpdateConstruction"; } }

        /// <summary>
        /// Starts as the time this object was created. It changes only if a SystemUpdateDate
        /// element is parsed before any failing status.
        /// </summary>
        public DateTime UpdateTime { get { return updateTime; } }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public UpdateConstruction()
            : base()
        {
        }

        /// <summary>
        /// サービスへのリクエスト文字列を作成する。
        /// </summary>
        /// <returns>サービスに渡すリクエスト文字列</returns>
        protected override string GetServiceUrl()
        {
            //--- 親のServiceUrlの呼び出し
            string url = base.GetServiceUrl();

            // Adds constructionId, which the parent leaves out. With constructId 9, the URL ends
            // "&constructionId=9".
            if (constructId != 0)
                url = string.Format("{0}&constructionId={1}", url, constructId);

            return url;
        }

        /// <summary>
        /// サービスにリクエストを送信する。
        /// </summary>
        public override void PostRequest()
        {
            //--- 初期設定
            status = StatusCode.Application;
            // constructId must be set here, and the base call then also requires construction.
            ClearContents(true);

            //--- チェック
            if (constructId == 0)
                return;

            //--- 親の呼び出し
            base.PostRequest();
        }

        /// <summary>
        /// 受信したレスポンス情報を内部メンバに読み込む。
        /// 同時にステータスのチェック等も行う。
        /// </summary>
        public override void GetResponse()
        {
            // Replaces the parent's parse. The Id element is not read, so constructId keeps the
            // value sent, and only status and SystemUpdateDate are taken.
            FileStream fr = null;

            try
            {
                //--- レスポンス情報をファイルから読み込み
                fr = new FileStream(ResponseFileName, FileMode.Open);
                XmlReader reader = new XmlTextReader(fr);

                while (reader.Read())
                {
                    //--- 情報取得
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.LocalName == ServiceName)
                            GetVersion(reader);
                        else if (reader.LocalName == TagStatus)
                        {
                            status = Read(reader, TagStatus, Status);
                            // Stops at a non-Success status. An update date read before it is
                            // kept.
                            if (status != StatusCode.Success)
                                break;
                        }
                        else if (reader.LocalName == TagSystemUpdateDate) updateTime = Read(reader, TagSystemUpdateDate, updateTime);
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (ArgumentException)
            {
            }
            catch (XmlException)
            {
                // Malformed XML sets StatusCode.Xml.
                status = StatusCode.Xml;
            }
            finally
            {
                // Closes the reply file on every exit path.
                if (fr != null)
                    fr.Close();
            }
        }
    }
    #endregion
    #region オブジェクトファイル削除API
    /// <summary>
    /// オブジェクトファイル削除API
    /// オブジェクトファイルの削除
    /// </summary>
    internal class DeleteObjectFile : Service
    {
        /// <summary>タグ名 ファイルID</summary>
        protected const string TagFileId = "Id";

        /// <summary>ファイルID</summary>
        protected uint   fileId;

        /// <summary>
        /// サービス名を返す。
        /// </summary>
        protected override string ServiceName   { get { return "DeleteObjectFile"; } }

        /// <summary>ファイルID</summary>
        public uint FileId { get { return fileId; } set { fileId = value; } }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DeleteObjectFile()
        {
            // Zero means no file. The parameter is omitted and PostRequest sends nothing.
            fileId = 0;
        }

        /// <summary>
        /// サービスへのリクエスト文字列を作成する。
        /// </summary>
        /// <returns>サービスに渡すリクエスト文字列</returns>
        protected override string GetServiceUrl()
        {
            // With fileId 40, the URL ends "&objectFileId=40".
            string url = base.GetServiceUrl();

            if (fileId != 0)
                url = string.Format("{0}&objectFileId={1}", url, fileId);

            return url;
        }

        /// <summary>
        /// サービスにリクエストを送信する。
        /// </summary>
        public override void PostRequest()
        {
            //--- 初期設定
            status = StatusCode.Application;
            // Reset first, so a zero fileId leaves StatusCode.Application.
            ClearContents(true);

            //--- チェック
            if (fileId == 0)
                return;

            //--- サービスにリクエスト送信
            try
            {
                // A GET download, like the other deletions.
                WebClient web = new WebClient();
                web.Proxy = CreateWebProxy();
                web.DownloadFile(GetServiceUrl(), ResponseFileName);
            }
            catch (WebException we)
            {
                // Network errors go to the caller.
                throw we;
            }
            catch (NotSupportedException ne)
            {
                throw ne;
            }
        }

        /// <summary>
        /// 受信したレスポンス情報を内部メンバに読み込む。
        /// 同時にステータスのチェック等も行う。
        /// </summary>
        public override void GetResponse()
        {
            // Reads status and an Id element that overwrites fileId with the value in the reply.
            FileStream fr = null;

            try
            {
                //--- レスポンス情報をファイルから読み込み
                fr = new FileStream(ResponseFileName, FileMode.Open);
                XmlReader reader = new XmlTextReader(fr);

                while (reader.Read())
                {
                    //--- 情報取得
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.LocalName == ServiceName)
                            GetVersion(reader);
                        else if (reader.LocalName == TagStatus)
                        {
                            status = Read(reader, TagStatus, Status);
                            // Stops at a non-Success status, keeping any Id read before it.
                            if (status != StatusCode.Success)
                                break;
                        }
                        else if (reader.LocalName == TagFileId) fileId = Read(reader, TagFileId, fileId);
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (ArgumentException)
            {
            }
            catch (XmlException)
            {
                // Malformed XML sets StatusCode.Xml.
                status = StatusCode.Xml;
            }
            finally
            {
                // Closes the reply file on every exit path.
                if (fr != null)
                    fr.Close();
            }
        }
    }
    #endregion
}
