// Stand-in for the update web service that CalnoLor's MainWindowPresenter.CheckForUpdates calls
// through WebServiceReference.ServicesSoapClient. The maker's service cannot be had, so this one
// answers the client's CheckUpdate request (SOAP 1.1, namespace http://updates.example/) from the
// latest version and the description that it is started with: UpdateAvailable when the latest
// version is newer than the request's currentVersion, with the description as NewVersionInfo. A
// request that it cannot read gets a SOAP fault.
//
// Start: dotnet run --project stubs/UpdateService -- LATEST_VERSION "DESCRIPTION" [PREFIX]
// (PREFIX defaults to http://localhost:8733/, the address in CalnoLor/App.config). It serves
// until Enter is pressed in its terminal, or, without one, until it is ended.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;

namespace UpdateService
{
    public sealed class UpdateServer : IDisposable
    {
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Contract = "http://updates.example/";

        private readonly HttpListener _listener = new HttpListener();
        private readonly Version _latestVersion;
        private readonly string _description;

        public UpdateServer(string prefix, Version latestVersion, string description)
        {
            _latestVersion = Plain(latestVersion);
            _description = description;
            _listener.Prefixes.Add(prefix);
        }

        public static void Main(string[] args)
        {
            Version latest = null;
            if (args.Length < 2 || !Version.TryParse(args[0], out latest))
            {
                Console.Error.WriteLine("usage: UpdateService LATEST_VERSION DESCRIPTION [PREFIX]");
                Environment.Exit(2);
            }
            var prefix = args.Length > 2 ? args[2] : "http://localhost:8733/";
            using (var server = new UpdateServer(prefix, latest, args[1]))
            {
                server.Start();
                Console.WriteLine("Update service listening on {0}; press Enter to stop.", prefix);
                // ReadLine returns null at once when standard input is closed (no terminal).
                if (Console.ReadLine() == null)
                {
                    Thread.Sleep(Timeout.Infinite);
                }
            }
        }

        public void Start()
        {
            _listener.Start();
            Task.Run(Serve);
        }

        private async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception err) when (err is HttpListenerException || err is ObjectDisposedException)
                {
                    return;
                }
                Answer(context);
            }
        }

        private void Answer(HttpListenerContext context)
        {
            XElement reply;
            try
            {
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                reply = CheckUpdate(XDocument.Parse(body));
                context.Response.StatusCode = 200;
            }
            catch (Exception err) when (err is XmlException || err is FormatException || err is ArgumentException || err is OverflowException)
            {
                reply = new XElement(Soap + "Fault",
                    new XElement("faultcode", "s:Client"),
                    new XElement("faultstring", err.Message));
                context.Response.StatusCode = 500;
            }
            var envelope = new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "s", Soap), new XElement(Soap + "Body", reply));
            var bytes = Encoding.UTF8.GetBytes(envelope.ToString(SaveOptions.DisableFormatting));
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        /// <summary>
        /// The answer to one request; it throws when the request holds no readable id and
        /// currentVersion.
        /// </summary>
        private XElement CheckUpdate(XDocument request)
        {
            var checkUpdate = request.Root?.Element(Soap + "Body")?.Element(Contract + "CheckUpdate")
                              ?? throw new FormatException("The request holds no CheckUpdate element.");
            Guid.Parse((string)checkUpdate.Element(Contract + "id") ?? string.Empty);
            var currentVersion = Plain(Version.Parse((string)checkUpdate.Element(Contract + "currentVersion") ?? string.Empty));

            var updateAvailable = _latestVersion > currentVersion;
            var result = new XElement(Contract + "CheckUpdateResult", new XElement(Contract + "UpdateAvailable", updateAvailable ? "true" : "false"));
            if (updateAvailable)
            {
                result.Add(new XElement(Contract + "NewVersionInfo", _description));
            }
            return new XElement(Contract + "CheckUpdateResponse", result);
        }

        /// <summary>
        /// The version with its missing parts as 0, so that 2.1.0 and 2.1.0.0 compare equal.
        /// </summary>
        private static Version Plain(Version version)
        {
            return new Version(version.Major, version.Minor, Math.Max(version.Build, 0), Math.Max(version.Revision, 0));
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
