// Stand-in for the Windows SDK certificate maker (makecert.exe) that the certificate tool runs
// from its own folder. It makes the certificates with openssl and keeps them in Mono's stores:
//   -r -n NAME -sv KEYFILE CERTFILE   a self-signed root: its key to KEYFILE (PEM), the
//                                     certificate to CERTFILE (DER)
//   -n NAME -in ISSUER -is STORE -ir LOCATION -iv KEYFILE -ss STORE -sr LOCATION
//                                     a certificate for NAME signed by the certificate CN=ISSUER
//                                     of that store with the key in KEYFILE, added with its private
//                                     key to the -ss/-sr store
// Other options (-pe) are accepted. Prints "Succeeded" as the real tool does.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using Mono.Security.Cryptography;
using Mono.Security.X509;

namespace MakeCert
{
    static class Program
    {
        static int Main(string[] args)
        {
            Dictionary<string, string> options = new Dictionary<string, string>();
            string output = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (!args[i].StartsWith("-"))
                    output = args[i];
                else
                    options[args[i]] = i + 1 < args.Length && !args[i + 1].StartsWith("-") ? args[++i] : "";
            }
            string subject = "/" + options["-n"].Replace(", ", "/");
            if (options.ContainsKey("-r"))
            {
                OpenSsl(null, "req -x509 -newkey rsa:2048 -nodes -days 3650 -subj \"{0}\" -keyout \"{1}\" -outform DER -out \"{2}\"", subject, options["-sv"], output);
            }
            else
            {
                string work = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(work);
                try
                {
                    System.Security.Cryptography.X509Certificates.X509Store issuers = new System.Security.Cryptography.X509Certificates.X509Store(options["-is"], Location(options["-ir"]));
                    issuers.Open(OpenFlags.ReadOnly);
                    X509Certificate2 issuer = issuers.Certificates.Find(X509FindType.FindBySubjectDistinguishedName, "CN=" + options["-in"], false)[0];
                    issuers.Close();
                    File.WriteAllBytes(Path.Combine(work, "issuer.cer"), issuer.RawData);
                    OpenSsl(work, "req -new -newkey rsa:2048 -nodes -subj \"{0}\" -keyout key.pem -out request.csr", subject);
                    OpenSsl(work, "x509 -req -in request.csr -CA issuer.cer -CAform DER -CAkey \"{0}\" -set_serial {1} -days 825 -outform DER -out server.cer", options["-iv"], DateTime.UtcNow.Ticks);
                    Mono.Security.X509.X509Certificate certificate = new Mono.Security.X509.X509Certificate(File.ReadAllBytes(Path.Combine(work, "server.cer")));
                    string key = Regex.Replace(File.ReadAllText(Path.Combine(work, "key.pem")), "-----[^-]+-----|\\s", "");
                    certificate.RSA = PKCS8.PrivateKeyInfo.DecodeRSA(new PKCS8.PrivateKeyInfo(Convert.FromBase64String(key)).PrivateKey);
                    // Mono keeps a store certificate's private key in its key-pair folder; Import puts it there.
                    X509Stores stores = Location(options["-sr"]) == StoreLocation.LocalMachine ? X509StoreManager.LocalMachine : X509StoreManager.CurrentUser;
                    stores.Open(options["-ss"], true).Import(certificate);
                }
                finally
                {
                    Directory.Delete(work, true);
                }
            }
            Console.WriteLine("Succeeded");
            return 0;
        }

        static StoreLocation Location(string name)
        {
            return (StoreLocation)Enum.Parse(typeof(StoreLocation), name);
        }

        static void OpenSsl(string folder, string format, params object[] values)
        {
            ProcessStartInfo start = new ProcessStartInfo("openssl", string.Format(format, values));
            start.UseShellExecute = false;
            start.RedirectStandardError = true;
            if (folder != null)
                start.WorkingDirectory = folder;
            using (Process process = Process.Start(start))
            {
                string error = process.StandardError.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                    throw new Exception(error);
            }
        }
    }
}
