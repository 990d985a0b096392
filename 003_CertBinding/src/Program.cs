/*
 * Start: shows the splash window while it binds a certificate to the gateway's port (port and
 * host name from the gateway's settings): makes and installs one when none is there, and re-binds
 * a binding that is not the current certificate. With one argument it unbinds the port and
 * removes the certificates. Exit status 0: the port is bound (with the argument: no longer bound).
 */
using System;
using System.Windows.Forms;

namespace CertBinding
{
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            AppSettings settings = AppSettings.GetInstance();
            CertificateInstaller installer = new CertificateInstaller(settings.GetPort(), settings.GetHostName());
            using (SplashForm splash = new SplashForm())
            {
                splash.Show();
                Application.DoEvents();
                if (args.Length == 1)
                {
                    if (installer.IsSslBound())
                    {
                        installer.UnbindSsl();
                    }
                    installer.RemoveCertificate();
                    installer.RemoveMatchingCertificates();
                    return installer.IsSslBound() ? 1 : 0;
                }
                if (!installer.HasCertificate())
                {
                    installer.GenerateCertificateFile();
                    installer.InstallCertificate();
                }
                if (!installer.ContainsCertificateSubject())
                {
                    installer.CreateServerCertificate();
                }
                if (installer.IsSslBound() && !installer.IsBoundToCurrentCertificate())
                {
                    installer.UnbindSsl();
                }
                return installer.IsSslBound() || installer.BindSslCertificate() ? 0 : 1;
            }
        }
    }
}
