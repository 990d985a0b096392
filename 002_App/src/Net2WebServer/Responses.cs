/*
 * Holds template data that is fixed once built: each constructor stores its arguments in
 * properties whose setters are private. Derived classes pass some arguments to a base class and
 * keep the rest, so the base's type parameters are a reordered subset of the derived ones. Because
 * every property is generic, the compiler does not catch two arguments swapped when their types
 * match. Constructor argument order must therefore be kept in step with what the templates expect
 * under each name.
 */
namespace Net2WebServer
{
    // The page models: one property per type argument (inherited ones included), read by the templates under the property's name.

    public class ErrorResponse<T1>
    {
        public ErrorResponse(T1 message)
        {
            Message = message;
        }

        public T1 Message { get; private set; }
    }

    public class DataSetResponse<T1>
    {
        public DataSetResponse(T1 data)
        {
            Data = data;
        }

        public T1 Data { get; private set; }
    }

    public class DictionaryOnlyResponse<T1>
    {
        public DictionaryOnlyResponse(T1 status)
        {
            Status = status;
        }

        public T1 Status { get; private set; }
    }

    public class KeyedStringResponse<T1, T2>
    {
        public KeyedStringResponse(T1 data, T2 name)
        {
            Data = data;
            Name = name;
        }

        public T1 Data { get; private set; }
        public T2 Name { get; private set; }
    }

    /// <summary>
    /// Adds nothing to KeyedStringResponse; templates see the same Data and Name.
    /// </summary>
    public class KeyedDataResponse<T1, T2> : KeyedStringResponse<T1, T2>
    {
        public KeyedDataResponse(T1 data, T2 name) : base(data, name)
        {
        }
    }

    /// <summary>
    /// CanSwitch is the second argument here; DataSetMessageResponse fills it from its third.
    /// </summary>
    public class DataSetValidResponse<T1, T2>
    {
        public DataSetValidResponse(T1 data, T2 canSwitch)
        {
            Data = data;
            CanSwitch = canSwitch;
        }

        public T1 Data { get; private set; }
        public T2 CanSwitch { get; private set; }
    }

    public class DataSetFlagResponse<T1, T2>
    {
        public DataSetFlagResponse(T1 data, T2 registerEnabled)
        {
            Data = data;
            RegisterEnabled = registerEnabled;
        }

        public T1 Data { get; private set; }
        public T2 RegisterEnabled { get; private set; }
    }

    public class DataSetNegatedResponse<T1, T2>
    {
        public DataSetNegatedResponse(T1 data, T2 readOnly)
        {
            Data = data;
            ReadOnly = readOnly;
        }

        public T1 Data { get; private set; }
        public T2 ReadOnly { get; private set; }
    }

    /// <summary>
    /// Same shape as KeyedStringResponse, with no member of its own.
    /// </summary>
    public class DataSetNameResponse<T1, T2> : KeyedStringResponse<T1, T2>
    {
        public DataSetNameResponse(T1 data, T2 name) : base(data, name)
        {
        }
    }

    /// <summary>
    /// The type arguments are reordered for the base: T3 becomes CanSwitch there, while T2 is this
    /// class's Message. The constructor takes data, message, canSwitch in that order.
    /// </summary>
    public class DataSetMessageResponse<T1, T2, T3> : DataSetValidResponse<T1, T3>
    {
        public DataSetMessageResponse(T1 data, T2 message, T3 canSwitch) : base(data, canSwitch)
        {
            Message = message;
        }

        public T2 Message { get; private set; }
    }

    /// <summary>
    /// Here the order matches the base: T1 and T2 go to DataSetFlagResponse, and the third argument
    /// becomes Message.
    /// </summary>
    public class DataSetFlagStringResponse<T1, T2, T3> : DataSetFlagResponse<T1, T2>
    {
        public DataSetFlagStringResponse(T1 data, T2 registerEnabled, T3 message) : base(data, registerEnabled)
        {
            Message = message;
        }

        public T3 Message { get; private set; }
    }

    /// <summary>
    /// Shown and Now are stored as passed; nothing here compares or derives them.
    /// </summary>
    public class DataSetExpiryResponse<T1, T2, T3>
    {
        public DataSetExpiryResponse(T1 data, T2 shown, T3 now)
        {
            Data = data;
            Shown = shown;
            Now = now;
        }

        public T1 Data { get; private set; }
        public T2 Shown { get; private set; }
        public T3 Now { get; private set; }
    }

    public class DictionaryResponse<T1, T2, T3>
    {
        public DictionaryResponse(T1 filter, T2 doors, T3 users)
        {
            Filter = filter;
            Doors = doors;
            Users = users;
        }

        public T1 Filter { get; private set; }
        public T2 Doors { get; private set; }
        public T3 Users { get; private set; }
    }

    /// <summary>
    /// Data comes first in the constructor, and the remaining three are handed to
    /// DictionaryResponse, so T2 to T4 become Filter, Doors and Users.
    /// </summary>
    public class DictionaryDataSetResponse<T1, T2, T3, T4> : DictionaryResponse<T2, T3, T4>
    {
        public DictionaryDataSetResponse(T1 data, T2 filter, T3 doors, T4 users) : base(filter, doors, users)
        {
            Data = data;
        }

        public T1 Data { get; private set; }
    }

    public class StringListResponse<T1, T2, T3, T4>
    {
        public StringListResponse(T1 page, T2 url, T3 key, T4 title)
        {
            Page = page;
            Url = url;
            Key = key;
            Title = title;
        }

        public T1 Page { get; private set; }
        public T2 Url { get; private set; }
        public T3 Key { get; private set; }
        public T4 Title { get; private set; }
    }

    /// <summary>
    /// The base skips T3: key and title are the fourth and fifth arguments and go to
    /// StringListResponse as its T3 and T4, while the third argument is kept here as Ids.
    /// </summary>
    public class RedirectResponse<T1, T2, T3, T4, T5> : StringListResponse<T1, T2, T4, T5>
    {
        public RedirectResponse(T1 page, T2 url, T3 ids, T4 key, T5 title) : base(page, url, key, title)
        {
            Ids = ids;
        }

        public T3 Ids { get; private set; }
    }

    /// <summary>
    /// Fifteen values, each stored in the property at the same position; none is checked or
    /// derived.
    /// </summary>
    public class PageSettingsResponse<T1, T2, T3, T4, T5, T6, T7, T8, T9, T10, T11, T12, T13, T14, T15>
    {
        public PageSettingsResponse(T1 page, T2 title, T3 question, T4 state, T5 boardId, T6 name, T7 relayName, T8 index, T9 on, T10 boardKey, T11 nameKey, T12 relayNameKey, T13 relayKey, T14 stateKey, T15 slotKey)
        {
            Page = page;
            Title = title;
            Question = question;
            State = state;
            BoardId = boardId;
            Name = name;
            RelayName = relayName;
            Index = index;
            On = on;
            BoardKey = boardKey;
            NameKey = nameKey;
            RelayNameKey = relayNameKey;
            RelayKey = relayKey;
            StateKey = stateKey;
            SlotKey = slotKey;
        }

        public T1 Page { get; private set; }
        public T2 Title { get; private set; }
        public T3 Question { get; private set; }
        public T4 State { get; private set; }
        public T5 BoardId { get; private set; }
        public T6 Name { get; private set; }
        public T7 RelayName { get; private set; }
        public T8 Index { get; private set; }
        public T9 On { get; private set; }
        public T10 BoardKey { get; private set; }
        public T11 NameKey { get; private set; }
        public T12 RelayNameKey { get; private set; }
        public T13 RelayKey { get; private set; }
        public T14 StateKey { get; private set; }
        public T15 SlotKey { get; private set; }
    }
}
