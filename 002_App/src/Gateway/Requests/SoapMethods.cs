/*
 * Request handlers that each override GetDataSet with the same sequence. Each checks Policy for
 * its required entry or throws AccessDeniedException, reads parameters from Options, then either
 * calls a Store operation inside lock(Store) or builds a SelectStatement and runs it through
 * LoadDataSet. Writes answer with a ResultBuilder dataset: code 0 on success, or a 10xx code
 * carrying Store.GetLastError() and the offending values. Several first run a lookup under the
 * same lock and return a separate code without attempting the change. The importers gather
 * numbered parameters into arrays, and FilteredDataExtender runs one detail query per row of its
 * base result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using App.AccessControl;
using Gateway.Requests;

namespace Gateway.Requests
{
    /// <summary>
    /// Deletes one card, identified by the number in Param1, when Policy holds Code73.
    /// </summary>
    public class LockedDataQuery : DataSetProviderBase
    {
        public LockedDataQuery(Net2Client in_Net2Client, IDataRepository in_Repository, IEntryLookup in_Lookup)
            : base(in_Net2Client, in_Repository, in_Lookup)
        {
        }

        public override DataSet GetDataSet()
        {
            if (Policy.Contains(EntryKind.Code73))
            {
                // The card number is kept as a string and passed to DeleteCard unchanged.
                string sCardNumber = Options.GetString(Strings.Messages.Param1());
                lock (Store)
                {
                    // A false return from DeleteCard gives code 1012 with the Store's last error
                    // and the card number. The success result is built only after the lock is
                    // released.
                    if (false == Store.DeleteCard(sCardNumber))
                    {
                        return new ResultBuilder(1012, Store.GetLastError(), new object[] {sCardNumber}).GetDataSet();
                    }
                }
                return new ResultBuilder(0).GetDataSet();
            }
            else
            {
                throw new AccessDeniedException(Strings.Messages.CardDeleteAccessDenied());
            }
        }
    }

    /// <summary>
    /// Adds a card for a user, with the card number, user id and card type taken from Param1 to
    /// Param3, when Policy holds Code5.
    /// </summary>
    public class AddressRecordLoader : DataSetProviderBase
    {
        public AddressRecordLoader(Net2Client in_Net2Client, IDataRepository in_Repository, IEntryLookup in_Lookup)
            : base(in_Net2Client, in_Repository, in_Lookup)
        {
        }

        public override DataSet GetDataSet()
        {
            if (Policy.Contains(EntryKind.Code5))
            {
                string sCardNumber = Options.GetString(Strings.Messages.Param1());
                int iUserId = Options.GetInt(Strings.Messages.Param2());
                int iCardType = Options.GetInt(Strings.Messages.Param3());
                lock (Store)
                {
                    // The description lookup and AddCard share one lock, so no other handler
                    // locking Store can change it between the check and the add. Any non-empty
                    // description returns code 1013 with that text and skips the add. Only a
                    // zero-length result lets AddCard run.
                    string sDescription = Store.GetCardDescription(sCardNumber, iCardType);
                    if (sDescription.Length > 0)
                    {
                        return new ResultBuilder(1013, sDescription, new object[] {sCardNumber, iUserId}).GetDataSet();
                    }
                    if (false == Store.AddCard(sCardNumber, iCardType, iUserId))
                    {
                        // A failed AddCard returns code 1010 echoing only the card number, not the
                        // user id or type.
                        return new ResultBuilder(1010, Store.GetLastError(), new object[] {sCardNumber}).GetDataSet();
                    }
                }
                return new ResultBuilder(0).GetDataSet();
            }
            else
            {
                throw new AccessDeniedException(Strings.Messages.CardAddAccessDenied());
            }
        }
    }

    /// <summary>
    /// Adds a department named by Param1. A failed AddDepartment returns code 1020 with that name.
    /// </summary>
    public class KeyedRecordQuery : DataSetProviderBase
    {
        public KeyedRecordQuery(Net2Client in_Net2Client, IDataRepository in_Repository, IEntryLookup in_Lookup)
            : base(in_Net2Client, in_Repository, in_Lookup)
        {
        }

        public override DataSet GetDataSet()
        {
            if (Policy.Contains(EntryKind.Code23))
            {
                string sName = Options.GetString(Strings.Messages.Param1());
                lock (Store)
                {
                    if (false == Store.AddDepartment(sName))
                    {
                        return new ResultBuilder(1020, Store.GetLastError(), new object[] {sName}).GetDataSet();
                    }
                }
                return new ResultBuilder(0).GetDataSet();
            }
            else
            {
                throw new AccessDeniedException(Strings.Messages.DepartmentAddAccessDenied());
            }
        }
    }

    /// <summary>
    /// Adds a user from fifteen request parameters, passing them to AddUser in the same order they
    /// are read.
    /// </summary>
    public class EventRecordSaver : DataSetProviderBase
    {
        public EventRecordSaver(Net2Client in_Net2Client, IDataRepository in_Repository, IEntryLookup in_Lookup)
            : base(in_Net2Client, in_Repository, in_Lookup)
        {
        }

        public override DataSet GetDataSet()
        {
            if (Policy.Contains(EntryKind.Code19))
            {
                int iAccessLevelId = Options.GetInt(Strings.Messages.Param1());
                int iDepartmentId = Options.GetInt(Strings.Messages.Param2());
                bool bAntiPassback = Options.GetBool(Strings.Messages.Param3());
                bool bAlarmUser = Options.GetBool(Strings.Messages.Param4());
                string sFirstName = Options.GetString(Strings.Messages.Param5());
                string sMiddleName = Options.GetString(Strings.Messages.Param6());
                string sSurname = Options.GetString(Strings.Messages.Param7());
                string sTelephone = Options.GetString(Strings.Messages.Param8());
                string sExtension = Options.GetString(Strings.Messages.Param9());
                string sPin = Options.GetString(Strings.Messages.Param10());
                DateTime dtActivationDate = Options.GetDate(Strings.Messages.Param11());
                bool bActive = Options.GetBool(Strings.Messages.Param12());
                string sFax = Options.GetString(Strings.Messages.Param13());
                DateTime dtExpiryDate = Options.GetDate(Strings.Messages.Param14());
                string sCustomField = Options.GetString(Strings.Messages.Param15());
                // A blank or whitespace-only Param15, such as "   ", reaches AddUser as null
                // rather than as the raw text.
                if (string.IsNullOrWhiteSpace(sCustomField))
                {
                    sCustomField = null;
                }

                // PermissionChecker is built over Store and asked whether sPin is in use. If it
                // is, code 1043 with sPin is returned and AddUser is never called.
                App.AccessControl.PermissionChecker oChecker = new App.AccessControl.PermissionChecker(Store);
                lock (Store)
                {
                    if (oChecker.IsInUse(sPin, -1))
                    {
                        return new ResultBuilder(1043, Strings.Messages.DefaultValue(), new object[] {sPin}).GetDataSet();
                    }

                    if (false == Store.AddUser(iAccessLevelId, iDepartmentId, bAntiPassback, bAlarmUser, sFirstName, sMiddleName, sSurname,
                                               sTelephone, sExtension, sPin, dtActivationDate, bActive, sFax, dtExpiryDate,
                                               sCustomField))
                    {
                        // A failed AddUser reports code 1040, echoing the first name and surname as
                        // the values.
                        return new ResultBuilder(1040, Store.GetLastError(), new object[] {sFirstName, sSurname}).GetDataSet();
                    }
                }
                return new ResultBuilder(0).GetDataSet();
            }
            else
            {
                throw new AccessDeniedException(Strings.Messages.UserAddAccessDenied());
            }
        }
    }

    /// <summary>
    /// Deletes the access level whose id is in Param1, but only after the Store's user count text
    /// for it comes back empty.
    /// </summary>
    public class DeviceStatusQuery : DataSetProviderBase
    {
        public DeviceStatusQuery(Net2Client in_Net2Client, IDataRepository in_Repository, IEntryLookup in_Lookup)
            : base(in_Net2Client, in_Repository, in_Lookup)
        {
        }

        public override DataSet GetDataSet()
        {
            if (Policy.Contains(EntryKind.Code76))
            {
                int iAccessLevelId = Options.GetInt(Strings.Messages.Param1());
                lock (Store)
                {
                    // Any non-empty text from GetUserCountText returns code 1003 with that text
                    // and skips the delete. The lookup and DeleteAccessLevel run under one lock,
                    // so the answer still holds when the delete runs. A failed delete gives 1002.
                    string sUsage = Store.GetUserCountText(iAccessLevelId);
                    if (sUsage.Length > 0)
                    {
                        return new ResultBuilder(1003, sUsage, new object[] {iAccessLevelId}).GetDataSet();
                    }
                    if (false == Store.DeleteAccessLevel(iAccessLevelId))
                    {
                        return new ResultBuilder(1002, Store.GetLastError(), new object[] {iAccessLevelId}).GetDataSet();
                    }
                }
                return new ResultBuilder(0).GetDataSet();
            }
            else
            {
                throw new AccessDeniedException(Strings.Messages.AccessLevelDeleteAccessDenied());
            }
        }
    }

    /// <summary>
    /// Deletes the department whose id is in Param1 with no prior lookup. A false return gives code
    /// 1022 with the id.
    /// </summary>
    public class DeviceFlagQuery : DataSetProviderBase
    {
        public DeviceFlagQuery(Net2Client in_Net2Client, IDataRepository in_Repository, IEntryLookup in_Lookup)
            : base(in_Net2Client, in_Repository, in_Lookup)
        {
        }

        public override DataSet GetDataSet()
        {
            if (Policy.Contains(EntryKind.Code88))
            {
                int iDepartmentId = Options.GetInt(Strings.Messages.Param1());
                lock (Store)
                {
                    if (false == Store.DeleteDepartment(iDepartmentId))
                    {
                        return new ResultBuilder(1022, Store.GetLastError(), new object[] {iDepartmentId}).GetDataSet();
                    }
                }
                return new ResultBuilder(0).GetDataSet();
            }
            else
            {
                throw new AccessDeniedException(Strings.Messages.DepartmentDeleteAccessDenied());
            }
        }
    }

    /// <summary>
    /// Deletes a timezone by id, first asking the Store for a summary of it under the same lock.
    /// </summary>
    public class DeviceTimerQuery : DataSetProviderBase
    {
        public DeviceTimerQuery(Net2Client in_Net2Client, IDataRepository in_Repository, IEntryLookup in_Lookup)
            : base(in_Net2Client, in_Repository, in_Lookup)
        {
        }

        public override DataSet GetDataSet()
        {
            if (Policy.Contains(EntryKind.Code75))
            {
                int iTimezoneId = Options.GetInt(Strings.Messages.Param1());
                lock (Store)
                {
                    string sUsage = Store.GetTimezoneSummary(iTimezoneId);
                    // A non-empty summary returns code 1033 carrying it and leaves the timezone in
                    // place. A zero-length summary lets DeleteTimezone run, and a false return
                    // from it gives 1032.
                    if (sUsage.Length > 0)
                    {
                        return new ResultBuilder(1033, sUsage, new object[] {iTimezoneId}).GetDataSet();
                    }
                    if (false == Store.DeleteTimezone(iTimezoneId))
                    {
                        return new ResultBuilder(1032, Store.GetLastError(), new object[] {iTimezoneId}).GetDataSet();
                    }
                }
                return new ResultBuilder(0).GetDataSet();
            }
            else
            {
                throw new AccessDeniedException(Strings.Messages.TimezoneDeleteAccessDenied());
            }
        }
    }

    /// <summary>
    /// Calls ReAddUser for the user id in Param1. A false return gives code 1042 with that id.
    /// </summary>
    public class DeviceModeQuery : DataSetProviderBase
    {
        public DeviceModeQuery(Net2Client in_Net2Client, IDataRepository in_Repository, IEntryLookup in_Lookup)
            : base(in_Net2Client, in_Repository, in_Lookup)
        {
        }

        public override DataSet GetDataSet()
        {
            if (Policy.Contains(EntryKind.Code72))
            {
                int iUserId = Options.GetInt(Strings.Messages.Param1());
                lock (Store)
                {
                    if (false == Store.ReAddUser(iUserId))
                    {
                        return new ResultBuilder(1042, Store.GetLastError(), new object[] {iUserId}).GetDataSet();
                    }
                }
                return new ResultBuilder(0).GetDataSet();
            }
            else
            {
                throw new AccessDeniedException(Strings.Messages.UserReAddAccessDenied());
            }
        }
    }

    /// <summary>
    /// Returns the Store's access level details for the id in Param1. The lock is released as the
    /// return leaves the block.
    /// </summary>
    public class DeviceStateReader : DataSetProviderBase
    {
        public DeviceStateReader(Net2Client in_Net2Client, IDataRepository in_Repository, IEntryLookup in_Lookup)
            : base(in_Net2Client, in_Repository, in_Lookup)
        {
        }

        public override DataSet GetDataSet()
        {
            if (Policy.Contains(EntryKind.Code35))
            {
                int iAccessLevelId = Options.GetInt(Strings.Messages.Param1());
                lock (Store)
                {
                    return Store.GetAccessLevelDetails(iAccessLevelId);
                }
            }
            else
            {
                throw new AccessDeniedException(Strings.Messages.AccessLevelDetailsAccessDenied());
            }
        }
    }

    /// <summary>
    /// Returns the full access level list under lock(Store), reading no parameters.
    /// </summary>
    public class SystemStatusReader : DataSetProviderBase
    {
        public SystemStatusReader(Net2Client in_Net2Client, IDataRepository in_Repository, IEntryLookup in_Lookup)
            : base(in_Net2Client, in_Repository, in_Lookup)
        {
        }

        public override DataSet GetDataSet()
        {
            if (Policy.Contains(EntryKind.Code34))
            {
                lock (Store)
                {
                    return Store.GetAccessLevels();
                }
            }
            else
            {
                throw new AccessDeniedException(Strings.Messages.AccessLevelsAccessDenied());
            }
        }
    }

    /// <summary>
    /// Runs a fixed query through LoadDataSet when Policy holds Code40. Unlike the Store reads,
    /// this path takes no lock on Store.
    /// </summary>
    public class SystemDataLoader : DataSetProviderBase
    {
        public SystemDataLoader(Net2Client in_Net2Client, IDataRepository in_Repository, IEntryLookup in_Lookup)
            : base(in_Net2Client, in_Repository, in_Lookup)
        {
        }

        public override DataSet GetDataSet()
        {
            if (Policy.Contains(EntryKind.Code40))
            {
                return LoadDataSet(Strings.Messages.SystemDataQuery());
            }
            throw new AccessDeniedException(Strings.Messages.SystemDataAccessDenied());
        }
    }

    /// <summary>
    /// Returns the cards for the user id in Param1, read under the lock, when Policy holds Code52.
    /// </summary>
    public class DeviceInfoReader : DataSetProviderBase
    {
        public DeviceInfoReader(Net2Client in_Net2Client, IDataRepository in_Repository, IEntryLookup in_Lookup)
            : base(in_Net2Client, in_Repository, in_Lookup)
        {
        }

        public override DataSet GetDataSet()
        {
            if (Policy.Contains(EntryKind.Code52))
            {
                int iUserId = Options.GetInt(Strings.Messages.Param1());
                lock (Store)
                {
                    return Store.GetCardsForUser(iUserId);
                }
            }
            else
            {
                throw new AccessDeniedException(Strings.Messages.CardsForUserAccessDenied());
            }
        }
    }

    /// <summary>
    /// Returns the Store's option table when Policy holds Code42.
    /// </summary>
    public class ConfigurationReader : DataSetProviderBase
    {
        public ConfigurationReader(Net2Client in_Net2Client, IDataRepository in_Repository, IEntryLookup in_Lookup)
            : base(in_Net2Client, in_Repository, in_Lookup)
        {
        }

        public override DataSet GetDataSet()
        {
            if (Policy.Contains(EntryKind.Code42))
            {
                lock (Store)
                {
                    return Store.GetOptionTable();
                }
            }
            else
            {
                throw new AccessDeniedException(Strings.Messages.OptionTableAccessDenied());
            }
        }
    }

    /// <summary>
    /// Returns the department list when Policy holds Code53.
    /// </summary>
    public class DeviceCounterReader : DataSetProviderBase
    {
        public DeviceCounterReader(Net2Client in_Net2Client, IDataRepository in_Repository, IEntryLookup in_Lookup)
            : base(in_Net2Client, in_Repository, in_Lookup)
        {
        }

        public override DataSet GetDataSet()
        {
            if (Policy.Contains(EntryKind.Code53))
            {
                lock (Store)
                {
                    return Store.GetDepartments();
                }
            }
            else
            {
                throw new AccessDeniedException(Strings.Messages.DepartmentsAccessDenied());
            }
        }
    }

    /// <summary>
    /// Runs a fixed query, optionally narrowed by a text filter from Param1, for callers holding
    /// Code36.
    /// </summary>
    public class FilteredDataLoader : DataSetProviderBase
    {
        public FilteredDataLoader(Net2Client in_Net2Client, IDataRepository in_Repository, IEntryLookup in_Lookup)
            : base(in_Net2Client, in_Repository, in_Lookup)
        {
        }

        public override DataSet GetDataSet()
        {
            if (Policy.Contains(EntryKind.Code36))
            {
                // GetParameterOrDefault lets the request omit Param1 entirely instead of failing.
                string sFilter = Options.GetParameterOrDefault(Strings.Messages.Param1(), Strings.Messages.DefaultValue());
                SelectStatement oStatement = new SelectStatement(Strings.Messages.FilteredDataQuery());
                // A zero-length value adds no condition, so the fixed query runs unnarrowed. Any
                // other value goes through QueryBuilder.Quote before being placed in the condition
                // format.
                if (sFilter.Length > 0)
                {
                    oStatement.AddWhere(string.Format(Strings.Messages.FilterConditionFormat(), QueryBuilder.Quote(sFilter)));
                }
                return LoadDataSet(oStatement.ToString());
            }
            throw new AccessDeniedException(Strings.Messages.FilteredDataAccessDenied());
        }
    }

    /// <summary>
    /// Runs a search with up to four optional conditions and a fixed ordering, for callers holding
    /// Code30.
    /// </summary>
    public class SearchDataLoader : DataSetProviderBase
    {
        public SearchDataLoader(Net2Client in_Net2Client, IDataRepository in_Repository, IEntryLookup in_Lookup)
            : base(in_Net2Client, in_Repository, in_Lookup)
        {
        }

        public override DataSet GetDataSet()
        {
            if (Policy.Contains(EntryKind.Code30))
            {
                string sFirstNumber = Options.GetParameterOrDefault(Strings.Messages.Param1(), Strings.Messages.DefaultValue());
                string sSecondNumber = Options.GetParameterOrDefault(Strings.Messages.Param2(), Strings.Messages.DefaultValue());
                string sThirdText = Options.GetParameterOrDefault(Strings.Messages.Param3(), Strings.Messages.DefaultValue());
                string sFourthText = Options.GetParameterOrDefault(Strings.Messages.Param4(), Strings.Messages.DefaultValue());
                SelectStatement oStatement = new SelectStatement(Strings.Messages.SearchQuery());
                // The two number parameters are placed in their conditions unquoted, so each must
                // first pass QueryBuilder.IsNumeric. A value such as "12a" throws
                // DataAccessException naming it, and no query runs. For example, Param1 "12",
                // Param2 absent and Param3 "abc" add two conditions: the first with 12, the second
                // with the quoted text.
                if (sFirstNumber.Length > 0)
                {
                    if (false == QueryBuilder.IsNumeric(sFirstNumber))
                    {
                        throw new DataAccessException(string.Format(Strings.Messages.InvalidFirstNumberFormat(), sFirstNumber));
                    }
                    oStatement.AddWhere(string.Format(Strings.Messages.FirstNumberConditionFormat(), sFirstNumber));
                }
                if (sSecondNumber.Length > 0)
                {
                    if (false == QueryBuilder.IsNumeric(sSecondNumber))
                    {
                        throw new DataAccessException(string.Format(Strings.Messages.InvalidSecondNumberFormat(), sSecondNumber));
                    }
                    oStatement.AddWhere(string.Format(Strings.Messages.SecondNumberConditionFormat(), sSecondNumber));
                }
                // The two text parameters are quoted rather than validated, so any text is
                // accepted. Each non-empty one adds its own condition in parameter order.
                if (sThirdText.Length > 0)
                {
                    oStatement.AddWhere(string.Format(Strings.Messages.ThirdTextConditionFormat(), QueryBuilder.Quote(sThirdText)));
                }
                if (sFourthText.Length > 0)
                {
                    oStatement.AddWhere(string.Format(Strings.Messages.FourthTextConditionFormat(), QueryBuilder.Quote(sFourthText)));
                }
                // The ordering is added whether or not any condition was added.
                oStatement.AddOrderBy(Strings.Messages.SearchOrderBy());
                return LoadDataSet(oStatement.ToString());
            }
            throw new AccessDeniedException(Strings.Messages.SearchAccessDenied());
        }
    }

    /// <summary>
    /// Checks the caller's remote address against the shared RequestThrottle instance before
    /// returning the Store's default table.
    /// </summary>
    internal class ClientAddressGuard : DataSetProviderBase
    {
        public ClientAddressGuard(Net2Client in_Net2Client, IDataRepository in_Repository, IEntryLookup in_Lookup)
            : base(in_Net2Client, in_Repository, in_Lookup)
        {
        }

        public override DataSet GetDataSet()
        {
            try
            {
                string sAddress = Options.GetContext().Request.RemoteEndPoint.Address.ToString();
                RequestThrottle oThrottle = RequestThrottle.GetInstance();
                // A throttled address raises AddressBlockedException, which the catch below turns
                // into a result rather than letting it leave the method.
                if (oThrottle.IsThrottled(sAddress))
                {
                    throw new AddressBlockedException(string.Format(Strings.Messages.AddressBlockedFormat(), sAddress));
                }
                lock (Store)
                {
                    return Store.QueryDefaultTable();
                }
            }
            catch (Exception ex)
            {
                // Every exception from the try block becomes code 103 with the exception's
                // message, including the blocked-address one and any thrown by QueryDefaultTable.
                return new ResultBuilder(103, ex.Message, new object[0]).GetDataSet();
            }
        }
    }

    /// <summary>
    /// Runs a fixed query through LoadDataSet under the same Code36 entry that FilteredDataLoader
    /// requires.
    /// </summary>
    public class RemoteDataLoader : DataSetProviderBase
    {
        public RemoteDataLoader(Net2Client in_Net2Client, IDataRepository in_Repository, IEntryLookup in_Lookup)
            : base(in_Net2Client, in_Repository, in_Lookup)
        {
        }

        public override DataSet GetDataSet()
        {
            if (Policy.Contains(EntryKind.Code36))
            {
                return LoadDataSet(Strings.Messages.RemoteDataQuery());
            }
            throw new AccessDeniedException(Strings.Messages.RemoteDataAccessDenied());
        }
    }

    /// <summary>
    /// Returns the Store's timezones under the lock when Policy holds Code33.
    /// </summary>
    public class LogDataReader : DataSetProviderBase
    {
        public LogDataReader(Net2Client in_Net2Client, IDataRepository in_Repository, IEntryLookup in_Lookup)
            : base(in_Net2Client, in_Repository, in_Lookup)
        {
        }

        public override DataSet GetDataSet()
        {
            if (Policy.Contains(EntryKind.Code33))
            {
                lock (Store)
                {
                    return Store.GetTimezones();
                }
            }
            else
            {
                throw new AccessDeniedException(Strings.Messages.TimezonesAccessDenied());
            }
        }
    }

    /// <summary>
    /// Runs a fixed query, optionally filtered, for callers holding both Code31 and Code34.
    /// </summary>
    public class GuardedDataLoader : DataSetProviderBase
    {
        public GuardedDataLoader(Net2Client in_Net2Client, IDataRepository in_Repository, IEntryLookup in_Lookup)
            : base(in_Net2Client, in_Repository, in_Lookup)
        {
        }

        public override DataSet GetDataSet()
        {
            // The filter is read before the permission check but used only once both entries are
            // found.
            string sFilter = Options.GetParameterOrDefault(Strings.Messages.Param1(), Strings.Messages.DefaultValue());
            if (Policy.Contains(EntryKind.Code31) && Policy.Contains(EntryKind.Code34))
            {
                SelectStatement oStatement = new SelectStatement(Strings.Messages.GuardedDataQuery());
                if (sFilter.Length > 0)
                {
                    // This uses the same condition format as SearchDataLoader's fourth text, and a
                    // zero-length filter adds no condition.
                    oStatement.AddWhere(string.Format(Strings.Messages.FourthTextConditionFormat(), QueryBuilder.Quote(sFilter)));
                }
                return LoadDataSet(oStatement.ToString());
            }
            throw new AccessDeniedException(Strings.Messages.GuardedDataAccessDenied());
        }
    }
}

namespace App.Reports
{
    /// <summary>
    /// Adds an access level named by Param1 from start/end pairs parsed by the inherited
    /// ParseRelayPair, when Policy holds Code1.
    /// </summary>
    public class RelayPairImporter : RelayPairParser
    {
        public RelayPairImporter(Net2Client in_Net2Client, IDataRepository in_Repository, IEntryLookup in_Lookup)
            : base(in_Net2Client, in_Repository, in_Lookup)
        {
        }

        public override DataSet GetDataSet()
        {
            if (Policy.Contains(EntryKind.Code1))
            {
                string sName = Options.GetString(Strings.Messages.Param1());

                // Pairs are collected in parameter order and handed over as one array once the
                // loop ends.
                List<Extent> mExtents = new List<Extent>();
                // go through the parameter list
                int iParamCount = 2;
                // Numbering starts at 2 because Param1 holds the name. The loop stops at the first
                // missing number, so with parameters 2, 3 and 5 only 2 and 3 are read. Blank
                // values are skipped but still advance the counter.
                while (true)
                {
                    // attempt to find a parameter
                    string sParameterName = String.Format(Strings.Messages.ParamNameFormat(), iParamCount);
                    if (false == Options.Has(sParameterName))
                    {
                        // we've found all the parameters
                        break;
                    }

                    // get the parameter
                    string sParameterValue = Options.GetString(sParameterName);
                    if (sParameterValue.Trim().Length > 0)
                    {
                        // A malformed pair throws DataAccessException out of GetDataSet before the
                        // lock is taken, so no access level is added at all.
                        mExtents.Add(ParseRelayPair(sParameterName, sParameterValue));
                    }

                    ++iParamCount;
                }
                lock (Store)
                {
                    // The array is empty when every numbered parameter is blank or none exists,
                    // and AddAccessLevel still runs. A false return gives code 1000 with the name.
                    if (false == Store.AddAccessLevel(sName, mExtents.ToArray()))
                    {
                        return new ResultBuilder(1000, Store.GetLastError(), new object[] {sName}).GetDataSet();
                    }
                }
                return new ResultBuilder(0).GetDataSet();
            }
            else
            {
                throw new AccessDeniedException(Strings.Messages.AccessLevelAddAccessDenied());
            }
        }
    }

    /// <summary>
    /// Adds a timezone named by Param1 from flag/time/time entries parsed by the inherited
    /// ParseRelayTriple, when Policy holds Code17.
    /// </summary>
    public class RelayTripleImporter : RelayTripleParser
    {
        public RelayTripleImporter(Net2Client in_Net2Client, IDataRepository in_Repository, IEntryLookup in_Lookup)
            : base(in_Net2Client, in_Repository, in_Lookup)
        {
        }

        public override DataSet GetDataSet()
        {
            if (Policy.Contains(EntryKind.Code17))
            {
                string sName = Options.GetString(Strings.Messages.Param1());

                List<Interval> mIntervals = new List<Interval>();
                // go through the parameter list
                int iParamCount = 2;
                // The parameter walk matches the access level importer: start at 2, stop at the
                // first missing number, skip blanks.
                while (true)
                {
                    // attempt to find a parameter
                    string sParameterName = String.Format(Strings.Messages.ParamNameFormat(), iParamCount);
                    if (false == Options.Has(sParameterName))
                    {
                        // we've found all the parameters
                        break;
                    }

                    // get the parameter
                    string sParameterValue = Options.GetString(sParameterName);
                    if (sParameterValue.Trim().Length > 0)
                    {
                        // Any entry that fails to parse aborts the request before AddTimezone, so
                        // a timezone is never created with only some of its entries.
                        mIntervals.Add(ParseRelayTriple(sParameterName, sParameterValue));
                    }

                    ++iParamCount;
                }
                lock (Store)
                {
                    // A false return from AddTimezone gives code 1030 with the timezone name.
                    if (false == Store.AddTimezone(sName, mIntervals.ToArray()))
                    {
                        return new ResultBuilder(1030, Store.GetLastError(), new object[] {sName}).GetDataSet();
                    }
                }
                return new ResultBuilder(0).GetDataSet();
            }
            else
            {
                throw new AccessDeniedException(Strings.Messages.TimezoneAddAccessDenied());
            }
        }
    }

    /// <summary>
    /// Extends the FilteredDataLoader result with a second table of detail rows, fetched separately
    /// for each row of the first table.
    /// </summary>
    public class FilteredDataExtender : FilteredDataLoader
    {
        public FilteredDataExtender(Net2Client in_Net2Client, IDataRepository in_Repository, IEntryLookup in_Lookup)
            : base(in_Net2Client, in_Repository, in_Lookup)
        {
        }

        public override DataSet GetDataSet()
        {
            // The same Code36 entry is checked again inside base.GetDataSet, which also applies
            // the Param1 filter.
            if (Policy.Contains(EntryKind.Code36))
            {
                DataSet oDataSet = base.GetDataSet();
                if (oDataSet != null && oDataSet.Tables.Count > 0)
                {
                    // The detail table is added before any rows are read, so a first table with no
                    // rows still returns an empty second table.
                    DataTable oTable = oDataSet.Tables.Add();
                    oTable.Columns.Add(Strings.Messages.ParentIdColumn(), typeof(int));
                    oTable.Columns.Add(Strings.Messages.ChildIdColumn(), typeof(int));
                    oTable.Columns.Add(Strings.Messages.ChildValueColumn(), typeof(int));
                    oTable.Columns.Add(Strings.Messages.ChildNameColumn(), typeof(string));

                    foreach (DataRow oRow in oDataSet.Tables[0].Rows)
                    {
                        // These are unboxing casts, so both columns must hold int values. A DBNull
                        // or another numeric type throws InvalidCastException.
                        int iParentId = (int) oRow[Strings.Messages.ParentKeyColumn()];
                        int iLinkId = (int) oRow[Strings.Messages.ParentLinkColumn()];
                        SelectStatement oStatement = new SelectStatement(Strings.Messages.DetailQuery());
                        oStatement.AddWhere(string.Format(Strings.Messages.DetailConditionFormat(), iLinkId));
                        oStatement.AddOrderBy(Strings.Messages.DetailOrderBy());
                        // One detail query runs per base row, filtered by that row's link id and
                        // ordered. A base result of 3 rows makes 3 LoadDataSet calls.
                        DataSet oDetails = LoadDataSet(oStatement.ToString());
                        if (oDetails == null || oDetails.Tables.Count < 1)
                        {
                            // A detail result that is null or has no tables aborts the whole
                            // request with an exception naming the link id, discarding rows
                            // already collected.
                            throw new AddressBlockedException(string.Format(Strings.Messages.DetailNotFoundFormat(), iLinkId));
                        }
                        foreach (DataRow oDetail in oDetails.Tables[0].Rows)
                        {
                            // Each detail row becomes one output row tagged with the parent id.
                            // Its value column is filled from SourceValueColumn rather than
                            // ChildValueColumn.
                            oTable.Rows.Add(new object[]
                                                {
                                                    iParentId,
                                                    oDetail[Strings.Messages.ChildIdColumn()],
                                                    oDetail[Strings.Messages.SourceValueColumn()],
                                                    oDetail[Strings.Messages.ChildNameColumn()]
                                                });
                        }
                    }
                }
                return oDataSet;
            }
            throw new AccessDeniedException(Strings.Messages.FilteredDataExtendedAccessDenied());
        }
    }
}
