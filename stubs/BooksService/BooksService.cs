// Stand-in for the online book search service: the volumes API (search by ISBN and volume
// detail records, JSON) and the web search results page, answered on 127.0.0.1 from a catalogue
// file in the shape the books library reads:
//   {"items": [{"id": "...", "selfLink": optional, "volumeInfo": {..., "industryIdentifiers":
//     [{"type": "ISBN_13", "identifier": "..."}]}, "listed": optional volumeInfo the search shows}]}
// A volume's address is its selfLink, else .../volumes/{id}; the detail record is found by id.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;

namespace BooksService
{
    public sealed class Server : MarshalByRefObject
    {
        private const string VolumesPath = "/books/v1/volumes";

        // The library's fixed addresses; RegisterPrefixes sends them to the running server.
        private static readonly string[] Prefixes = { "https://www.googleapis.com/", "http://www.google.de/" };

        private static int port;

        private readonly JavaScriptSerializer serializer = new JavaScriptSerializer();

        private HttpListener listener;

        private List<Dictionary<string, object>> items;

        /// <summary>Usage: BooksService.exe catalogue.json program.exe [args]</summary>
        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("Aufruf: mono BooksService.exe katalog.json programm.exe [argumente]");
                return 2;
            }

            Server server = new Server();
            server.Start(args[0]);
            try
            {
                // The program runs in its own domain, so its folder, entry assembly and .config are
                // its own; the prefixes are registered there.
                string program = Path.GetFullPath(args[1]);
                AppDomainSetup setup = new AppDomainSetup { ApplicationBase = Path.GetDirectoryName(program), ConfigurationFile = program + ".config" };
                AppDomain domain = AppDomain.CreateDomain(Path.GetFileName(program), null, setup);
                ((Server)domain.CreateInstanceFromAndUnwrap(typeof(Server).Assembly.Location, typeof(Server).FullName)).RouteTo(port);
                return domain.ExecuteAssembly(program, args.Skip(2).ToArray());
            }
            finally
            {
                server.Stop();
            }
        }

        /// <summary>Routes the library's fixed addresses to this process's running server.</summary>
        public static void RegisterPrefixes()
        {
            foreach (string prefix in Prefixes)
            {
                WebRequest.RegisterPrefix(prefix, new Redirect());
            }
        }

        /// <summary>Registers the prefixes in this object's domain, routed to the given port.</summary>
        public void RouteTo(int serverPort)
        {
            port = serverPort;
            RegisterPrefixes();
        }

        public void Start(string cataloguePath)
        {
            object catalogue = serializer.DeserializeObject(File.ReadAllText(cataloguePath));
            items = ((IEnumerable)((Dictionary<string, object>)catalogue)["items"]).OfType<Dictionary<string, object>>().ToList();

            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            HttpListener current = listener = new HttpListener();
            current.Prefixes.Add("http://127.0.0.1:" + port + "/");
            current.Start();
            new Thread(() =>
            {
                while (true)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = current.GetContext();
                    }
                    catch (Exception)
                    {
                        return; // stopped
                    }
                    Answer(context);
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Answer(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            // Unlike the real volumes search, which takes free text and keywords such as intitle:,
            // q is read here only as an ISBN: after "isbn:" and dashes are removed, a volume
            // matches only if one of its identifiers equals the rest exactly.
            string isbn = (context.Request.QueryString["q"] ?? string.Empty).Replace("isbn:", string.Empty).Replace("-", string.Empty);
            var hits = items.Where(item => Identifiers(item).Contains(isbn)).ToList();
            string body = null;
            string type = "application/json; charset=UTF-8";

            if (path == VolumesPath)
            {
                var list = new Dictionary<string, object> { { "kind", "books#volumes" }, { "totalItems", hits.Count } };
                if (hits.Count > 0)
                {
                    list["items"] = hits.Select(item => Volume(item, item.ContainsKey("listed") ? item["listed"] : item["volumeInfo"])).ToList();
                }
                body = serializer.Serialize(list);
            }
            else if (path.StartsWith(VolumesPath + "/"))
            {
                string id = Uri.UnescapeDataString(path.Substring(VolumesPath.Length + 1));
                var item = items.FirstOrDefault(i => Convert.ToString(i["id"]) == id);
                if (item != null)
                {
                    body = serializer.Serialize(Volume(item, item["volumeInfo"]));
                }
            }
            else if (path == "/search")
            {
                // Like the real page, each hit is linked twice (cover and title).
                StringBuilder page = new StringBuilder("<html><body>\n");
                foreach (var item in hits)
                {
                    string selfLink = SelfLink(item);
                    string link = "https://books.google.de/books?id=" + Uri.EscapeDataString(selfLink.Substring(selfLink.LastIndexOf('/') + 1)) + "&amp;";
                    page.Append("<div><a href=\"" + link + "printsec=frontcover\"><img alt=\"\"></a> <a href=\"" + link + "dq=isbn:" + isbn + "\">Buch</a></div>\n");
                }
                body = page.Append("</body></html>").ToString();
                type = "text/html; charset=UTF-8";
            }

            if (body == null)
            {
                context.Response.StatusCode = 404;
                body = string.Empty;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            context.Response.ContentType = type;
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private static Dictionary<string, object> Volume(Dictionary<string, object> item, object volumeInfo)
        {
            return new Dictionary<string, object> { { "kind", "books#volume" }, { "id", item["id"] }, { "selfLink", SelfLink(item) }, { "volumeInfo", volumeInfo } };
        }

        private static string SelfLink(Dictionary<string, object> item)
        {
            object selfLink;
            return item.TryGetValue("selfLink", out selfLink) ? Convert.ToString(selfLink) : "https://www.googleapis.com/books/v1/volumes/" + item["id"];
        }

        private static IEnumerable<string> Identifiers(Dictionary<string, object> item)
        {
            object identifiers;
            var volumeInfo = item["volumeInfo"] as Dictionary<string, object>;
            if (volumeInfo == null || !volumeInfo.TryGetValue("industryIdentifiers", out identifiers))
            {
                return Enumerable.Empty<string>();
            }
            return ((IEnumerable)identifiers).OfType<Dictionary<string, object>>().Select(i => Convert.ToString(i["identifier"]).Replace("-", string.Empty));
        }

        private sealed class Redirect : IWebRequestCreate
        {
            public WebRequest Create(Uri uri)
            {
                WebRequest request = WebRequest.CreateDefault(new Uri("http://127.0.0.1:" + port + uri.PathAndQuery));
                request.Proxy = null;
                return request;
            }
        }
    }
}
