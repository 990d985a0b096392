/*
 * Creates, installs, finds, removes and binds SSL certificates for one port by combining the
 * LocalMachine personal certificate store with two external command-line tools, both run through
 * one shared Process. The constructor fixes the tool paths, the certificate subject and a
 * temporary root-certificate file. Each tool method then sets FileName and Arguments on the shared
 * process and calls RunProcess. GenerateCertificateFile writes the temporary file that
 * InstallCertificate loads into the store and then deletes. Binding and the bound-hash check
 * depend on a store certificate whose subject contains the instance subject. Store lookups match
 * subjects either exactly against a fixed name or by substring against the instance subject.
 */
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Diagnostics;
using log4net;

namespace CertBinding
{
    public class CertificateInstaller
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(Resources.StringTable.GetString320());

        private string certificateSubject;
        private string makeCertPath;
        private string httpCfgPath;
        private string rootCertificateFile;
        /// <summary>
        /// Shared by every tool call. StartInfo keeps the last FileName and Arguments, so each
        /// caller must set both before RunProcess, and calls on one instance must not overlap.
        /// </summary>
        private Process process;
        /// <summary>
        /// Formatted into every query, bind and expected-output string, so one instance only ever
        /// manages a single port.
        /// </summary>
        private int port;

        public CertificateInstaller(int port, string certificateName)
        {
            log.DebugFormat(Resources.StringTable.GetString281(), port, certificateName);

            this.port = port;

            process = new Process();

            // Redirecting standard output lets RunProcess return the tool's text for success
            // checks and parsing, and redirection requires UseShellExecute to be false.
            process.StartInfo.UseShellExecute = false;
            process.StartInfo.RedirectStandardOutput = true;

            // we don't want to see the Process Window
            process.StartInfo.CreateNoWindow = true;

            process.StartInfo.Verb = Resources.StringTable.GetString275();

            String location = AppDomain.CurrentDomain.BaseDirectory;
            // Tool paths are built from the application base directory, so they do not depend on
            // the current working directory.
            makeCertPath = location + Resources.StringTable.GetString282();
            httpCfgPath = location + Resources.StringTable.GetString283();

            // Double quotes are stripped from the name before it becomes the subject, which is
            // later formatted into tool arguments. A null name is formatted as empty.
            certificateSubject = String.Format(Resources.StringTable.GetString284(), certificateName == null ? null : certificateName.Replace("\"", String.Empty));

            // GenerateCertificateFile writes this file, and InstallCertificate reads it and then
            // deletes it.
            rootCertificateFile = Path.GetTempPath() + Resources.StringTable.GetString285();
        }

        public bool HasCertificate()
        {
            // Only an exact subject match against the fixed name (GetString286 formatted with
            // GetString287) counts, whatever certificateName the constructor received.
            X509Store store = new X509Store(StoreName.My, StoreLocation.LocalMachine);
            bool found = false;

            try
            {
                store.Open(OpenFlags.ReadOnly);

                X509Certificate2Collection certificates = store.Certificates;

                if (certificates.Count > 0)
                {
                    string CN = String.Format(Resources.StringTable.GetString286(), Resources.StringTable.GetString287());

                    foreach (X509Certificate2 certificate in certificates)
                    {
                        if (certificate.Subject.Equals(CN))
                        {
                            found = true;
                            log.DebugFormat(Resources.StringTable.GetString288(), CN);
                            break;
                        }
                    }
                }

                if (found == false)
                {
                    log.Debug(Resources.StringTable.GetString289());
                }
            }
            finally
            {
                // Closing in finally releases the store even when Open or the enumeration throws.
                store.Close();
            }

            return found;

        }


        public bool ContainsCertificateSubject()
        {
            // Unlike HasCertificate, this matches by substring against the instance subject, so
            // any longer subject containing it also counts. The search stops at the first hit.
            X509Store store = new X509Store(StoreName.My, StoreLocation.LocalMachine);
            bool found = false;

            try
            {
                store.Open(OpenFlags.ReadOnly);

                X509Certificate2Collection certificates = store.Certificates;

                if (certificates.Count > 0)
                {
                    foreach (X509Certificate2 certificate in certificates)
                    {
                        String subject = certificate.Subject;
                        if (subject.Contains(certificateSubject))
                        {
                            found = true;
                            log.DebugFormat(Resources.StringTable.GetString290(), certificateSubject, subject);
                            break;
                        }
                    }
                }

                if (found == false)
                {
                    log.Debug(Resources.StringTable.GetString291());
                }
            }
            finally
            {
                store.Close();
            }

            return found;
        }

        public void RemoveCertificate()
        {
            // Removes every certificate whose subject contains the instance subject, not only the
            // first one.
            X509Store store = new X509Store(StoreName.My, StoreLocation.LocalMachine);
            bool removed = false;

            try
            {
                store.Open(OpenFlags.ReadWrite);

                X509Certificate2Collection certificates = new X509Certificate2Collection(store.Certificates);

                if (certificates.Count > 0)
                {
                    foreach (X509Certificate2 cert in certificates)
                    {
                        if (cert.Subject.Contains(certificateSubject))
                        {
                            log.DebugFormat(Resources.StringTable.GetString292(), cert);
                            store.Remove(cert);
                            removed = true;
                        }
                    }
                }
            }
            finally
            {
                // The warning sits in finally, so it is also logged when opening or removing
                // throws before anything was removed.
                if (removed == false)
                {
                    log.Warn(Resources.StringTable.GetString293());
                }
                store.Close();
            }

        }

        /// <summary>
        /// Deletes the certificates with the generated subject from the Local Machine store.
        /// </summary>
        public void RemoveMatchingCertificates()
        {
            X509Store store = new X509Store(StoreName.My, StoreLocation.LocalMachine);

            bool removed = false;

            try
            {
                store.Open(OpenFlags.ReadWrite);

                X509Certificate2Collection certificates = store.Certificates;

                if (certificates.Count > 0)
                {

                    // Uses the same fixed, exact-match name as HasCertificate rather than the
                    // instance subject.
                    string CN = String.Format(Resources.StringTable.GetString286(), Resources.StringTable.GetString287());

                    // Matches are gathered first and then removed in a single RemoveRange call.
                    X509Certificate2Collection matches = new X509Certificate2Collection();

                    foreach (X509Certificate2 certificate in certificates)
                    {
                        if (certificate.Subject.Equals(CN))
                        {
                            log.DebugFormat(Resources.StringTable.GetString294(), certificate);
                            matches.Add(certificate);

                        }

                    }

                    if (matches.Count > 0)
                    {
                        store.RemoveRange(matches);
                        removed = true;
                    }
                }
            }
            finally
            {
                if (removed == false)
                {
                    log.Warn(Resources.StringTable.GetString295());
                }
                store.Close();
            }
        }

        public void GenerateCertificateFile()
        {
            // Passes the fixed name and rootCertificateFile to the GetString282 tool, which must
            // write the file that InstallCertificate later loads.
            string arguments = String.Format(Resources.StringTable.GetString296(), String.Format(Resources.StringTable.GetString286(), Resources.StringTable.GetString287()), rootCertificateFile);

            log.DebugFormat(Resources.StringTable.GetString297(), arguments, Resources.StringTable.GetString282());

            process.StartInfo.FileName = makeCertPath;

            process.StartInfo.Arguments = arguments;

            string output = RunProcess();

            // Success is judged only by the lowercased output containing GetString298, and the
            // exit code is never read. Any other output is logged and becomes the exception
            // message.
            if (!output.ToLower().Contains(Resources.StringTable.GetString298()))
            {
                log.ErrorFormat(Resources.StringTable.GetString299(), output);

                throw new Exception(String.Format(Resources.StringTable.GetString300(), output));
            }
        }

        private string RunProcess()
        {
            // All of standard output is read before WaitForExit, because waiting first could stall
            // once the child fills the redirected pipe. Only stdout is captured, so text written
            // to stderr never reaches callers.
            process.Start();
            string output = process.StandardOutput.ReadToEnd();

            process.WaitForExit();

            return output;
        }

        public void InstallCertificate()
        {
            // GenerateCertificateFile must have run first for this file to exist. If Open or Add
            // throws, the exception skips the delete at the end and the temporary file stays in
            // place.
            X509Certificate2 certificate = new X509Certificate2(rootCertificateFile);
            X509Store store = new X509Store(StoreName.My, StoreLocation.LocalMachine);

            log.DebugFormat(Resources.StringTable.GetString301(), certificate.FriendlyName, store.Name);

            try
            {
                store.Open(OpenFlags.ReadWrite);
                store.Add(certificate);
            }
            finally
            {
                store.Close();
                log.Debug(Resources.StringTable.GetString302());
            }

            File.Delete(rootCertificateFile);
        }

        private string GetCertificateHash()
        {
            // Returns the hex thumbprint of the last store certificate whose subject contains the
            // instance subject, or the GetString303 default when none matches. With several
            // matches, the store's enumeration order decides which thumbprint wins.
            X509Store store = new X509Store(StoreName.My, StoreLocation.LocalMachine);
            string hash = Resources.StringTable.GetString303();

            try
            {
                store.Open(OpenFlags.ReadWrite);

                X509Certificate2Collection certificates = store.Certificates;

                if (certificates.Count > 0)
                {
                    foreach (X509Certificate2 certificate in certificates)
                    {
                        if (certificate.Subject.Contains(certificateSubject))
                        {
							hash = certificate.GetCertHashString();
                        }
                    }
                }
            }
            finally
            {
                store.Close();
            }

            return hash;
        }

        public bool BindSslCertificate()
        {
			log.Debug (Resources.StringTable.GetString304());

            string hash = GetCertificateHash();

            // A hash equal to GetString52 counts as no certificate: no tool is run and false is
            // returned.
            if (hash.Equals(Resources.StringTable.GetString52()))
            {
                return false;
            }
            else
            {

                process.StartInfo.FileName = httpCfgPath;
                // The port and thumbprint are formatted into the bind arguments. The output is
                // only logged, so true means the tool ran, not that the binding took effect.
                process.StartInfo.Arguments = String.Format(Resources.StringTable.GetString305(), port, hash);

                string output = RunProcess();

                log.DebugFormat(Resources.StringTable.GetString306(), output);

                return true;
            }

        }

        /// <summary>
        /// Determines whether an SSL binding exists for the port.
        /// </summary>
        /// <returns></returns>
        public bool IsSslBound()
        {
            // Queries the port's binding and reports it as bound only when the output begins with
            // the GetString308 text for that port. Any leading text before it yields false.
            process.StartInfo.FileName = httpCfgPath;
            process.StartInfo.Arguments = string.Format(Resources.StringTable.GetString307(), port);

            string output = RunProcess();

            bool bound = output.StartsWith( String.Format(Resources.StringTable.GetString308(), port ));

            log.DebugFormat(Resources.StringTable.GetString309(), bound);

            return bound;
        }

        /// <summary>
        /// Finds the certificate hash within the query output provided.
        /// </summary>
        /// <param name="aResult"></param>
        /// <returns></returns>
        private string ParseCertificateHash( string aResult )
        {
            // Returns GetString52 unless the GetString310 marker is found and a newline follows
            // it. The hash is then cut from the text before that newline, with GetString311
            // replaced by GetString116.
            string hash = Resources.StringTable.GetString52();

            int startIndex = aResult.IndexOf( Resources.StringTable.GetString310() );

            // The > 0 test also treats a marker at the very start of the output as missing. The
            // same applies to a newline directly after the marker.
            if( startIndex > 0 )
            {
                string hashSearch = aResult.Substring( startIndex + Resources.StringTable.GetString310().Length);

                int endIndex = hashSearch.IndexOf( System.Environment.NewLine );

                if( endIndex > 0 )
                {
                    hash = hashSearch.Substring( 0, endIndex  - 1).Replace( Resources.StringTable.GetString311(), Resources.StringTable.GetString116() );
                }
            }

            return hash;
        }

        /// <summary>
        /// Finds the bound address within the query output provided.
        /// </summary>
        /// <param name="aResult"></param>
        /// <returns></returns>
        private string ParseIpAddress( string aResult )
        {
            // Uses the same scan as ParseCertificateHash, but with marker GetString312 and no
            // replacement; GetString52 means none was found.
            string address = Resources.StringTable.GetString52();

            int startIndex = aResult.IndexOf( Resources.StringTable.GetString312() );

            if( startIndex > 0 )
            {
                string addressSearch = aResult.Substring( startIndex + Resources.StringTable.GetString312().Length);

                int endIndex = addressSearch.IndexOf( System.Environment.NewLine );

                if( endIndex > 0 )
                {
                    address = addressSearch.Substring( 0, endIndex  - 1);
                }
            }

            return address;
        }

        public bool IsBoundToCurrentCertificate()
        {

            process.StartInfo.FileName = httpCfgPath;
            process.StartInfo.Arguments = String.Format(Resources.StringTable.GetString307(), port);

            string output = RunProcess();

            // Both values are lowercased so the comparison ignores hex letter case between the
            // tool output and GetCertHashString.
            string boundHash = ParseCertificateHash( output ).ToLower();

            string currentHash = GetCertificateHash().ToLower();

            // Several certificates may match the subject,
            // therefore compare the actual hash retrieved

            bool matches = currentHash.Equals(boundHash);

            log.DebugFormat(Resources.StringTable.GetString313(), matches);

            return matches;
        }

        public void UnbindSsl()
        {

            process.StartInfo.FileName = httpCfgPath;
            // Deleting needs the bound address, so the port's binding is queried first and the
            // address is parsed from that output.
            process.StartInfo.Arguments = String.Format(Resources.StringTable.GetString307(), port );

            log.DebugFormat(Resources.StringTable.GetString314(), process.StartInfo.FileName, process.StartInfo.Arguments);

            string output = RunProcess();

            string address = ParseIpAddress(output);

            // If no address is found, an exception is thrown before any delete is run.
            if (address.Equals(Resources.StringTable.GetString52()))
            {
                throw new Exception(Resources.StringTable.GetString315());
            }
            else
            {

                // FileName still holds httpCfgPath from the query, so only Arguments changes. The
                // delete's output is discarded unchecked.
                process.StartInfo.Arguments = string.Format(Resources.StringTable.GetString316(), address);

                RunProcess();
            }
        }

        public void CreateServerCertificate()
        {
            process.StartInfo.FileName = makeCertPath;

            // Issues the server certificate with the instance subject, GetString287 and the temp
            // directory as arguments. GetCertificateHash later finds it through the same subject.
            String arguments = String.Format(Resources.StringTable.GetString317(), certificateSubject, Resources.StringTable.GetString287(), Path.GetTempPath());

            log.DebugFormat(Resources.StringTable.GetString318(), makeCertPath, arguments);

            process.StartInfo.Arguments = arguments;

            string output = RunProcess();

            // Uses the same output check as GenerateCertificateFile and throws with the tool's
            // text on failure.
            if (!output.ToLower().Contains(Resources.StringTable.GetString298()))
            {
                log.ErrorFormat(Resources.StringTable.GetString319(), output);

                throw new Exception(String.Format(Resources.StringTable.GetString300(), output));
            }
        }
    }
}
