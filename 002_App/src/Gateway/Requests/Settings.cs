/*
 * Turns comma-separated request parameter values into relay settings, start/end pairs (Extent) and
 * three-field entries (Interval) that handler subclasses pass on to the Store. Each protected
 * parser splits on commas and rejects a wrong field count. It then converts the fields, turning
 * any conversion failure into a DataAccessException that names the parameter. Nothing is kept
 * between calls. The importers in the handler file derive from the pair and triple parsers and
 * call them once per numbered parameter.
 */
using System;
using Paxton.Net2.OemClientLibrary;
using App.AccessControl;

namespace Gateway.Requests
{
    internal class RelaySettingParser : DataSetProviderBase
    {
        public RelaySettingParser(Net2Client in_Net2Client, IDataRepository in_Repository,
                                  IEntryLookup in_Lookup)
            : base(in_Net2Client, in_Repository, in_Lookup)
        {
        }

        /// <summary>
        /// Expects "index,state". For example "4,1" yields RelayIndex 4 with RELAY_ON, while "4,0"
        /// or "4,7" yields RELAY_OFF, because only the value 1 switches the relay on.
        /// RelayOpenDuration is always set to -1 here.
        /// </summary>
        protected IoBoardRelaySetting ParseRelaySetting(string in_sParamName,
                                                        string in_sParamValue)
        {
            char[] sDelimeters = {','};
            string[] sRecordSplit = in_sParamValue.Split(sDelimeters);
            // Split keeps empty fields, so "4," still has two fields and fails later at parsing. A
            // value of "4" or "4,1,0" fails here with the format message, which carries the
            // parameter name and raw value.
            if (sRecordSplit.Length != 2)
            {
                throw new DataAccessException(string.Format(Strings.Messages.InvalidParameterFormat(), in_sParamName,
                                                            in_sParamValue));
            }
            IoBoardRelaySetting oIoBoardRelaySetting;
            try
            {
                int iRelayIndex = Int32.Parse(sRecordSplit[0]);
                int iRelaySetting = Int32.Parse(sRecordSplit[1]);
                oIoBoardRelaySetting = new IoBoardRelaySetting();
                oIoBoardRelaySetting.RelayIndex = (short) iRelayIndex;
                oIoBoardRelaySetting.RelayOpenDuration = -1;
                oIoBoardRelaySetting.RelaySetting = iRelaySetting == 1
                                                        ? IoBoardRelaySetting.IoBoardSettingStates.RELAY_ON
                                                        : IoBoardRelaySetting.IoBoardSettingStates.RELAY_OFF;
            }
            catch
            {
                // Format and overflow errors from either Int32.Parse both end up here as one
                // conversion message naming the parameter and its raw value.
                throw new DataAccessException(string.Format(Strings.Messages.CannotConvertToIOBoardRelaySetting(), in_sParamName,
                                                            in_sParamValue));
            }

            return oIoBoardRelaySetting;
        }
    }

    public class RelayPairParser : DataSetProviderBase
    {
        public RelayPairParser(Net2Client in_Net2Client, IDataRepository in_Repository,
                               IEntryLookup in_Lookup)
            : base(in_Net2Client, in_Repository, in_Lookup)
        {
        }

        /// <summary>
        /// Expects "start,end": "10,20" gives Start 10 and End 20, kept in the order given.
        /// </summary>
        protected Extent ParseRelayPair(string in_sParamName, string in_sParamValue)
        {
            char[] sDelimeters = {','};
            string[] sRecordSplit = in_sParamValue.Split(sDelimeters);
            if (sRecordSplit.Length != 2)
            {
                throw new DataAccessException(string.Format(Strings.Messages.InvalidPairFormat(), new object[0]));
            }
            // The result starts from default(Extent) and both fields are filled in place. It is
            // returned only when both fields parse as Int32.
            Extent oExtent = default(Extent);
            try
            {
                oExtent.Start = Int32.Parse(sRecordSplit[0]);
                oExtent.End = Int32.Parse(sRecordSplit[1]);
            }
            catch
            {
                throw new DataAccessException(string.Format(Strings.Messages.CannotConvertToPair(), in_sParamName));
            }

            return oExtent;
        }
    }

    public class RelayTripleParser : DataSetProviderBase
    {
        public RelayTripleParser(Net2Client in_Net2Client, IDataRepository in_Repository,
                                 IEntryLookup in_Lookup)
            : base(in_Net2Client, in_Repository, in_Lookup)
        {
        }

        /// <summary>
        /// Expects "flags,time,time". The first field goes through short.Parse and the other two
        /// through QueryBuilder.ParseTime. A first field of 40000 lies outside short's range of
        /// -32768 to 32767, so its OverflowException is caught and reported as a triple conversion
        /// error.
        /// </summary>
        protected Interval ParseRelayTriple(string in_sParamName, string in_sParamValue)
        {
            char[] sDelimeters = {','};
            string[] sRecordSplit = in_sParamValue.Split(sDelimeters);
            // Exactly three fields are required, so two or four fields fail here before any
            // conversion is tried.
            if (sRecordSplit.Length != 3)
            {
                throw new DataAccessException(string.Format(Strings.Messages.InvalidTripleFormat(), in_sParamName,
                                                            in_sParamValue));
            }
            Interval oInterval = default(Interval);
            try
            {
                oInterval.Flags = short.Parse(sRecordSplit[0]);
                oInterval.Created = QueryBuilder.ParseTime(sRecordSplit[1]);
                oInterval.Updated = QueryBuilder.ParseTime(sRecordSplit[2]);
            }
            catch
            {
                throw new DataAccessException(string.Format(Strings.Messages.CannotConvertToTriple(), in_sParamName,
                                                            in_sParamValue));
            }

            return oInterval;
        }
    }
}
