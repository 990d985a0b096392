/*
 * The texts of the certificate tool: the gateway's settings keys and nodes (Gateway.exe.config),
 * the two tools' names, arguments and output markers, the splash resource, and log and error lines.
 */
namespace CertBinding.Resources
{
    /// <summary>
    /// Returns each text of the tool as a constant from a parameterless method, so every caller
    /// gets the same string from one place and no method keeps state or reads anything. The XPath
    /// texts address the gateway's XML settings file. The command-line templates drive the two
    /// external tools, and the texts holding {0}, {1} or {2} are composite formats for
    /// string.Format, which fills them by index.
    /// </summary>
    public static class StringTable
    {
        public static string GetString0() { return "unknown"; }
        public static string GetString1() { return "Host"; }
        public static string GetString2() { return "localhost"; }
        public static string GetString3() { return "LogPath"; }
        public static string GetString4() { return "logs"; }
        public static string GetString5() { return "LogFileName"; }
        public static string GetString6() { return "gateway.log"; }
        public static string GetString7() { return "Enabled"; }
        public static string GetString8() { return "true"; }
        public static string GetString9() { return "false"; }
        public static string GetString10() { return "Port"; }
        public static string GetString11() { return "ServerHost"; }
        public static string GetString12() { return "localhost"; }
        public static string GetString13() { return "HtmlPath"; }
        public static string GetString14() { return "html"; }
        public static string GetString15() { return "ServerPort"; }
        public static string GetString16() { return "SessionTimeout"; }
        public static string GetString17() { return "OperatorPassword"; }
        public static string GetString18() { return ""; }
        public static string GetString19() { return "ImagePath"; }
        public static string GetString20() { return "images"; }
        public static string GetString21() { return "ServiceInstalled"; }
        public static string GetString22() { return "true"; }
        public static string GetString23() { return ""; }
        public static string GetString24() { return ""; }
        public static string GetString25() { return "Gateway"; }
        public static string GetString26() { return ".config"; }
        public static string GetString27() { return "Cannot load the settings: "; }
        public static string GetString28() { return "Cannot save the settings: "; }
        /// <summary>
        /// Absolute XPath from the document root; the key lookup below is relative to the node it
        /// selects.
        /// </summary>
        public static string GetString29() { return "/configuration/appSettings"; }
        public static string GetString30() { return "The settings file has no appSettings section."; }
        public static string GetString31() { return "add[@key='{0}']"; }
        public static string GetString32() { return "value"; }
        public static string GetString33() { return "No setting named {0}."; }
        public static string GetString34() { return "add"; }
        public static string GetString35() { return "key"; }
        public static string GetString36() { return "Cannot write the setting {0}."; }
        public static string GetString37() { return "No node at {0}."; }
        public static string GetString38() { return "file"; }
        public static string GetString39() { return "The node has no file element."; }
        /// <summary>
        /// Selects a log4net appender element by its name attribute; the path of its log file sits
        /// in the child element named by the "file" text.
        /// </summary>
        public static string GetString40() { return "/configuration/log4net/appender[@name='ErrorLog']"; }
        public static string GetString41() { return "/configuration/log4net/appender[@name='AccessLog']"; }
        public static string GetString42() { return "No node at {0} to write to."; }
        /// <summary>
        /// The indices run opposite to the text order, so the first argument given to string.Format
        /// is the node and the second the value written to it.
        /// </summary>
        public static string GetString43() { return "Cannot write {1} to {0}."; }
        public static string GetString44() { return "/configuration/allowedHosts"; }
        public static string GetString45() { return "/configuration/configSections"; }
        public static string GetString46() { return "section"; }
        public static string GetString47() { return "name"; }
        public static string GetString48() { return "allowedHosts"; }
        public static string GetString49() { return "type"; }
        /// <summary>
        /// The .NET configuration system skips a section declared in configSections with this
        /// handler type, so a custom allowedHosts element does not make loading the settings fail.
        /// </summary>
        public static string GetString50() { return "System.Configuration.IgnoreSectionHandler"; }
        public static string GetString51() { return "/configuration"; }
        public static string GetString52() { return ""; }
        public static string GetString53() { return "Cannot create the allowed hosts section."; }
        public static string GetString54() { return "Cannot add the host {0}."; }
        public static string GetString55() { return "localhost"; }
        public static string GetString56() { return "8080"; }
        public static string GetString57() { return "8025"; }
        public static string GetString58() { return "http"; }
        public static string GetString116() { return ""; }
        public static string GetString275() { return "runas"; }
        /// <summary>
        /// Resource key that the Windows Forms designer uses for a form's background image, looked
        /// up in the resources named by the next text.
        /// </summary>
        public static string GetString279() { return "$this.BackgroundImage"; }
        public static string GetString280() { return "SplashForm"; }
        public static string GetString281() { return "Certificate installer for port {0} and name {1}"; }
        public static string GetString282() { return "MakeCert.exe"; }
        public static string GetString283() { return "HttpCfg.exe"; }
        /// <summary>
        /// Builds a distinguished name from one common name, e.g. "gateway01" gives CN=gateway01.
        /// </summary>
        public static string GetString284() { return "CN={0}"; }
        public static string GetString285() { return "GatewayRoot.cer"; }
        public static string GetString286() { return "CN={0}"; }
        public static string GetString287() { return "Gateway Root CA"; }
        public static string GetString288() { return "Found the root certificate {0}"; }
        public static string GetString289() { return "No root certificate in the store"; }
        public static string GetString290() { return "Found {0} in {1}"; }
        public static string GetString291() { return "No certificate for the subject in the store"; }
        public static string GetString292() { return "Removing {0}"; }
        public static string GetString293() { return "No certificate for the subject was removed"; }
        public static string GetString294() { return "Removing the root certificate {0}"; }
        public static string GetString295() { return "No root certificate was removed"; }
        /// <summary>
        /// MakeCert arguments for a self-signed root (-r) with an exportable key (-pe); {1} appears
        /// twice, so the key file is the certificate file's name plus ".pvk", e.g. GatewayRoot.cer
        /// gives GatewayRoot.cer.pvk.
        /// </summary>
        public static string GetString296() { return "-r -pe -n \"{0}\" -sv \"{1}.pvk\" \"{1}\""; }
        /// <summary>
        /// The placeholders are in reverse order, unlike the other "Running" texts, so here the
        /// second argument is printed first.
        /// </summary>
        public static string GetString297() { return "Running {1} {0}"; }
        public static string GetString298() { return "succeeded"; }
        public static string GetString299() { return "Making the root certificate failed: {0}"; }
        public static string GetString300() { return "The certificate tool failed: {0}"; }
        public static string GetString301() { return "Adding {0} to the store {1}"; }
        public static string GetString302() { return "Store closed"; }
        public static string GetString303() { return ""; }
        public static string GetString304() { return "Binding the certificate"; }
        /// <summary>
        /// Binds all addresses on port {0}, written as *:port, to the certificate whose hash is
        /// {1}.
        /// </summary>
        public static string GetString305() { return "set ssl -i *:{0} -h {1}"; }
        public static string GetString306() { return "Binding tool: {0}"; }
        public static string GetString307() { return "query ssl -i *:{0}"; }
        /// <summary>
        /// Matches the address line that the binding tool prints for a query, indent included, e.g.
        /// port 443 gives "    IP      : *:443".
        /// </summary>
        public static string GetString308() { return "    IP      : *:{0}"; }
        public static string GetString309() { return "Bound: {0}"; }
        /// <summary>
        /// Marker before the certificate hash in the query output, written without the output's
        /// leading indent.
        /// </summary>
        public static string GetString310() { return "Hash    : "; }
        public static string GetString311() { return " "; }
        public static string GetString312() { return "IP      : "; }
        public static string GetString313() { return "Bound to the current certificate: {0}"; }
        public static string GetString314() { return "Running {0} {1}"; }
        public static string GetString315() { return "The port has no binding to remove."; }
        /// <summary>
        /// Unlike set and query, this adds no *: prefix, so {0} must already be the whole address,
        /// such as *:443.
        /// </summary>
        public static string GetString316() { return "delete ssl -i {0}"; }
        /// <summary>
        /// The issuer key file name is fixed and must equal the root certificate's file name plus
        /// ".pvk". {2} goes directly in front of it, so it must be empty or a folder path that ends
        /// in a separator.
        /// </summary>
        public static string GetString317() { return "-pe -n \"{0}\" -ss My -sr LocalMachine -in \"{1}\" -is My -ir LocalMachine -iv \"{2}GatewayRoot.cer.pvk\""; }
        public static string GetString318() { return "Running {0} {1}"; }
        public static string GetString319() { return "Making the server certificate failed: {0}"; }
        public static string GetString320() { return "CertBinding"; }
    }
}
