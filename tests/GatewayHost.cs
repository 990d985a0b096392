/*
 * Runs a private gateway for each test and exchanges HTTP with it. The constructor copies bin/
 * into a fresh temp folder, takes a database from StandIn.NewDatabase, picks a free loopback port
 * and writes it, with any changes from the caller, into the copied config; it then starts the
 * console gateway and polls until the port answers. Send makes one exchange using the shared
 * CookieContainer; Command builds the form that JSON commands use and unwraps the answer; Logon
 * stores the session value that later commands send. Dispose asks the gateway to quit, then
 * deletes the folder and the database. Start and Run also serve tests that launch the gateway with
 * other arguments, whose output collects in Output.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;
using Newtonsoft.Json.Linq;

namespace Tests
{
    // The gateway started as a user starts it (`mono Gateway.exe -console` in a terminal, here one made
    // by `script`), from a copy of bin/ with its own seeded database, free port, temp folder and config.
    sealed class GatewayHost : IDisposable
    {
        public readonly string Dir = Path.Combine(Path.GetTempPath(), "gw-" + Guid.NewGuid().ToString("N"));
        public readonly string Database;
        public readonly int Port;
        readonly StringBuilder output = new StringBuilder();
        readonly Process process;
        public CookieContainer Cookies = new CookieContainer();
        /// <summary>
        /// Empty until Logon, so commands sent before it carry an empty session value.
        /// </summary>
        public string Session = "";

        /// <summary>
        /// configure runs after Port is set, so a caller can override any setting; with start false
        /// the process stays null, Dispose only removes files, and the caller may Start or Run the
        /// gateway later.
        /// </summary>
        public GatewayHost(Action<XmlDocument> configure = null, bool start = true)
        {
            Copy(StandIn.Bin, Dir);
            Database = StandIn.NewDatabase();
            // Port 0 lets the system choose a free port; the listener is stopped at once so the
            // gateway can bind it.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Configure(config =>
            {
                Setting(config, "Port", Port.ToString());
                if (configure != null)
                    configure(config);
            });
            if (!start)
                return;
            process = Start("-console");
            WaitForPort();
        }

        public void WaitForPort()
        {
            // Polls every 100 ms for up to 30 s and returns without error on timeout or when the
            // gateway has exited, so a gateway that failed to start shows up in later asserts.
            for (int i = 0; i < 300 && !Answers(); i++)
                Thread.Sleep(100);
        }

        public string Output
        {
            // Output lines arrive on another thread through OutputDataReceived, so reads take the
            // same lock as the writes.
            get { lock (output) return output.ToString(); }
        }

        public string Url(string path)
        {
            return "http://localhost:" + Port + path;
        }

        public void Configure(Action<XmlDocument> change)
        {
            // The copied config is edited in place, so a change takes effect the next time the
            // gateway starts.
            string file = Path.Combine(Dir, "Gateway.exe.config");
            XmlDocument config = new XmlDocument();
            config.Load(file);
            change(config);
            config.Save(file);
        }

        public static void Setting(XmlDocument config, string key, string value)
        {
            ((XmlElement)config.SelectSingleNode("/configuration/appSettings/add[@key='" + key + "']")).SetAttribute("value", value);
        }

        // Runs the gateway with the argument in a terminal (in the time zone given); its output is collected in Output.
        public Process Start(string argument, string zone = null)
        {
            // script runs the command in a pseudo-terminal: -q suppresses its own messages, -f
            // flushes after each write, -e passes on the child's exit code, and /dev/null discards
            // the typescript file.
            ProcessStartInfo info = new ProcessStartInfo("script", "-qfec \"mono Gateway.exe " + argument + "\" /dev/null");
            info.WorkingDirectory = Dir;
            info.UseShellExecute = false;
            // Stdin is redirected so that Dispose can send the quit key.
            info.RedirectStandardInput = true;
            info.RedirectStandardOutput = true;
            // The gateway reads its database path from OEM_CLIENT_DB, so each host uses its own
            // copy.
            info.EnvironmentVariables["OEM_CLIENT_DB"] = Database;
            info.EnvironmentVariables["TMPDIR"] = Dir;
            if (zone != null)
                info.EnvironmentVariables["TZ"] = zone;
            Process started = Process.Start(info);
            // At the end of the stream Data is null, which appends an empty line.
            started.OutputDataReceived += (sender, e) => { lock (output) output.AppendLine(e.Data); };
            started.BeginOutputReadLine();
            return started;
        }

        public string Run(string argument)
        {
            using (Process run = Start(argument))
                run.WaitForExit();
            // The pause lets the last asynchronously delivered lines arrive; the text returned
            // includes output from every earlier Start on this host.
            Thread.Sleep(100);
            return Output;
        }

        bool Answers()
        {
            // An exited process counts as an answer so that WaitForPort stops waiting.
            if (process != null && process.HasExited)
                return true;
            try
            {
                string body;
                // Any response, even an error status, shows the port is up; only a WebException
                // without a response, such as a refused connection or a timeout, reads as not yet
                // up.
                Send("GET", "/", null, out body);
                return true;
            }
            catch (WebException)
            {
                return false;
            }
        }

        // One HTTP exchange; the status, Location header (redirects are not followed) and body.
        public HttpWebResponse Send(string method, string path, string form, out string body)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(Url(path));
            request.Method = method;
            request.AllowAutoRedirect = false;
            request.CookieContainer = Cookies;
            request.Timeout = 30000;
            if (form != null)
            {
                byte[] bytes = Encoding.UTF8.GetBytes(form);
                request.ContentType = "application/x-www-form-urlencoded";
                using (Stream stream = request.GetRequestStream())
                    stream.Write(bytes, 0, bytes.Length);
            }
            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException e) when (e.Response != null)
            {
                response = (HttpWebResponse)e.Response;
            }
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                body = reader.ReadToEnd();
            return response;
        }

        // A JSON command: command name and p1, p2 ... values; the answer's DataSet as JSON.
        public JObject Command(string command, params string[] values)
        {
            // The values are escaped and numbered from 1, so Command("c", "a", "b") adds
            // "&p1=a&p2=b"; the command name and Session are added unescaped.
            StringBuilder form = new StringBuilder("target=t&command=" + command + "&session=" + Session);
            for (int i = 0; i < values.Length; i++)
                form.Append("&p" + (i + 1) + "=" + Uri.EscapeDataString(values[i]));
            string body;
            Send("POST", "/", form.ToString(), out body);
            int open = body.IndexOf('(');
            // Keeps the text between the first '(' and the last character: for "f({\"T\":1})",
            // open is 1 and Substring(2, 7) gives {"T":1}. The body must end right after the
            // closing parenthesis.
            return JObject.Parse(body.Substring(open + 1, body.Length - open - 2));
        }

        // The rows of the answer's first table.
        public static JArray Rows(JObject result)
        {
            // The first property of the answer is its first table; the cast throws if that
            // property is not an array.
            return (JArray)((JProperty)result.First).Value;
        }

        // The result code of an answer; null for an answer with data.
        public static int? Code(JObject result)
        {
            // Needs at least one row; a row without Code gives null.
            return (int?)Rows(result)[0]["Code"];
        }

        // Logs on with the log-on command; the session cookie is kept for later requests.
        public JObject Logon(string name = "Engineer", string password = "secret")
        {
            JObject result = Command("crc.logon", name, password);
            // The session value is the Format of Table1's first row.
            Session = (string)result["Table1"][0]["Format"];
            return result;
        }

        internal static void Copy(string from, string to)
        {
            // File.Copy throws if a target file exists, so the target must be a fresh folder.
            Directory.CreateDirectory(to);
            foreach (string file in Directory.GetFiles(from))
                File.Copy(file, Path.Combine(to, Path.GetFileName(file)));
            foreach (string folder in Directory.GetDirectories(from))
                Copy(folder, Path.Combine(to, Path.GetFileName(folder)));
        }

        public void Dispose()
        {
            if (process != null)
            {
                // "q" on stdin asks the console gateway to quit; it gets 20 s before Kill, and the
                // final WaitForExit waits for the killed process to end.
                if (!process.HasExited)
                    process.StandardInput.Write("q");
                if (!process.WaitForExit(20000))
                    process.Kill();
                process.WaitForExit();
            }
            // A short pause before the folder and the database are deleted, after the gateway has
            // exited.
            Thread.Sleep(100);
            Directory.Delete(Dir, true);
            File.Delete(Database);
        }
    }
}
