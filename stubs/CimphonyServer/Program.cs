// Stand-in for the CIMPHONY cloud server, which cannot be reached here.
// It answers, on 127.0.0.1, the services that the add-in's CIMPHONY jobs and dialogs call, at
// <site URL>/ServiceScene/<ServiceName>/?customerId=…&loginId=…&loginPassword=…&accessType=1000&…
// (GET, or a multipart POST of a request XML), in the XML that the client classes read:
// <ServiceName Version="1.0"><Status>…</Status>…</ServiceName>.
// It keeps constructions, locks, boxes, box links and files with their data in memory, counts the used
// capacity and checks the account on every call. The account, capacity and constructions come from seed.xml.
// Usage: mono CimphonyServer.exe PORT [seed.xml]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml;
using ZENLANIX.Fleet.Cimphony;

namespace CimphonyServer
{
    public class Program
    {
        public static void Main(string[] args)
        {
            string seed = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "seed.xml");
            var server = new Server(seed);
            server.Start(int.Parse(args[0]));
            Console.WriteLine("CIMPHONY stand-in server: http://127.0.0.1:{0}/users/", args[0]);
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }
    }

    /// <summary>
    /// The stand-in server and its store
    /// </summary>
    public class Server
    {
        // status codes of the service (StatusCode in Service.cs)
        private const int Success = 0, Login = -100, Entry = -103, Assign = -104, PostFile = -105, Authority = -106, Capacity = -107;

        private class Lock
        {
            public string User;
            public DateTime Date;
        }

        private readonly object sync = new object();
        private readonly string contract;
        private readonly Dictionary<string, string> users = new Dictionary<string, string>();
        private readonly ulong capacity;
        private ulong used;
        private readonly string endDate;
        private readonly ConstructionList constructions = new ConstructionList();
        private readonly Dictionary<uint, Lock> locks = new Dictionary<uint, Lock>();
        private readonly BoxList boxes = new BoxList();
        private readonly BoxLinkList links = new BoxLinkList();
        private readonly ObjectFileList files = new ObjectFileList();
        private HttpListener listener;

        public Server(string seedPath)
        {
            var seed = new XmlDocument();
            seed.Load(seedPath);
            var account = (XmlElement)seed.SelectSingleNode("/CimphonySeed/Account");
            contract = account.GetAttribute("Contract");
            capacity = ulong.Parse(account.GetAttribute("AgreementCapacity"));
            used = ulong.Parse(account.GetAttribute("UsedCapacity"));
            endDate = account.GetAttribute("AvailableEndDate");
            foreach (XmlElement user in account.SelectNodes("User"))
            {
                users[user.GetAttribute("LoginId")] = user.GetAttribute("Password");
            }
            constructions.Read(ReaderAt(seed.SelectSingleNode("/CimphonySeed/ConstructionList").OuterXml, "ConstructionList"));
            foreach (XmlElement seedLock in seed.SelectNodes("/CimphonySeed/Lock"))
            {
                locks[uint.Parse(seedLock.GetAttribute("ConstructionId"))] = new Lock { User = seedLock.GetAttribute("LockUserName"), Date = DateTime.Parse(seedLock.GetAttribute("LockDate")) };
            }
        }

        /// <summary>
        /// Listens on 127.0.0.1:port and answers each request on a worker thread, one at a time
        /// </summary>
        public void Start(int port)
        {
            listener = new HttpListener();
            listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
            listener.Start();
            var thread = new System.Threading.Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = listener.GetContext();
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    Answer(context);
                }
            }) { IsBackground = true };
            thread.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Answer(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            int index = path.IndexOf("/ServiceScene/", StringComparison.Ordinal);
            string name = index < 0 ? "" : path.Substring(index + "/ServiceScene/".Length).Trim('/');
            byte[] body = null;
            try
            {
                var output = new MemoryStream();
                var settings = new XmlWriterSettings { Encoding = new UTF8Encoding(false) };
                using (XmlWriter writer = XmlWriter.Create(output, settings))
                {
                    writer.WriteStartElement(name);
                    writer.WriteAttributeString("Version", "1.0");
                    lock (sync)
                    {
                        if (!Serve(name, context.Request, writer))
                        {
                            context.Response.StatusCode = 404;
                        }
                    }
                    writer.WriteEndElement();
                }
                body = output.ToArray();
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("{0}: {1}", name, ex);
                context.Response.StatusCode = 500;
            }
            if (context.Response.StatusCode == 200 && body != null)
            {
                context.Response.ContentType = "text/xml; charset=utf-8";
                context.Response.OutputStream.Write(body, 0, body.Length);
            }
            context.Response.Close();
        }

        /// <summary>
        /// One service: writes Status first, then what the client class reads
        /// </summary>
        private bool Serve(string name, HttpListenerRequest request, XmlWriter writer)
        {
            var query = request.QueryString;
            string password;
            if (query["customerId"] != contract || query["loginId"] == null || !users.TryGetValue(query["loginId"], out password) || query["loginPassword"] != password)
            {
                return Status(writer, Login);
            }
            uint constructId = UInt(query, "constructionId");
            Construction construction = constructions.FirstOrDefault(c => c.Id == constructId);
            Lock current;
            switch (name)
            {
                case "CheckLogin":
                    return Status(writer, Success);

                case "GetAgreementCapacity":
                    Status(writer, Success);
                    writer.WriteElementString("AgreementCapacity", capacity.ToString());
                    writer.WriteElementString("UsedCapacity", used.ToString());
                    writer.WriteElementString("AvailableEndDate", endDate);
                    return true;

                case "GetLockConstruction":
                case "LockConstruction":
                case "UnLockConstruction":
                    if (construction == null)
                    {
                        return Status(writer, Entry);
                    }
                    locks.TryGetValue(constructId, out current);
                    if (name == "LockConstruction")
                    {
                        if (current != null && current.User != query["loginId"])
                        {
                            return Status(writer, Authority);
                        }
                        current = locks[constructId] = new Lock { User = query["loginId"], Date = DateTime.Now };
                    }
                    else if (name == "UnLockConstruction")
                    {
                        locks.Remove(constructId);
                        current = null;
                    }
                    Status(writer, Success);
                    writer.WriteElementString("LockFlg", (current != null).ToString());
                    writer.WriteElementString("LockUserName", current == null ? "" : current.User);
                    writer.WriteElementString("LockDate", current == null ? "" : current.Date.ToString("yyyy/MM/dd HH:mm:ss"));
                    return true;

                case "GetConstructionList":
                    Status(writer, Success);
                    writer.WriteStartElement("ConstructionList");
                    foreach (Construction each in constructions.Where(c => constructId == 0 || c.Id == constructId))
                    {
                        each.Write(writer);
                    }
                    writer.WriteEndElement();
                    return true;

                case "UpdateConstruction":
                    if (construction == null)
                    {
                        return Status(writer, Entry);
                    }
                    var posted = new Construction();
                    if (!ReadPosted(request, "Construction", posted.Read))
                    {
                        return Status(writer, PostFile);
                    }
                    posted.Id = constructId;
                    posted.SystemUpdateDate = DateTime.Now;
                    constructions[constructions.IndexOf(construction)] = posted;
                    Status(writer, Success);
                    writer.WriteElementString("SystemUpdateDate", posted.SystemUpdateDate.ToString("yyyy/MM/dd HH:mm:ss"));
                    return true;

                case "RegisterBox":
                    if (construction == null)
                    {
                        return Status(writer, Entry);
                    }
                    var box = new Box();
                    if (!ReadPosted(request, "Box", box.Read))
                    {
                        return Status(writer, PostFile);
                    }
                    box.BoxId = (uint)boxes.Count + 1;
                    box.ConstructId = constructId;
                    box.MenuId = UInt(query, "menuId");
                    box.SystemRegistDate = box.SystemUpdateDate = DateTime.Now;
                    boxes.Add(box);
                    Status(writer, Success);
                    writer.WriteElementString("Id", box.BoxId.ToString());
                    writer.WriteElementString("SystemUpdateDate", box.SystemUpdateDate.ToString("yyyy/MM/dd HH:mm:ss"));
                    return true;

                case "GetBoxList":
                case "GetBoxListByLinkId":
                    string linkId = query["linkId"];
                    uint menuId = UInt(query, "menuId");
                    Status(writer, Success);
                    writer.WriteStartElement("BoxList");
                    foreach (Box each in boxes.Where(b => b.ConstructId == constructId && (menuId == 0 || b.MenuId == menuId)
                        && (name == "GetBoxList" || string.Equals(b.LinkId, linkId, StringComparison.OrdinalIgnoreCase))))
                    {
                        each.Write(writer);
                    }
                    writer.WriteEndElement();
                    return true;

                case "RegisterBoxLinkList":
                    if (construction == null)
                    {
                        return Status(writer, Entry);
                    }
                    var postedLinks = new BoxLinkList();
                    if (!ReadPosted(request, "BoxLink", postedLinks.Read))
                    {
                        return Status(writer, PostFile);
                    }
                    foreach (BoxLink link in postedLinks)
                    {
                        link.BoxLinkId = (uint)links.Count + 1;
                        link.ConstructId = constructId;
                        link.LinkIdPrnt = link.LinkIdPrnt ?? query["linkIdParent"];
                        links.Add(link);
                    }
                    Status(writer, Success);
                    writer.WriteElementString("Id", query["linkIdParent"]);
                    return true;

                case "GetBoxLinkList":
                    Status(writer, Success);
                    writer.WriteStartElement("BoxLinkList");
                    foreach (BoxLink each in links.Where(l => l.ConstructId == constructId && string.Equals(l.LinkIdPrnt, query["linkIdParent"], StringComparison.OrdinalIgnoreCase)))
                    {
                        each.Write(writer);
                    }
                    writer.WriteEndElement();
                    return true;

                case "RegisterObjectFile":
                    Box owner = boxes.FirstOrDefault(b => b.BoxId == UInt(query, "boxId"));
                    if (owner == null)
                    {
                        return Status(writer, Assign);
                    }
                    var file = new ObjectFile();
                    if (!ReadPosted(request, "ObjectFile", file.Read))
                    {
                        return Status(writer, PostFile);
                    }
                    if (used + (ulong)file.Size > capacity)
                    {
                        return Status(writer, Capacity);
                    }
                    file.FileId = (uint)files.Count + 1;
                    file.BoxId = owner.BoxId;
                    files.Add(file);
                    used += (ulong)file.Size;
                    owner.FileNum++;
                    Status(writer, Success);
                    Info(file, false, false).Write(writer);
                    return true;

                case "GetObjectFileList":
                    bool thumb = string.Equals(query["includeThumbData"], "True", StringComparison.OrdinalIgnoreCase);
                    Status(writer, Success);
                    writer.WriteStartElement("ObjectFileList");
                    foreach (ObjectFile each in files.Where(f => f.BoxId == UInt(query, "boxId")))
                    {
                        Info(each, thumb, false).Write(writer);
                    }
                    writer.WriteEndElement();
                    return true;

                case "GetObjectFileInfo":
                    ObjectFile stored = files.FirstOrDefault(f => f.FileId == UInt(query, "objectFileId"));
                    if (stored == null)
                    {
                        return Status(writer, Assign);
                    }
                    Status(writer, Success);
                    Info(stored, true, true).Write(writer);
                    return true;
            }
            return false;
        }

        private static bool Status(XmlWriter writer, int status)
        {
            writer.WriteElementString("Status", status.ToString());
            return true;
        }

        private static uint UInt(System.Collections.Specialized.NameValueCollection query, string name)
        {
            uint value;
            return uint.TryParse(query[name], out value) ? value : 0;
        }

        /// <summary>
        /// A copy of a stored file, with or without its thumbnail and data
        /// </summary>
        private static ObjectFile Info(ObjectFile file, bool withThumb, bool withData)
        {
            return new ObjectFile
            {
                FileId = file.FileId, BoxId = file.BoxId, FileTypeId = file.FileTypeId, Name = file.Name, Extension = file.Extension,
                Size = file.Size, Main = file.Main, Free = file.Free, UpdateDate = file.UpdateDate, Delete = file.Delete,
                Thumb = withThumb ? file.Thumb : null, Data = withData ? file.Data : null,
            };
        }

        /// <summary>
        /// Reads the request XML that WebClient.UploadFile posts as multipart/form-data, at its first element named tag
        /// </summary>
        private static bool ReadPosted(HttpListenerRequest request, string tag, Action<XmlReader> read)
        {
            byte[] body;
            using (var memory = new MemoryStream())
            {
                request.InputStream.CopyTo(memory);
                body = memory.ToArray();
            }
            string type = request.ContentType ?? "";
            int at = type.IndexOf("boundary=", StringComparison.Ordinal);
            if (at >= 0)
            {
                byte[] boundary = Encoding.ASCII.GetBytes("\r\n--" + type.Substring(at + "boundary=".Length).Trim('"'));
                int start = IndexOf(body, Encoding.ASCII.GetBytes("\r\n\r\n"), 0) + 4;
                int end = IndexOf(body, boundary, start);
                if (start < 4 || end < 0)
                {
                    return false;
                }
                body = body.Skip(start).Take(end - start).ToArray();
            }
            XmlReader reader = ReaderAt(body, tag);
            if (reader == null)
            {
                return false;
            }
            read(reader);
            return true;
        }

        private static int IndexOf(byte[] data, byte[] pattern, int from)
        {
            for (int i = from; i <= data.Length - pattern.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j])
                {
                    j++;
                }
                if (j == pattern.Length)
                {
                    return i;
                }
            }
            return -1;
        }

        private static XmlReader ReaderAt(string xml, string tag)
        {
            return ReaderAt(Encoding.UTF8.GetBytes(xml), tag);
        }

        private static XmlReader ReaderAt(byte[] xml, string tag)
        {
            var reader = new XmlTextReader(new MemoryStream(xml)) { XmlResolver = null };
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element && reader.LocalName == tag)
                {
                    return reader;
                }
            }
            return null;
        }
    }
}
