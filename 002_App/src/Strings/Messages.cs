/*
 * Each member is a parameterless static method that returns text. That text is a literal, a path
 * built at call time, or text taken from another member or another class. Items such as {0} are
 * composite-format placeholders, so callers must supply at least as many arguments as the highest
 * index needs. Several texts appear word for word under more than one name, and some members only
 * forward to others. A wording change can therefore need edits in several places, while a change
 * to a forwarded target reaches every member that calls it.
 */
namespace Strings
{
    /// <summary>The gateway's texts: request and page names, parameter names, formats, log lines, SQL for the stand-in's database and column names.</summary>
    public static class Messages
    {
        /// <summary>
        /// The access-denied texts are plain sentences with no placeholders. Several of them, such
        /// as the view-access-levels sentence, recur under other names further down (EU, Eu,
        /// AccessLevelsAccessDenied), so each copy must be edited on its own.
        /// </summary>
        public static string AccessLevelAddAccessDenied() { return "You may not create access levels."; }
        public static string AccessLevelDeleteAccessDenied() { return "You may not delete access levels."; }
        public static string AccessLevelDetailsAccessDenied() { return "You may not view access level details."; }
        public static string AccessLevelsAccessDenied() { return "You may not view access levels."; }
        public static string AccessLevelsDenied() { return "You may not change access levels."; }
        /// <summary>
        /// The only placeholder takes the client address that was blocked. fi() further down
        /// returns exactly the same sentence under another name.
        /// </summary>
        public static string AddressBlockedFormat() { return "Too many failed log-ons from {0}; try again later."; }
        public static string AlarmsDenied() { return "You may not silence alarms."; }
        /// <summary>
        /// A single forward slash, the same text that dU() returns.
        /// </summary>
        public static string BX() { return "/"; }
        public static string BitSuffix() { return "-bit"; }
        /// <summary>
        /// {0} takes the parameter name and {1} the rejected raw value, which the format wraps in
        /// double quotes. With p3 and abc the sentence ends in: is not a relay setting: "abc".
        /// </summary>
        public static string CannotConvertToIOBoardRelaySetting() { return "Parameter {0} is not a relay setting: \"{1}\"."; }
        /// <summary>
        /// Unlike its neighbours, this format has only the {0} parameter name and does not echo the
        /// rejected value back.
        /// </summary>
        public static string CannotConvertToPair() { return "Parameter {0} is not a pair of numbers."; }
        public static string CannotConvertToTriple() { return "Parameter {0} is not a time slot: \"{1}\"."; }
        public static string CardAddAccessDenied() { return "You may not create cards."; }
        public static string CardDeleteAccessDenied() { return "You may not delete cards."; }
        public static string CardsDenied() { return "You may not change cards."; }
        public static string CardsForUserAccessDenied() { return "You may not view cards."; }
        public static string ClosingListenerMessage() { return "Closing the listener"; }
        public static string CodeColumn() { return "Code"; }
        /// <summary>
        /// Builds name=value followed by Path=/, which under the cookie rules makes the browser
        /// send the cookie with every request below the site root. A name s and value 42 give s=42;
        /// Path=/.
        /// </summary>
        public static string CookieFormat() { return "{0}={1}; Path=/"; }
        public static string CookieHeader() { return "Set-Cookie"; }
        /// <summary>
        /// Forwards to P(), which returns CookieHandler.SessionName, so the cookie name is set by
        /// that member rather than by a literal here.
        /// </summary>
        public static string CookieName() { return P(); }
        /// <summary>
        /// Names card type 7, the same literal that cD() writes into the CardType column of every
        /// vehicle registration row it returns.
        /// </summary>
        public static string CountNotSupported() { return "Cards of type 7 cannot be changed."; }
        /// <summary>
        /// Forwards to ItemIdColumn(), so it returns UserID and follows any change made to that
        /// column name.
        /// </summary>
        public static string D() { return ItemIdColumn(); }
        public static string DA() { return "Request parameters: "; }
        /// <summary>
        /// The members from here that return RequestHandler fields (command, target and session
        /// field names, command names, and the image, HTML and mobile roots) only pass those values
        /// through. The texts themselves are kept in RequestHandler.
        /// </summary>
        public static string DB() { return App.AccessControl.RequestHandler.CommandField; }
        public static string DC() { return "The session has no user."; }
        public static string DD() { return App.AccessControl.RequestHandler.GetIoBoardsCommand; }
        public static string DE() { return App.AccessControl.RequestHandler.CreateAccessLevelCommand; }
        public static string DF() { return App.AccessControl.RequestHandler.CreateDepartmentCommand; }
        public static string DG() { return App.AccessControl.RequestHandler.CreateUserCommand; }
        public static string DH() { return App.AccessControl.RequestHandler.DeleteAccessLevelCommand; }
        public static string DI() { return App.AccessControl.RequestHandler.DeleteDepartmentCommand; }
        public static string DJ() { return App.AccessControl.RequestHandler.DeleteUserCommand; }
        public static string DK() { return App.AccessControl.RequestHandler.GetAccessLevelsCommand; }
        public static string DL() { return App.AccessControl.RequestHandler.GetCardsCommand; }
        public static string DM() { return App.AccessControl.RequestHandler.GetEventsCommand; }
        public static string DN() { return App.AccessControl.RequestHandler.GetDevicesExCommand; }
        public static string DO() { return App.AccessControl.RequestHandler.GetSiteGraphicIconsCommand; }
        public static string DP() { return App.AccessControl.RequestHandler.GetUsersCommand; }
        public static string DQ() { return App.AccessControl.RequestHandler.LogoffCommand; }
        public static string DR() { return App.AccessControl.RequestHandler.ModifyCardCommand; }
        public static string DS() { return App.AccessControl.RequestHandler.ModifyTimezoneCommand; }
        public static string DT() { return App.AccessControl.RequestHandler.SilenceAlarmCommand; }
        public static string DU() { return App.AccessControl.RequestHandler.GetUserRightsCommand; }
        public static string DV() { return App.AccessControl.RequestHandler.ImagesRoot; }
        public static string DW() { return App.AccessControl.RequestHandler.GetOperatorsCommand; }
        /// <summary>
        /// {0} takes the command name. Dv() further down uses the same single-argument shape with
        /// different wording.
        /// </summary>
        public static string DX() { return "No handler for command {0}."; }
        public static string DY() { return "Access denied: {0}"; }
        public static string DZ() { return "The evaluation period is over; command refused."; }
        public static string Da() { return App.AccessControl.RequestHandler.TargetField; }
        public static string Db() { return App.AccessControl.RequestHandler.SessionField; }
        public static string Dc() { return App.AccessControl.RequestHandler.GetIoBoardStatusCommand; }
        public static string Dd() { return App.AccessControl.RequestHandler.GetEmployeePresenceCommand; }
        public static string De() { return App.AccessControl.RequestHandler.CreateCardCommand; }
        /// <summary>
        /// The default board id is the text 1, not a number, so comparing it with a numeric id
        /// requires a conversion first.
        /// </summary>
        public static string DefaultIoBoardId() { return "1"; }
        public static string DefaultIoBoardName() { return "I/O board"; }
        public static string DefaultValue() { return ""; }
        /// <summary>
        /// Like DA, cx, dR, dY, db, EK, EM, EQ, Ef, Eh, Fg, dx, ea, eD, ef and LicensedToPrefix,
        /// this prefix ends in a space, so text appended directly reads as one line.
        /// </summary>
        public static string DelegateErrorPrefix() { return "Timer callback failed: "; }
        public static string DepartmentAddAccessDenied() { return "You may not create departments."; }
        public static string DepartmentDeleteAccessDenied() { return "You may not delete departments."; }
        public static string DepartmentsAccessDenied() { return "You may not view departments."; }
        public static string DepartmentsDenied() { return "You may not rename departments."; }
        public static string DetailNotFoundFormat() { return "No details were found for {0}."; }
        public static string Df() { return App.AccessControl.RequestHandler.CreateTimezoneCommand; }
        public static string Dg() { return App.AccessControl.RequestHandler.ControlDoorCommand; }
        public static string Dh() { return App.AccessControl.RequestHandler.DeleteCardCommand; }
        public static string Di() { return App.AccessControl.RequestHandler.DeleteTimezoneCommand; }
        public static string DisposingSchedulerMessage() { return "Stopping the timers"; }
        public static string Dj() { return App.AccessControl.RequestHandler.GetAccessLevelDetailCommand; }
        public static string Dk() { return App.AccessControl.RequestHandler.GetSiteGraphicsCommand; }
        public static string Dl() { return App.AccessControl.RequestHandler.GetCardTypesCommand; }
        public static string Dm() { return App.AccessControl.RequestHandler.GetDepartmentsCommand; }
        public static string Dn() { return App.AccessControl.RequestHandler.GetCameraUrlsCommand; }
        public static string Do() { return App.AccessControl.RequestHandler.GetTimezonesCommand; }
        public static string Dp() { return App.AccessControl.RequestHandler.LogonCommand; }
        public static string Dq() { return App.AccessControl.RequestHandler.ModifyAccessLevelCommand; }
        public static string Dr() { return App.AccessControl.RequestHandler.ModifyDepartmentCommand; }
        public static string Ds() { return App.AccessControl.RequestHandler.ModifyUserCommand; }
        public static string Dt() { return App.AccessControl.RequestHandler.QueryDbCommand; }
        public static string Du() { return App.AccessControl.RequestHandler.SetIoBoardStatusCommand; }
        public static string Dv() { return "Unknown command {0}."; }
        public static string Dw() { return "Not logged on."; }
        public static string Dx() { return "The command returned no data."; }
        public static string Dy() { return "error"; }
        public static string Dz() { return "expired"; }
        /// <summary>
        /// EA, Ea, EB, Eb, EC and Ec make up the help text. Each option name is padded to twelve
        /// characters, and on the two-column lines each first description is padded to twenty-five,
        /// so the columns line up in a fixed-width console.
        /// </summary>
        public static string EA() { return "Usage: Gateway.exe [option]"; }
        public static string EB() { return "  -console    run in this console; press q to stop"; }
        public static string EC() { return "  -start      start the service        -stop    stop the service"; }
        /// <summary>
        /// ED, EE, EG, EI, Ek, Em and dz hold the option tokens the help lines advertise, each
        /// written with a single leading hyphen.
        /// </summary>
        public static string ED() { return "-console"; }
        public static string EE() { return "-install"; }
        public static string EF() { return "The service is already installed."; }
        public static string EG() { return "-uninstall"; }
        /// <summary>
        /// EJ() below returns this same sentence.
        /// </summary>
        public static string EH() { return "The service is not installed."; }
        public static string EI() { return "-start"; }
        public static string EJ() { return "The service is not installed."; }
        public static string EK() { return "The service did not start: "; }
        public static string EL() { return "Stopping the service..."; }
        public static string EM() { return "The service did not stop: "; }
        public static string EN() { return "Querying the service..."; }
        /// <summary>
        /// EO, Eo and En are state words that fit EP's {0}. For example, formatting EP() with Eo()
        /// gives: Service state: running.
        /// </summary>
        public static string EO() { return "stopped"; }
        public static string EP() { return "Service state: {0}"; }
        public static string EQ() { return "Error: "; }
        /// <summary>
        /// Returns p1, the same text as Key1(), Param1() and IndexedKeyFormat() formatted with 1.
        /// </summary>
        public static string ER() { return "p1"; }
        public static string ES() { return "The time zone was not found."; }
        public static string ET() { return "You may not view time zones."; }
        public static string EU() { return "You may not view access levels."; }
        public static string EV() { return "You may not view doors."; }
        public static string EX() { return "The alarms were silenced."; }
        public static string EY() { return "You may not silence alarms."; }
        public static string EZ() { return "confirm"; }
        public static string Ea() { return "  (none)      run as a service"; }
        public static string Eb() { return "  -install    install the service      -uninstall  remove the service"; }
        public static string Ec() { return "  -status     show the service's state -help       show this text"; }
        public static string Ed() { return "Starting in console mode; press q to stop."; }
        public static string Ee() { return "Installing the service..."; }
        public static string Ef() { return "The service was not installed: "; }
        public static string Eg() { return "Uninstalling the service..."; }
        public static string Eh() { return "The service was not uninstalled: "; }
        public static string Ei() { return "Starting the service..."; }
        public static string Ej() { return "The service is already running."; }
        public static string Ek() { return "-stop"; }
        public static string El() { return "The service is not running."; }
        public static string Em() { return "-status"; }
        public static string Empty() { return ""; }
        public static string En() { return "not installed"; }
        public static string EnvironmentVariableFormat() { return "Environment: {0}={1}"; }
        public static string Eo() { return "running"; }
        public static string Ep() { return "Unknown option {0}; try -help."; }
        public static string Eq() { return "Program"; }
        /// <summary>
        /// Er, Ez, eT and the other .html members without a slash are bare file names. That form
        /// suits TemplateRenderer, which combines its name argument with the HTML folder path,
        /// whereas dE, dF, dG and de carry a full URL path.
        /// </summary>
        public static string Er() { return "error.html"; }
        public static string Eu() { return "You may not view access levels."; }
        public static string Ev() { return "The door was not found."; }
        /// <summary>
        /// Only a file name with no folder, so the directory it lands in depends on the code that
        /// opens it.
        /// </summary>
        public static string EvaluationFileName() { return "gateway-evaluation.dat"; }
        /// <summary>
        /// {0} takes the remaining evaluation time as finished text. No unit is added by the
        /// format.
        /// </summary>
        public static string EvaluationWarningFormat() { return "No licence: evaluation time left {0}"; }
        public static string Ew() { return "silence"; }
        public static string Ex() { return "The alarms could not be silenced."; }
        public static string Ey() { return "open"; }
        public static string Ez() { return "confirm.html"; }
        public static string FA() { return "You may not view events."; }
        public static string FB() { return "No operators were found."; }
        public static string FC() { return "disabled"; }
        /// <summary>
        /// FD to FG and Fd to Ff forward to page names defined further down: FD gives
        /// accesslevels.html through dm, FE gives ioboards.html through dj, FF gives presence.html
        /// through dk, and FG gives departments.html through dn. Renaming a page there renames it
        /// here as well.
        /// </summary>
        public static string FD() { return dm(); }
        public static string FE() { return dj(); }
        public static string FF() { return dk(); }
        public static string FG() { return dn(); }
        public static string FH() { return "Query refused for lack of rights: {0}"; }
        public static string FI() { return "new"; }
        public static string FJ() { return "You may not view presence."; }
        public static string Fa() { return "Do you want to log off?"; }
        public static string Fb() { return "Log-on failed."; }
        public static string Fc() { return "enabled"; }
        /// <summary>
        /// Fd gives doors.html through dJ, Fe gives events.html through di, and Ff gives
        /// timezones.html through dl.
        /// </summary>
        public static string Fd() { return dJ(); }
        public static string Fe() { return di(); }
        public static string Ff() { return dl(); }
        public static string Fg() { return "The query returned no data: "; }
        public static string Fh() { return "You may not run queries."; }
        public static string Fi() { return "all"; }
        /// <summary>
        /// The same sentence as EV(), kept as a separate member.
        /// </summary>
        public static string FilteredDataAccessDenied() { return "You may not view doors."; }
        public static string FilteredDataExtendedAccessDenied() { return "You may not view door details."; }
        public static string Fj() { return ""; }
        public static string Fo() { return "You may not control doors."; }
        public static string ForcedShutdownMessage() { return "Start aborted by a forced shutdown"; }
        public static string FormatColumn() { return "Format"; }
        public static string GeneralMessage() { return ""; }
        public static string GuardedDataAccessDenied() { return "You may not view users."; }
        /// <summary>
        /// Formatting with 7 gives p7, the same text as Key7() and Param7(). ParamNameFormat()
        /// holds this identical pattern.
        /// </summary>
        public static string IndexedKeyFormat() { return "p{0}"; }
        public static string InitialisationCompleteMessage() { return "Initialisation complete"; }
        public static string InitialisedFormat() { return "Listening on {0}://{1}:{2}/"; }
        public static string InitialisingDatabaseMessage() { return "Connecting to the access-control server"; }
        public static string InitialisingFormat() { return "Initialising version {0}"; }
        public static string InitialisingSyncMessage() { return "Background sync started"; }
        /// <summary>
        /// InvalidFirstNumberFormat and InvalidSecondNumberFormat return identical text, and only
        /// their names differ. {0} takes the text that failed to parse.
        /// </summary>
        public static string InvalidFirstNumberFormat() { return "\"{0}\" is not a number."; }
        /// <summary>
        /// Describes the two-number start,end shape, for example 10,20. CannotConvertToPair()
        /// reports the same kind of failure by parameter name.
        /// </summary>
        public static string InvalidPairFormat() { return "A range must be \"start,end\"."; }
        /// <summary>
        /// Expects index,state, for example 2,on. {0} is the parameter name and {1} echoes the
        /// rejected value in double quotes.
        /// </summary>
        public static string InvalidParameterFormat() { return "Parameter {0} must be \"index,state\", not \"{1}\"."; }
        public static string InvalidSecondNumberFormat() { return "\"{0}\" is not a number."; }
        /// <summary>
        /// Expects three comma-separated parts in the order flags, start, end. {0} names the
        /// parameter and {1} echoes the value in quotes.
        /// </summary>
        public static string InvalidTripleFormat() { return "Parameter {0} must be \"flags,start,end\", not \"{1}\"."; }
        public static string IoBoardStateAccessDenied() { return "You may not view I/O board states."; }
        public static string IoBoardsAccessDenied() { return "You may not view I/O boards."; }
        /// <summary>
        /// Key1 to Key16 spell out p1 to p16 directly. The list is sorted alphabetically, so Key10
        /// to Key16 come before Key2. Param1 to Param15 below repeat these texts but stop at p15.
        /// </summary>
        public static string Key1() { return "p1"; }
        public static string Key10() { return "p10"; }
        public static string Key11() { return "p11"; }
        public static string Key12() { return "p12"; }
        public static string Key13() { return "p13"; }
        public static string Key14() { return "p14"; }
        public static string Key15() { return "p15"; }
        public static string Key16() { return "p16"; }
        public static string Key2() { return "p2"; }
        public static string Key3() { return "p3"; }
        public static string Key4() { return "p4"; }
        public static string Key5() { return "p5"; }
        public static string Key6() { return "p6"; }
        public static string Key7() { return "p7"; }
        public static string Key8() { return "p8"; }
        public static string Key9() { return "p9"; }
        public static string LibraryVersionFormat() { return "Client library version {0}"; }
        public static string LicensedToPrefix() { return "Licensed to "; }
        public static string ListenerPrefixFormat() { return "{0}://{1}:{2}/"; }
        public static string ListeningMessage() { return "Listening for requests"; }
        public static string LoggerName() { return "ConsoleMonitor"; }
        public static string MachineKey() { return "Gateway"; }
        public static string MessageColumn() { return "Message"; }
        public static string ModeFormat() { return "Mode: {0}"; }
        public static string NameColumn() { return "Name"; }
        public static string NoUrlCutterMessage() { return "No URL cutters configured"; }
        public static string OptionTableAccessDenied() { return "You may not view card types."; }
        public static string OsCompatibilityWarningFormat() { return "{0} is not a tested operating system"; }
        public static string OsInfoFormat() { return "Operating system: {0}"; }
        /// <summary>
        /// OsPrefix() and X86Prefix() are plain prefixes. OsUnknown() through OsWinXP() forward to
        /// OsInfo members, so the displayed system names are kept in that class.
        /// </summary>
        public static string OsPrefix() { return "Windows"; }
        public static string OsUnknown() { return App.AccessControl.OsInfo.Unknown; }
        public static string OsWin2000() { return App.AccessControl.OsInfo.Windows2000; }
        public static string OsWin2003() { return App.AccessControl.OsInfo.Windows2003; }
        public static string OsWin7() { return App.AccessControl.OsInfo.Windows7; }
        public static string OsWin8() { return App.AccessControl.OsInfo.Windows8; }
        public static string OsWin81() { return App.AccessControl.OsInfo.Windows81; }
        public static string OsWin95() { return App.AccessControl.OsInfo.Windows95; }
        public static string OsWin98() { return App.AccessControl.OsInfo.Windows98; }
        public static string OsWin98SE() { return App.AccessControl.OsInfo.Windows98SE; }
        public static string OsWinMe() { return App.AccessControl.OsInfo.WindowsMe; }
        public static string OsWinNT351() { return App.AccessControl.OsInfo.WindowsNT351; }
        public static string OsWinNT4() { return App.AccessControl.OsInfo.WindowsNT40; }
        public static string OsWinVista() { return App.AccessControl.OsInfo.WindowsVista; }
        public static string OsWinXP() { return App.AccessControl.OsInfo.WindowsXP; }
        /// <summary>
        /// The single source of the session cookie name: CookieName() calls this member, and this
        /// member returns CookieHandler.SessionName.
        /// </summary>
        public static string P() { return App.AccessControl.CookieHandler.SessionName; }
        public static string PanelVersionFormat() { return "Server version {0}"; }
        public static string Param1() { return "p1"; }
        public static string Param10() { return "p10"; }
        public static string Param11() { return "p11"; }
        public static string Param12() { return "p12"; }
        public static string Param13() { return "p13"; }
        public static string Param14() { return "p14"; }
        public static string Param15() { return "p15"; }
        public static string Param2() { return "p2"; }
        public static string Param3() { return "p3"; }
        public static string Param4() { return "p4"; }
        public static string Param5() { return "p5"; }
        public static string Param6() { return "p6"; }
        public static string Param7() { return "p7"; }
        public static string Param8() { return "p8"; }
        public static string Param9() { return "p9"; }
        /// <summary>
        /// The same pattern as IndexedKeyFormat(). Formatting with 12 gives p12, which matches
        /// Param12().
        /// </summary>
        public static string ParamNameFormat() { return "p{0}"; }
        public static string PortNotAuthorisedFormat() { return "Port {0} cannot be used"; }
        public static string ProbeFileName() { return "gateway-probe.tmp"; }
        /// <summary>
        /// The standard Windows environment variable that holds the processor architecture name.
        /// X86Prefix() holds the x86 text that such a value can start with.
        /// </summary>
        public static string ProcessorArchitectureVariable() { return "PROCESSOR_ARCHITECTURE"; }
        /// <summary>
        /// Q() and dX() hold the HTTP method names POST and GET in upper case, as they appear in a
        /// request line.
        /// </summary>
        public static string Q() { return "POST"; }
        public static string QueryOptimizationFormat() { return "Session timeout: {0} s"; }
        /// <summary>
        /// R() and Separator() are both a single space. dW() surrounds two hyphens with spaces so
        /// it can join two texts visibly.
        /// </summary>
        public static string R() { return " "; }
        public static string RelaysDenied() { return "You may not switch relays."; }
        public static string RemoteDataAccessDenied() { return "You may not view camera addresses."; }
        public static string SearchAccessDenied() { return "You may not view events."; }
        /// <summary>
        /// Only the Windows service control tool's file name, with no folder.
        /// </summary>
        public static string ServiceTool() { return "sc.exe"; }
        public static string StoppedListeningMessage() { return "Stopped listening"; }
        public static string SystemDataAccessDenied() { return "You may not view site graphics."; }
        public static string TerminatedMessage() { return "Stopped"; }
        public static string TerminatingMessage() { return "Stopping"; }
        public static string TimezoneAddAccessDenied() { return "You may not create time zones."; }
        public static string TimezoneDeleteAccessDenied() { return "You may not delete time zones."; }
        public static string TimezonesAccessDenied() { return "You may not view time zones."; }
        public static string TimezonesDenied() { return "You may not change time zones."; }
        public static string UptimeFormat() { return "Uptime {0}"; }
        public static string UrlCutterFormat() { return "URL cutter: {0}"; }
        public static string UserAddAccessDenied() { return "You may not create users."; }
        public static string UserReAddAccessDenied() { return "You may not delete users."; }
        public static string UsersDenied() { return "You may not change users."; }
        public static string WaitingForThreadMessage() { return "Waiting for the listener thread"; }
        public static string Win98SERevision() { return "2222"; }
        public static string X86Prefix() { return "x86"; }
        /// <summary>
        /// aL, aM and al report registry problems. {0} is the key or value name, and {1} in the
        /// last two takes the key path, such as the one am() returns.
        /// </summary>
        public static string aL() { return "Registry key {0} was not found."; }
        public static string aM() { return "Registry value {0} under {1} is not text."; }
        /// <summary>
        /// The C# escape \\ yields one backslash character, the same separator that appears once
        /// inside am().
        /// </summary>
        public static string ak() { return "\\"; }
        public static string al() { return "Registry value {0} under {1} was not found."; }
        public static string am() { return "SOFTWARE\\Gateway"; }
        /// <summary>
        /// The session texts take the session id at {0}. cT and cV add the expiry or renewal time
        /// at {1}, and cu takes the number of open sessions instead of an id.
        /// </summary>
        public static string cT() { return "Session {0} created; expires {1}"; }
        public static string cU() { return "Session {0} has expired"; }
        public static string cV() { return "Session {0} renewed until {1}"; }
        /// <summary>
        /// Computed on each call by combining the file name with the application domain's base
        /// directory. The path therefore points beside the application whatever the current working
        /// directory is.
        /// </summary>
        public static string cW() { return System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "OperatorLevel.exe"); }
        /// <summary>
        /// Takes the first 15 characters of MessageTable.OperatorLevelFormat() on every call. If
        /// that text were shorter than 15 characters, Substring would throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public static string cX() { return App.Messages.MessageTable.OperatorLevelFormat().Substring(0, 15); }
        public static string cY() { return App.AccessControl.RequestHandler.GetDevicesCommand; }
        public static string cZ() { return "The evaluation period is over."; }
        public static string ct() { return "Session {0} not found"; }
        public static string cu() { return "Sessions do not expire; {0} open"; }
        /// <summary>
        /// Four placeholders separated by spaces, with the second wrapped in double quotes. The
        /// values a, b, c and d give: a "b" c d.
        /// </summary>
        public static string cv() { return "{0} \"{1}\" {2} {3}"; }
        /// <summary>
        /// Forwards to MessageTable.UsageHeader(), so the header wording is kept in that class.
        /// </summary>
        public static string cw() { return App.Messages.MessageTable.UsageHeader(); }
        public static string cx() { return "Response: "; }
        public static string cy() { return "error"; }
        public static string cz() { return "The request could not be read."; }
        public static string dA() { return "logon"; }
        public static string dB() { return "failure"; }
        /// <summary>
        /// Joins a text and a value in parentheses, for example F and 3 give F(3).
        /// </summary>
        public static string dC() { return "{0}({1})"; }
        /// <summary>
        /// dD, dd, dq and dr each place {0} before a status phrase. dd and dq append a reason at
        /// {1}, dD appends the missing item, and dr appends nothing.
        /// </summary>
        public static string dD() { return "{0} Not found: {1}"; }
        /// <summary>
        /// dE, dF, dG and de are absolute URL paths under the HTML folder. The same pages also
        /// appear as bare names in dg, dh, dI and dP.
        /// </summary>
        public static string dE() { return "/net2html/logon.html"; }
        public static string dF() { return "/net2html/logoff.html"; }
        public static string dG() { return "/net2html/menu.html"; }
        public static string dH() { return "Request from another client address (referrer {0})"; }
        public static string dI() { return "menu.html"; }
        public static string dJ() { return "doors.html"; }
        public static string dK() { return "relays.html"; }
        public static string dL() { return "door.html"; }
        public static string dM() { return "timezone.html"; }
        public static string dN() { return "accesslevel.html"; }
        public static string dO() { return "department.html"; }
        public static string dP() { return "version.html"; }
        public static string dQ() { return "{0} Forbidden: the evaluation period of {1} is over."; }
        public static string dR() { return "Page failed: "; }
        public static string dU() { return "/"; }
        /// <summary>
        /// dV() and v() include the leading dot, so a name can be tested with EndsWith or have the
        /// extension appended without adding a dot.
        /// </summary>
        public static string dV() { return ".html"; }
        public static string dW() { return " -- "; }
        public static string dX() { return "GET"; }
        public static string dY() { return "Request failed: "; }
        public static string dZ() { return "RequestHandler"; }
        public static string da() { return "The action failed."; }
        public static string db() { return "Command failed: "; }
        public static string dc() { return "File not found: {0}"; }
        public static string dd() { return "{0} Forbidden: {1}"; }
        public static string de() { return "/net2html/version.html"; }
        public static string df() { return App.AccessControl.RequestHandler.HtmlRoot; }
        public static string dg() { return "logon.html"; }
        public static string dh() { return "logoff.html"; }
        public static string di() { return "events.html"; }
        public static string dj() { return "ioboards.html"; }
        public static string dk() { return "presence.html"; }
        public static string dl() { return "timezones.html"; }
        public static string dm() { return "accesslevels.html"; }
        public static string dn() { return "departments.html"; }
        public static string @do() { return "user.html"; }
        public static string dp() { return "The evaluation period is over; page refused."; }
        public static string dq() { return "{0} Unauthorized: {1}"; }
        public static string dr() { return "{0} Internal server error"; }
        /// <summary>
        /// Starts and ends with a slash, so a file name appended directly gives a path one level
        /// inside this image folder.
        /// </summary>
        public static string ds() { return "/net2images/"; }
        public static string dt() { return "The image table has no image data."; }
        public static string du() { return App.AccessControl.RequestHandler.MobileRoot; }
        public static string dv() { return "/index.html"; }
        public static string dw() { return "Address {0} is not allowed."; }
        public static string dx() { return "Forbidden: "; }
        public static string dy() { return "Response sent: {0} bytes"; }
        public static string dz() { return "-help"; }
        /// <summary>
        /// Ends in the p1= query parameter, so appending a door id gives, for example,
        /// door.html?p1=5. That p1 is the same key as Key1().
        /// </summary>
        public static string eA() { return "door.html?p1="; }
        public static string eB() { return "The door was opened."; }
        public static string eC() { return "You may not open doors."; }
        public static string eD() { return "Close door: "; }
        public static string eE() { return "The door could not be closed."; }
        public static string eF() { return "normal"; }
        public static string eG() { return "The door was set to normal."; }
        public static string eH() { return "You may not set doors to normal."; }
        public static string eI() { return "Relays"; }
        public static string eJ() { return "InputId"; }
        public static string eK() { return "RelayId"; }
        public static string eL() { return "RelayOn"; }
        /// <summary>
        /// eM and em label inputs and relays by number, for example em with 2 gives Relay 2.
        /// </summary>
        public static string eM() { return "Input {0}"; }
        public static string eN() { return "p2"; }
        public static string eO() { return "You may not view I/O boards."; }
        public static string eP() { return "You may not switch relays."; }
        /// <summary>
        /// eQ, eR, eo, ep, eq and er are indexed names. With index 3 they give name3, relay3,
        /// switch3, board3, relayname3 and on3.
        /// </summary>
        public static string eQ() { return "name{0}"; }
        public static string eR() { return "relay{0}"; }
        /// <summary>
        /// eS() and es() are the two relay state words, off and on. Ey, ec, eF, Ew, EZ and eX are
        /// further single-word action texts.
        /// </summary>
        public static string eS() { return "off"; }
        public static string eT() { return "relayconfirm.html"; }
        /// <summary>
        /// Three placeholders in one question. Formatting with on, Relay 2 and I/O board gives:
        /// Switch on Relay 2 of I/O board?
        /// </summary>
        public static string eU() { return "Switch {0} {1} of {2}?"; }
        public static string eV() { return "The relay could not be switched."; }
        public static string eW() { return "You may not view departments."; }
        public static string eX() { return "show"; }
        public static string eY() { return "You may not view time zones."; }
        public static string ea() { return "Open door: "; }
        public static string eb() { return "The door could not be opened."; }
        public static string ec() { return "close"; }
        public static string ed() { return "The door was closed."; }
        public static string ee() { return "You may not close doors."; }
        public static string ef() { return "Set door to normal: "; }
        public static string eg() { return "The door could not be set to normal."; }
        public static string eh() { return "No action was chosen."; }
        /// <summary>
        /// ei, ej, ek and el, like eI, eJ, eK and eL above, are relay table column names with no
        /// placeholders, so they must match the column names used wherever the table is built.
        /// </summary>
        public static string ei() { return "BoardName"; }
        public static string ej() { return "InputName"; }
        public static string ek() { return "RelayName"; }
        public static string el() { return "RelayIndex"; }
        public static string em() { return "Relay {0}"; }
        public static string en() { return "The I/O board has no inputs or outputs."; }
        public static string eo() { return "switch{0}"; }
        public static string ep() { return "board{0}"; }
        public static string eq() { return "relayname{0}"; }
        public static string er() { return "on{0}"; }
        public static string es() { return "on"; }
        /// <summary>
        /// et takes a board id and a text, for example 1 and ok give I/O board 1: ok. eu below
        /// takes two texts, for example Relay 2 and on give Switched Relay 2 on.
        /// </summary>
        public static string et() { return "I/O board {0}: {1}"; }
        public static string eu() { return "Switched {0} {1}."; }
        public static string ev() { return "The I/O board did not answer."; }
        public static string ew() { return "You may not view I/O boards."; }
        public static string ex() { return "You may not view presence."; }
        public static string ey() { return "You may not view users."; }
        public static string ez() { return "You may not view users."; }
        public static string fi() { return "Too many failed log-ons from {0}; try again later."; }
        public static string v() { return ".js"; }
        public static string aK() { return "Gateway.ServerClient"; }
        public static string AlreadyAttached() { return "The presence tracker is already attached to a server connection."; }
        /// <summary>
        /// Returns UserID, the same text as ItemIdColumn(), D() and the column named in cg() and
        /// ch().
        /// </summary>
        public static string b() { return "UserID"; }
        /// <summary>
        /// {0} is the time zone and {1} a count, such as the number of rows Cz() returns. DISTINCT
        /// in Cz() makes that count treat each access level once.
        /// </summary>
        public static string cA() { return "Time zone {0} is used by {1} access level(s)."; }
        /// <summary>
        /// The format itself puts the single quotes around {0}, so the argument is the bare
        /// registration text. cB() does the same for card numbers.
        /// </summary>
        public static string ca() { return "SELECT UserID FROM VehicleRegistrations WHERE Registration = '{0}'"; }
        public static string cB() { return "SELECT UserID FROM Cards WHERE CardNumber = '{0}'"; }
        public static string cb() { return "Vehicle registration"; }
        public static string Cc() { return "Not connected to the access-control server."; }
        public static string cC() { return "Card"; }
        /// <summary>
        /// With cC() as the first argument, 1234 as the second and 5 as the third, the sentence
        /// reads: Card 1234 is already given to user 5.
        /// </summary>
        public static string cc() { return "{0} {1} is already given to user {2}."; }
        public static string CD() { return "Operator {0} could not log on to the access-control server: {1}"; }
        public static string Cd() { return "Logged on to the access-control server."; }
        /// <summary>
        /// Besides the stored columns, it adds a constant CardType column holding 7 on each row, so
        /// registration rows also carry a CardType column as card rows from cg() do.
        /// </summary>
        public static string cD() { return "SELECT UserID, Registration, RegistrationID, 7 AS CardType FROM VehicleRegistrations WHERE Registration = '{0}'"; }
        public static string cd() { return "Registration"; }
        /// <summary>
        /// COLLATE NOCASE makes the name match ignore letter case, so ADMIN and admin find the same
        /// operator.
        /// </summary>
        public static string CE() { return "SELECT OperatorID FROM Operators WHERE Name = '{0}' COLLATE NOCASE"; }
        /// <summary>
        /// Lists operator ids and names sorted by name, with no filter.
        /// </summary>
        public static string Ce() { return "SELECT OperatorID, Name FROM Operators ORDER BY Name"; }
        public static string cE() { return "RegistrationID"; }
        public static string ce() { return "CardType"; }
        public static string CF() { return "The log-on list could not be read from the access-control server."; }
        /// <summary>
        /// The version read here is expected in major.minor form, as CH() words it. CJ() joins the
        /// two parts back together, for example 4 and 2 give 4.2, and CH, Ch, CI and Ci word the
        /// ways the check can fail.
        /// </summary>
        public static string Cf() { return "SELECT Version FROM DatabaseVersion"; }
        public static string cF() { return "CardNumber"; }
        public static string cf() { return "Active"; }
        public static string CG() { return "Version"; }
        public static string Cg() { return "The database version could not be read."; }
        public static string cG() { return "CardType"; }
        /// <summary>
        /// Reads all card rows. cH() can append a WHERE clause, for example cH with this query and
        /// 12 gives the same SELECT followed by WHERE UserID = 12.
        /// </summary>
        public static string cg() { return "SELECT UserID, CardNumber, Active, CardType FROM Cards"; }
        public static string CH() { return "The database version is not of the form major.minor: "; }
        public static string Ch() { return "The database version is not a number."; }
        /// <summary>
        /// cH and cI are the same format. Each expects a query at {0} with no WHERE clause of its
        /// own, as cg() and ch() have none.
        /// </summary>
        public static string cH() { return "{0} WHERE UserID = {1}"; }
        public static string ch() { return "SELECT UserID, Registration FROM VehicleRegistrations"; }
        /// <summary>
        /// ChildIdColumn, ChildNameColumn and ChildValueColumn name three of the columns that
        /// DetailQuery() returns, the name being its AccessLevelName alias.
        /// </summary>
        public static string ChildIdColumn() { return "AccessLevelID"; }
        public static string ChildNameColumn() { return "AccessLevelName"; }
        public static string ChildValueColumn() { return "TimezoneID"; }
        public static string CI() { return "The database version must be {0} or later; the server has {1}."; }
        public static string Ci() { return "The client library version {0} is newer than the database version {1}."; }
        public static string cI() { return "{0} WHERE UserID = {1}"; }
        /// <summary>
        /// Reads the Value of the single Options row named CardTypes. The name is fixed in the
        /// text, not a placeholder.
        /// </summary>
        public static string ci() { return "SELECT Value FROM Options WHERE Name = 'CardTypes'"; }
        public static string CJ() { return "{0}.{1}"; }
        public static string Cj() { return "DoorID"; }
        public static string cJ() { return "Extended"; }
        /// <summary>
        /// The card type names repeat some texts under different members: Magnetic stripe card in
        /// ck and cp, and Vehicle registration in cN, cr and cb. A wording change must therefore be
        /// made in each.
        /// </summary>
        public static string cj() { return "Proximity card"; }
        public static string CK() { return "Address"; }
        /// <summary>
        /// Cj and CK hold the two column names this message refers to.
        /// </summary>
        public static string Ck() { return "The door list has no id or address column."; }
        public static string cK() { return "Proximity key fob"; }
        public static string ck() { return "Magnetic stripe card"; }
        /// <summary>
        /// CL and Cl end in a space so an id can be appended directly, for example CL with 7 gives
        /// There is no door with the id 7.
        /// </summary>
        public static string CL() { return "There is no door with the id "; }
        public static string Cl() { return "The server did not take the command for door "; }
        public static string cL() { return "Smart card"; }
        public static string cl() { return "Smart key fob"; }
        public static string CM() { return "Name"; }
        /// <summary>
        /// Cm is a table name, and CN and CO both return IoBoardID. Cn, Co and CP are the
        /// active-state column names.
        /// </summary>
        public static string Cm() { return "IoBoards"; }
        public static string cM() { return "PIN only"; }
        public static string cm() { return "Long-range tag"; }
        public static string CN() { return "IoBoardID"; }
        public static string Cn() { return "Active"; }
        public static string cN() { return "Vehicle registration"; }
        public static string cn() { return "Mobile credential"; }
        public static string CO() { return "IoBoardID"; }
        public static string Co() { return "InputActive"; }
        public static string cO() { return "Biometric template"; }
        public static string co() { return "Card"; }
        public static string CountMismatch() { return "The number of tracked users changed; reading them again."; }
        /// <summary>
        /// Counts Users rows with Active = 1, while ItemsQuery() reads UsersView with the same
        /// filter. CountMismatch() words the case where the number has changed.
        /// </summary>
        public static string CountQuery() { return "SELECT COUNT(*) FROM Users WHERE Active = 1"; }
        public static string CountQueryFailed() { return "The number of tracked users could not be read."; }
        public static string CP() { return "OutputActive"; }
        /// <summary>
        /// Cp and CR insert {0} without quotes, which suits a numeric id. CQ and Cr word the case
        /// where no row comes back.
        /// </summary>
        public static string Cp() { return "SELECT Name FROM Departments WHERE DepartmentID = {0}"; }
        public static string cP() { return "Key fob"; }
        public static string cp() { return "Magnetic stripe card"; }
        public static string CQ() { return "There is no department with the id {0}."; }
        /// <summary>
        /// A prefix with no placeholder: appending 9 gives UserID = 9, the same text as CY() or
        /// FirstNumberConditionFormat() formatted with 9.
        /// </summary>
        public static string Cq() { return "UserID = "; }
        public static string cQ() { return "Token"; }
        public static string cq() { return "Sticker"; }
        public static string CR() { return "SELECT Name FROM AccessLevels WHERE AccessLevelID = {0}"; }
        public static string Cr() { return "There is no access level with the id {0}."; }
        public static string cR() { return "Wristband"; }
        public static string cr() { return "Vehicle registration"; }
        public static string CS() { return "TimezoneID"; }
        /// <summary>
        /// Cs, CX and CY are bare conditions with no WHERE keyword, so they can be joined after
        /// ParamsPrefix() or another condition.
        /// </summary>
        public static string Cs() { return "AccessLevelID = {0}"; }
        public static string cS() { return "Visitor card"; }
        public static string cs() { return "Other"; }
        public static string CT() { return "Access level {0} is given to {1} user(s)."; }
        public static string Ct() { return "The connection to the access-control server was lost."; }
        public static string CU() { return "The access-control server asks for a new log-on; logging on again."; }
        public static string Cu() { return "({0})"; }
        public static string CV() { return "The events could not be read from the access-control server."; }
        /// <summary>
        /// {0} is an unquoted list type number. RecordsQuery() has the list types 10 and 11 written
        /// into its own subquery instead of using this format.
        /// </summary>
        public static string Cv() { return "SELECT EventType FROM EventTypes WHERE ListType = {0}"; }
        public static string CW() { return "The presence event types could not be read from the access-control server."; }
        /// <summary>
        /// Joins two texts with a comma and space, for example Doe and A give Doe, A. Cx below
        /// lists Surname then FirstName in that same comma form.
        /// </summary>
        public static string Cw() { return "{0}, {1}"; }
        public static string CX() { return "DepartmentID = {0}"; }
        public static string Cx() { return "Surname, FirstName"; }
        public static string CY() { return "UserID = {0}"; }
        public static string Cy() { return "StartTime"; }
        public static string CZ() { return "EndTime"; }
        /// <summary>
        /// DISTINCT returns each access level once, even when several of its detail rows use the
        /// same time zone.
        /// </summary>
        public static string Cz() { return "SELECT DISTINCT AccessLevelID FROM AccessLevelDetails WHERE TimezoneID = {0}"; }
        /// <summary>
        /// Starts with a space so it can follow a query directly. Together with
        /// DataRangeSeparator() between 20 and 10 it reads LIMIT 20, 10, which in this two-number
        /// form skips 20 rows and returns the next 10.
        /// </summary>
        public static string DataRangePrefix() { return " LIMIT "; }
        public static string DataRangeSeparator() { return ", "; }
        /// <summary>
        /// Uses the alias a from DetailQuery(), so it only fits after that query's FROM and JOIN
        /// clause.
        /// </summary>
        public static string DetailConditionFormat() { return "a.DoorID = {0}"; }
        /// <summary>
        /// Orders by the AccessLevelName alias that DetailQuery() defines, not by a table column.
        /// </summary>
        public static string DetailOrderBy() { return "AccessLevelName"; }
        /// <summary>
        /// Joins each detail row to its access level, so each result row carries the level id, the
        /// time zone id and the level name under the aliases the Child column members return.
        /// </summary>
        public static string DetailQuery() { return "SELECT a.AccessLevelID AS AccessLevelID, a.TimezoneID AS TimezoneID, l.Name AS AccessLevelName FROM AccessLevelDetails a JOIN AccessLevels l ON l.AccessLevelID = a.AccessLevelID"; }
        /// <summary>
        /// The format quotes the image name. dT() names the Data column this query returns, and
        /// dt() is the text for a result without image data.
        /// </summary>
        public static string dS() { return "SELECT Data FROM Images WHERE ImageName = '{0}'"; }
        public static string dT() { return "Data"; }
        public static string EmptyResultMessage() { return "The query gave no result."; }
        public static string Es() { return "StartTime"; }
        public static string Et() { return "DoorName"; }
        public static string EW() { return "Status"; }
        public static string eZ() { return "Surname"; }
        /// <summary>
        /// There are no quotes around {0}, so the argument must bring its own quotes and wildcards,
        /// for example '%Main%' gives Name LIKE '%Main%'. ThirdTextConditionFormat() and
        /// FourthTextConditionFormat() follow the same rule.
        /// </summary>
        public static string FilterConditionFormat() { return "Name LIKE {0}"; }
        public static string FilteredDataQuery() { return "SELECT * FROM Doors"; }
        public static string FirstNumberConditionFormat() { return "UserID = {0}"; }
        /// <summary>
        /// Two statements separated by a semicolon: site graphics first, then their icons.
        /// SystemDataQuery() holds only the first of them.
        /// </summary>
        public static string fK() { return "SELECT * FROM SiteGraphics; SELECT * FROM SiteGraphicIcons"; }
        public static string fk() { return "imagename"; }
        public static string FourthTextConditionFormat() { return "Surname LIKE {0}"; }
        public static string GuardedDataQuery() { return "SELECT * FROM UsersView"; }
        public static string IdColumn() { return "Id"; }
        public static string IgnoredIdFormat() { return "User {0} is not tracked; their events are ignored."; }
        /// <summary>
        /// The placeholders appear out of order. With 7, A, B and 3 the text reads Tracking B A
        /// (7), user 3. ItemRemovedFormat() uses the same order.
        /// </summary>
        public static string ItemAddedFormat() { return "Tracking {2} {1} ({0}), user {3}."; }
        public static string ItemIdColumn() { return "UserID"; }
        public static string ItemRemovedFormat() { return "No longer tracking {2} {1} ({0}), user {3}."; }
        /// <summary>
        /// Aliases UserID as Id, the name IdColumn() returns. FirstName, Surname and DepartmentName
        /// are the names the Primary, Secondary and Tertiary label column members hold.
        /// </summary>
        public static string ItemsQuery() { return "SELECT UserID AS Id, FirstName, Surname, DepartmentName FROM UsersView WHERE Active = 1"; }
        public static string ItemsQueryFailed() { return "The tracked users could not be read."; }
        /// <summary>
        /// Newest first. Events with the same EventDate fall back to the higher EventID first, so
        /// ties keep a fixed order. SearchOrderBy() holds identical text.
        /// </summary>
        public static string j() { return "EventDate DESC, EventID DESC"; }
        /// <summary>
        /// KindColumn, QuantityColumn, TimestampColumn, LabelColumn and SourceColumn name columns
        /// that RecordsQuery() returns.
        /// </summary>
        public static string KindColumn() { return "EventType"; }
        public static string LabelColumn() { return "DoorName"; }
        public static string LoginIdParamFormat() { return "OperatorID = {0}"; }
        public static string NoListIds() { return "No event types are marked as coming in or going out; presence stays unknown."; }
        public static string p() { return ""; }
        /// <summary>
        /// ParamsPrefix() has a space on each side of WHERE so it can follow a table name directly.
        /// ParamSeparator() has a trailing space only.
        /// </summary>
        public static string ParamSeparator() { return "AND "; }
        public static string ParamsPrefix() { return " WHERE "; }
        public static string ParentIdColumn() { return "DoorID"; }
        public static string ParentKeyColumn() { return "DoorID"; }
        public static string ParentLinkColumn() { return "DoorID"; }
        /// <summary>
        /// {0} is placed inside single quotes, so Level is compared with a text literal.
        /// PermissionsProcName() holds a SELECT on Operators with no WHERE clause of its own.
        /// </summary>
        public static string PermissionsParamFormat() { return "Level >= '{0}'"; }
        public static string PermissionsProcName() { return "SELECT OperatorID FROM Operators"; }
        /// <summary>
        /// PrimaryIdColumn and PrimaryTimeColumn hold the In names, and SecondaryIdColumn and
        /// SecondaryTimeColumn the Out names. PrimaryListIdFormat and SecondaryListIdFormat word
        /// the same in/out split for event types.
        /// </summary>
        public static string PrimaryIdColumn() { return "InID"; }
        public static string PrimaryLabelColumn() { return "FirstName"; }
        public static string PrimaryListIdFormat() { return "Event type {0} counts as coming in."; }
        public static string PrimaryTimeColumn() { return "InTime"; }
        public static string QuantityColumn() { return "EventID"; }
        /// <summary>
        /// The innermost query picks the event types with ListType 10 or 11. The middle one keeps
        /// the highest EventID per UserID among events of those types, and the outer one returns
        /// those events from EventsView. A user with qualifying events 40, 52 and 47 yields only
        /// event 52, and users with none are absent.
        /// </summary>
        public static string RecordsQuery() { return "SELECT EventType, EventDate, UserID AS Id, EventID, DoorName FROM EventsView WHERE EventID IN (SELECT MAX(EventID) FROM Events WHERE EventType IN (SELECT EventType FROM EventTypes WHERE ListType IN (10, 11)) GROUP BY UserID)"; }
        public static string RecordsQueryFailed() { return "The latest access events could not be read."; }
        /// <summary>
        /// Joins each camera to its door, so each row carries the camera id, door id, door name and
        /// URL.
        /// </summary>
        public static string RemoteDataQuery() { return "SELECT c.CameraID AS CameraID, c.DoorID AS DoorID, d.Name AS DoorName, c.Url AS Url FROM Cameras c JOIN Doors d ON d.DoorID = c.DoorID"; }
        public static string SearchOrderBy() { return "EventDate DESC, EventID DESC"; }
        public static string SearchQuery() { return "SELECT * FROM EventsView"; }
        public static string SecondaryIdColumn() { return "OutID"; }
        public static string SecondaryLabelColumn() { return "Surname"; }
        public static string SecondaryListIdFormat() { return "Event type {0} counts as going out."; }
        public static string SecondaryTimeColumn() { return "OutTime"; }
        /// <summary>
        /// FirstNumberConditionFormat() filters by user and this one by door. Both insert {0}
        /// unquoted, which suits numeric ids.
        /// </summary>
        public static string SecondNumberConditionFormat() { return "DoorID = {0}"; }
        public static string Separator() { return " "; }
        public static string SourceColumn() { return "DoorName"; }
        public static string SourceValueColumn() { return "TimezoneID"; }
        public static string SystemDataQuery() { return "SELECT * FROM SiteGraphics"; }
        public static string TertiaryLabelColumn() { return "DepartmentName"; }
        /// <summary>
        /// The compared value must bring its own quoting, as with FilterConditionFormat(), for
        /// example '2020-01-01' rather than the bare date.
        /// </summary>
        public static string ThirdTextConditionFormat() { return "EventDate >= {0}"; }
        /// <summary>
        /// EventDate is also the first key in SearchOrderBy() and j() and the column
        /// ThirdTextConditionFormat() compares.
        /// </summary>
        public static string TimestampColumn() { return "EventDate"; }
    }
}
