using System;
using System.Data;
using System.Globalization;
using App.AccessControl;

namespace Gateway.Requests
{
    /// <summary>
    /// The events report: the server's events since the date in the request's first parameter,
    /// narrowed to a door (second parameter) and a user (third parameter) when they are given.
    /// </summary>
    public class SecondaryDataBuilder : DataSetProviderBase
    {
        public SecondaryDataBuilder(Net2Client client, IDataRepository repository, IEntryLookup lookup)
            : base(client, repository, lookup)
        {
        }

        public override DataSet GetDataSet()
        {
            DateTime since = Options.GetDate(Strings.Messages.ER());
            string filter = string.Format(Strings.Messages.ThirdTextConditionFormat(), QueryBuilder.Quote(since.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)));
            if (Options.GetParameterOrDefault(Strings.Messages.Param2(), Strings.Messages.DefaultValue()).Length > 0)
            {
                filter += Strings.Messages.Separator() + Strings.Messages.ParamSeparator() + string.Format(Strings.Messages.SecondNumberConditionFormat(), Options.GetInt(Strings.Messages.Param2()));
            }
            if (Options.GetParameterOrDefault(Strings.Messages.Param3(), Strings.Messages.DefaultValue()).Length > 0)
            {
                filter += Strings.Messages.Separator() + Strings.Messages.ParamSeparator() + string.Format(Strings.Messages.FirstNumberConditionFormat(), Options.GetInt(Strings.Messages.Param3()));
            }
            return Store.GetEvents(filter).EventsDataSource;
        }
    }
}
