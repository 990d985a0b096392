/*
 * Serves one HTTP request from a listener. ProcessRequest applies the IP allow-list, reduces the
 * raw URL to a filtered path, and routes it to template pages, to static file and image delivery,
 * or to a JSON command call. Sessions live in the SharedGateway singleton, and each lookup here
 * locks on that instance because its own methods do no locking. Commands and template pages choose
 * a handler class by comparing the request or page name against fixed strings, then write its data
 * set or bytes. Failures become coded JSON replies, HTTP error texts or redirects, and
 * ProcessRequest closes the output stream at the end.
 */
using log4net;
using Paxton.Net2.OemClientLibrary;
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Threading;
using System.Text;
using Gateway.Requests;
using App.Reports;

namespace App.AccessControl
{
	/// <summary>
	/// Each instance is bound to one listener context; the context, client and resolver it holds
	/// serve the handlers chosen for that request.
	/// </summary>
	public class RequestHandler
	{
		//General
		internal const string CommandField = "command";
		internal const string TargetField = "target";
		internal const string SessionField = "session";

		internal const string ImagesRoot = "/net2images";
		internal const string HtmlRoot = "/net2html";
		internal const string MobileRoot = "/mobile";
		/// <summary>
		/// These dotted command names are constants only; HandleCommand dispatches by comparing
		/// against Strings.Messages values, not against these fields.
		/// </summary>
		internal const string ControlDoorCommand = "net2.controldoor";
		internal const string CreateAccessLevelCommand = "net2.createaccesslevel";
		internal const string CreateCardCommand = "net2.createcard";
		internal const string CreateDepartmentCommand = "net2.createdepartment";
		internal const string CreateTimezoneCommand = "net2.createtimezone";
		internal const string CreateUserCommand = "net2.createuser";
		internal const string DeleteAccessLevelCommand = "net2.deleteaccesslevel";
		internal const string DeleteCardCommand = "net2.deletecard";
		internal const string DeleteDepartmentCommand = "net2.deletedepartment";
		internal const string DeleteTimezoneCommand = "net2.deletetimezone";
		internal const string DeleteUserCommand = "net2.deleteuser";
		internal const string GetAccessLevelDetailCommand = "net2.getaccessleveldetail";
		internal const string GetAccessLevelsCommand = "net2.getaccesslevels";
		internal const string GetCameraUrlsCommand = "net2.getcameraurls";
		internal const string GetCardsCommand = "net2.getcards";
		internal const string GetCardTypesCommand = "net2.getcardtypes";
		internal const string GetDepartmentsCommand = "net2.getdepartments";
		internal const string GetDevicesCommand = "net2.getdevices";
		internal const string GetDevicesExCommand = "net2.getdevicesex";
		internal const string GetEmployeePresenceCommand = "crc.getemployeepresence";
		internal const string GetEventsCommand = "net2.getevents";
		internal const string GetIoBoardsCommand = "net2.getioboards";
		internal const string GetIoBoardStatusCommand = "net2.getioboardstatus";
		internal const string SetIoBoardStatusCommand = "net2.setioboardstatus";
		internal const string GetOperatorsCommand = "net2.getoperators";
		internal const string GetSiteGraphicsCommand = "crc.getsitegraphics";
		internal const string GetSiteGraphicIconsCommand = "net2.getsitegraphicicons";
		internal const string GetTimezonesCommand = "net2.gettimezones";
		internal const string GetUserRightsCommand = "crc.getuserrights";
		internal const string GetUsersCommand = "net2.getusers";
		internal const string LogoffCommand = "crc.logoff";
		internal const string LogonCommand = "crc.logon";
		internal const string ModifyAccessLevelCommand = "net2.modifyaccesslevel";
		internal const string ModifyCardCommand = "net2.modifycard";
		internal const string ModifyDepartmentCommand = "net2.modifydepartment";
		internal const string ModifyTimezoneCommand = "net2.modifytimezone";
		internal const string ModifyUserCommand = "net2.modifyuser";
		internal const string QueryDbCommand = "net2.querydb";
		internal const string SilenceAlarmCommand = "net2.silencealarm";

		/// <summary>
		/// Per-request state: the listener context and the folders read from settings when the
		/// handler is built.
		/// </summary>
		HttpListenerContext context;
		string htmlPath;
		string imagePath;
		string mobilePath;

		/// <summary>
		/// The client comes from the caller and HandleStatic locks on it around QueryDb; the
		/// resolver starts an external process on each Execute call.
		/// </summary>
		Net2Client client;
        ColumnIndexResolver resolver;

		static readonly ILog log = LogManager.GetLogger(Strings.Messages.dZ());

		public RequestHandler(HttpListenerContext context, Net2Client client)
		{
			this.context = context;
			this.client = client;

            // Paths and the resolver's server and port are read from the ServerSettings singleton
            // once, when this handler is built.
            ServerSettings config = ServerSettings.GetInstance();
			htmlPath = config.GetHtmlPath();
			imagePath = config.GetImagePath();
            mobilePath = config.GetMobilePath();
            this.resolver =
                new ColumnIndexResolver(config.GetNet2Server(), config.GetNet2Port());
		}

		private void WriteText(string text)
		{
			// The whole body is logged at debug level, then ContentLength64 is set to the UTF-8
			// byte count, not the character count, before the first write; for example "é" is one
			// character but two bytes.
			log.Debug(Strings.Messages.cx() + text);

			byte[] bytes = Encoding.UTF8.GetBytes(text);
			context.Response.ContentLength64 = bytes.Length;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
		}

		/// <summary>
		/// Returns whether the token is valid and, if so, moves its expiry forward, except for the
		/// cY() request while a positive timeout is set: with timeout 3600 that request leaves the
		/// expiry unchanged, so repeating only that request lets the session lapse, while any other
		/// request resets it to now plus 3600 s.
		/// </summary>
		private bool ValidateSession(string token, string request)
		{
			SharedGateway gateway = SharedGateway.GetInstance();

			// Every gateway call happens under a lock on the singleton, because SharedGateway's
			// session dictionary is not guarded inside its own methods.
			lock (gateway)
			{
				bool valid = gateway.IsSessionValid(token);

				if (valid)
				{
					if (!request.Equals(Strings.Messages.cY()) || gateway.GetTimeout() <= 0)
					{
						gateway.RefreshSession(token);
					}
				}

				return valid;
			}
		}

		/// <summary>
		/// Returns the rights stored for the token, or null when the token is unknown;
		/// HandleCommand turns null into an error, while HandleHtml passes it on to the renderer.
		/// </summary>
		private IEntryLookup GetUser(string token)
		{
			SharedGateway gateway = SharedGateway.GetInstance();

			lock (gateway)
			{
				return gateway.GetUser(token);
			}
		}

		/// <summary>
		/// Takes the token's MD5 hash as read from the cookie, not the token itself; true only for
		/// an unexpired session with that hash.
		/// </summary>
		private bool IsTokenValid(string hash)
		{
			SharedGateway gateway = SharedGateway.GetInstance();

			lock (gateway)
			{
				return gateway.HasTokenForHash(hash);
			}
		}

		/// <summary>
		/// Maps a cookie hash back to the real session token, so HandleHtml can make the
		/// token-keyed gateway calls.
		/// </summary>
		private string FindSession(string hash)
		{
			SharedGateway gateway = SharedGateway.GetInstance();

			lock (gateway)
			{
				return gateway.FindTokenByHash(hash);
			}
		}

		/// <summary>
		/// Compares the caller's IP text with the address stored when the session was created; the
		/// port is not compared, so a new connection from the same host matches.
		/// </summary>
		private bool IsSameClient(string token)
		{
			String address = context.Request.RemoteEndPoint.Address.ToString();

			SharedGateway gateway = SharedGateway.GetInstance();

			lock (gateway)
			{
				bool same = (address == gateway.GetClientAddress(token));
				return same;
			}
		}

		/// <summary>
		/// Returns the text after the dot only when there is exactly one dot: "a.png" gives "png",
		/// while "a.b.png" (three parts) or "a" (one part) fall back to Strings.Messages.p().
		/// </summary>
		private string GetExtension(string value)
		{
			string[] parts = value.Split('.');
			if (parts.Length == 2)
			{
				return parts[1];
			}

			return Strings.Messages.p();
		}

        private void HandleCommand(string url)
        {
            // page and request start at fixed defaults so the catch blocks can still build a reply
            // when parsing fails early.
            string page = Strings.Messages.cy();

            DataSet ds = null;
            string request = Strings.Messages.p();

            try
            {
                // Maintenance mode is checked before parameters are parsed and is answered with
                // code 101.
                if (MaintenanceMode.A().c()) { throw new MaintenanceException(Strings.Messages.cZ()); }

                IDataRepository parameters = new IDataRepository(context);

                // Invalid parameters fall to the general catch, which replies with code 100 and
                // the default error page.
                if (!parameters.IsValid())
                {
                    throw new Exception(Strings.Messages.cz());
                }

                log.Debug(Strings.Messages.DA() + parameters.ToLogString());

                page = parameters.GetString(Strings.Messages.Da());
                request = parameters.GetString(Strings.Messages.DB());
                // The session token comes from an optional parameter with a default, so a missing
                // one reaches ValidateSession instead of throwing here.
                parameters.SetSessionToken(parameters.GetParameterOrDefault(Strings.Messages.Db(), Strings.Messages.p()));

                IDataSetSource handler = null;

                // With a valid session every listed command is reachable; without one only two
                // requests are accepted, and anything else waits three seconds before failing with
                // code 102.
                if (ValidateSession(parameters.GetSessionToken(), request))
                {

				    IEntryLookup user = GetUser(parameters.GetSessionToken());

				    // A valid session with no stored rights is treated as an error and answered
				    // with code 100.
				    if (user == null) { throw new Exception(Strings.Messages.DC()); }

				    // Each request name maps to one handler class; the first matching comparison
				    // wins, and an unmatched name throws with the name in the message.
				    if (request == Strings.Messages.cY())
					    handler = new FilteredDataLoader(client, parameters, user);
				    else if (request == Strings.Messages.Dc())
					    handler = new DataSetBuilder(client, parameters, user);
				    else if (request == Strings.Messages.DD())
					    handler = new SystemSnapshotLoader(client, parameters, user);
				    else if (request == Strings.Messages.Dd())
					    handler = new DataSetLoader(parameters, user);
				    else if (request == Strings.Messages.DE())
					    handler = new RelayPairImporter(client, parameters, user);
				    else if (request == Strings.Messages.De())
					    handler = new AddressRecordLoader(client, parameters, user);
				    else if (request == Strings.Messages.DF())
					    handler = new KeyedRecordQuery(client, parameters, user);
				    else if (request == Strings.Messages.Df())
					    handler = new RelayTripleImporter(client, parameters, user);
				    else if (request == Strings.Messages.DG())
					    handler = new EventRecordSaver(client, parameters, user);
				    else if (request == Strings.Messages.Dg())
					    handler = new ProtectedDataRequest(client, parameters, user);
				    else if (request == Strings.Messages.DH())
					    handler = new DeviceStatusQuery(client, parameters, user);
				    else if (request == Strings.Messages.Dh())
					    handler = new LockedDataQuery(client, parameters, user);
				    else if (request == Strings.Messages.DI())
					    handler = new DeviceFlagQuery(client, parameters, user);
				    else if (request == Strings.Messages.Di())
					    handler = new DeviceTimerQuery(client, parameters, user);
				    else if (request == Strings.Messages.DJ())
					    handler = new DeviceModeQuery(client, parameters, user);
				    else if (request == Strings.Messages.Dj())
					    handler = new DeviceStateReader(client, parameters, user);
				    else if (request == Strings.Messages.DK())
					    handler = new SystemStatusReader(client, parameters, user);
				    else if (request == Strings.Messages.Dk())
					    handler = new SystemDataLoader(client, parameters, user);
				    else if (request == Strings.Messages.DL())
					    handler = new DeviceInfoReader(client, parameters, user);
				    else if (request == Strings.Messages.Dl())
					    handler = new ConfigurationReader(client, parameters, user);
				    else if (request == Strings.Messages.DM())
					    handler = new SearchDataLoader(client, parameters, user);
				    else if (request == Strings.Messages.Dm())
					    handler = new DeviceCounterReader(client, parameters, user);
				    else if (request == Strings.Messages.DN())
					    handler = new FilteredDataExtender(client, parameters, user);
				    else if (request == Strings.Messages.Dn())
					    handler = new RemoteDataLoader(client, parameters, user);
				    else if (request == Strings.Messages.DO())
					    handler = new SourceUrlStamper(client, parameters, user, Strings.Messages.DV());
				    else if (request == Strings.Messages.Do())
					    handler = new LogDataReader(client, parameters, user);
				    else if (request == Strings.Messages.DP())
					    handler = new GuardedDataLoader(client, parameters, user);
				    else if (request == Strings.Messages.Dp())
				    {
					    // This request first runs SessionResetHandler and discards its data set,
					    // then answers through ClientAccessHandler with the current user and the
					    // shared resolver.
					    new SessionResetHandler(parameters).GetDataSet();

					    handler = new ClientAccessHandler(client, parameters, user, resolver);
				    }
				    else if (request == Strings.Messages.DQ())
					    handler = new SessionResetHandler(parameters);
				    else if (request == Strings.Messages.Dq())
					    handler = new IndexedListCommand(client, parameters, user);
				    else if (request == Strings.Messages.DR())
					    handler = new ConfigurationReadCommand(client, parameters, user);
				    else if (request == Strings.Messages.Dr())
					    handler = new SingleValueCommand(client, parameters, user);
				    else if (request == Strings.Messages.DS())
					    handler = new EntriesLoadCommand(client, parameters, user);
				    else if (request == Strings.Messages.Ds())
					    handler = new RecordWriteCommand(client, parameters, user);
				    else if (request == Strings.Messages.DT())
					    handler = new ExistenceCheckCommand(client, parameters, user);
				    else if (request == Strings.Messages.Dt())
					    handler = new DefaultQueryCommand(client, parameters, user);
				    else if (request == Strings.Messages.DU())
					    handler = new SystemQueryCommand(client, parameters, user);
				    else if (request == Strings.Messages.Du())
					    handler = new RelaySettingsCommand(client, parameters, user);
				    else
					    throw new Exception(string.Format(Strings.Messages.Dv(), request));
			    }
			    else
			    {
				    // Before a session exists, this request gets ClientAccessHandler with a null
				    // user and one other request gets ClientAddressGuard; these are the only two
				    // entries.
				    if (request.Equals(Strings.Messages.Dp()))
				    {
					    handler = new ClientAccessHandler(client, parameters, null, resolver);
				    }
				    else if (request.Equals(Strings.Messages.DW()))
				    {
					    handler = new ClientAddressGuard(client, parameters, null);
				    }
				    else
				    {
					    // Three seconds (hours, minutes, seconds) pass before each rejected
					    // request is answered.
					    Thread.Sleep(new System.TimeSpan(0, 0, 3));
					    throw new ProcessFailureException(Strings.Messages.Dw());
				    }
			    }

			    if (handler == null)
			    {
				    throw new Exception(string.Format(Strings.Messages.DX(), request));
			    }

			    // A handler returning null is turned into an error, so a successful path always
			    // writes a data set.
			    ds = handler.GetDataSet();

			    if (ds == null)
			    {
				    throw new Exception(Strings.Messages.Dx());
			    }
		    }
            catch (AccessDeniedException denied)
            {
                // Each catch builds a result with its own code (107 access denied, 101
                // maintenance, 102 process failure, 106 action failure, 100 anything else) and
                // swaps in an error page name; the general Exception catch must stay last or it
                // would take the specific types.
                string message = string.Format(Strings.Messages.DY(), denied.Message);

                log.Warn(message);
                // The originally requested page is passed as the result's argument before page is
                // replaced, so the reply still names the refused page.
                ds = new ResultBuilder(107, message, new object[] { page }).GetDataSet();
                page = Strings.Messages.Dy();
            }
            catch (MaintenanceException)
            {
                string message = Strings.Messages.DZ();

                log.Warn(message);
                ds = new ResultBuilder(101, message, new object[0]).GetDataSet();
                page = Strings.Messages.Dz();
            }
            catch (ProcessFailureException)
            {
                string message = Strings.Messages.Dw();

                log.Warn(message);
                ds = new ResultBuilder(102, message, new object[0]).GetDataSet();
                page = Strings.Messages.dA();
            }
            catch (ActionFailureException failure)
            {
                string message = Strings.Messages.da();

                log.Warn(message);
                // Unlike the other cases, the reply carries the exception's own message rather
                // than the fixed logged text.
                ds = new ResultBuilder(106, failure.Message, new object[0]).GetDataSet();
                page = Strings.Messages.dB();
            }
            catch (Exception ex)
            {
                log.Error(Strings.Messages.db() + ex.Message, ex);
                ds = new ResultBuilder(100, ex.Message, new object[0]).GetDataSet();
                page = Strings.Messages.Dy();
            }

            // Nothing is written when the result builder yields no data set; otherwise the page
            // name and the JSON form of the data set go out together.
            if (ds != null)
            {
                WriteText(string.Format(Strings.Messages.dC(), page, JsonHelper.Serialize(ds)));
            }
        }

        /// <summary>
        /// Keeps only printable ASCII (space to tilde), drops ':' and '\' and stops at the first
        /// '?', so the query string never reaches routing; for example "/a/../b?x=1" becomes
        /// "/a/../b" and then "/a/b" after the segment filter below. Control and non-ASCII
        /// characters are skipped silently rather than rejected.
        /// </summary>
        private string SanitizeUrl(String url)
		{
			StringBuilder result = new StringBuilder();

			foreach (char ch in url)
			{
				if (ch >= ' ' && ch <= '~' && ch != ':' && ch != '\\')
				{
					if (ch == '?')
					{
						break;
					}

					result.Append(ch);
				}
			}

			// Parent-directory segments are dropped, so a file path built from the URL stays inside its folder.
			return String.Join("/", Array.FindAll(result.ToString().Split('/'), segment => segment != ".."));
		}

		/// <summary>
		/// Returns the whole file, or null when it does not exist (logged as a warning), and
		/// WriteBytes answers that null with a 404; the finally block closes the stream even when
		/// the read throws, and the exception goes on to the caller.
		/// </summary>
		private Byte[] ReadFile(string path)
		{
			byte[] content = null;

			if (File.Exists(path))
			{
				FileStream stream = null;

				try
				{
					stream = File.OpenRead(path);
					content = new byte[stream.Length];
					stream.Read(content, 0, content.Length);
				}
				finally
				{
					if (stream != null)
					{
						stream.Close();
					}
				}
			}
			else
			{
				log.Warn(string.Format(Strings.Messages.dc(), path));
			}

			return content;
		}

		/// <summary>
		/// Null content means not found: status 404 with the raw URL in the text body.
		/// </summary>
		private void WriteBytes(Byte[] content)
		{
			if (content != null)
			{
				context.Response.ContentLength64 = content.Length;
				context.Response.OutputStream.Write(content, 0, content.Length);
			}
			else
			{
                int status = (int)HttpStatusCode.NotFound;
				context.Response.StatusCode = status;
				string text = string.Format(Strings.Messages.dD(), status, context.Request.RawUrl);

				WriteText(text);
			}
		}

		private void WriteForbidden(string message)
		{
            int status = (int)HttpStatusCode.Forbidden;

			// The status is set before WriteText because a response's status cannot change once
			// body bytes are written.
			context.Response.StatusCode = status;
			WriteText(string.Format(Strings.Messages.dd(), status, message));
		}

        /// <summary>
        /// Serves URLs under the HTML prefix: callers without a valid cookie hash are redirected,
        /// template pages are rendered by a page-specific handler, other pages come from the file
        /// cache, and each failure becomes a redirect or an HTTP error text.
        /// </summary>
        private void HandleHtml(string url)
        {
            FileCache cache = FileCache.GetInstance();

            // The page name from the cache serves both for the template checks and as the
            // renderer's page argument.
            string page = cache.GetPageName(url);
            string token;

            Byte[] content = null;

            try
            {
                if (MaintenanceMode.A().c()) { throw new MaintenanceException(Strings.Messages.cZ()); }

                token = new CookieHandler(context).GetCookie(Strings.Messages.P());

                // Without a valid session cookie only three URLs are open; any other waits three
                // seconds and is redirected to the first of them. The bare prefix URL is
                // redirected to another page only once this check has passed.
                if (!IsTokenValid(token) && url != Strings.Messages.dE() && url != Strings.Messages.de() && url != Strings.Messages.dF())
                {
                    Thread.Sleep(new System.TimeSpan(0, 0, 3));
                    throw new RedirectException(Strings.Messages.dE());
                }
                else if (url == Strings.Messages.df())
                {
                    throw new RedirectException(Strings.Messages.dG());
                }

                // A template page that is not a template file leaves content null, which ends as a
                // 404.
                if (cache.IsTemplatePage(page))
                {
                    if (cache.IsTemplateFile(page))
                    {
                        IDataRepository parameters = new IDataRepository(context);
                        // The cookie holds a hash, so it is mapped to the real token before the
                        // rights lookup.
                        parameters.SetSessionToken(FindSession(token));

                        // For the Q() method, every page except dg() must come from the address
                        // the session was created from; otherwise a 403 names the referring host,
                        // or nothing when there is no referrer.
                        if (parameters.GetHttpMethod() == Strings.Messages.Q() && page != Strings.Messages.dg())
                        {
                            if (!IsSameClient(parameters.GetSessionToken()))
                            {
                                Uri referrer = context.Request.UrlReferrer;
                                Exception ex = new ForbiddenException(String.Format(Strings.Messages.dH(), referrer != null ? referrer.Host : string.Empty));
                                throw ex;
                            }
                        }

                        // user may be null here; each renderer receives it as it is.
                        IEntryLookup user = GetUser(parameters.GetSessionToken());

                        // One renderer runs per page name, and only the time-zone page also gets
                        // the process resolver; a name with no branch leaves content null and
                        // yields a 404.
                        if (page == Strings.Messages.dg()) content = new TimeZoneHandler(page, client, parameters, user, resolver).RenderTimeZone();
                        else if (page == Strings.Messages.dh()) content = new RedirectHandler(page, client, parameters, user).RenderRedirect();
                        else if (page == Strings.Messages.dI()) content = new StatusSummaryHandler(page, client, parameters, user).RenderStatusSummary();
                        else if (page == Strings.Messages.di()) content = new DictionaryReportHandler(page, client, parameters, user).RenderDictionaryReport();
                        else if (page == Strings.Messages.dJ()) content = new ReaderDataHandler(page, client, parameters, user).RenderReaderData();
                        else if (page == Strings.Messages.dj()) content = new StatusDataHandler(page, client, parameters, user).RenderStatusData();
                        else if (page == Strings.Messages.dK()) content = new RelaySettingsHandler(page, client, parameters, user).RenderRelay();
                        else if (page == Strings.Messages.dk()) content = new ExpiryHandler(page, client, parameters, user).RenderExpiry();
                        else if (page == Strings.Messages.dL()) content = new AccessLevelHandler(page, client, parameters, user).RenderAccessLevel();
                        else if (page == Strings.Messages.dl()) content = new LogDataHandler(page, client, parameters, user).RenderLogData();
                        else if (page == Strings.Messages.dM()) content = new PageLookupHandler(page, client, parameters, user).RenderPageLookup();
                        else if (page == Strings.Messages.dm()) content = new SecurityDataHandler(page, client, parameters, user).RenderSecurityData();
                        else if (page == Strings.Messages.dN()) content = new PageNameHandler(page, client, parameters, user).RenderPageName();
                        else if (page == Strings.Messages.dn()) content = new ScheduleDataHandler(page, client, parameters, user).RenderScheduleData();
                        else if (page == Strings.Messages.dO()) content = new DoorDataHandler(page, client, parameters, user).RenderDoorData();
                        else if (page == Strings.Messages.@do()) content = new CardDataHandler(page, client, parameters, user).RenderCardData();
                        else if (page == Strings.Messages.dP()) content = new VersionCheckHandler(page, client, parameters, user).RenderVersionCheck();
                    }
                }
                else if (cache.HasFile(page))
                {
                    // Non-template pages come straight from the cache when present; otherwise
                    // content stays null and WriteBytes answers 404.
                    content = cache.GetFile(page);
                }

                WriteBytes(content);
            }
            catch (DataNotFoundException)
            {
                // Missing data waits three seconds, then redirects to a fixed page.
                Thread.Sleep(new System.TimeSpan(0, 0, 3));
                context.Response.Redirect(Strings.Messages.dP());
            }
            catch (RedirectException redirect)
            {
                context.Response.Redirect(redirect.GetUrl());
            }
            catch (ForbiddenException forbidden)
            {
                log.Error(forbidden.Message);
                WriteForbidden(forbidden.Message);
            }
            catch (MaintenanceException)
            {
                log.Error(Strings.Messages.dp());
                int status = (int)HttpStatusCode.Forbidden;

                context.Response.StatusCode = status;
                // The 403 maintenance text embeds a fixed duration passed to
                // JsonHelper.FormatDuration, not a value read from the maintenance state.
                WriteText(string.Format(Strings.Messages.dQ(), status, JsonHelper.FormatDuration(10800000d)));
            }
            catch (AccessDeniedException denied)
            {
                log.ErrorFormat(Strings.Messages.DY(), denied.Message);
                // Access denied on a page gives 401 with the exception text, while the same
                // exception in HandleCommand gives a JSON reply with code 107.
                int status = (int)HttpStatusCode.Unauthorized;

                context.Response.StatusCode = status;
                WriteText(string.Format(Strings.Messages.dq(), status, denied.Message));
            }
            catch (Exception ex)
            {
                log.Error(Strings.Messages.dR() + ex.Message, ex);
                int status = (int)HttpStatusCode.InternalServerError;

                context.Response.StatusCode = status;
                // The body holds only the status code; the exception text goes only to the log.
                WriteText(string.Format(Strings.Messages.dr(), status));
            }
        }

        /// <summary>
        /// Serves images, mobile files and plain HTML files; image and mobile content need a valid
        /// cookie hash, while plain HTML files do not.
        /// </summary>
        private void HandleStatic(string url)
        {
            byte[] content = null;

            if (url.StartsWith(Strings.Messages.DV()))
            {
                if (IsTokenValid(new CookieHandler(context).GetCookie(Strings.Messages.P())))
                {
                    // When the client reports a panel version above 418 the image is read from the
                    // database, otherwise from the image folder: 419 queries the database, 418
                    // reads a file.
                    if (client.GetPanelVersion() > 418)
                    {
                        // Single quotes are doubled because the name is placed inside an SQL
                        // string literal in the query text.
                        string imageName = url.Replace(Strings.Messages.ds(), Strings.Messages.p()).Replace("'", "''");

                        DataSet ds;
                        // The client instance is shared, so the query runs under a lock on it.
                        lock (client)
                        {
                            ds = client.QueryDb(String.Format(Strings.Messages.dS(), imageName));
                        }

                        // A reply with no table or without the expected column throws; nothing
                        // here catches it, so ProcessRequest's general handler only logs it and
                        // closes the stream.
                        if ((ds.Tables.Count == 0) || (!ds.Tables[0].Columns.Contains(Strings.Messages.dT())))
                        {
                            throw new Exception(Strings.Messages.dt());
                        }

                        // No matching row leaves content null and gives a 404; otherwise the first
                        // column of the first row is cast to the image bytes.
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            DataRow row = ds.Tables[0].Rows[0];
                            DataColumn column = ds.Tables[0].Columns[0];

                            content = ((byte[])row[column]);
                        }

                    }
                    else
                    {
                        content = ReadFile(imagePath + Strings.Messages.dU() + url.Replace(Strings.Messages.DV(), Strings.Messages.p()));
                    }
                }
            }
            else if (url.StartsWith(Strings.Messages.du()))
            {
                if (IsTokenValid(new CookieHandler(context).GetCookie(Strings.Messages.P())))
                {
                    // Mobile files need one of two endings and must sit directly below the prefix:
                    // "/prefix/name" splits into three parts ("", "prefix", "name"), while
                    // "/prefix/sub/name" gives four and is refused.
                    if (url.EndsWith(Strings.Messages.dV()) || url.EndsWith(Strings.Messages.v()))
                    {
                    if (url.Split('/').Length == 3)
                    {
                            content = ReadFile(this.mobilePath + Strings.Messages.BX() + url.Replace(Strings.Messages.du(), Strings.Messages.p()));
                    }
                    }

                }
            }
            else
            {
                // One fixed URL is swapped for a default page name; all other URLs map directly
                // under the HTML folder, with ".." segments already removed by SanitizeUrl.
                if (url.Equals(Strings.Messages.BX()))
                {
                    url = Strings.Messages.dv();
                }

                content = ReadFile(htmlPath + url);
            }

            WriteBytes(content);
        }

        /// <summary>
        /// Entry point for one request; it closes the response stream at the end, so nothing can be
        /// written afterwards.
        /// </summary>
        public void ProcessRequest()
        {
            log.Debug(Strings.Messages.dW() + context.Request.HttpMethod + Strings.Messages.R() + context.Request.Url + Strings.Messages.dW());

            try
            {
                IpFilter filter = IpFilter.GetInstance();

                // An empty host list means no IP filtering at all.
                if (filter.HasHosts())
                {
                    IPAddress address = context.Request.RemoteEndPoint.Address;

                    if (!filter.IsAllowed(address.GetAddressBytes()))
                    {
                        string message = String.Format(Strings.Messages.dw(), address.ToString());
                        // The 403 body is written here; the exception only stops routing, and its
                        // catch just logs a warning.
                        WriteForbidden(message);
                        throw new ForbiddenException(message);
                    }
                }

                // Routing sees the sanitized URL, so the query string is already gone before the
                // prefix checks.
                string url = SanitizeUrl(context.Request.RawUrl);

                // The HTML prefix is checked before the HTTP method, so those URLs go to
                // HandleHtml whatever the method; any method other than dX() goes to
                // HandleCommand.
                if (url.StartsWith(Strings.Messages.df()))
                {
                    HandleHtml(url);
                }
                else if (context.Request.HttpMethod.ToUpper() == Strings.Messages.dX())
                {
                    HandleStatic(url);
                }
                else
                {
                    HandleCommand(url);
                }
            }
            catch (ForbiddenException forbidden)
            {
                log.Warn(Strings.Messages.dx() + forbidden.Message);
            }
            catch (Exception ex)
            {
                log.Error(Strings.Messages.dY() + ex.Message);
            }

            // Closing has its own try, and its errors are ignored, so a failure while closing
            // neither skips the final log line nor escapes.
            try
            {
                context.Response.OutputStream.Close();
            }
            catch { }

            // ContentLength64 keeps its default when no writer set it, such as after an exception
            // that wrote nothing.
            log.Debug(string.Format(Strings.Messages.dy(), context.Response.ContentLength64));
        }
	}
}
